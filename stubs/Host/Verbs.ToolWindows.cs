// The verbs of the tool windows: each sends the menu command that shows one (its control in a
// plain form, as the tool window frame holds it), acts as the user in it, and prints what it shows
// and where the caret went.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Dravotro.Common;
using PrinoRia.ProjectPackage.ToolWindows;

namespace V3sHost
{
    public static partial class Verbs
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// hierarchy FILE.v3sproj [ACTION...]: opens the solution and sends command 0x92 (Hierarchy
        /// view), then acts in order: "filter TEXT", "sort name|type|location", "freeze", "refresh",
        /// "top" (top-level entity as root), "file DOC" (DOC's file as root), "root NODE" and "goto
        /// NODE" (context menu Set as Root, a click on the node; NODE by its texts, e.g.
        /// "rtl(top)/work.counter: u_cnt"), "edit FILE LINE TEXT" (inserts the line before LINE and
        /// saves).
        /// Prints the tree after each, highlighted nodes marked with *.
        /// </summary>
        public static void Hierarchy(VsHost host, string[] args)
        {
            OpenProject(host, args[0]);
            Console.WriteLine("hierarchy view: " + HResult(ExecMenuCommand(host, 0x92)));
            var control = ToolWindowControl(host, typeof(V3sHierarchyToolwindow));
            PrintHierarchy(host, control);
            for (int i = 1; i < args.Length; i++)
            {
                string action = args[i];
                var tree = (TreeView)Find(control, "tvHierarchy");
                switch (action)
                {
                    case "filter":
                        action += " " + args[++i];
                        host.Ui.Invoke(() => ((ToolStripTextBox)Item(control, "txtFilter")).Text = args[i]);
                        break;
                    case "sort":
                        action += " " + args[++i];
                        host.Ui.Invoke(() => ((ToolStripDropDownButton)Item(control, "btnSortBy")).DropDownItems.Cast<ToolStripItem>().Single(m => m.Text.Equals(args[i], StringComparison.OrdinalIgnoreCase)).PerformClick());
                        break;
                    case "freeze":
                    case "refresh":
                    case "top":
                        var button = action == "freeze" ? "btnFreeze" : action == "refresh" ? "btnRefresh" : "btnReset";
                        host.Ui.Invoke(() => Item(control, button).PerformClick());
                        break;
                    case "file":
                        action += " " + args[++i];
                        host.Ide.Open(args[i]);
                        host.Ide.Settle();
                        host.Ui.Invoke(() => Item(control, "btnSetToFile").PerformClick());
                        break;
                    case "root":
                        action += " " + args[++i];
                        Console.WriteLine("menu: " + string.Join(", ", ContextMenu(host, control, tree, args[i], "Set as Root")));
                        break;
                    case "goto":
                        action += " " + args[++i];
                        ClickNode(host, tree, args[i], MouseButtons.Left);
                        action += ", caret " + Caret(host);
                        break;
                    case "edit":
                        action += " " + args[i + 1] + " " + args[i + 2];
                        Edit(host, args[++i], int.Parse(args[++i]), args[++i]);
                        break;
                }
                Console.WriteLine("--- " + action);
                PrintHierarchy(host, control);
            }
        }

        /// <summary>
        /// library FILE.v3sproj [ACTION...]: opens the solution and sends command 0x91 (Library
        /// view), then acts in order: "details few|normal|all", "sort name|type|location",
        /// "stdlibs" (standard libraries on/off), and the context menu of a node (by its texts, e.g.
        /// "work/counter"): "goto NODE", "references NODE", "rename NODE", "testbench NODE".
        /// Prints the tree after each button, the menu, the caret, the Find Symbols list and the
        /// dialogs shown after each menu item.
        /// </summary>
        public static void Library(VsHost host, string[] args)
        {
            OpenProject(host, args[0]);
            Console.WriteLine("library view: " + HResult(ExecMenuCommand(host, 0x91)));
            var control = ToolWindowControl(host, typeof(V3sLibraryToolwindow));
            var tree = (TreeView)Find(control, "tvLibraries");
            PrintTree(host, tree);
            var items = new Dictionary<string, string> { ["goto"] = "Goto Declaration", ["references"] = "Find References", ["rename"] = "Rename...", ["testbench"] = "Create Testbench..." };
            for (int i = 1; i < args.Length; i++)
            {
                string action = args[i];
                if (items.ContainsKey(action))
                {
                    Console.WriteLine("--- " + action + " " + args[i + 1]);
                    int shown = host.Dialogs.Shown.Count;
                    Console.WriteLine("menu: " + string.Join(", ", ContextMenu(host, control, tree, args[++i], items[action])));
                    host.Ide.Settle();
                    Console.WriteLine("caret: " + Caret(host));
                    foreach (var row in FindSymbolsRows(host))
                        Console.WriteLine("find symbols: " + row);
                    foreach (var dialog in host.Dialogs.Shown.Skip(shown))
                        Console.WriteLine("dialog: " + dialog);
                    continue;
                }
                string button = (action == "stdlibs" ? "btnShowStdLibs" : action == "details" ? "btnDetails" : "btnSort")
                    + (action == "stdlibs" ? "" : char.ToUpper(args[++i][0]) + args[i].Substring(1));
                host.Ui.Invoke(() => Item(control, button).PerformClick());
                Console.WriteLine("--- " + action + (action == "stdlibs" ? "" : " " + args[i]));
                PrintTree(host, tree);
            }
        }

        /// <summary>
        /// findsymbols [FILE.v3sproj] FILE LINE COL [ROW]: opens the solution if given, puts the
        /// caret on LINE and COL of FILE (from 1) and sends Find All References, which hands the
        /// symbols found to the Find Symbols tool window; then sends command 0x90 (Find Symbols),
        /// prints the rows, clicks row ROW (from 1) and prints the caret.
        /// </summary>
        public static void FindSymbols(VsHost host, string[] args)
        {
            if (args[0].EndsWith(".v3sproj", StringComparison.OrdinalIgnoreCase))
            {
                OpenProject(host, args[0]);
                args = args.Skip(1).ToArray();
            }
            var doc = host.Ide.Open(args[0]);
            host.Ide.Settle();
            host.Ui.Invoke(() =>
            {
                doc.View.SetCaretPos(int.Parse(args[1]) - 1, int.Parse(args[2]) - 1);
                doc.View.Exec(VSConstants.GUID_VSStandardCommandSet97, (uint)VSConstants.VSStd97CmdID.FindReferences);
            });
            host.Ide.Settle();
            Console.WriteLine("find symbols: " + HResult(ExecMenuCommand(host, 0x90)));
            foreach (var row in FindSymbolsRows(host))
                Console.WriteLine(row);
            if (args.Length > 3)
            {
                ClickRow(host, int.Parse(args[3]) - 1);
                Console.WriteLine("row " + args[3] + ": caret " + Caret(host));
            }
        }

        /// <summary>
        /// quicksearch FILE.v3sproj [shift] [ACTION...]: opens the solution and sends command 0x73
        /// (Quick Search), or with "shift" presses the left Shift key twice in the main window, then
        /// acts in order: "type TEXT" (the search text), "option NAME" (clicks an option of the
        /// options popup: files, entities, packages, instances, symbols), "down" (the Down key),
        /// "enter" (the Return key on the chosen result). Prints the results after each, the
        /// chosen one marked with &gt;, and the caret after "enter".
        /// </summary>
        public static void QuickSearch(VsHost host, string[] args)
        {
            OpenProject(host, args[0]);
            int i = 1;
            if (args.Length > 1 && args[1] == "shift")
            {
                i++;
                PressShiftTwice(host);
                Console.WriteLine("double left shift");
            }
            else
                Console.WriteLine("quick search: " + HResult(ExecMenuCommand(host, 0x73)));
            PrintQuickSearch(host);
            for (; i < args.Length; i++)
            {
                string action = args[i];
                var form = QuickSearchForm(host);
                switch (action)
                {
                    case "type":
                        action += " " + args[++i];
                        host.Ui.Invoke(() => Find(form, "txtSearch").Text = args[i]);
                        break;
                    case "option":
                        action += " " + args[++i];
                        var names = new Dictionary<string, string> { ["files"] = "chkProjectFiles", ["entities"] = "chkEntities", ["packages"] = "chkPackages", ["instances"] = "chkInstances", ["symbols"] = "chkSymbols" };
                        host.Ui.Invoke(() =>
                        {
                            ((Button)Find(form, "btnOptions")).PerformClick();
                            var options = Application.OpenForms.OfType<QuickSearchOptions>().Single();
                            var box = (CheckBox)Find(options, names[args[i]]);
                            box.Checked = !box.Checked;
                            options.Hide();
                        });
                        break;
                    case "down":
                    case "enter":
                        host.Ui.Invoke(() => typeof(QuickSearch).GetMethod("ProcessCmdKey", Private).Invoke(form, new object[] { new Message(), action == "down" ? System.Windows.Forms.Keys.Down : System.Windows.Forms.Keys.Return }));
                        break;
                }
                Console.WriteLine("--- " + action);
                if (action == "enter")
                {
                    host.Ide.Settle();
                    Console.WriteLine("caret: " + Caret(host));
                }
                PrintQuickSearch(host);
            }
        }

        /// <summary>
        /// The user presses and releases the left Shift key twice in the main window: the main
        /// window gets the focus, which switches the package's keyboard hook on, and the key
        /// events reach the hook as Windows hands them to a low-level keyboard hook (the
        /// virtual key code first in the hook data).
        /// </summary>
        public static void PressShiftTwice(VsHost host)
        {
            host.Ui.Invoke(() => host.Ide.Dte.EventsTarget.WindowEventsTarget.RaiseActivated(host.Ide.MainWindow.Automation, (host.Ide.ActiveToolWindow ?? host.Ide.ActiveDocument?.Window ?? host.Ide.MainWindow).Automation));
            SendToHook(host, V3sCore.KeyboardEvents, (int)System.Windows.Forms.Keys.LShiftKey, 0x100, 0x101, 0x100, 0x101);
        }

        /// <summary>
        /// The quick search popup last opened, if it is shown.
        /// </summary>
        public static QuickSearch QuickSearchForm(VsHost host) => host.Ui.Invoke(() => Application.OpenForms.OfType<QuickSearch>().LastOrDefault(f => f.Visible));

        /// <summary>
        /// The entries of the quick search results: group headers in [], "more..." entries, and
        /// each result as name (kind: library.name), file and line:column; the chosen one marked
        /// with &gt;.
        /// </summary>
        public static List<string> QuickSearchResults(VsHost host)
        {
            return host.Ui.Invoke(() =>
            {
                var results = Application.OpenForms.OfType<QuickSearchResults>().LastOrDefault(f => f.Visible);
                if (results == null)
                    return new List<string> { "(no quick search)" };
                var list = (ListBox)Find(results, "lstResults");
                return list.Items.Cast<QuickSearch.SearchDataType>().Select((e, n) => (n == list.SelectedIndex ? "> " : "  ")
                    + (e.Type.HasFlag(PrinoRia.ProjectPackage.ToolWindows.QuickSearch.SearchType.Separator) ? "[" + e.DisplayName + "]"
                    : e.DisplayName + (e.Object is Dravotro.Core.Language.Vhdl.Parsing.VhdlSymbolBase sym ? " (" + sym.TypeId + ": " + sym.Library + "." + sym.Name + ")" : "")
                      + (e.Type.HasFlag(PrinoRia.ProjectPackage.ToolWindows.QuickSearch.SearchType.ProjectFile) || string.IsNullOrEmpty(e.URL) ? "" : " " + Path.GetFileName(e.URL) + "(" + (e.Location.Line + 1) + ":" + (e.Location.Column + 1) + ")"))).ToList();
            });
        }

        private static void PrintQuickSearch(VsHost host)
        {
            foreach (var line in QuickSearchResults(host))
                Console.WriteLine(line);
        }

        /// <summary>
        /// findresults [mouse] TEXT LINE FILE...: Find in Files of TEXT in the files fills Find
        /// Results 1, then the user double-clicks its line LINE (from 1, the heading is line 1),
        /// which the IDE sends as GotoErrorTag to the priority command targets; with "mouse" the
        /// user clicks the line twice and the button releases reach the package's mouse hook.
        /// Prints the window's text, the command's answer and the caret.
        /// </summary>
        public static void FindResults(VsHost host, string[] args)
        {
            bool mouse = args[0] == "mouse";
            args = args.Skip(mouse ? 1 : 0).ToArray();
            var window = new FindResults(host);
            window.Find(args[0], args.Skip(2));
            Console.Write(host.Ui.Invoke(() => window.View.Buffer.Text));
            int line = int.Parse(args[1]) - 1;
            if (mouse)
            {
                window.Click(line);
                ReleaseLeftButtonTwice(host);
                Console.WriteLine("two clicks on line " + args[1]);
            }
            else
            {
                int hr = window.DoubleClick(line);
                Console.WriteLine("double click on line " + args[1] + ": " + (hr == (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED ? "passed on to the IDE" : HResult(hr)));
            }
            host.Ide.Settle();
            Console.WriteLine("caret: " + Caret(host));
        }

        /// <summary>
        /// The left mouse button is released twice, as Windows hands it to a low-level mouse hook
        /// (the screen point first in the hook data).
        /// </summary>
        public static void ReleaseLeftButtonTwice(VsHost host) => SendToHook(host, V3sCore.MouseEvents, 0, 0x202, 0x202);

        /// <summary>
        /// The messages reach the package's input hook with the hook data starting with the value.
        /// </summary>
        public static void SendToHook(VsHost host, V3sInputHook hook, int value, params int[] messages)
        {
            host.Ui.Invoke(() =>
            {
                var data = System.Runtime.InteropServices.Marshal.AllocHGlobal(24);
                try
                {
                    System.Runtime.InteropServices.Marshal.WriteInt32(data, value);
                    System.Runtime.InteropServices.Marshal.WriteInt32(data, 4, value);
                    var onEvent = typeof(V3sInputHook).GetMethod("OnEvent", Private);
                    foreach (int message in messages)
                        onEvent.Invoke(hook, new object[] { message, data });
                }
                finally
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(data);
                }
            });
        }

        /// <summary>
        /// The user clicks a row (from 0) of the Find Symbols list.
        /// </summary>
        public static void ClickRow(VsHost host, int row)
        {
            var grid = (DataGridView)Find(ToolWindowControl(host, typeof(V3sFindSymbolsToolwindow)), "gridSymbols");
            host.Ui.Invoke(() => typeof(DataGridView).GetMethod("OnCellClick", Private).Invoke(grid, new object[] { new DataGridViewCellEventArgs(3, row) }));
        }

        /// <summary>
        /// The rows of the Find Symbols tool window, if it is shown: its summary line, then each
        /// row as glyph number, file(line:column) and code, the highlighted part in [].
        /// </summary>
        public static List<string> FindSymbolsRows(VsHost host)
        {
            var frame = Frame(host, typeof(V3sFindSymbolsToolwindow));
            if (frame == null || !frame.Visible)
                return new List<string>();
            var control = ToolWindowControl(host, typeof(V3sFindSymbolsToolwindow));
            return host.Ui.Invoke(() =>
            {
                var rows = new List<string> { Find(control, "lblSummary").Text };
                foreach (DataGridViewRow row in ((DataGridView)Find(control, "gridSymbols")).Rows)
                {
                    var code = (DataGridHighlightedTextCell.HighlightedTextCellStruct)row.Cells[3].Value;
                    string text = code.Text;
                    if (code.HighlightStartIndex >= 0)
                        text = text.Insert(code.HighlightStartIndex + code.HighlightLength, "]").Insert(code.HighlightStartIndex, "[");
                    int glyph = row.Cells[0].Value == null ? -1 : V3sCore.Glyphs.V3sGlyphs.IndexOf((Bitmap)row.Cells[0].Value);
                    rows.Add("glyph " + glyph + ", " + Path.GetFileName(row.Cells[1].Value as string) + row.Cells[2].Value + ": " + text);
                }
                return rows;
            });
        }

        private static void PrintTree(VsHost host, TreeView tree)
        {
            foreach (var line in TreeLines(host, tree))
                Console.WriteLine(line);
        }

        /// <summary>
        /// The control of the tool window pane of the type, once the package has made the pane.
        /// </summary>
        public static Control ToolWindowControl(VsHost host, Type pane)
        {
            return host.Ui.Invoke(() => host.LanguagePackage.FindToolWindow(pane, 0, false)?.Window as Control);
        }

        /// <summary>
        /// The frame of the tool window pane of the type: whether it is shown, and its form.
        /// </summary>
        public static ToolWindowFrame Frame(VsHost host, Type pane)
        {
            return host.Ui.Invoke(() => StandIn.TargetOf(host.LanguagePackage.FindToolWindow(pane, 0, false)?.Frame) as ToolWindowFrame);
        }

        public static Control Find(Control control, string name) => control.Controls.Find(name, true).Single();

        /// <summary>
        /// The tool strip item of the name, also among the drop-down items.
        /// </summary>
        public static ToolStripItem Item(Control control, string name)
        {
            IEnumerable<ToolStripItem> All(ToolStripItemCollection items) => items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripDropDownItem d ? All(d.DropDownItems) : new ToolStripItem[0]));
            return control.Controls.OfType<ToolStrip>().SelectMany(s => All(s.Items)).Single(i => i.Name == name);
        }

        /// <summary>
        /// The nodes in the order shown, indented by level; a highlighted node is marked with *.
        /// </summary>
        public static List<string> TreeLines(VsHost host, TreeView tree)
        {
            return host.Ui.Invoke(() =>
            {
                var lines = new List<string>();
                void Add(TreeNodeCollection nodes)
                {
                    foreach (TreeNode n in nodes)
                    {
                        lines.Add(new string(' ', n.Level * 2) + n.Text + (n.BackColor == Color.Yellow ? " *" : ""));
                        Add(n.Nodes);
                    }
                }
                Add(tree.Nodes);
                return lines;
            });
        }

        private static void PrintHierarchy(VsHost host, Control control)
        {
            host.Ui.Invoke(() =>
            {
                var sort = ((ToolStripDropDownButton)Item(control, "btnSortBy")).DropDownItems.OfType<ToolStripMenuItem>().Where(m => m.Checked).Select(m => m.Text);
                Console.WriteLine("sort " + string.Join(",", sort) + ", freeze " + (((ToolStripButton)Item(control, "btnFreeze")).Checked ? "on" : "off"));
            });
            PrintTree(host, (TreeView)Find(control, "tvHierarchy"));
        }

        /// <summary>
        /// The node reached by the texts of the nodes on its path, separated by "/".
        /// </summary>
        public static TreeNode Node(TreeView tree, string path)
        {
            var nodes = tree.Nodes;
            TreeNode node = null;
            foreach (var text in path.Split('/'))
            {
                node = nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == text) ?? throw new ArgumentException("no node " + path);
                nodes = node.Nodes;
            }
            return node;
        }

        /// <summary>
        /// The user clicks the node's text with the button.
        /// </summary>
        public static void ClickNode(VsHost host, TreeView tree, string path, MouseButtons button)
        {
            host.Ui.Invoke(() =>
            {
                var node = Node(tree, path);
                node.EnsureVisible();
                var args = new TreeNodeMouseClickEventArgs(node, button, 1, node.Bounds.Left + 2, node.Bounds.Top + 2);
                typeof(TreeView).GetMethod("OnNodeMouseClick", Private).Invoke(tree, new object[] { args });
            });
        }

        /// <summary>
        /// The user right-clicks the node and picks the item of the context menu that opens; the
        /// items the menu offered ("(disabled)" after those it greyed out).
        /// </summary>
        public static List<string> ContextMenu(VsHost host, Control control, TreeView tree, string path, string item)
        {
            ClickNode(host, tree, path, MouseButtons.Right);
            return host.Ui.Invoke(() =>
            {
                var menu = (ContextMenuStrip)control.GetType().GetField("cxtMenu", Private).GetValue(control);
                var offered = menu.Items.OfType<ToolStripMenuItem>().Select(m => m.Text + (m.Enabled ? "" : " (disabled)")).ToList();
                menu.Close();
                menu.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == item).PerformClick();
                return offered;
            });
        }

        /// <summary>
        /// Opens the document, inserts the line before the line (from 1), saves it and lets the
        /// parse finish, as the user's edit and File > Save.
        /// </summary>
        private static void Edit(VsHost host, string path, int line, string text)
        {
            var doc = host.Ide.Open(path);
            host.Ui.Invoke(() => doc.Buffer.Replace(line - 1, 0, line - 1, 0, text + "\n"));
            host.Ide.Settle();
            host.Ui.Invoke(() =>
            {
                doc.Save();
                host.Ide.Dte.EventsTarget.DocumentEventsTarget.RaiseSaved(doc.Automation);
            });
        }

        /// <summary>
        /// The active document and its caret, lines and columns from 1.
        /// </summary>
        public static string Caret(VsHost host)
        {
            return host.Ui.Invoke(() =>
            {
                var doc = host.Ide.ActiveDocument;
                if (doc == null)
                    return "no document";
                doc.View.GetSelection(out int anchorLine, out int anchorCol, out int line, out int col);
                return Path.GetFileName(doc.Path) + "(" + (line + 1) + "," + (col + 1) + ")"
                    + (anchorLine == line && anchorCol == col ? "" : ", selected from (" + (anchorLine + 1) + "," + (anchorCol + 1) + ")");
            });
        }
    }
}
