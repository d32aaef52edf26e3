/*
 * Exercises the package's tool windows on one parsed project. WithProject writes and opens the
 * project and runs the test against its folder. It then closes any Quick Search forms, hides the
 * hierarchy, library and find-symbols panes, closes documents and the solution, and restores and
 * saves the sort, detail and search-scope options. Windows are opened by menu-command ids and read
 * back as indented text lines through Verbs helpers; they are driven by named buttons, nodes and
 * context-menu items on the UI thread. One test needs no project: it fills a Find Results window
 * itself and checks which commands jump into the editor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Dravotro.Common;
using PrinoRia.ProjectPackage.ToolWindows;
using V3sHost;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The tool windows as the IDE shows them: each opens through the package's menu command (or
    /// the double Shift, or a Find Results line) on a parsed project, and the user acts in it.
    /// </summary>
    [Collection("Host")]
    public class ToolWindowsTests
    {
        private readonly HostFixture _f;
        public ToolWindowsTests(HostFixture f) { _f = f; }

        private VsHost Host => _f.Host;

        /// <summary>
        /// A project with the top-level entity tw_top: it holds u_b (tw_reg), a generate with u_c
        /// (tw_cnt), and u_a (tw_cnt); tw_cnt holds u_r (tw_reg); a package tw_pkg.
        /// </summary>
        private static string WriteProject()
        {
            const string ports = "library ieee;\nuse ieee.std_logic_1164.all;\n";
            // The files go straight into the folder Files returns. tw_reg is named four times
            // across three files and tw_cnt four times across two; the reference searches below
            // report these counts.
            var dir = HostFixture.Files(
                ("top.vhd", ports + "entity tw_top is\n  port (clk : in std_logic; q : out std_logic);\nend entity;\n"
                    + "architecture rtl of tw_top is\n  signal s, t : std_logic;\nbegin\n"
                    + "  u_b : entity work.tw_reg port map (clk => clk, d => s, q => q);\n"
                    + "  gen : if true generate\n    u_c : entity work.tw_cnt port map (clk => clk, q => t);\n  end generate;\n"
                    + "  u_a : entity work.tw_cnt port map (clk => clk, q => s);\nend architecture;\n"),
                ("cnt.vhd", ports + "entity tw_cnt is\n  port (clk : in std_logic; q : out std_logic);\nend entity;\n"
                    + "architecture rtl of tw_cnt is\nbegin\n  u_r : entity work.tw_reg port map (clk => clk, d => clk, q => q);\nend architecture;\n"),
                ("reg.vhd", ports + "entity tw_reg is\n  port (clk : in std_logic; d : in std_logic; q : out std_logic);\nend entity;\n"
                    + "architecture rtl of tw_reg is\nbegin\n  q <= d when rising_edge(clk);\nend architecture;\n"),
                ("pkg.vhd", "package tw_pkg is\n  constant tw_width : integer := 8;\nend package;\n"));
            var file = Path.Combine(dir, "tw.v3sproj");
            // TopLevelEntity names tw_top, which the hierarchy view shows as its root rtl(tw_top).
            File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n"
                + "<Project ToolsVersion=\"4.0\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">\n"
                + "  <PropertyGroup><TopLevelEntity>tw_top</TopLevelEntity><V3S-Project-Name>Tw</V3S-Project-Name></PropertyGroup>\n"
                + "  <ItemGroup><Content Include=\"top.vhd\" /><Content Include=\"cnt.vhd\" /><Content Include=\"reg.vhd\" /><Content Include=\"pkg.vhd\" /></ItemGroup>\n"
                + "</Project>\n");
            return file;
        }

        /// <summary>
        /// Opens the project, runs the test, then closes the tool windows and the solution and
        /// puts back the tool windows' settings.
        /// </summary>
        private void WithProject(Action<string> test)
        {
            // The option values are captured as a tuple before the test and assigned back in
            // finally, then saved, so that sort, detail and scope changes made by one test do not
            // reach later tests.
            var options = V3sCore.Settings.UserOptions;
            var quick = V3sCore.Settings.QuickSearch;
            var saved = (options.HierarchyViewSort, options.LibraryViewSort, options.LibraryViewDetails, options.LibraryViewShowStdLibs,
                quick.SearchProjectFiles, quick.SearchEntites, quick.SearchPackages, quick.SearchInstances, quick.SearchSymbols);
            var file = WriteProject();
            Host.OpenSolution(file);
            // The project load writes the library files anew; the file poll takes the change now.
            Host.Ui.Invoke(FileWatcher.PollForChanges);
            Host.Ide.Settle();
            try
            {
                test(Path.GetDirectoryName(file));
            }
            finally
            {
                Host.Ui.Invoke(() =>
                {
                    // The open Quick Search forms are copied with ToList before being closed.
                    // Panes are hidden by type, and the null check skips any type for which
                    // Verbs.Frame returns null.
                    foreach (var form in Application.OpenForms.OfType<QuickSearch>().ToList())
                        form.Close();
                    foreach (var pane in new[] { typeof(V3sHierarchyToolwindow), typeof(V3sLibraryToolwindow), typeof(V3sFindSymbolsToolwindow) })
                        Verbs.Frame(Host, pane)?.Hide();
                });
                foreach (var doc in Host.Ide.Documents.ToList())
                    Host.Ide.Close(doc);
                Host.CloseSolution();
                (options.HierarchyViewSort, options.LibraryViewSort, options.LibraryViewDetails, options.LibraryViewShowStdLibs,
                    quick.SearchProjectFiles, quick.SearchEntites, quick.SearchPackages, quick.SearchInstances, quick.SearchSymbols) = saved;
                Host.Ui.Invoke(V3sCore.Settings.SaveToStore);
            }
        }

        /// <summary>
        /// Runs the menu command and asserts that it returned S_OK and that the pane's frame is
        /// visible. It returns the pane's control, which Click, Tree and Verbs.Find then search by
        /// name.
        /// </summary>
        private Control Show(uint command, Type pane)
        {
            Assert.Equal(VSConstants.S_OK, Verbs.ExecMenuCommand(Host, command));
            Assert.True(Verbs.Frame(Host, pane).Visible);
            return Verbs.ToolWindowControl(Host, pane);
        }

        /// <summary>
        /// Clicks the named item on the UI thread, as a user's click would.
        /// </summary>
        private void Click(Control control, string item) => Host.Ui.Invoke(() => Verbs.Item(control, item).PerformClick());

        /// <summary>
        /// Flattens the named tree to one line per node, indented two spaces per level as the
        /// expected arrays show; in the filter test, matched nodes end in " *".
        /// </summary>
        private List<string> Tree(Control control, string name) => Verbs.TreeLines(Host, (TreeView)Verbs.Find(control, name));

        [Fact]
        public void FindSymbolsShowsTheSymbolsHandedToItAndARowMovesTheCaret()
        {
            WithProject(dir =>
            {
                var doc = Host.Ide.Open(Path.Combine(dir, "reg.vhd"));
                Host.Ide.Settle();
                // Find All References on tw_reg hands the places it is named to the window.
                Host.Ui.Invoke(() =>
                {
                    doc.View.SetCaretPos(2, 8);
                    doc.View.Exec(VSConstants.GUID_VSStandardCommandSet97, (uint)VSConstants.VSStd97CmdID.FindReferences);
                });
                // The window is shown only after the search, and already holds its results.
                Show(0x90, typeof(V3sFindSymbolsToolwindow));
                // The first line sums up the counts. Each following row holds a glyph,
                // file(line:column) and the matching line with the name in brackets; here the rows
                // come in file-name then line order.
                Assert.Equal(new[]
                {
                    "Found 4 occurrences of 'tw_reg' in 3 file(s).",
                    "glyph 3, cnt.vhd(8:21): u_r : entity work.[tw_reg] port map (clk => clk, d => clk, q => q);",
                    "glyph 3, reg.vhd(3:8): entity [tw_reg] is",
                    "glyph 3, reg.vhd(6:21): architecture rtl of [tw_reg] is",
                    "glyph 3, top.vhd(9:21): u_b : entity work.[tw_reg] port map (clk => clk, d => s, q => q);",
                }, Verbs.FindSymbolsRows(Host));
                Verbs.ClickRow(Host, 0);
                Assert.Equal("cnt.vhd(9,1), selected from (8,1)", Verbs.Caret(Host));
            });
        }

        [Fact]
        public void HierarchyViewShowsTheInstancesOfTheTopLevelEntityAndANodeGoesToIt()
        {
            WithProject(dir =>
            {
                var control = Show(0x92, typeof(V3sHierarchyToolwindow));
                // Location order follows the source: u_b, then gen with its branch holding u_c,
                // then u_a; u_r appears under each tw_cnt instance.
                Click(control, "btnSortByLocation");
                Assert.Equal(new[]
                {
                    "rtl(tw_top)", "  work.tw_reg: u_b", "  gen", "    if_generate_9", "      work.tw_cnt: u_c", "        work.tw_reg: u_r",
                    "  work.tw_cnt: u_a", "    work.tw_reg: u_r",
                }, Tree(control, "tvHierarchy"));
                // Enter with no node selected goes nowhere.
                var tree = (TreeView)Verbs.Find(control, "tvHierarchy");
                // Enter is sent straight to the tree's protected OnKeyDown through reflection
                // while no node is selected; the caret must stay where it was.
                string caret = Verbs.Caret(Host);
                Host.Ui.Invoke(() =>
                {
                    tree.SelectedNode = null;
                    typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(tree, new object[] { new KeyEventArgs(Keys.Return) });
                });
                Assert.Equal(caret, Verbs.Caret(Host));
                Verbs.ClickNode(Host, tree, "rtl(tw_top)/work.tw_cnt: u_a", MouseButtons.Left);
                Assert.Equal("top.vhd(14,1), selected from (13,1)", Verbs.Caret(Host));
            });
        }

        [Fact]
        public void HierarchyViewSortsByNameTypeAndLocationAndHighlightsWhatTheFilterMatches()
        {
            WithProject(dir =>
            {
                var control = Show(0x92, typeof(V3sHierarchyToolwindow));
                // Keeps only lines with exactly two leading spaces, the direct children of
                // rtl(tw_top), trimmed.
                List<string> Top() => Tree(control, "tvHierarchy").Where(l => l.StartsWith("  ") && !l.StartsWith("   ")).Select(l => l.Trim()).ToList();
                Click(control, "btnSortByName");
                // By name the display texts sort alphabetically (g before w). By type the
                // instances come before the generate. By location they follow source order, and
                // the last choice is stored in the user options.
                Assert.Equal(new[] { "gen", "work.tw_cnt: u_a", "work.tw_reg: u_b" }, Top());
                Click(control, "btnSortByType");
                Assert.Equal(new[] { "work.tw_cnt: u_a", "work.tw_reg: u_b", "gen" }, Top());
                Click(control, "btnSortByLocation");
                Assert.Equal(new[] { "work.tw_reg: u_b", "gen", "work.tw_cnt: u_a" }, Top());
                Assert.Equal(3, V3sCore.Settings.UserOptions.HierarchyViewSort);
                // The filter only highlights: every node stays, case does not matter.
                Host.Ui.Invoke(() => Verbs.Item(control, "txtFilter").Text = "TW_CNT");
                Assert.Equal(new[] { "work.tw_cnt: u_c *", "work.tw_cnt: u_a *" }, Tree(control, "tvHierarchy").Select(l => l.Trim()).Where(l => l.EndsWith("*")));
                Assert.Equal(8, Tree(control, "tvHierarchy").Count);
                Host.Ui.Invoke(() => Verbs.Item(control, "txtFilter").Text = "");
                Assert.DoesNotContain(Tree(control, "tvHierarchy"), l => l.EndsWith("*"));
            });
        }

        [Fact]
        public void AFrozenHierarchyKeepsItsTreeAndSetAsRootShowsTheChosenInstanceUntilTheTopIsPicked()
        {
            WithProject(dir =>
            {
                var control = Show(0x92, typeof(V3sHierarchyToolwindow));
                var tree = (TreeView)Verbs.Find(control, "tvHierarchy");
                Click(control, "btnSortByName");
                var before = Tree(control, "tvHierarchy");
                // Freezes the view after its content has been captured in before.
                Click(control, "btnFreeze");
                // A saved change to the top-level entity refreshes the view, unless it is frozen.
                var top = Host.Ide.Open(Path.Combine(dir, "top.vhd"));
                Host.Ui.Invoke(() => top.Buffer.Replace(12, 0, 12, 0, "  u_d : entity work.tw_reg port map (clk => clk, d => s, q => open);\n"));
                Host.Ide.Settle();
                Host.Ui.Invoke(() => { top.Save(); Host.Ide.Dte.EventsTarget.DocumentEventsTarget.RaiseSaved(top.Automation); });
                // The frozen tree is unchanged. After unfreezing, Refresh rebuilds it and u_d
                // appears.
                Assert.Equal(before, Tree(control, "tvHierarchy"));
                Click(control, "btnFreeze");
                Click(control, "btnRefresh");
                Assert.Contains("  work.tw_reg: u_d", Tree(control, "tvHierarchy"));

                // ContextMenu returns the menu's item texts and clicks the one named last. Set as
                // Root makes u_a the root with its own child u_r, and Reset brings back the
                // top-level entity.
                Assert.Equal(new[] { "Goto Declaration", "Set as Root" }, Verbs.ContextMenu(Host, control, tree, "rtl(tw_top)/work.tw_cnt: u_a", "Set as Root"));
                Assert.Equal(new[] { "work.tw_cnt: u_a", "  work.tw_reg: u_r" }, Tree(control, "tvHierarchy"));
                Click(control, "btnReset");
                Assert.Equal("rtl(tw_top)", Tree(control, "tvHierarchy")[0]);
            });
        }

        [Fact]
        public void LibraryViewShowsLibrariesUnitsAndSymbolsAtEachDetailLevelWithTheStandardLibrariesOnOrOff()
        {
            WithProject(dir =>
            {
                // Standard libraries are switched off before the window opens, so IEEE is absent
                // from the first listing.
                V3sCore.Settings.UserOptions.LibraryViewShowStdLibs = false;
                var control = Show(0x91, typeof(V3sLibraryToolwindow));
                // The project's library; documents open outside the project have their own.
                List<string> Work() => Tree(control, "tvLibraries").SkipWhile(l => l != "work").TakeWhile((l, n) => n == 0 || l.StartsWith(" ")).ToList();
                Click(control, "btnSortName");
                // Few lists only design units. Normal adds their symbols, such as tw_width under
                // tw_pkg. All groups units by file and adds instances, such as u_r under cnt.vhd's
                // architecture.
                Click(control, "btnDetailsFew");
                Assert.Equal(new[]
                {
                    "work", "  rtl (entity tw_cnt): architecture", "  rtl (entity tw_reg): architecture", "  rtl (entity tw_top): architecture",
                    "  tw_cnt: entity", "  tw_pkg: package head", "  tw_reg: entity", "  tw_top: entity",
                }, Work());
                Assert.DoesNotContain("IEEE", Tree(control, "tvLibraries"));
                Click(control, "btnDetailsNormal");
                Assert.Equal(new[] { "  tw_pkg: package head", "    tw_width: constant" }, Work().SkipWhile(l => l != "  tw_pkg: package head").Take(2));
                Click(control, "btnDetailsAll");
                Assert.Equal(new[] { "work", "  cnt.vhd", "    rtl (entity tw_cnt): architecture", "      u_r (entity work.tw_reg): instance" }, Work().Take(4));
                // Turning standard libraries on adds IEEE and STD, in that order, with packages
                // such as std_logic_1164 under them.
                Click(control, "btnShowStdLibs");
                Assert.Equal(new[] { "IEEE", "STD" }, Tree(control, "tvLibraries").Where(l => l == "IEEE" || l == "STD"));
                Assert.Contains("    std_logic_1164: package head", Tree(control, "tvLibraries"));
            });
        }

        [Fact]
        public void LibraryViewMenuGoesToADeclarationFindsItsReferencesAndOpensRenameAndTestbench()
        {
            WithProject(dir =>
            {
                var control = Show(0x91, typeof(V3sLibraryToolwindow));
                Click(control, "btnDetailsAll");
                var tree = (TreeView)Verbs.Find(control, "tvLibraries");
                Verbs.ContextMenu(Host, control, tree, "work/cnt.vhd/tw_cnt: entity", "Goto Declaration");
                Assert.Equal("cnt.vhd(4,1), selected from (3,1)", Verbs.Caret(Host));

                Verbs.ContextMenu(Host, control, tree, "work/cnt.vhd/tw_cnt: entity", "Find References");
                Assert.Equal(new[]
                {
                    "Found 4 occurrences of 'tw_cnt' in 2 file(s).",
                    "glyph 3, cnt.vhd(3:8): entity [tw_cnt] is",
                    "glyph 3, cnt.vhd(6:21): architecture rtl of [tw_cnt] is",
                    "glyph 3, top.vhd(11:23): u_c : entity work.[tw_cnt] port map (clk => clk, q => t);",
                    "glyph 3, top.vhd(13:21): u_a : entity work.[tw_cnt] port map (clk => clk, q => s);",
                }, Verbs.FindSymbolsRows(Host));

                // Dialogs shown earlier in the run are counted, so that only the two opened here
                // are compared at the end.
                int shown = Host.Dialogs.Shown.Count;
                Verbs.ContextMenu(Host, control, tree, "work/cnt.vhd/tw_cnt: entity", "Rename...");
                // Create Testbench is offered for entities only.
                Assert.Contains("Create Testbench... (disabled)", Verbs.ContextMenu(Host, control, tree, "work/pkg.vhd/tw_pkg: package head", "Goto Declaration"));
                Verbs.ContextMenu(Host, control, tree, "work/reg.vhd/tw_reg: entity", "Create Testbench...");
                Assert.Equal(new[] { "RenameForm", "CreateTestbench" }, Host.Dialogs.Shown.Skip(shown));
            });
        }

        [Fact]
        public void QuickSearchFindsByNameInTheScopesOfItsOptionsAndAResultMovesTheCaret()
        {
            WithProject(dir =>
            {
                var quick = V3sCore.Settings.QuickSearch;
                (quick.SearchProjectFiles, quick.SearchEntites, quick.SearchPackages, quick.SearchInstances, quick.SearchSymbols) = (true, true, true, true, false);
                // The menu command opens the Quick Search form, which QuickSearchForm then
                // returns.
                Assert.Equal(VSConstants.S_OK, Verbs.ExecMenuCommand(Host, 0x73));
                var form = Verbs.QuickSearchForm(Host);
                // The search ignores case: TW_ finds the three entities and the package, grouped
                // under a header for each kind.
                Host.Ui.Invoke(() => Verbs.Find(form, "txtSearch").Text = "TW_");
                Assert.Equal(new[]
                {
                    "  [Entities]", "  tw_cnt (Entity: work.tw_cnt) cnt.vhd(3:8)", "  tw_reg (Entity: work.tw_reg) reg.vhd(3:8)", "  tw_top (Entity: work.tw_top) top.vhd(3:8)",
                    "  [Packages]", "  tw_pkg (Package: work.tw_pkg) pkg.vhd(1:9)",
                }, Verbs.QuickSearchResults(Host));
                Host.Ui.Invoke(() => Verbs.Find(form, "txtSearch").Text = "u_");
                // Other documents open in the run may hold instances too; the project's are named by
                // their labels, in name order.
                Assert.Equal(new[]
                {
                    "  u_a (Instance: work.u_a_instance) top.vhd(13:21)", "  u_b (Instance: work.u_b_instance) top.vhd(9:21)",
                    "  u_c (Instance: work.u_c_instance) top.vhd(11:23)", "  u_r (Instance: work.u_r_instance) cnt.vhd(8:21)",
                }, Verbs.QuickSearchResults(Host).Where(l => l.Contains(".vhd(")));
                // The first line is the [Instances] header, which the .vhd( filter above left out.
                Assert.Equal("  [Instances]", Verbs.QuickSearchResults(Host)[0]);

                // The options popup sets the scopes: with symbols of packages on, the constant is found.
                Host.Ui.Invoke(() =>
                {
                    ((Button)Verbs.Find(form, "btnOptions")).PerformClick();
                    ((CheckBox)Verbs.Find(Application.OpenForms.OfType<QuickSearchOptions>().Single(), "chkSymbols")).Checked = true;
                    Verbs.Find(form, "txtSearch").Text = "tw_width";
                });
                Assert.True(V3sCore.Settings.QuickSearch.SearchSymbols);
                Assert.Equal(new[] { "  [Symbols]", "  tw_width (Signal: work.tw_width) pkg.vhd(2:12)" }, Verbs.QuickSearchResults(Host));
                // A file name matches under Project Files.
                Host.Ui.Invoke(() => Verbs.Find(form, "txtSearch").Text = "top.vhd");
                Assert.Equal(new[] { "  [Project Files]", "  top.vhd" }, Verbs.QuickSearchResults(Host));

                Host.Ui.Invoke(() => Verbs.Find(form, "txtSearch").Text = "tw_reg");
                Host.Ui.Invoke(() =>
                {
                    var key = typeof(QuickSearch).GetMethod("ProcessCmdKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    foreach (var k in new[] { Keys.Down, Keys.Return })
                        key.Invoke(form, new object[] { new Message(), k });
                });
                Host.Ide.Settle();
                Assert.Equal("reg.vhd(3,8)", Verbs.Caret(Host));
                Assert.Null(Verbs.QuickSearchForm(Host));
            });
        }

        [Fact]
        public void TwoLeftShiftsInTheMainWindowOpenQuickSearchButNotWithAnotherKeyBetween()
        {
            WithProject(dir =>
            {
                // A plain double Shift opens the form, which is closed again before the next case.
                Verbs.PressShiftTwice(Host);
                Assert.NotNull(Verbs.QuickSearchForm(Host));
                Host.Ui.Invoke(() => Verbs.QuickSearchForm(Host).Close());

                int shift = (int)Keys.LShiftKey;
                // Each call passes a key and the message codes as they stand. Shift, A and then
                // Shift opens nothing; a further Shift, sent with only its first code, completes
                // the pair with the Shift before it.
                Verbs.SendToHook(Host, V3sCore.KeyboardEvents, shift, 0x100, 0x101);
                Verbs.SendToHook(Host, V3sCore.KeyboardEvents, (int)Keys.A, 0x100, 0x101);
                Verbs.SendToHook(Host, V3sCore.KeyboardEvents, shift, 0x100, 0x101);
                Assert.Null(Verbs.QuickSearchForm(Host));
                Verbs.SendToHook(Host, V3sCore.KeyboardEvents, shift, 0x100);
                Assert.NotNull(Verbs.QuickSearchForm(Host));
            });
        }

        [Fact]
        public void AFindResultsLineOpensTheFileAtItsLineOnlyFromTheFindResultsWindow()
        {
            var dir = HostFixture.Files(("a.vhd", "entity tw_a is\nend entity;\n"), ("b.vhd", "-- tw_a\nentity tw_b is\nend entity;\n"));
            var window = new FindResults(Host);
            window.Find("tw_a", new[] { Path.Combine(dir, "a.vhd"), Path.Combine(dir, "b.vhd") });
            Assert.Equal("  " + Path.Combine(dir, "b.vhd") + "(1):-- tw_a", Host.Ui.Invoke(() => window.View.Buffer.GetLine(2)));
            try
            {
                // The package starts the jump and passes the command on to the window's own handling.
                Assert.Equal((int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED, window.DoubleClick(2));
                Host.Ide.Settle();
                Assert.Equal("b.vhd(1,1)", Verbs.Caret(Host));
                // The same command from another window is not a jump.
                Host.Ui.Invoke(() => Host.Ide.ActiveDocument.View.SetCaretPos(1, 3));
                Host.Ui.Invoke(() =>
                {
                    var group = VSConstants.GUID_VSStandardCommandSet97;
                    Host.Registrations.PriorityCommandTargets.Single().Exec(ref group, (uint)VSConstants.VSStd97CmdID.GotoErrorTag, 0, IntPtr.Zero, IntPtr.Zero);
                });
                Assert.Equal("b.vhd(2,4)", Verbs.Caret(Host));
                // Two clicks on a line reach the mouse hook, which the Find Results window's focus switched on.
                window.Click(1);
                Verbs.ReleaseLeftButtonTwice(Host);
                Host.Ide.Settle();
                Assert.Equal("a.vhd(1,1)", Verbs.Caret(Host));
            }
            finally
            {
                // Only documents are closed, since this test opens no solution.
                foreach (var doc in Host.Ide.Documents.ToList())
                    Host.Ide.Close(doc);
            }
        }

        [Fact]
        public void ShownViewsFillWhenTheSolutionOpensAndEmptyWhenItCloses()
        {
            WithProject(dir =>
            {
                var hierarchy = Show(0x92, typeof(V3sHierarchyToolwindow));
                var library = Show(0x91, typeof(V3sLibraryToolwindow));
                // Closing the solution empties both visible views: the hierarchy shows its
                // placeholder line and work leaves the library list. Reopening fills both again
                // without showing the windows anew.
                Host.CloseSolution();
                Assert.Equal(new[] { "<noting selected to display>" }, Tree(hierarchy, "tvHierarchy"));
                Assert.DoesNotContain("work", Tree(library, "tvLibraries"));
                Host.OpenSolution(Path.Combine(dir, "tw.v3sproj"));
                Host.Ide.Settle();
                Assert.Equal("rtl(tw_top)", Tree(hierarchy, "tvHierarchy")[0]);
                Assert.Contains("work", Tree(library, "tvLibraries"));
            });
        }
    }
}
