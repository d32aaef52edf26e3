/*
 * Drives the features a user reaches from the caret: completion, parameter info, quick info, go to
 * definition and declaration, find references, rename and the navigation bar, for VHDL and for
 * Verilog. At writes the text to a fresh folder, opens it with the caret at a one-based position,
 * runs the checks and closes the document even when they fail. Line and Caret convert back to
 * one-based positions, while SetCaretPos inside tests takes zero-based arguments. Counter is the
 * shared VHDL design, varied per test with Replace; settings a test changes are restored in
 * finally.
 */
using System;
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
    [Collection("Host")]
    public class NavigationTests
    {
        /// <summary>
        /// Set once by xUnit from the shared collection fixture.
        /// </summary>
        private readonly HostFixture _f;
        public NavigationTests(HostFixture f) { _f = f; }

        private VsHost Host => _f.Host;

        // Line 26 is the place for the completion tests' partial word.
        private const string Counter =
            "library ieee;\n" +
            "use ieee.std_logic_1164.all;\n" +
            "\n" +
            "entity nav_counter is\n" +
            "  port (\n" +
            "    clk   : in  std_logic;\n" +
            "    count : out integer\n" +
            "  );\n" +
            "end entity nav_counter;\n" +
            "\n" +
            "architecture rtl of nav_counter is\n" +
            "  constant MAX : integer := 16#FF#;\n" +
            "  constant PAT : bit_vector(3 downto 0) := \"1010\";\n" +
            "  signal cnt : integer := 0;\n" +
            "  function inc(a : integer; b : integer) return integer is\n" +
            "  begin\n" +
            "    return a + b;\n" +
            "  end function;\n" +
            "begin\n" +
            "  process (clk)\n" +
            "  begin\n" +
            "    if rising_edge(clk) then\n" +
            "      cnt <= inc(cnt, 1);\n" +
            "    end if;\n" +
            "  end process;\n" +
            "  count <= cnt;\n" +
            "end architecture rtl;\n";

        /// <summary>
        /// Opens the text as a file with the caret at the one-based line and column, runs the
        /// action and closes the document again.
        /// </summary>
        private void At(string text, int line, int col, Action<HostDocument> action, string name = "nav.vhd")
        {
            // The file gets its own temporary folder, so tests reusing the name nav.vhd never
            // collide.
            var doc = Verbs.At(Host, Path.Combine(HostFixture.Files((name, text)), name), line, col);
            try
            {
                action(doc);
            }
            finally
            {
                Host.Ide.Close(doc);
            }
        }

        /// <summary>
        /// GetLine is zero-based, hence line - 1, so callers can pass the one-based numbers the
        /// tests use.
        /// </summary>
        private string Line(HostDocument doc, int line) => Host.Ui.Invoke(() => doc.Buffer.GetLine(line - 1));

        /// <summary>
        /// One is added to each zero-based value, so the result compares with the positions given
        /// to At.
        /// </summary>
        private (int line, int col) Caret() => Host.Ui.Invoke(() => { Host.Ide.ActiveDocument.View.GetCaretPos(out int l, out int c); return (l + 1, c + 1); });

        [Fact]
        public void CompletionListsTheVisibleSymbolsAndCommitsTheTypedMatch()
        {
            // In "  count <= c;" the c is at column 12, so column 13 puts the caret right after
            // the partial word.
            At(Counter.Replace("  count <= cnt;", "  count <= c;"), 26, 13, doc =>
            {
                Verbs.Command(Host, doc, VSConstants.VSStd2KCmdID.COMPLETEWORD);
                var window = new CompletionWindow(Host, doc);
                // Items read "name | description"; splitting at the bar and trimming leaves the
                // name, e.g. cnt from "cnt | cnt: signal".
                var names = window.Items.Select(i => i.Split('|')[0].Trim()).ToList();
                Assert.Contains("cnt | cnt: signal", window.Items);
                Assert.Contains("proc | Press TAB to insert snippet: process (clocked)", window.Items);
                Assert.Contains("clk", names);
                Assert.Contains("std_logic", names);
                Assert.Contains("case", names);
                // Neither grammar rule names like use_clause nor snippet titles starting with
                // "process (" may appear as names; the snippet is listed under its shortcut proc.
                Assert.DoesNotContain(names, n => n.StartsWith("use_clause") || n.StartsWith("process ("));

                // Typing n makes the prefix cn, which selects cnt. Committing with Enter writes
                // the word and leaves the caret at column 15, between cnt and the semicolon.
                window.Type("n");
                Assert.Equal("cnt | cnt: signal", window.Selected);
                window.Commit('\n');
                Assert.Equal("  count <= cnt;", Line(doc, 26));
                Assert.Equal((26, 15), Caret());
            });
        }

        [Fact]
        public void CompletionRanksTheExactCaseFirstAndLeavesOutKeywordsWhenSetSo()
        {
            At(Counter.Replace("  count <= cnt;", "  count <= M;"), 26, 13, doc =>
            {
                Verbs.Command(Host, doc, VSConstants.VSStd2KCmdID.COMPLETEWORD);
                var window = new CompletionWindow(Host, doc);
                // The prefix becomes MA. MAX, matching that case exactly, is selected, while the
                // keyword map is still listed.
                window.Type("A");
                Assert.StartsWith("MAX |", window.Selected);
                Assert.Contains(window.Items, i => i.StartsWith("map |"));
                window.Dismiss();

                // The live setting is saved here and restored in finally so later tests see it
                // unchanged.
                bool keywords = V3sCore.Settings.General.CodeCompletionIncludeKeywords;
                V3sCore.Settings.General.CodeCompletionIncludeKeywords = false;
                try
                {
                    Verbs.Command(Host, doc, VSConstants.VSStd2KCmdID.COMPLETEWORD);
                    window = new CompletionWindow(Host, doc);
                    // Without keywords map is gone, while maximum is still offered.
                    Assert.DoesNotContain(window.Items, i => i.StartsWith("map |"));
                    Assert.Contains(window.Items, i => i.StartsWith("maximum |"));
                    window.Dismiss();
                }
                finally
                {
                    V3sCore.Settings.General.CodeCompletionIncludeKeywords = keywords;
                }
            });
        }

        [Fact]
        public void ParameterInfoShowsTheSignatureWithTheCurrentParameter()
        {
            At(Counter, 23, 23, doc =>
            {
                Verbs.Command(Host, doc, VSConstants.VSStd2KCmdID.PARAMINFO);
                Assert.Equal("overload 1 of 1: inc( a: integer,[ b: integer])return integer", Verbs.MethodTip(Host, doc));
            });
        }

        [Fact]
        public void ParameterInfoOfADirectEntityInstanceShowsTheEntitysPorts()
        {
            string text = Counter.Replace("  count <= cnt;", "  u_cnt : entity work.nav_counter port map (clk, open);");
            // Column 47 is the k of clk, the first actual in the port map, so the clk port is the
            // one bracketed.
            At(text, 26, 47, doc =>
            {
                Verbs.Command(Host, doc, VSConstants.VSStd2KCmdID.PARAMINFO);
                Assert.Equal("overload 1 of 1: nav_counter([ clk: std_logic], count: out integer)", Verbs.MethodTip(Host, doc));
            });
        }

        [Fact]
        public void QuickInfoShowsDeclarationsLiteralsValuesAndTheErrorsThere()
        {
            // quickInfo moves the caret itself, taking one-based values like At, before each
            // QUICKINFO command.
            At(Counter, 1, 1, doc =>
            {
                Func<int, int, string> quickInfo = (line, col) =>
                {
                    Host.Ui.Invoke(() => doc.View.SetCaretPos(line - 1, col - 1));
                    Verbs.Command(Host, doc, VSConstants.VSStd2KCmdID.QUICKINFO);
                    return Verbs.QuickInfoText(Host);
                };
                Assert.Equal("signal cnt: integer := 0;", quickInfo(23, 8).Trim());
                Assert.StartsWith("port signal clk: std_logic;", quickInfo(22, 20));
                Assert.Contains("type integer is range", quickInfo(14, 16));
                // MAX is never read, so the warning comes first. Its value 16#FF# is base 16, so
                // 15 × 16 + 15 = 255.
                var constant = quickInfo(12, 13);
                Assert.StartsWith("Warning: Symbol 'MAX' is defined, but its value is never read.", constant);
                Assert.Contains("constant MAX: integer := 16#FF#; -- {MAX := 255}", constant);
                Assert.StartsWith("Decimal: 255", quickInfo(12, 30));
                Assert.StartsWith("Decimal, signed: -6; unsigned: 10", quickInfo(13, 45));
            });
        }

        [Fact]
        public void GotoMovesTheCaretToTheOneDefinition()
        {
            At(Counter, 23, 8, doc =>
            {
                Verbs.Command(Host, doc, VSConstants.VSStd97CmdID.GotoDefn);
                Assert.Equal((14, 10), Caret());
            });
            // An instance naming one of two architectures goes to that one.
            const string leaf = "entity nav_leaf is\nend entity nav_leaf;\narchitecture a1 of nav_leaf is\nbegin\nend architecture a1;\n" +
                "architecture a2 of nav_leaf is\nbegin\nend architecture a2;\nentity nav_top is\nend entity nav_top;\n" +
                "architecture rtl of nav_top is\nbegin\n  u : entity work.nav_leaf(a2);\nend architecture rtl;\n";
            At(leaf, 13, 28, doc =>
            {
                Verbs.Command(Host, doc, VSConstants.VSStd97CmdID.GotoDefn);
                Assert.Equal(6, Caret().line);
            });
            // Go To Declaration goes from a protected type's body to its head.
            const string prot = "package nav_pt is\n  type pt is protected\n    procedure p;\n  end protected pt;\nend package nav_pt;\n" +
                "package body nav_pt is\n  type pt is protected body\n    procedure p is begin end procedure;\n  end protected body pt;\nend package body nav_pt;\n";
            At(prot, 7, 8, doc =>
            {
                Verbs.Command(Host, doc, VSConstants.VSStd97CmdID.GotoDecl);
                Assert.Equal((2, 8), Caret());
            });
        }

        [Fact]
        public void GotoWithSeveralDefinitionsFillsTheFindSymbolsList()
        {
            At(Counter, 22, 12, doc =>
            {
                // Hiding the Find Symbols window first means the entries read afterwards come from
                // this command.
                Verbs.HideFindSymbols(Host);
                Verbs.Command(Host, doc, VSConstants.VSStd97CmdID.GotoDefn);
                Assert.Equal((22, 12), Caret());
                Assert.Equal(new[]
                {
                    "Ambiguous definitions found. Please select from the list.",
                    "standard.vhd(127:12): (head) function rising_edge[boolean return boolean];",
                    "standard.vhd(129:12): (head) function rising_edge[bit return boolean];",
                    "std_logic_1164.vhd(100:12): (head) function rising_edge[std_ulogic return boolean];"
                }, Verbs.FindSymbols(Host));
            });
        }

        [Fact]
        public void FindReferencesListsEveryReferenceAcrossTheProjectsFiles()
        {
            var dir = HostFixture.Files(
                ("consts.vhd", "package consts is\n  constant WIDTH : integer := 8;\nend package;\n"),
                ("top.vhd", "library work;\nuse work.consts.all;\nentity top is\nend entity;\narchitecture rtl of top is\n  signal s : integer := WIDTH;\nbegin\nend architecture;\n"),
                ("refs.v3sproj", "<Project ToolsVersion=\"4.0\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">\n"
                    + "  <ItemGroup><Content Include=\"consts.vhd\" /><Content Include=\"top.vhd\" /></ItemGroup>\n</Project>\n"));
            Host.OpenSolution(Path.Combine(dir, "refs.v3sproj"));
            Host.Ui.Invoke(FileWatcher.PollForChanges); // the library files the project load rewrote
            var doc = Verbs.At(Host, Path.Combine(dir, "top.vhd"), 6, 25);
            try
            {
                Verbs.HideFindSymbols(Host);
                Verbs.Command(Host, doc, VSConstants.VSStd97CmdID.FindReferences);
                Assert.Equal(new[]
                {
                    "Found 2 occurrences of 'WIDTH' in 2 file(s).",
                    "consts.vhd(2:12): constant WIDTH : integer := 8;",
                    "top.vhd(6:25): signal s : integer := WIDTH;"
                }, Verbs.FindSymbols(Host));
            }
            finally
            {
                // The document is closed before the solution.
                Host.Ide.Close(doc);
                Host.CloseSolution();
            }
        }

        [Fact]
        public void RenameRenamesEveryReferenceInOneUndoStepAndReparses()
        {
            At(Counter, 23, 8, doc =>
            {
                // The handler is set before the command runs. The third line of the dialog text
                // carries the occurrence count, and typing total and clicking OK performs the
                // rename.
                Host.Dialogs.Handle<RenameForm>(form =>
                {
                    Assert.Equal("Found 4 occurrences of 'cnt' in 1 file(s).", Verbs.RenameDialog(form)[2]);
                    form.Controls.Find("txtNewName", true).Single().Text = "total";
                    ((Button)form.Controls.Find("btnOK", true).Single()).PerformClick();
                });
                Verbs.Command(Host, doc, VSConstants.VSStd2KCmdID.RENAME);
                Assert.Equal("  signal total : integer := 0;", Line(doc, 14));
                Assert.Equal("      total <= inc(total, 1);", Line(doc, 23));
                Assert.Equal("  count <= total;", Line(doc, 26));
                // The four replacements (declaration, two on the assignment, one in count <= cnt)
                // make up a single undo step.
                Assert.Single(doc.Buffer.UndoSteps);

                Verbs.HideFindSymbols(Host);
                Host.Ui.Invoke(() => doc.View.SetCaretPos(22, 7)); // the user clicks on the new name
                Verbs.Command(Host, doc, VSConstants.VSStd97CmdID.FindReferences);
                Assert.Equal("Found 4 occurrences of 'total' in 1 file(s).", Verbs.FindSymbols(Host).First());
            });
        }

        [Fact]
        public void RenameIsRefusedWhereTheChecksSay()
        {
            // F2 at the position; with a new name the dialog is expected and given it. Returns why
            // the rename was refused: the dialog's name error, or the message shown.
            Func<HostDocument, int, int, string, string> rename = (doc, line, col, newName) =>
            {
                // Shown is counted before the command, so a refusal message becomes the first new
                // entry.
                int shown = Host.Dialogs.Shown.Count;
                string refused = null;
                if (newName != null)
                {
                    Host.Dialogs.Handle<RenameForm>(form =>
                    {
                        form.Controls.Find("txtNewName", true).Single().Text = newName;
                        // A disabled OK button means the name was rejected, and the error label is
                        // read then. The dialog is cancelled either way, so nothing is renamed.
                        refused = form.Controls.Find("btnOK", true).Single().Enabled ? null : form.Controls.Find("lblNameError", true).Single().Text;
                        form.DialogResult = DialogResult.Cancel;
                    });
                }
                Host.Ui.Invoke(() => doc.View.SetCaretPos(line - 1, col - 1));
                Host.Ui.Invoke(() => doc.View.Exec(typeof(VSConstants.VSStd2KCmdID).GUID, (uint)VSConstants.VSStd2KCmdID.RENAME));
                // Settle runs before the dialog list is read, so a message the command shows is
                // already recorded.
                Host.Ide.Settle();
                return refused ?? Host.Dialogs.Shown.Skip(shown).First();
            };
            At(Counter, 1, 1, doc =>
            {
                Assert.Equal("Error: Renaming symbols from the default libraries is not allowed.", rename(doc, 6, 20, null));
                Assert.Equal("'9x' is not a valid identifier.", rename(doc, 14, 10, "9x"));
                Assert.Equal("'signal' is not a valid identifier.", rename(doc, 14, 10, "signal"));
                Assert.Equal("Error: Please select a valid identifier/symbol for renaming.", rename(doc, 20, 3, null));
                Host.Ui.Invoke(() => doc.Buffer.Replace(26, 0, 26, 0, " "));
                Assert.StartsWith("Error: The parser is still running.", rename(doc, 14, 10, null));
                Assert.Equal("signal cnt : integer := 0;", Line(doc, 14).Trim());
            });
            At(Counter.Replace("  function inc", "  signal ;\n  function inc"), 1, 1, doc =>
                Assert.Equal("Error: The current file contains syntax errors. You need to correct them to enable renaming.", rename(doc, 24, 8, null)));
            At(Counter.Replace("  constant PAT", "  type t1 is (red, green);\n  type t2 is (red, blue);\n  signal s : t1 := red;\n  constant PAT"), 1, 1, doc =>
                Assert.StartsWith("Error: The selected symbol is ambiguous.", rename(doc, 15, 20, null)));
        }

        [Fact]
        public void NavigationBarListsTheDesignUnitsAndMembersAndMovesTheCaret()
        {
            At(Counter, 23, 8, doc =>
            {
                // Idle runs before the bar is read, so its contents are filled in.
                Host.Ide.Idle();
                Assert.Equal(new[]
                {
                    "types:",
                    "  nav_counter: entity",
                    "> rtl (entity nav_counter): architecture",
                    "members:",
                    "  inc(a, b: integer) return integer: function",
                    "> process (Line 19): process"
                }, Verbs.NavigationBar(Host, doc));
                Host.Ui.Invoke(() =>
                {
                    try { doc.CodeWindow.Bar.Client.OnItemChosen(0, 0); } catch (EntryPointNotFoundException) { }
                });
                Assert.Equal((4, 1), Caret());
            });
        }

        [Fact]
        public void VerilogQuickInfoShowsNumbersAndErrorsAndGotoStays()
        {
            const string text = "module top(input clk, output reg [7:0] q);\n  always @(posedge clk)\n    q <= 8'hFF +;\nendmodule\n";
            At(text, 3, 10, doc =>
            {
                Verbs.Command(Host, doc, VSConstants.VSStd2KCmdID.QUICKINFO);
                Assert.StartsWith("Decimal: 255", Verbs.QuickInfoText(Host));
                Host.Ui.Invoke(() => doc.View.SetCaretPos(2, 16));
                Verbs.Command(Host, doc, VSConstants.VSStd2KCmdID.QUICKINFO);
                Assert.StartsWith("Syntax Error: Mismatched input ';'", Verbs.QuickInfoText(Host));
                Verbs.Command(Host, doc, VSConstants.VSStd97CmdID.GotoDefn);
                Assert.Equal((3, 17), Caret());
            }, "nav.v");
            // A signed literal with its top bit set is negative; hex and binary show its own bits.
            At("module top(output reg [3:0] q);\n  initial q = 4'sb1010;\nendmodule\n", 2, 16, doc =>
            {
                Verbs.Command(Host, doc, VSConstants.VSStd2KCmdID.QUICKINFO);
                Assert.StartsWith("Decimal: -6\nHex: 0xa\nBinary: \"1010\"", Verbs.QuickInfoText(Host));
            }, "nav.v");
        }
    }
}
