// Stand-in for the editor's statement completion window: it shows the completion set the language
// service handed to the view, selects the set's best match for the text of its extent as that text
// is typed, and commits the selection into the buffer, calling the set as the editor does.
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.TextManager.Interop;

namespace V3sHost
{
    public class CompletionWindow
    {
        private readonly VsHost _host;
        private readonly HostDocument _doc;
        private int _line, _start, _end;
        private int _selected = -1;

        /// <summary>
        /// The window opens on the set the view was given: the set's best match for the text of
        /// the extent is selected, and on a complete-word request a unique match is committed at
        /// once.
        /// </summary>
        public CompletionWindow(VsHost host, HostDocument doc)
        {
            _host = host;
            _doc = doc;
            if (!Active)
                return;
            bool completeWord = (_doc.View.CompletionFlags & (uint)UpdateCompletionFlags.UCS_COMPLETEWORD) != 0;
            _host.Ui.Invoke(() => Set.GetInitialExtent(out _line, out _start, out _end));
            if (Match() && completeWord)
                Commit('\0');
        }

        private IVsCompletionSet Set => _doc.View.CompletionSet;

        public bool Active => _host.Ui.Invoke(() => Set != null);

        /// <summary>
        /// The entries, as the window shows them: display text, then the description.
        /// </summary>
        public List<string> Items => _host.Ui.Invoke(() =>
        {
            var items = new List<string>();
            int count = Set?.GetCount() ?? 0;
            for (int i = 0; i < count; i++)
            {
                Set.GetDisplayText(i, out string text, new int[1]);
                Set.GetDescriptionText(i, out string description);
                items.Add(text + " | " + (description ?? "").Replace("\r", "").Replace("\n", " "));
            }
            return items;
        });

        public string Selected => _selected < 0 ? null : Items.ElementAtOrDefault(_selected);

        /// <summary>
        /// The text of the extent from its start to the caret.
        /// </summary>
        private string TextSoFar()
        {
            _doc.View.GetCaretPos(out _, out int col);
            _doc.Buffer.GetLineText(_line, _start, _line, col, out string text);
            return text;
        }

        /// <summary>
        /// Asks the set for its best match; true when the match is unique.
        /// </summary>
        private bool Match() => _host.Ui.Invoke(() =>
        {
            string soFar = TextSoFar();
            Set.GetBestMatch(soFar, soFar.Length, out int index, out uint flags);
            _selected = (flags & (uint)UpdateCompletionFlags.GBM_SELECT) != 0 ? index : -1;
            return (flags & (uint)UpdateCompletionFlags.GBM_UNIQUE) != 0;
        });

        /// <summary>
        /// Types the text at the caret, inside the extent.
        /// </summary>
        public void Type(string text)
        {
            _host.Ui.Invoke(() =>
            {
                _doc.View.GetCaretPos(out int line, out int col);
                _doc.Buffer.Replace(line, col, line, col, text);
                _doc.View.SetCaretPos(line, col + text.Length);
                _end += text.Length;
            });
            Match();
        }

        /// <summary>
        /// Escape: the window closes without a commit.
        /// </summary>
        public void Dismiss()
        {
            _host.Ui.Invoke(() =>
            {
                Set.Dismiss();
                _doc.View.CompletionSet = null;
            });
        }

        /// <summary>
        /// Commits with the character: a committed word replaces the extent and a character other
        /// than Enter, Tab or none follows it; a character the set does not take as a commit is
        /// typed. The window closes.
        /// </summary>
        public void Commit(char commitChar)
        {
            _host.Ui.Invoke(() =>
            {
                int hr = Set.OnCommit(TextSoFar(), _selected, _selected >= 0 ? 1 : 0, commitChar, out string word);
                _doc.View.GetCaretPos(out int line, out int col);
                string typed = commitChar == '\0' || commitChar == '\t' || hr == VSConstants.S_OK && commitChar == '\n' ? "" : commitChar.ToString();
                if (hr == VSConstants.S_OK)
                {
                    _doc.Buffer.Replace(_line, _start, _line, _end, word + typed);
                    _doc.View.SetCaretPos(_line, _start + word.Length + typed.Length);
                    (Set as IVsCompletionSetEx)?.OnCommitComplete();
                }
                else
                {
                    _doc.Buffer.Replace(line, col, line, col, typed);
                    _doc.View.SetCaretPos(line, col + typed.Length);
                }
                Set?.Dismiss();
                _doc.View.CompletionSet = null;
            });
        }
    }
}
