/*
 * Tests the VHDL language service inside a hosted IDE: colouring, licence gating, Error List
 * diagnostics, naming rules, folding, Quick Info values, reparsing on disk changes and library
 * symbol resolution. Most tests write a file through HostFixture.Files, open it, wait for the
 * parse with Settle, assert on what the host reports and close it again, all through WithDocument.
 * Errors turns task-list entries into 1-based "line,column: text" strings, so expected positions
 * match what an editor shows. Tests that change the global licence or naming settings put the old
 * values back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dravotro.Common;
using Dravotro.Common.Licensing;
using Dravotro.Core.Types;
using V3sHost;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit runs tests of one collection one after another with a single shared fixture, which
    /// matters because several tests change V3sCore state that every other test sees.
    /// </summary>
    [Collection("Host")]
    public class VhdlTests
    {
        /// <summary>
        /// Supplied by xUnit through the constructor; it owns the host that all tests in the
        /// collection share.
        /// </summary>
        private readonly HostFixture _f;
        public VhdlTests(HostFixture f) { _f = f; }

        private VsHost Host => _f.Host;

        private const string Counter =
            "library ieee;\n" +
            "use ieee.std_logic_1164.all;\n" +
            "use ieee.numeric_std.all;\n" +
            "\n" +
            "entity counter is\n" +
            "\tport (clk : in std_logic; q : out unsigned(3 downto 0));\n" +
            "end entity counter;\n" +
            "\n" +
            "architecture rtl of counter is\n" +
            "\tsignal cnt : unsigned(3 downto 0) := (others => '0');\n" +
            "begin\n" +
            "\tprocess (clk)\n" +
            "\tbegin\n" +
            "\t\tif clk'event and clk = '1' then\n" +
            "\t\t\tcnt <= cnt + 1;\n" +
            "\t\tend if;\n" +
            "\tend process;\n" +
            "\tq <= cnt;\n" +
            "end architecture rtl;\n";

        private const string Package =
            "package p is\n" +
            "\tconstant W : integer := 16#FF# + 2**4 - 1;\n" +
            "\tfunction f(x : integer) return integer;\n" +
            "end package p;\n" +
            "\n" +
            "package body p is\n" +
            "\tfunction f(x : integer) return integer is\n" +
            "\tbegin\n" +
            "\t\treturn x + W - 14;\n" +
            "\tend function f;\n" +
            "end package body p;\n";

        /// <summary>
        /// Opens the file, lets it be parsed, runs the action and closes it again.
        /// </summary>
        private void WithDocument(string name, string text, Action<HostDocument> action)
        {
            // Files writes the text to disk and returns a folder, so the open document has a real
            // path that the task list and the scope tree can refer to.
            var doc = Host.Ide.Open(Path.Combine(HostFixture.Files((name, text)), name));
            try
            {
                // Settle comes before the action so diagnostics and colours already reflect the
                // parsed text.
                Host.Ide.Settle();
                action(doc);
            }
            finally
            {
                // Closing in finally keeps a failed assertion from leaving the document open for
                // the next test in the shared host.
                Host.Ide.Close(doc);
            }
        }

        /// <summary>
        /// The Error List entries of the document: "line,column: text", both from 1.
        /// </summary>
        private List<string> Errors(HostDocument doc)
        {
            // Task lines and columns are 0-based, so both get one added; entries are matched to
            // the document by exact path.
            return Host.TaskList.Tasks.Where(t => t.Document == doc.Path).Select(t => (t.Line + 1) + "," + (t.Column + 1) + ": " + t.Text).ToList();
        }

        /// <summary>
        /// The display name of a colour without its "V3s - [Vhdl] " prefix.
        /// </summary>
        private string Name(HostDocument doc, uint colour) => Host.Ide.ColourName(doc, colour).Split(new[] { "] " }, StringSplitOptions.None).Last();

        [Fact]
        public void TokensGetTheirColourClassesAlsoInsideAMultiLineComment()
        {
            const string text =
                "entity e is /* a comment\n" +
                "\tover two */ end entity e; -- line comment\n" +
                "architecture rtl of e is\n" +
                "\tconstant S : string := \"text\";\n" +
                "\tconstant N : integer := 16#FF# + 3;\n" +
                "\talias x : bit is y;\n" +
                "\talias y : bit is x;\n" +
                "begin\n" +
                "end architecture rtl;\n";
            WithDocument("colours.vhd", text, doc =>
            {
                var colours = Host.Ide.Colorize(doc);
                string Colour(int line, string token) => Name(doc, colours[line][doc.Buffer.GetLine(line).IndexOf(token)]);
                Assert.Equal("Keywords (Set 1)", Colour(0, "entity"));
                Assert.Equal("Comments", Colour(0, "/*"));
                Assert.Equal("Comments", Colour(1, "over"));
                Assert.Equal("Keywords (Set 1)", Colour(1, "end"));
                Assert.Equal("Comments", Colour(1, "line comment"));
                Assert.Equal("Strings", Colour(3, "\"text\""));
                Assert.Equal("Numbers", Colour(4, "16#FF#"));
                Assert.Equal("Operators", Colour(4, "+"));
                Assert.Equal("Delimiters", Colour(4, ":="));
                Assert.Equal("Constants", Colour(4, "N"));
                // Aliases that stand for each other resolve to nothing.
                Assert.Equal("Identifiers", Colour(5, "x"));
            });
        }

        /// <summary>
        /// Swaps the global licence for one of origin None, checks colouring, then restores it in
        /// finally so later tests colour normally.
        /// </summary>
        [Fact]
        public void WithoutAValidLicenceTheScannerLeavesLinesUncoloured()
        {
            WithDocument("licence.vhd", "entity licence is\nend entity licence;\n", doc =>
            {
                var licence = V3sCore.License;
                try
                {
                    V3sCore.License = new License(LicenseOrigin.None, "");
                    // Only the low 24 bits of each colour value of the first line are checked;
                    // they must all be zero.
                    Assert.All(Host.Ide.Colorize(doc)[0], c => Assert.Equal(0u, c & 0xFFFFFF));
                }
                finally
                {
                    V3sCore.License = licence;
                }
                // Colouring the same open document again after the restore gives the keyword
                // class, so the licence check is made on each colouring call rather than when the
                // file was opened.
                Assert.Equal("Keywords (Set 1)", Name(doc, Host.Ide.Colorize(doc)[0][0]));
            });
        }

        [Fact]
        public void CorrectEntityArchitectureAndPackageGiveNoError()
        {
            WithDocument("counter.vhd", Counter, doc => Assert.Empty(Errors(doc)));
            WithDocument("p.vhd", Package, doc => Assert.Empty(Errors(doc)));
        }

        [Fact]
        public void OnlyTheParametersOfASubprogramBodyAreChecked()
        {
            const string text =
                "package q is\n" +
                "\tprocedure clear(signal st : out bit);\n" +
                "end package q;\n" +
                "\n" +
                "package body q is\n" +
                "\tprocedure clear(signal st : out bit) is\n" +
                "\tbegin\n" +
                "\tend procedure clear;\n" +
                "end package body q;\n";
            WithDocument("q.vhd", text, doc => Assert.Equal(new[] { "6,25: Symbol 'st' is defined, but no value is ever assigned to it." }, Errors(doc)));
        }

        [Fact]
        public void SyntaxErrorIsReportedAtItsCharacterPosition()
        {
            WithDocument("syntax.vhd", "entity syntax is\nend entity syntax;\narchitecture rtl of syntax is\nbegin\n\t\tx <= ;\nend architecture rtl;\n", doc =>
            {
                var error = Assert.Single(Errors(doc));
                Assert.StartsWith("5,8: Syntax error", error);
            });
        }

        [Fact]
        public void SemanticErrorsAreReportedAtTheirLineAndColumn()
        {
            const string text =
                "entity sem is\n" +
                "\tport (a, b : in bit; q : out bit);\n" +
                "end entity sem;\n" +
                "architecture rtl of sem is\n" +
                "\tsignal s : bit;\n" +
                "\tsignal s : bit;\n" +
                "\tsignal t : bit;\n" +
                "begin\n" +
                "\tprocess (a)\n" +
                "\tbegin\n" +
                "\t\tt <= a and b;\n" +
                "\tend process;\n" +
                "\tq <= t and nowhere;\n" +
                "\ta <= '1';\n" +
                "end architecture rtl;\n";
            WithDocument("sem.vhd", text, doc =>
            {
                var errors = Errors(doc);
                Assert.Contains("5,9: Symbol 's' has already been defined. The other definition is located in file 'sem.vhd (6:9)'.", errors);
                Assert.Contains("11,14: Symbol 'b' is not in the sensitivity list, but is read inside the process.", errors);
                Assert.Contains("13,13: Symbol 'nowhere' has not been found in the associated scope.", errors);
                Assert.Contains("14,2: Symbol 'a' is readonly and cannot be modified.", errors);
                Assert.DoesNotContain(errors, e => e.Contains("'a' is not in the sensitivity list"));
            });
        }

        [Fact]
        public void ReadsUnderAClockEdgeOrWithAllNeedNoSensitivityListEntry()
        {
            // "d" is read under rising_edge(clk) and in a process(all) without being listed; both
            // cases must give no errors.
            const string text =
                "entity clocked is\n" +
                "\tport (clk, rst, d : in bit; q, r : out bit);\n" +
                "end entity clocked;\n" +
                "architecture rtl of clocked is\n" +
                "begin\n" +
                "\tprocess (clk, rst)\n" +
                "\tbegin\n" +
                "\t\tif rst = '1' then\n" +
                "\t\t\tq <= '0';\n" +
                "\t\telsif rising_edge(clk) then\n" +
                "\t\t\tq <= d;\n" +
                "\t\tend if;\n" +
                "\tend process;\n" +
                "\tprocess (all)\n" +
                "\tbegin\n" +
                "\t\tr <= d;\n" +
                "\tend process;\n" +
                "end architecture rtl;\n";
            WithDocument("clocked.vhd", text, doc => Assert.Empty(Errors(doc)));
        }

        [Fact]
        public void NamingRuleGivesItsWarningOnlyWhenNamingChecksAreOn()
        {
            // The naming settings are global, so the original on/off state is saved here and put
            // back in finally.
            var naming = V3sCore.Settings.Vhdl.Naming;
            bool before = naming.NamingChecksEnabled;
            try
            {
                // Settings are changed through Host.Ui.Invoke; the rule requires signal names to
                // end in "_s", so "good_s" passes and "bad" does not.
                Host.Ui.Invoke(() => naming.SymbolAffixes = new Dictionary<string, DravotroNamingTuple> { ["Signal"] = new DravotroNamingTuple("Signal", value: "%name_s") });
                foreach (bool enabled in new[] { true, false })
                {
                    Host.Ui.Invoke(() => naming.NamingChecksEnabled = enabled);
                    WithDocument("naming.vhd", "entity naming is\nend entity naming;\narchitecture rtl of naming is\n\tsignal good_s, bad : bit;\nbegin\n\tgood_s <= bad;\n\tbad <= good_s;\nend architecture rtl;\n", doc =>
                    {
                        var errors = Errors(doc);
                        Assert.Equal(enabled, errors.Any(e => e.StartsWith("4,17: Naming Rule Violation: 'bad'")));
                        Assert.DoesNotContain(errors, e => e.Contains("'good_s'"));
                    });
                }
                // An ignored name of the rules text may be followed by blanks and a comment.
                Host.Ui.Invoke(() =>
                {
                    naming.NamingChecksEnabled = true;
                    // The reader parses the rules text for its ignored-names section, and the
                    // result replaces the current ignored names.
                    naming.IgnoredNames = new V3sNamingConfigReader("[V3sIgnoredNames]\nbad   # old name\n").GetValues(V3sNamingTupleCategory.IgnoredNames);
                });
                WithDocument("naming.vhd", "entity naming is\nend entity naming;\narchitecture rtl of naming is\n\tsignal bad : bit;\nbegin\nend architecture rtl;\n",
                    doc => Assert.DoesNotContain(Errors(doc), e => e.Contains("Naming Rule Violation: 'bad'")));
            }
            finally
            {
                Host.Ui.Invoke(() =>
                {
                    naming.NamingChecksEnabled = before;
                    // Only NamingChecksEnabled is restored by value; the affixes and ignored names
                    // set above are left to ReloadSettings.
                    naming.ReloadSettings();
                });
            }
        }

        [Fact]
        public void EntityArchitectureProcessAndPackageCanBeFolded()
        {
            WithDocument("counter.vhd", Counter, doc =>
            {
                // Region spans are 0-based like task entries, so both ends get one added before
                // comparing with the line ranges of the sources.
                var regions = Host.TextManager.Regions(doc.Buffer).Select(r => (r.Span.iStartLine + 1) + "-" + (r.Span.iEndLine + 1)).ToList();
                Assert.Contains("5-7", regions);
                Assert.Contains("9-19", regions);
                Assert.Contains("12-17", regions);
            });
            WithDocument("p.vhd", Package, doc =>
            {
                var regions = Host.TextManager.Regions(doc.Buffer).Select(r => (r.Span.iStartLine + 1) + "-" + (r.Span.iEndLine + 1)).ToList();
                Assert.Contains("1-4", regions);
                Assert.Contains("6-11", regions);
            });
        }

        [Fact]
        public void QuickInfoOfASelectedExpressionShowsItsValue()
        {
            WithDocument("p.vhd", Package, doc =>
            {
                // 2**4 - 1 gives 15 and 16#FF# gives 255; "x + W" is empty because x is a
                // parameter without a constant value.
                Assert.Equal("2**4 - 1 := 15;", Verbs.QuickInfo(Host, doc, "2**4 - 1"));
                Assert.Equal("16#FF# := 255;", Verbs.QuickInfo(Host, doc, "16#FF#"));
                Assert.Equal("W - 14 := 256;", Verbs.QuickInfo(Host, doc, "W - 14"));
                Assert.Equal("", Verbs.QuickInfo(Host, doc, "x + W"));
            });
            // A fraction's leading zeros count, an exponent scales an integer, and a literal too
            // wide to read gives no value rather than a wrong one.
            WithDocument("lit.vhd", "package lit is\n\tconstant R : real := 2#0.01#;\n\tconstant K : integer := 1E3 + 1;\n" +
                "\tconstant B : integer := X\"1_0000_0000\" + 1;\nend package lit;\n", doc =>
            {
                // Binary 0.01 is 0/2 + 1/4 = 0.25; 1E3 is 1000, plus 1 gives 1001; the hex literal
                // is 33 bits wide (2^32), and the expected text is empty.
                Assert.Equal("2#0.01# := 0.25;", Verbs.QuickInfo(Host, doc, "2#0.01#"));
                Assert.Equal("1E3 + 1 := 1001;", Verbs.QuickInfo(Host, doc, "1E3 + 1"));
                Assert.Equal("", Verbs.QuickInfo(Host, doc, "X\"1_0000_0000\" + 1"));
            });
        }

        [Fact]
        public void FileChangedOnDiskIsReparsedUnlessItIsOpen()
        {
            // The file is written to disk but never opened in the editor, so only the file watcher
            // can bring its changes into the scope tree.
            var path = Path.Combine(HostFixture.Files(("watched.vhd", "entity watched is\nend entity watched;\n")), "watched.vhd");
            Host.Ui.Invoke(() =>
            {
                V3sCore.Package.ForceLoad();
                // The package is loaded and the file parsed synchronously so a file scope exists
                // before the watcher sees any change.
                V3sCore.Lang.ParseFileSync(path);
            });
            // One poll before the write and one after let the watcher compare states and notice
            // the change.
            FileWatcher.PollForChanges();
            // The port clause lacks its ";", so a reparse of the disk text gives exactly one
            // syntax error.
            File.WriteAllText(path, "entity watched is\n\tport (x : in bit)\nend entity watched;\n");
            FileWatcher.PollForChanges();
            Host.Ide.Settle();
            V3sCore.ScopeTreeManager.TryGetFileScope(path, out IV3sFileScope scope);
            Assert.StartsWith("Syntax error", Assert.Single(scope.Tree.SyntaxErrors).Text);

            var doc = Host.Ide.Open(path);
            try
            {
                Host.Ide.Settle();
                // The disk text is valid again, but with the document open the scope still holds
                // one syntax error, so the disk change is not reparsed.
                File.WriteAllText(path, "entity watched is\nend entity watched;\n");
                FileWatcher.PollForChanges();
                Host.Ide.Settle();
                V3sCore.ScopeTreeManager.TryGetFileScope(path, out scope);
                Assert.Single(scope.Tree.SyntaxErrors);
            }
            finally
            {
                Host.Ide.Close(doc);
            }
        }

        [Fact]
        public void LibraryFilesParseAndTheirSymbolsResolveFromAUserFile()
        {
            // Forcing the package load starts parsing of the bundled library files; Settle waits,
            // and CurrentlyParsing then must be false.
            Host.Ui.Invoke(() => V3sCore.Package.ForceLoad());
            Host.Ide.Settle();
            Assert.False(PrinoRia.V3sLanguageService.CurrentlyParsing);
            var libraries = V3sCore.ScopeTreeManager.GetAllFiles().Where(f => f.IsDravotroLibraryFile).ToList();
            Assert.Contains(libraries, f => f.Filename == "std_logic_1164.vhd");
            // Every library file must parse without syntax errors, otherwise user files that use
            // them could report errors of their own.
            Assert.All(libraries, f => Assert.Empty(f.FileScope.Tree.SyntaxErrors));

            WithDocument("counter.vhd", Counter, doc =>
            {
                Assert.Empty(Errors(doc));
                // Resolve returns the symbol kind and the library file with its line; "event"
                // resolves from the clk'event attribute in Counter.
                Assert.Equal("Type in IEEE.std_logic_1164.vhd(25)", Verbs.Resolve(Host, doc, "std_logic"));
                Assert.StartsWith("Type in IEEE.numeric_std.vhd(", Verbs.Resolve(Host, doc, "unsigned"));
                Assert.Contains("Attribute in STD.standard.vhd(", Verbs.Resolve(Host, doc, "event"));
            });
        }
    }
}
