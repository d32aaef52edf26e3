// Stand-in for the text editor's outlining: a hidden text session per buffer, holding the
// collapsible regions that the language service adds after a parse.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.TextManager.Interop;

namespace V3sHost
{
    public partial class TextManager
    {
        private readonly Dictionary<object, HiddenTextSession> _sessions = new Dictionary<object, HiddenTextSession>();

        /// <summary>
        /// The outlining regions of a buffer, in the order they were added.
        /// </summary>
        public IReadOnlyList<HiddenRegion> Regions(TextBuffer buffer) => _sessions.TryGetValue(buffer, out var s) ? s.Regions : new List<HiddenRegion>();

        public int GetHiddenTextSession(object pOwningObject, out IVsHiddenTextSession ppSession)
        {
            ppSession = _sessions.TryGetValue(StandIn.TargetOf(pOwningObject), out var s) ? StandIn.For<IVsHiddenTextSession>(s) : null;
            return ppSession == null ? VSConstants.E_FAIL : VSConstants.S_OK;
        }

        public int CreateHiddenTextSession(uint dwFlags, object pOwningObject, IVsHiddenTextClient pClient, out IVsHiddenTextSession ppSession)
        {
            var session = _sessions[StandIn.TargetOf(pOwningObject)] = new HiddenTextSession();
            ppSession = StandIn.For<IVsHiddenTextSession>(session);
            return VSConstants.S_OK;
        }
    }

    public class HiddenTextSession
    {
        public readonly List<HiddenRegion> Regions = new List<HiddenRegion>();

        public int AddHiddenRegions(uint dwUpdateFlags, int cRegions, NewHiddenRegion[] rgHidReg, IVsEnumHiddenRegions[] ppEnum)
        {
            var added = rgHidReg.Take(cRegions).Select(r => new HiddenRegion(this, r)).ToList();
            Regions.AddRange(added);
            if (ppEnum != null && ppEnum.Length > 0)
                ppEnum[0] = StandIn.For<IVsEnumHiddenRegions>(new HiddenRegionEnum(added));
            return VSConstants.S_OK;
        }

        /// <summary>
        /// The regions that overlap the range.
        /// </summary>
        public int EnumHiddenRegions(uint dwFindFlags, IntPtr filterData, TextSpan[] ptsRange, out IVsEnumHiddenRegions ppEnum)
        {
            var range = ptsRange[0];
            // This stub ignores dwFindFlags and filterData and returns every region whose lines
            // overlap the range, comparing only line numbers. The editor's session uses those
            // flags to choose and filter the regions it returns, for example by client data.
            ppEnum = StandIn.For<IVsEnumHiddenRegions>(new HiddenRegionEnum(Regions.Where(r =>
                !(r.Span.iEndLine < range.iStartLine || r.Span.iStartLine > range.iEndLine)).ToList()));
            return VSConstants.S_OK;
        }

        public int UnadviseClient() => VSConstants.S_OK;
    }

    /// <summary>
    /// A collapsible region: its span, banner and whether it is expanded.
    /// </summary>
    public class HiddenRegion
    {
        private readonly HiddenTextSession _session;
        private NewHiddenRegion _region;

        public HiddenRegion(HiddenTextSession session, NewHiddenRegion region) { _session = session; _region = region; }

        public TextSpan Span => _region.tsHiddenText;
        public string Banner => _region.pszBanner;
        public uint State => _region.dwState;

        public int GetSpan(TextSpan[] pSpan) { pSpan[0] = _region.tsHiddenText; return VSConstants.S_OK; }
        public int GetBanner(out string pbstrBanner) { pbstrBanner = _region.pszBanner; return VSConstants.S_OK; }
        public int GetBehavior(out uint pdwBehavior) { pdwBehavior = _region.dwBehavior; return VSConstants.S_OK; }
        public int GetState(out uint dwState) { dwState = _region.dwState; return VSConstants.S_OK; }
        /// <summary>
        /// The state is only stored here; no view expands or collapses, unlike the editor, where a
        /// new state changes what the view shows.
        /// </summary>
        public int SetState(uint dwState, uint dwUpdateFlags) { _region.dwState = dwState; return VSConstants.S_OK; }
        public int Invalidate(uint dwUpdateFlags) { _session.Regions.Remove(this); return VSConstants.S_OK; }
    }

    public class HiddenRegionEnum
    {
        private readonly List<HiddenRegion> _regions;
        private int _next;

        public HiddenRegionEnum(List<HiddenRegion> regions) { _regions = regions; }

        public int GetCount(out uint pcRegions) { pcRegions = (uint)_regions.Count; return VSConstants.S_OK; }
        public int Reset() { _next = 0; return VSConstants.S_OK; }

        public int Next(uint cEl, IVsHiddenRegion[] ppOut, out uint pcElFetched)
        {
            pcElFetched = 0;
            while (pcElFetched < cEl && _next < _regions.Count)
                ppOut[pcElFetched++] = StandIn.For<IVsHiddenRegion>(_regions[_next++]);
            return pcElFetched == cEl ? VSConstants.S_OK : VSConstants.S_FALSE;
        }
    }
}
