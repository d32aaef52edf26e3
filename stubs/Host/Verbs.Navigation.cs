// The verbs of navigation: each opens the file, puts the caret where the user clicked
// (one-based line and column, as the editor shows them), sends the editor's command through the
// view's command filters and prints what comes back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.ProjectPackage.ToolWindows;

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
            var doc = At(host, args[0], int.Parse(args[1]), int.Parse(args[2]));
            Command(host, doc, VSConstants.VSStd2KCmdID.COMPLETEWORD);
            var window = new CompletionWindow(host, doc);
            if (!window.Active)
            {
                Console.WriteLine("no completion list");
                PrintCaretLine(host);
                return;
            }
            if (args.Length > 3)
                window.Type(args[3]);
            foreach (var item in window.Items)
                Console.WriteLine((item == window.Selected ? "> " : "  ") + item);
            if (args.Length > 4)
            {
                window.Commit(args[4].Replace("\\n", "\n")[0]);
                PrintCaretLine(host);
            }
        }

        /// <summary>
        /// paraminfo FILE LINE COL: Ctrl+Shift+Space inside the parentheses of a call or
        /// instantiation; prints the signature the parameter information window shows, the
        /// current parameter in [brackets].
        /// </summary>
        public static void ParamInfo(VsHost host, string[] args)
        {
            var doc = At(host, args[0], int.Parse(args[1]), int.Parse(args[2]));
            Command(host, doc, VSConstants.VSStd2KCmdID.PARAMINFO);
            Console.WriteLine(MethodTip(host, doc) ?? "no parameter information");
        }

        /// <summary>
        /// The text of the view's method tip, or null when none is shown.
        /// </summary>
        public static string MethodTip(VsHost host, HostDocument doc)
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
            var doc = At(host, args[0], int.Parse(args[1]), int.Parse(args[2]));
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
        public static void Hover(VsHost host, HostDocument doc, TextSpan span)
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
        public static string QuickInfoText(VsHost host)
        {
            return host.Ui.Invoke(() => V3sCore.ToolWindows.QuickInfo.FormattedText?.GetText(FormatterOutputMode.Plain) ?? "");
        }

        /// <summary>
        /// goto FILE LINE COL: F12 (Edit.GoToDefinition) on the symbol; prints where the caret is
        /// then, in the active document.
        /// </summary>
        public static void Goto(VsHost host, string[] args)
        {
            var doc = At(host, args[0], int.Parse(args[1]), int.Parse(args[2]));
            HideFindSymbols(host);
            Command(host, doc, VSConstants.VSStd97CmdID.GotoDefn);
            PrintCaretLine(host);
            PrintFindSymbols(host);
        }

        /// <summary>
        /// references FILE LINE COL: Shift+F12 (Find All References) on the symbol; prints the
        /// Find Symbols list it fills: its summary, then file(line:column): code for each
        /// reference.
        /// </summary>
        public static void References(VsHost host, string[] args)
        {
            var doc = At(host, args[0], int.Parse(args[1]), int.Parse(args[2]));
            HideFindSymbols(host);
            Command(host, doc, VSConstants.VSStd97CmdID.FindReferences);
            PrintFindSymbols(host);
        }

        /// <summary>
        /// rename FILE LINE COL NEWNAME: F2 (Rename) on the symbol. The rename dialog is printed and
        /// answered with NEWNAME and Rename (cancelled for "-", or when Rename stays disabled);
        /// then each line the rename changed in the open documents, their undo steps and the
        /// Error List.
        /// </summary>
        public static void Rename(VsHost host, string[] args)
        {
            var doc = At(host, args[0], int.Parse(args[1]), int.Parse(args[2]));
            var before = host.Ide.Documents.ToDictionary(d => d, d => d.Buffer.Text);
            host.Dialogs.Handle<RenameForm>(form =>
            {
                foreach (var line in RenameDialog(form))
                    Console.WriteLine("rename dialog: " + line);
                if (args[3] == "-")
                {
                    form.DialogResult = DialogResult.Cancel;
                    return;
                }
                form.Controls.Find("txtNewName", true).Single().Text = args[3];
                var ok = (Button)form.Controls.Find("btnOK", true).Single();
                if (ok.Enabled)
                {
                    ok.PerformClick();
                    return;
                }
                Console.WriteLine("rename dialog: Rename disabled: " + form.Controls.Find("lblNameError", true).Single().Text);
                form.DialogResult = DialogResult.Cancel;
            });
            Command(host, doc, VSConstants.VSStd2KCmdID.RENAME);
            foreach (var d in host.Ide.Documents)
            {
                var old = before.TryGetValue(d, out string text) ? text.Split('\n') : new string[0];
                var now = d.Buffer.Text.Split('\n');
                for (int i = 0; i < now.Length; i++)
                    if (i >= old.Length || old[i] != now[i])
                        Console.WriteLine(d.Name + "(" + (i + 1) + "): " + now[i].TrimEnd('\r'));
                Console.WriteLine(d.Name + ": " + d.Buffer.UndoSteps.Count + " undo step(s)");
            }
            PrintErrors(host);
        }

        /// <summary>
        /// What the rename dialog shows: old name, warning, summary, then the preview rows.
        /// </summary>
        public static List<string> RenameDialog(Form form)
        {
            Func<string, string> text = name => form.Controls.Find(name, true).Single().Text;
            var lines = new List<string> { "old name " + text("txtOldName"), "warning " + text("lblWarning"), text("lblSummary") };
            foreach (DataGridViewRow row in ((DataGridView)form.Controls.Find("gridPreview", true).Single()).Rows)
                lines.Add(row.Cells[0].Value + "" + row.Cells[1].Value + ": " + ((DataGridHighlightedTextCell.HighlightedTextCellStruct)row.Cells[2].Value).Text);
            return lines;
        }

        /// <summary>
        /// navbar FILE [LINE COL] [ENTRY]: the navigation bar of the document with the caret at
        /// LINE COL: both drop-downs, the selected entries marked "&gt;". With ENTRY, the first
        /// entry that starts with it is chosen and the caret's line printed.
        /// </summary>
        public static void NavBar(VsHost host, string[] args)
        {
            var doc = args.Length > 2 ? At(host, args[0], int.Parse(args[1]), int.Parse(args[2])) : host.Ide.Open(args[0]);
            host.Ide.Settle();
            foreach (var line in NavigationBar(host, doc))
                Console.WriteLine(line);
            string entry = args.Length == 2 ? args[1] : args.Length > 3 ? args[3] : null;
            if (entry == null)
                return;
            host.Ui.Invoke(() =>
            {
                var bar = doc.CodeWindow.Bar;
                for (int combo = 0; combo < bar.Selection.Length; combo++)
                {
                    int index = Entries(bar, combo).FindIndex(e => e.StartsWith(entry));
                    if (index >= 0)
                    {
                        // The bar moves the caret, then gives the view the focus through user32,
                        // which Mono does not have.
                        try { bar.Client.OnItemChosen(combo, index); } catch (EntryPointNotFoundException) { }
                        break;
                    }
                }
            });
            host.Ide.Idle();
            PrintCaretLine(host);
        }

        /// <summary>
        /// The navigation bar's drop-downs, "types:" then "members:", the selected entry marked.
        /// </summary>
        public static List<string> NavigationBar(VsHost host, HostDocument doc)
        {
            return host.Ui.Invoke(() =>
            {
                var bar = doc.CodeWindow.Bar;
                var lines = new List<string>();
                for (int combo = 0; combo < bar.Selection.Length; combo++)
                {
                    lines.Add(combo == 0 ? "types:" : "members:");
                    var entries = Entries(bar, combo);
                    for (int i = 0; i < entries.Count; i++)
                        lines.Add((i == bar.Selection[combo] ? "> " : "  ") + entries[i]);
                }
                return lines;
            });
        }

        private static List<string> Entries(DropdownBar bar, int combo)
        {
            bar.Client.GetComboAttributes(combo, out uint count, out _, out _);
            return Enumerable.Range(0, (int)count).Select(i => { bar.Client.GetEntryText(combo, i, out string text); return text; }).ToList();
        }

        /// <summary>
        /// The Find Symbols tool window's summary line and rows (file(line:column): code), if the
        /// window is shown.
        /// </summary>
        public static List<string> FindSymbols(VsHost host)
        {
            return host.Ui.Invoke(() =>
            {
                var list = new List<string>();
                var pane = host.LanguagePackage.FindToolWindow(typeof(V3sFindSymbolsToolwindow), 0, false);
                if (pane == null || !((ToolWindowFrame)StandIn.TargetOf(pane.Frame)).Visible)
                    return list;
                var control = (Control)pane.Window;
                list.Add(control.Controls.Find("lblSummary", true).Single().Text);
                foreach (DataGridViewRow row in ((DataGridView)control.Controls.Find("gridSymbols", true).Single()).Rows)
                    list.Add(Path.GetFileName(row.Cells[1].Value as string) + row.Cells[2].Value + ": " + ((DataGridHighlightedTextCell.HighlightedTextCellStruct)row.Cells[3].Value).Text);
                return list;
            });
        }

        /// <summary>
        /// The user closes the Find Symbols tool window.
        /// </summary>
        public static void HideFindSymbols(VsHost host)
        {
            host.Ui.Invoke(() => (host.LanguagePackage.FindToolWindow(typeof(V3sFindSymbolsToolwindow), 0, false)?.Frame as IVsWindowFrame)?.Hide());
        }

        /// <summary>
        /// The Find Symbols list, one "find symbols:" line each.
        /// </summary>
        public static void PrintFindSymbols(VsHost host)
        {
            foreach (var line in FindSymbols(host))
                Console.WriteLine("find symbols: " + line);
        }

        /// <summary>
        /// Opens the document, lets it be parsed, and puts the caret at the one-based line and
        /// column.
        /// </summary>
        public static HostDocument At(VsHost host, string path, int line, int col)
        {
            var doc = host.Ide.Open(path);
            host.Ide.Settle();
            host.Ui.Invoke(() => doc.View.SetCaretPos(line - 1, col - 1));
            host.Ide.Idle();
            return doc;
        }

        /// <summary>
        /// Sends an editor command through the view's command filters, then lets the IDE idle
        /// until the parses it started have reported back. Before it, the IDE has had its idle
        /// time since the caret last moved, as when the user presses a key.
        /// </summary>
        public static void Command(VsHost host, HostDocument doc, VSConstants.VSStd2KCmdID id)
        {
            host.Ide.Settle();
            host.Ui.Invoke(() => doc.View.Exec(typeof(VSConstants.VSStd2KCmdID).GUID, (uint)id));
            host.Ide.Settle();
        }

        public static void Command(VsHost host, HostDocument doc, VSConstants.VSStd97CmdID id)
        {
            host.Ide.Settle();
            host.Ui.Invoke(() => doc.View.Exec(typeof(VSConstants.VSStd97CmdID).GUID, (uint)id));
            host.Ide.Settle();
        }

        /// <summary>
        /// The caret in the active document: file(line,column): line.
        /// </summary>
        public static void PrintCaretLine(VsHost host)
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
