// The verbs of the editing aids: keyword and brace matching, formatting, smart indent, smart
// paste and snippets, each sent to the package as the editor's command for the user's action.
// Lines and columns are counted from 1.
using System;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.TextManager.Interop;

namespace V3sHost
{
    public static partial class Verbs
    {
        /// <summary>
        /// match FILE LINE COL: puts the caret there and lets the IDE idle, then prints the
        /// highlighted spans, one a line: line:col-line:col text.
        /// </summary>
        public static void Match(VsHost host, string[] args)
        {
            var doc = OpenAt(host, args, out int line, out int col);
            foreach (var s in Editing.Match(host, doc, line, col))
            {
                doc.Buffer.GetLineText(s.iStartLine, s.iStartIndex, s.iEndLine, s.iEndIndex, out string text);
                Console.WriteLine("highlighted: " + (s.iStartLine + 1) + ":" + (s.iStartIndex + 1) + "-" + (s.iEndLine + 1) + ":" + (s.iEndIndex + 1) + " " + text);
            }
        }

        /// <summary>
        /// format FILE [LINE ENDLINE]: Format Document, or Format Selection of the lines; the
        /// formatting popup, when the settings show it, is closed with OK. Prints the text and the
        /// undo steps it took.
        /// </summary>
        public static void Format(VsHost host, string[] args)
        {
            var doc = host.Ide.Open(args[0]);
            host.Ide.Settle();
            host.Dialogs.Handle<PrinoRia.ProjectPackage.ToolWindows.FormattingForm>(f => ((System.Windows.Forms.Button)f.Controls.Find("btnOK", true)[0]).PerformClick());
            int steps = doc.Buffer.UndoSteps.Count;
            if (args.Length > 2)
            {
                int endLine = int.Parse(args[2]) - 1;
                host.Ui.Invoke(() => doc.View.SetSelection(int.Parse(args[1]) - 1, 0, endLine, doc.Buffer.GetLine(endLine).Length));
                Keyboard.Send(host, doc, VSConstants.VSStd2KCmdID.FORMATSELECTION);
            }
            else
            {
                Keyboard.Send(host, doc, VSConstants.VSStd2KCmdID.FORMATDOCUMENT);
            }
            PrintText(doc);
            Console.WriteLine("undo steps: " + (doc.Buffer.UndoSteps.Count - steps));
        }

        /// <summary>
        /// keys FILE LINE COL TEXT: types the text at the place (\n is Enter, \t is Tab) and
        /// prints the text.
        /// </summary>
        public static void Keys(VsHost host, string[] args)
        {
            var doc = OpenAt(host, args, out int line, out int col);
            host.Ui.Invoke(() => doc.View.SetCaretPos(line, col));
            Keyboard.Type(host, doc, args[3].Replace("\\n", "\n").Replace("\\t", "\t"));
            PrintText(doc);
        }

        /// <summary>
        /// paste FILE LINE COL TEXTFILE: puts the text file on the clipboard and pastes it at the
        /// place; prints the text.
        /// </summary>
        public static void Paste(VsHost host, string[] args)
        {
            var doc = OpenAt(host, args, out int line, out int col);
            string text = File.ReadAllText(args[3]);
            host.Ui.Invoke(() =>
            {
                System.Windows.Forms.Clipboard.SetText(text);
                doc.View.SetCaretPos(line, col);
            });
            Keyboard.Send(host, doc, VSConstants.VSStd97CmdID.Paste);
            PrintText(doc);
        }

        /// <summary>
        /// snippet FILE LINE COL SHORTCUT [FIELD=VALUE...]: types the shortcut and Tab; the fields
        /// are then set as the user does. Prints the text and the fields.
        /// </summary>
        public static void Snippet(VsHost host, string[] args)
        {
            var doc = OpenAt(host, args, out int line, out int col);
            host.Ui.Invoke(() => doc.View.SetCaretPos(line, col));
            Keyboard.Type(host, doc, args[3] + "\t");
            SetFields(host, doc, args.Skip(4));
        }

        /// <summary>
        /// insertsnippet FILE LINE COL TITLE [FIELD=VALUE...]: Insert Snippet, choosing the title
        /// in the picker. surround FILE LINE ENDLINE TITLE [FIELD=VALUE...]: Surround With, around
        /// the lines.
        /// </summary>
        public static void InsertSnippet(VsHost host, string[] args) => Picker(host, args, VSConstants.VSStd2KCmdID.INSERTSNIPPET);

        public static void Surround(VsHost host, string[] args) => Picker(host, args, VSConstants.VSStd2KCmdID.SURROUNDWITH);

        private static void Picker(VsHost host, string[] args, VSConstants.VSStd2KCmdID command)
        {
            var doc = host.Ide.Open(args[0]);
            host.Ide.Settle();
            int line = int.Parse(args[1]) - 1, second = int.Parse(args[2]) - 1;
            host.Ui.Invoke(() =>
            {
                if (command == VSConstants.VSStd2KCmdID.SURROUNDWITH)
                    doc.View.SetSelection(line, 0, second + 1, 0);
                else
                    doc.View.SetCaretPos(line, second);
            });
            host.TextManager.Expansions.Choices.Enqueue(args[3]);
            Keyboard.Send(host, doc, command);
            Console.WriteLine("picker: " + string.Join(" | ", host.TextManager.Expansions.Offered));
            SetFields(host, doc, args.Skip(4));
        }

        private static void SetFields(VsHost host, HostDocument doc, System.Collections.Generic.IEnumerable<string> fields)
        {
            var session = doc.Buffer.Expansion;
            foreach (var f in fields.Select(f => f.Split(new[] { '=' }, 2)))
                host.Ui.Invoke(() => session.SetField(f[0], f[1]));
            PrintText(doc);
            if (session != null)
                foreach (var f in host.Ui.Invoke(() => session.Describe().ToList()))
                    Console.WriteLine("field: " + f);
        }

        private static HostDocument OpenAt(VsHost host, string[] args, out int line, out int col)
        {
            var doc = host.Ide.Open(args[0]);
            host.Ide.Settle();
            line = int.Parse(args[1]) - 1;
            col = int.Parse(args[2]) - 1;
            return doc;
        }

        private static void PrintText(HostDocument doc)
        {
            doc.Buffer.GetLineCount(out int count);
            for (int i = 0; i < count; i++)
                Console.WriteLine((i + 1).ToString().PadLeft(3) + "| " + doc.Buffer.GetLine(i));
        }
    }

    /// <summary>
    /// The editing aids as the user reaches them.
    /// </summary>
    public static class Editing
    {
        /// <summary>
        /// Moves the caret and lets the IDE idle until the package has highlighted what matches.
        /// </summary>
        public static TextSpan[] Match(VsHost host, HostDocument doc, int line, int col)
        {
            host.Ui.Invoke(() =>
            {
                doc.View.Highlighted = null;
                doc.View.SetCaretPos(line, col);
            });
            host.Ide.Idle();
            host.Ide.Settle();
            return doc.View.Highlighted ?? new TextSpan[0];
        }
    }
}
