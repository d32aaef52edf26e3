// The verbs of the navigation jobs: each opens the file, puts the caret where the user clicked
// (one-based line and column, as the editor shows them), sends the editor's command through the
// view's command filters and prints what comes back.
using System;
using System.Linq;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using Dravotro.Core.Types;

namespace V3sHost
{
    public static partial class Verbs
    {
        /// <summary>
        /// complete FILE LINE COL [TYPED [COMMITCHAR]]: Ctrl+Space at the position; prints the
        /// completion list, the selected entry marked "&gt;" (a unique match is completed at once).
        /// TYPED is typed into the list, which narrows and selects its best match; COMMITCHAR
        /// (e.g. "\n" or ";") commits the selection, and the line is printed.
        /// </summary>
        public static void Complete(VsHost host, string[] args)
        {
            var doc = At(host, args);
            Command(host, doc, VSConstants.VSStd2KCmdID.COMPLETEWORD);
            var window = new CompletionWindow(host, doc);
            if (!window.Active)
            {
                Console.WriteLine("no completion list");
                PrintCaretLine(host, doc);
                return;
            }
            if (args.Length > 3)
                window.Type(args[3]);
            foreach (var item in window.Items)
                Console.WriteLine((item == window.Selected ? "> " : "  ") + item);
            if (args.Length > 4)
            {
                window.Commit(args[4].Replace("\\n", "\n")[0]);
                PrintCaretLine(host, doc);
            }
        }

        /// <summary>
        /// paraminfo FILE LINE COL: Ctrl+Shift+Space inside the parentheses of a call or
        /// instantiation; prints the signature the parameter information window shows, the
        /// current parameter in [brackets].
        /// </summary>
        public static void ParamInfo(VsHost host, string[] args)
        {
            var doc = At(host, args);
            Command(host, doc, VSConstants.VSStd2KCmdID.PARAMINFO);
            Console.WriteLine(MethodTip(host, doc) ?? "no parameter information");
        }

        /// <summary>
        /// The text of the view's method tip, or null when none is shown.
        /// </summary>
        internal static string MethodTip(VsHost host, HostDocument doc)
        {
            return host.Ui.Invoke(() =>
            {
                var data = (doc.LanguageService.GetSource(doc.View.View) as PrinoRia.LanguagePackage.VHDL.VhdlSource)?.GetMethodData();
                return data != null && data.IsDisplayed ? V3sHost.MethodTip.Text(data) : null;
            });
        }

        /// <summary>
        /// quickinfo FILE LINE COL [ENDLINE ENDCOL]: Alt+F1 (Edit.QuickInfo) at the position, or,
        /// with an end, the mouse resting on that selection; prints the text the quick info window
        /// is given.
        /// </summary>
        public static void QuickInfo(VsHost host, string[] args)
        {
            var doc = At(host, args);
            if (args.Length > 4)
                Hover(host, doc, new TextSpan { iStartLine = int.Parse(args[1]) - 1, iStartIndex = int.Parse(args[2]) - 1, iEndLine = int.Parse(args[3]) - 1, iEndIndex = int.Parse(args[4]) - 1 });
            else
                Command(host, doc, VSConstants.VSStd2KCmdID.QUICKINFO);
            Console.WriteLine(QuickInfoText(host));
        }

        /// <summary>
        /// The mouse rests on the span: the editor selects it and asks the view's text view
        /// filter for its data tip.
        /// </summary>
        internal static void Hover(VsHost host, HostDocument doc, TextSpan span)
        {
            host.Ui.Invoke(() =>
            {
                doc.View.SetSelection(span.iStartLine, span.iStartIndex, span.iEndLine, span.iEndIndex);
                var filter = doc.View.Filters.Reverse().OfType<IVsTextViewFilter>().First();
                filter.GetDataTipText(new[] { span }, out _);
            });
            host.Ide.Settle();
        }

        /// <summary>
        /// The text the package gave its quick info window, as plain text.
        /// </summary>
        internal static string QuickInfoText(VsHost host)
        {
            return host.Ui.Invoke(() => V3sCore.ToolWindows.QuickInfo.FormattedText?.GetText(FormatterOutputMode.Plain) ?? "");
        }

        /// <summary>
        /// goto FILE LINE COL: F12 (Edit.GoToDefinition) on the symbol; prints where the caret is
        /// then, in the active document.
        /// </summary>
        public static void Goto(VsHost host, string[] args)
        {
            var doc = At(host, args);
            Command(host, doc, VSConstants.VSStd97CmdID.GotoDefn);
            PrintCaretLine(host, doc);
            foreach (var sym in Definitions(host, doc, int.Parse(args[1]) - 1, int.Parse(args[2]) - 1).Skip(1).Any() ? Definitions(host, doc, int.Parse(args[1]) - 1, int.Parse(args[2]) - 1) : new VhdlSymbolList())
                Console.WriteLine("find symbols: " + sym.FullPath + "(" + (sym.Location.Line + 1) + "," + (sym.Location.Column + 1) + "): " + sym.CodeLine.Trim());
        }

        /// <summary>
        /// The definitions that F12 found, as its authoring scope hands them on: one is jumped
        /// to, several go to the Find Symbols list (a tool window that cannot be made here).
        /// </summary>
        internal static VhdlSymbolList Definitions(VsHost host, HostDocument doc, int line, int col)
        {
            return host.Ui.Invoke(() =>
            {
                V3sCore.ScopeTreeManager.TryGetFileScope(doc.Path, out IV3sFileScope fileScope);
                var list = fileScope.Tree.AuthoringScope.V3sGoto(VSConstants.VSStd97CmdID.GotoDefn, line, col);
                list.Sort((a, b) => a.FullPath.CompareTo(b.FullPath) != 0 ? a.FullPath.CompareTo(b.FullPath) : a.Location.Line != b.Location.Line ? a.Location.Line.CompareTo(b.Location.Line) : a.Location.Column.CompareTo(b.Location.Column));
                return list;
            });
        }

        /// <summary>
        /// Opens the document, lets it be parsed, and puts the caret at LINE COL of the arguments.
        /// </summary>
        internal static HostDocument At(VsHost host, string[] args)
        {
            var doc = host.Ide.Open(args[0]);
            host.Ide.Settle();
            host.Ui.Invoke(() => doc.View.SetCaretPos(int.Parse(args[1]) - 1, int.Parse(args[2]) - 1));
            host.Ide.Idle();
            return doc;
        }

        /// <summary>
        /// Sends an editor command through the view's command filters, then lets the IDE idle
        /// until the parses it started have reported back.
        /// </summary>
        internal static void Command(VsHost host, HostDocument doc, VSConstants.VSStd2KCmdID id)
        {
            host.Ui.Invoke(() => doc.View.Exec(typeof(VSConstants.VSStd2KCmdID).GUID, (uint)id));
            host.Ide.Settle();
        }

        internal static void Command(VsHost host, HostDocument doc, VSConstants.VSStd97CmdID id)
        {
            host.Ui.Invoke(() => doc.View.Exec(typeof(VSConstants.VSStd97CmdID).GUID, (uint)id));
            host.Ide.Settle();
        }

        internal static void PrintCaretLine(VsHost host, HostDocument doc)
        {
            host.Ui.Invoke(() =>
            {
                var active = host.Ide.ActiveDocument;
                active.View.GetCaretPos(out int line, out int col);
                Console.WriteLine("caret: " + active.Name + "(" + (line + 1) + "," + (col + 1) + "): " + active.Buffer.GetLine(line));
            });
        }
    }
}
