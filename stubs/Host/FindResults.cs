// Stand-in for the IDE's Find Results windows: Find in Files writes its result lines
// ("file(line):code") into Find Results 1, the user puts the caret on a line and the window gets
// the focus; a double click there is the command GotoErrorTag, which the IDE first offers to the
// priority command targets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;

namespace V3sHost
{
    public class FindResults
    {
        private readonly VsHost _host;

        public FindResults(VsHost host)
        {
            _host = host;
            Window = host.Ide.ToolWindow(EnvDTE.Constants.vsWindowKindFindResults1);
            Window.SelectionSource = () => StandIn.For<TextSelection>(new DteTextSelection(View));
        }

        public TextView View { get; } = new TextView(new TextBuffer());
        public DteWindow Window { get; }

        /// <summary>
        /// Find in Files: each line of the files holding the text (case-insensitive), as
        /// "  path(line):code", under a heading line and above a summary line.
        /// </summary>
        public void Find(string text, IEnumerable<string> files)
        {
            var lines = new List<string> { "Find all \"" + text + "\", Find Results 1, Entire Solution" };
            foreach (var file in files.Select(Path.GetFullPath))
            {
                var code = File.ReadAllLines(file);
                for (int i = 0; i < code.Length; i++)
                    if (code[i].IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                        lines.Add("  " + file + "(" + (i + 1) + "):" + code[i]);
            }
            lines.Add("  Matching lines: " + (lines.Count - 1));
            _host.Ui.Invoke(() => View.Buffer.Text = string.Join("\n", lines) + "\n");
        }

        /// <summary>
        /// The user clicks into the line (from 0) of the window, which gets the focus.
        /// </summary>
        public void Click(int line)
        {
            _host.Ui.Invoke(() =>
            {
                View.SetCaretPos(line, 4);
                var previous = _host.Ide.ActiveToolWindow ?? _host.Ide.ActiveDocument?.Window ?? _host.Ide.MainWindow;
                _host.Ide.ActiveToolWindow = Window;
                _host.Ide.Dte.EventsTarget.WindowEventsTarget.RaiseActivated(Window.Automation, previous.Automation);
            });
        }

        /// <summary>
        /// A double click on the line: GotoErrorTag goes to the priority command targets first;
        /// the result of the last one that handled it, or OLECMDERR_E_NOTSUPPORTED.
        /// </summary>
        public int DoubleClick(int line)
        {
            Click(line);
            return _host.Ui.Invoke(() =>
            {
                int hr = (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED;
                var group = VSConstants.GUID_VSStandardCommandSet97;
                foreach (var target in _host.Registrations.PriorityCommandTargets)
                    if (hr == (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED)
                        hr = target.Exec(ref group, (uint)VSConstants.VSStd97CmdID.GotoErrorTag, 0, IntPtr.Zero, IntPtr.Zero);
                return hr;
            });
        }
    }
}
