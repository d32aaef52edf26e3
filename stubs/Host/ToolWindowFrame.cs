// Stand-in for the frame the shell puts a tool window pane in: it holds the pane and whether it is
// shown; the pane's window is not put on the screen here.
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio;

namespace V3sHost
{
    public class ToolWindowFrame
    {
        private readonly Dictionary<int, object> _properties = new Dictionary<int, object>();

        public ToolWindowFrame(object pane, string caption) { Pane = pane; Caption = caption; }

        public object Pane { get; }
        public string Caption { get; }
        public bool Visible { get; private set; }

        public int Show() { Visible = true; return VSConstants.S_OK; }
        public int Hide() { Visible = false; return VSConstants.S_OK; }
        public int SetProperty(int propid, object var) { _properties[propid] = var; return VSConstants.S_OK; }
        public int GetProperty(int propid, out object pvar) { return _properties.TryGetValue(propid, out pvar) ? VSConstants.S_OK : VSConstants.E_NOTIMPL; }
        public int Advise(object pNotify, out uint pdwCookie) { pdwCookie = 1; return VSConstants.S_OK; }
    }
}
