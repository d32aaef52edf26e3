// Stand-in for the list of snippets the expansion manager enumerates for a language
// (IVsExpansionEnumeration): each is handed out as the VsExpansion record the caller's buffer
// receives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.TextManager.Interop;

namespace V3sHost
{
    public class ExpansionEnumeration
    {
        private readonly List<VsExpansion> _expansions;
        private int _next;

        public ExpansionEnumeration(IEnumerable<VsExpansion> expansions) { _expansions = expansions.ToList(); }

        public int GetCount(out uint pCount) { pCount = (uint)_expansions.Count; return VSConstants.S_OK; }
        public int Reset() { _next = 0; return VSConstants.S_OK; }

        public int Next(uint celt, IntPtr[] rgelt, out uint pceltFetched)
        {
            pceltFetched = 0;
            while (pceltFetched < celt && _next < _expansions.Count)
                Marshal.StructureToPtr(_expansions[_next++], rgelt[pceltFetched++], false);
            return pceltFetched == celt ? VSConstants.S_OK : VSConstants.S_FALSE;
        }
    }
}
