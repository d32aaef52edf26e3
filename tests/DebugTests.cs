/*
 * Drives the package's debugging tools in the shared host. These are the release self-tests and
 * the performance comparison, both run on the bundled test project, and the debug window with its
 * syntax and scope trees. SelfTest wraps the project-based runs so that, whatever happens, the
 * solution and the documents under the roaming folder are closed, pending file changes are polled,
 * and the settings are returned to their earlier state. The debug-window test opens its own files
 * instead, and the recursive All helper flattens a tree view into the texts of all its nodes for
 * the assertions.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dravotro.Common;
using V3sHost;
using Xunit;

namespace Tests
{
    [Collection("Host")]
    public class DebugTests
    {
        /// <summary>
        /// Set once by xUnit from the shared collection fixture.
        /// </summary>
        private readonly HostFixture _f;
        public DebugTests(HostFixture f) { _f = f; }

        private VsHost Host => _f.Host;

        /// <summary>
        /// Runs a self-test on the bundled test project and leaves the host as it was: the settings
        /// the self-test fixes are undone, its solution and the documents it opened are closed.
        /// </summary>
        private T SelfTest<T>(Func<T> run)
        {
            // The undo point is taken before run, so UndoChanges in the finally block returns to
            // it whether run returns or throws.
            Host.Ui.Invoke(() => V3sCore.Settings.CreateUndoPoint());
            try
            {
                return run();
            }
            finally
            {
                Host.CloseSolution();
                // Only documents under V3sConstants.RoamingFolder are closed. ToList takes a
                // snapshot first, so the loop does not enumerate Documents while Close may change
                // it.
                foreach (var doc in Host.Ide.Documents.Where(d => d.Path.StartsWith(V3sConstants.RoamingFolder)).ToList())
                    Host.Ide.Close(doc);
                // Opening the project writes the library files anew: the package's file poll takes
                // the change now, not in the middle of a later test.
                Host.Ui.Invoke(FileWatcher.PollForChanges);
                Host.Ui.Invoke(() =>
                {
                    // UndoChanges comes before DiscardUndoPoint, so the settings are restored
                    // first and no undo point is left for the next test.
                    V3sCore.Settings.UndoChanges();
                    V3sCore.Settings.DiscardUndoPoint();
                });
            }
        }

        [Fact]
        public void ReleaseTestsRunToTheirEndAndWriteEachTestcasesSection()
        {
            // The log is read inside run, before the cleanup in SelfTest's finally block has
            // started.
            var lines = SelfTest(() => File.ReadAllLines(Verbs.RunReleaseTests(Host)));
            var names = new[] { "Syntax", "Errors", "CodeCompletion", "Quickinfo", "Goto", "GetAllElements", "GetFirstElement", "HierarchyView", "LibraryView", "FindAllRefs", "TupleMatcher", "Scope", "Symbol", "FormatFile" };
            // Each START line is cut from "START[" to its first colon: "*** START[Syntax-Tests]:
            // …" gives "START[Syntax-Tests]". The sequence must equal names, in this order.
            Assert.Equal(names.Select(n => "START[" + n + "-Tests]"), lines.Where(l => l.Contains("*** START[")).Select(l => l.Substring(l.IndexOf("START[")).Split(':')[0]));
            // STOP markers are only counted, one per section; their order is not checked.
            Assert.Equal(names.Length, lines.Count(l => l.Contains("*** STOP[")));
            Assert.Contains(lines, l => l.Contains("*** Releasetests stopped after"));

            // What the testcases find in the test project.
            Assert.Contains("Errors: checks.vhd [Error]: Symbol 'missing' has not been found in the associated scope. at 10/13 - 10/20", lines);
            Assert.Contains(lines, l => l.StartsWith("CodeCompletion: ... for top.vhd: rtl(top) ["));
            Assert.Contains(lines, l => l.Trim() == "work.counter: u_counter (@)");
            Assert.Contains(lines, l => l.StartsWith("AllRefs: -> top.vhd") && l.Contains("u_counter : entity work.counter"));
            Assert.Contains("Format: Reformatted file 'counter.vhd'", lines);
        }

        [Fact]
        public void PerformanceComparisonLogsItsTimingsAndDumpsEachLookup()
        {
            // RunPerfTest returns the log lines and the dump of lookups as one pair, so both come
            // out of a single self-test run.
            var (log, lookups) = SelfTest(() => Verbs.RunPerfTest(Host));
            foreach (var step in new[] { "Loading the project took", "Parsing the project took", "Looking up the identifiers took" })
                Assert.Contains(log, l => l.Contains("PerfTest: " + step));
            // The count written in the log must equal the number of dumped lookup lines.
            Assert.Contains(log, l => l.Contains("PerfTest: Looked up " + lookups.Length + " identifiers"));

            // Each identifier of the project's VHDL files, none of the libraries', with what it
            // resolves to; the library name work is left out of the results.
            Assert.Contains(lookups, l => l.StartsWith("BYTE_WIDTH[") && l.Contains("@top.vhd]: byte_width[s:") && l.EndsWith("@helpers_pkg.vhd]"));
            Assert.Contains(lookups, l => l.StartsWith("value[") && l.Contains("@counter.vhd]: value[s:"));
            Assert.Contains(lookups, l => l.StartsWith("work[") && l.EndsWith("@top.vhd]: "));
            // Every line must start with identifier[number@file]: naming one of the four project
            // files, which is what shows library identifiers are absent.
            Assert.All(lookups, l => Assert.Matches(@"^\w+\[\d+@(checks|counter|helpers_pkg|top)\.vhd\]: ", l));
        }

        [Fact]
        public void DebugWindowShowsTheFileParsedLastAndFollowsTheScopeTrees()
        {
            // dbg_a uses ieee.std_logic_1164 while dbg_b uses no library, so the scope-tree check
            // can tell project files from library files.
            var dir = HostFixture.Files(
                ("dbg_a.vhd", "library ieee;\nuse ieee.std_logic_1164.all;\n\nentity dbg_a is\n  port (x : in std_logic);\nend entity dbg_a;\n"),
                ("dbg_b.vhd", "entity dbg_b is\nend entity dbg_b;\n\narchitecture rtl of dbg_b is\n  signal s : bit;\nbegin\nend architecture rtl;\n"));
            var a = Host.Ide.Open(Path.Combine(dir, "dbg_a.vhd"));
            Host.Ide.Settle();
            // b stays null until it is opened, so the finally block closes it only if the test got
            // that far.
            HostDocument b = null;
            // The test keeps this form and expects the later call for dbg_b to update it in place,
            // so the second call's result is not kept.
            var form = Verbs.ShowDebugWindow(Host, "dbg_a.vhd");
            try
            {
                // Form and tree-view members are read on the UI thread, inside Invoke.
                Host.Ui.Invoke(() =>
                {
                    Assert.True(form.Visible);
                    Assert.Matches(@"^dbg_a\.vhd: Parser: .*; Symbols: .*; Nodes: \d+$", Verbs.DebugWindowInfo(form));
                    var (syntax, _) = Verbs.DebugWindowTrees(form);
                    // The syntax tree has one root, design_file; All then searches its whole depth
                    // for the identifier node.
                    Assert.Equal("design_file", syntax.Nodes.Cast<TreeNode>().Single().Text);
                    Assert.Contains("basic_identifier: dbg_a", All(syntax.Nodes));
                });

                // A file parsed later takes the syntax tree; the scope trees show both files and
                // none of the libraries the first one uses.
                b = Host.Ide.Open(Path.Combine(dir, "dbg_b.vhd"));
                Host.Ide.Settle();
                Verbs.ShowDebugWindow(Host, "dbg_b.vhd");
                Host.Ui.Invoke(() =>
                {
                    var (syntax, scopes) = Verbs.DebugWindowTrees(form);
                    Assert.Contains("basic_identifier: dbg_b", All(syntax.Nodes));
                    Assert.DoesNotContain("basic_identifier: dbg_a", All(syntax.Nodes));
                    var files = scopes.Nodes.Cast<TreeNode>().ToList();
                    Assert.Contains(files, n => n.Text.EndsWith("dbg_a.vhd"));
                    Assert.DoesNotContain(files, n => n.Text.EndsWith("std_logic_1164.vhd"));
                    var fileB = files.Single(n => n.Text.EndsWith("dbg_b.vhd"));
                    Assert.Contains(All(fileB.Nodes), t => t.Contains("rtl(dbg_b)"));
                    Assert.Contains(All(fileB.Nodes), t => t.Contains("s: signal"));
                });
            }
            finally
            {
                Host.Ui.Invoke(() =>
                {
                    // Clearing Verbs.DebugForm after closing the form leaves no closed form there
                    // for a later test.
                    form.Close();
                    Verbs.DebugForm = null;
                });
                Host.Ide.Close(a);
                if (b != null)
                    Host.Ide.Close(b);
            }
        }

        /// <summary>
        /// Depth-first, each node before its children: a root R with children A (which holds A1)
        /// and B gives R, A, A1, B.
        /// </summary>
        private static string[] All(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n.Text }.Concat(All(n.Nodes))).ToArray();
    }
}
