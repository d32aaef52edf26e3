// Stand-in for the text editor's own handling of the commands that pass all command filters of a
// view: typing a character, Enter, Tab, Backspace, Delete and Paste edit the buffer at the caret,
// and the caret and selection move with the edits made to the buffer, as in the editor. Keyboard
// sends keys to a view as the editor does, through the filters.
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace V3sHost
{
    public class EditorCommands : IVsTextLinesEvents
    {
        private static readonly Guid Std2K = typeof(VSConstants.VSStd2KCmdID).GUID, Std97 = typeof(VSConstants.VSStd97CmdID).GUID;
        private readonly TextView _view;

        public EditorCommands(TextView view)
        {
            _view = view;
            view.Buffer.Get(typeof(IVsTextLinesEvents)).Advise(this, out _);
        }

        public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
        {
            for (int i = 0; i < cCmds; i++)
                prgCmds[i].cmdf = Handles(pguidCmdGroup, prgCmds[i].cmdID) ? (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_ENABLED) : 0;
            return VSConstants.S_OK;
        }

        private static bool Handles(Guid group, uint id)
        {
            if (group == Std97)
                return id == (uint)VSConstants.VSStd97CmdID.Paste;
            return group == Std2K && (id == (uint)VSConstants.VSStd2KCmdID.TYPECHAR || id == (uint)VSConstants.VSStd2KCmdID.RETURN || id == (uint)VSConstants.VSStd2KCmdID.TAB
                || id == (uint)VSConstants.VSStd2KCmdID.BACKSPACE || id == (uint)VSConstants.VSStd2KCmdID.DELETE);
        }

        public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            if (!Handles(pguidCmdGroup, nCmdID))
                return (int)Constants.OLECMDERR_E_NOTSUPPORTED;
            var span = new TextSpan[1];
            _view.GetSelectionSpan(span);
            var s = span[0];
            string text = "";
            if (pguidCmdGroup == Std97)
                text = System.Windows.Forms.Clipboard.GetText();
            else if (nCmdID == (uint)VSConstants.VSStd2KCmdID.TYPECHAR)
                text = ((char)Convert.ToUInt16(Marshal.GetObjectForNativeVariant(pvaIn))).ToString();
            else if (nCmdID == (uint)VSConstants.VSStd2KCmdID.RETURN)
                text = NewLine();
            else if (nCmdID == (uint)VSConstants.VSStd2KCmdID.TAB)
                text = new string(' ', 4 - s.iStartIndex % 4);
            else if (s.iStartLine == s.iEndLine && s.iStartIndex == s.iEndIndex)
            {
                // Backspace and Delete without a selection take one character, or a line break.
                _view.Buffer.GetLengthOfLine(s.iStartLine, out int length);
                _view.Buffer.GetLineCount(out int count);
                if (nCmdID == (uint)VSConstants.VSStd2KCmdID.BACKSPACE)
                    s = s.iStartIndex > 0 ? new TextSpan { iStartLine = s.iStartLine, iStartIndex = s.iStartIndex - 1, iEndLine = s.iStartLine, iEndIndex = s.iStartIndex }
                        : s.iStartLine > 0 ? new TextSpan { iStartLine = s.iStartLine - 1, iStartIndex = LineLength(s.iStartLine - 1), iEndLine = s.iStartLine, iEndIndex = 0 } : s;
                else
                    s = s.iStartIndex < length ? new TextSpan { iStartLine = s.iStartLine, iStartIndex = s.iStartIndex, iEndLine = s.iStartLine, iEndIndex = s.iStartIndex + 1 }
                        : s.iStartLine < count - 1 ? new TextSpan { iStartLine = s.iStartLine, iStartIndex = length, iEndLine = s.iStartLine + 1, iEndIndex = 0 } : s;
            }
            _view.SetCaretPos(s.iEndLine, s.iEndIndex);
            _view.Buffer.Replace(s.iStartLine, s.iStartIndex, s.iEndLine, s.iEndIndex, text);
            return VSConstants.S_OK;
        }

        private int LineLength(int line) { _view.Buffer.GetLengthOfLine(line, out int length); return length; }

        /// <summary>
        /// The line break of the buffer's first line, or the platform's.
        /// </summary>
        private string NewLine()
        {
            string text = _view.Buffer.Text;
            int i = text.IndexOf('\n');
            return i > 0 && text[i - 1] == '\r' ? "\r\n" : i >= 0 ? "\n" : Environment.NewLine;
        }

        /// <summary>
        /// The caret and the selection's anchor keep their place in the text: a point at or after
        /// the end of the changed span moves with it, a point inside it goes to its new end.
        /// </summary>
        public void OnChangeLineText(TextLineChange[] pTextLineChange, int fLast)
        {
            var c = pTextLineChange[0];
            _view.GetSelection(out int anchorLine, out int anchorCol, out int line, out int col);
            Move(c, ref anchorLine, ref anchorCol);
            Move(c, ref line, ref col);
            _view.SetSelection(anchorLine, anchorCol, line, col);
        }

        private static void Move(TextLineChange c, ref int line, ref int col)
        {
            if (line < c.iStartLine || line == c.iStartLine && col < c.iStartIndex)
                return;
            if (line > c.iOldEndLine || line == c.iOldEndLine && col >= c.iOldEndIndex)
            {
                if (line == c.iOldEndLine)
                    col = c.iNewEndIndex + col - c.iOldEndIndex;
                line += c.iNewEndLine - c.iOldEndLine;
                return;
            }
            line = c.iNewEndLine;
            col = c.iNewEndIndex;
        }

        public void OnChangeLineAttributes(int iFirstLine, int iLastLine) { }
    }

    /// <summary>
    /// The keyboard: keys and menu commands go to the view's first command filter on the main
    /// thread, as the editor sends them.
    /// </summary>
    public static class Keyboard
    {
        /// <summary>
        /// Sends a command of the VSStd2K or VSStd97 group, with a character as its argument
        /// when one is given.
        /// </summary>
        public static int Send(VsHost host, HostDocument doc, Enum command, char? ch = null)
        {
            return host.Ui.Invoke(() =>
            {
                IntPtr input = IntPtr.Zero;
                try
                {
                    if (ch != null)
                    {
                        input = Marshal.AllocCoTaskMem(32);
                        Marshal.GetNativeVariantForObject((ushort)ch.Value, input);
                    }
                    return doc.View.Exec(command.GetType().GUID, Convert.ToUInt32(command), input);
                }
                finally
                {
                    if (input != IntPtr.Zero)
                        Marshal.FreeCoTaskMem(input);
                }
            });
        }

        /// <summary>
        /// Types the text: a line break is Enter, a tab is Tab, any other character is typed.
        /// </summary>
        public static void Type(VsHost host, HostDocument doc, string text)
        {
            foreach (char c in text.Replace("\r\n", "\n"))
            {
                if (c == '\n')
                    Send(host, doc, VSConstants.VSStd2KCmdID.RETURN);
                else if (c == '\t')
                    Send(host, doc, VSConstants.VSStd2KCmdID.TAB);
                else
                    Send(host, doc, VSConstants.VSStd2KCmdID.TYPECHAR, c);
            }
        }
    }
}
