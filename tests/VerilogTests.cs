/*
 * Tests Verilog and SystemVerilog support through a shared host fixture. Each test writes source
 * text to files, opens them in the hosted IDE and waits for parsing to settle. It then checks the
 * token colours, the scope tree, the task-list errors or the naming warnings. The helpers Open,
 * Errors and Root all go through the fixture's host. Every test closes its documents in a finally
 * block and puts back any global state it changed: the licence, the support flag, a registry value
 * or the naming rules.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dravotro.Common;
using Dravotro.Common.Licensing;
using Dravotro.Core.Scope;
using PrinoRia.LanguagePackage.Verilog.Parser;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit runs classes in the same collection one after another and hands them one fixture
    /// instance, so global settings changed here must be put back before the test ends.
    /// </summary>
    [Collection("Host")]
    public class VerilogTests
    {
        private readonly HostFixture _f;
        public VerilogTests(HostFixture f) { _f = f; }

        /// <summary>
        /// The module has a parameter and a localparam header, wire and reg ports, a function, a
        /// labelled begin inside an always, an always @(*) and a parameterised instance. It spans
        /// 12 lines plus a trailing newline, which is why the file scope below reads 1-13.
        /// </summary>
        private const string Counter =
            "module counter #(parameter WIDTH = 8, localparam MAX = 255) (\n" +
            "    input wire clk, input rst_n, output reg [WIDTH-1:0] count);\n" +
            "    wire [WIDTH-1:0] next;\n" +
            "    function [WIDTH-1:0] inc(input [WIDTH-1:0] v);\n" +
            "        inc = v + 1;\n" +
            "    endfunction\n" +
            "    always @(posedge clk or negedge rst_n) begin : count_proc\n" +
            "        if (!rst_n) count <= 0; else count <= next;\n" +
            "    end\n" +
            "    always @(*) if (count == MAX) $display(\"wrap\");\n" +
            "    incr #(.W(WIDTH)) u_incr (.a(count), .y(next));\n" +
            "endmodule\n";

        /// <summary>
        /// Opens the files, lets their parses finish and returns the documents.
        /// </summary>
        private List<V3sHost.HostDocument> Open(params (string name, string text)[] files)
        {
            var dir = HostFixture.Files(files);
            // Each name is resolved against the directory that HostFixture.Files returns, and the
            // documents come back in the order the files were given.
            var docs = files.Select(f => _f.Host.Ide.Open(Path.Combine(dir, f.name))).ToList();
            _f.Host.Ide.Settle();
            return docs;
        }

        private List<string> Errors(V3sHost.HostDocument doc)
        {
            return _f.Host.TaskList.Tasks.Where(t => t.Document == doc.Path).Select(t => (t.Line + 1) + "," + (t.Column + 1) + ": " + t.Text).ToList();
        }

        private VerilogCodeScope Root(V3sHost.HostDocument doc)
        {
            // Gives null when no file scope is registered for the path or the file scope has no
            // tree.
            return V3sCore.ScopeTreeManager.TryGetFileScope(doc.Path, out VerilogFileScope file) ? file.Tree?.Root : null;
        }

        [Fact]
        public void ColouringGivesTokensTheirColoursBehindTheLicenceGate()
        {
            // The text has a backslash-continued define, a comment and a string that each run over
            // two lines, an extended identifier, and a final block comment that is never closed.
            var doc = Open(("colours.sv",
                "`define MAX(a, b) \\\n" +
                "    ((a) > (b) ? (a) : (b))\n" +
                "module top; /* a comment\n" +
                "   over lines */ wire [7:0] w = 8'hFF;\n" +
                "  initial $display(\"x=%d\\\n" +
                "y\", 12.5e3, 10ns, undeclared); // done\n" +
                "  logic \\esc$id ; $fatal;\n" +
                "endmodule\n" +
                "/* open at the end\n"))[0];
            try
            {
                var colours = _f.Host.Ide.Colorize(doc);
                // Takes a 1-based line, finds the first occurrence of the text on it, looks up
                // that column's colour index and strips the prefix from its name. The text must
                // occur on the line, and its first occurrence must be the token meant.
                string ColourOf(int line, string text) => _f.Host.Ide.ColourName(doc, colours[line - 1][doc.Buffer.GetLine(line - 1).IndexOf(text)]).Replace("V3s - [Vlg] ", "");

                Assert.Equal("Compiler Directives", ColourOf(1, "`define"));
                Assert.Equal("Compiler Directives", ColourOf(2, "(b))"));
                Assert.Equal("Keywords (Set 1)", ColourOf(3, "module"));
                Assert.Equal("Comments", ColourOf(3, "/*"));
                Assert.Equal("Comments", ColourOf(4, "over"));
                Assert.Equal("Keywords (Set 2)", ColourOf(4, "wire"));
                Assert.Equal("Numbers", ColourOf(4, "8'hFF"));
                Assert.Equal("System Identifiers", ColourOf(5, "$display"));
                Assert.Equal("Strings", ColourOf(5, "\"x"));
                Assert.Equal("Strings", ColourOf(6, "y\""));
                Assert.Equal("Numbers", ColourOf(6, "12.5e3"));
                Assert.Equal("Time Literals", ColourOf(6, "10ns"));
                // A name that is declared nowhere still gets the plain identifier colour.
                Assert.Equal("Identifiers", ColourOf(6, "undeclared"));
                Assert.Equal("Comments", ColourOf(6, "// done"));
                Assert.Equal("Extended Identifiers", ColourOf(7, "\\esc$id"));
                Assert.Equal("System Functions", ColourOf(7, "$fatal"));
                Assert.Equal("Comments", ColourOf(9, "end"));

                // The trial passes the licence gate; without a licence the file gets no colours.
                var trial = V3sCore.License;
                try
                {
                    // While this licence is in place, every colour index on every line must be
                    // zero. The finally puts the trial licence back even if the assertion fails,
                    // so later tests still get colours.
                    V3sCore.License = new License(LicenseOrigin.None, "");
                    Assert.All(_f.Host.Ide.Colorize(doc).SelectMany(line => line), c => Assert.Equal(0u, c));
                }
                finally
                {
                    V3sCore.License = trial;
                }
            }
            finally
            {
                _f.Host.Ide.Close(doc);
            }
        }

        [Fact]
        public void ParseGivesTheSymbolsAndScopesOfAModuleAndNoError()
        {
            var doc = Open(("counter.v", Counter))[0];
            try
            {
                Assert.Empty(Errors(doc));
                var lines = new List<string>();
                void Walk(VerilogCodeScope scope, string indent)
                {
                    // Shows each scope as its type, name and 1-based start and end lines, followed
                    // by its symbols' trimmed short signatures, one level deeper.
                    lines.Add(indent + scope.Type + " " + scope.Name + " " + (scope.StartLocation.Line + 1) + "-" + (scope.EndLocation.Line + 1));
                    lines.AddRange(scope.Symbols.AllAsList.Symbols.Select(s => indent + "  " + s.ShortSignature().Trim()));
                    foreach (var child in scope.Children)
                        Walk(child, indent + "  ");
                }
                // The walk runs through the host's UI Invoke, so the tree is read on that thread
                // rather than on the test thread.
                _f.Host.Ui.Invoke(() => Walk(Root(doc), ""));
                Assert.Equal(new[]
                {
                    "File " + doc.Path + " 1-13",
                    "  module counter",
                    "  SvModule counter_module_declaration 1-12",
                    "    WIDTH (Parameter)",
                    "    MAX (LocalParam)",
                    "    input wire  clk (PortWire)",
                    "    input  rst_n (PortWire)",
                    "    output  count (PortRegister)",
                    "    next (Net)",
                    "    function inc",
                    "    always_block(7:5) (Always-Block)",
                    "    always_block(10:5) (Always-Block)",
                    "    SvFunction inc 4-6",
                    "      v (Port)",
                    "    SvBlock always_block(7:5) 7-9",
                    "      seq_(7:44) (Block-Block)",
                    "      SvBlock seq_(7:44) 7-9",
                    "        count_proc: unknown",
                    "    SvBlock always_block(10:5) 10-10",
                }, lines);
            }
            finally
            {
                _f.Host.Ide.Close(doc);
            }
        }

        [Fact]
        public void SyntaxErrorIsListedAtItsLineAndColumn()
        {
            var doc = Open(("broken.sv", "module broken (input logic a, output logic b);\n    always_comb begin\n        b = a +;\n    end\nendmodule\n"))[0];
            try
            {
                var error = Assert.Single(Errors(doc));
                // Only the start of the message is checked, because the rest lists the tokens the
                // parser expected.
                Assert.StartsWith("3,16: mismatched input ';' expecting", error);
            }
            finally
            {
                _f.Host.Ide.Close(doc);
            }
        }

        /// <summary>
        /// With the support off, the first parse of a Verilog file asks once whether to turn it on:
        /// No leaves the file unparsed (no scope, no error), Yes turns the support on and parses.
        /// </summary>
        [Fact]
        public void SupportOffLeavesVerilogUnparsedUnlessTheUserTurnsItOn()
        {
            var general = V3sCore.Settings.General;
            bool support = general.EnableSystemVerilog;
            // The support flag and the registry value are saved here so the finally can restore
            // them whatever the test turns them into.
            string shown = Utils.GetRegistryValue("VerilogSupportMsgShown");
            var docs = new List<V3sHost.HostDocument>();
            try
            {
                general.EnableSystemVerilog = false;
                // Clearing the value makes the prompt appear again, and the answer is queued
                // before the file is opened so the dialog can take it.
                Utils.SetRegistryValue("VerilogSupportMsgShown", "");
                _f.Host.Dialogs.Answer(DialogResult.No);
                // The source holds a deliberate syntax error, so an empty error list below shows
                // that the file was not parsed at all.
                docs.AddRange(Open(("off.v", "module off; wire w = ; endmodule\n")));
                Assert.Contains(_f.Host.Dialogs.Shown, s => s.StartsWith("Verilog Support:"));
                Assert.False(general.EnableSystemVerilog);
                Assert.False(V3sCore.ScopeTreeManager.TryGetFile(docs[0].Path, out _));
                Assert.Empty(Errors(docs[0]));
                _f.Host.Ide.Close(docs[0]);

                // Cleared again so that the second file raises the prompt too, since the prompt is
                // asked only once.
                Utils.SetRegistryValue("VerilogSupportMsgShown", "");
                _f.Host.Dialogs.Answer(DialogResult.Yes);
                docs.AddRange(Open(("on.v", "module on; wire w = ; endmodule\n")));
                Assert.True(general.EnableSystemVerilog);
                // In "module on; wire w = ;" the semicolon falls at column 21, so after Yes the
                // file is parsed and reports its error.
                Assert.StartsWith("1,21: mismatched input ';'", Assert.Single(Errors(docs[1])));
            }
            finally
            {
                // The first document is already closed above, so only documents still open are
                // closed here.
                docs.Where(d => _f.Host.Ide.Documents.Contains(d)).ToList().ForEach(_f.Host.Ide.Close);
                general.EnableSystemVerilog = support;
                // Saving persists the restored flag, because the Yes answer turned the support on.
                V3sCore.Settings.SaveToStore();
                Utils.SetRegistryValue("VerilogSupportMsgShown", shown);
            }
        }

        [Fact]
        public void NamingChecksWarnOfNamesOutsideTheirRules()
        {
            var naming = V3sCore.Settings.Verilog.Naming;
            bool enabled = naming.NamingChecksEnabled;
            V3sHost.HostDocument doc = null;
            try
            {
                naming.NamingChecksEnabled = true;
                // Each Clone replaces a rule's pattern. %name asks for lower case and %NAME for
                // upper case, and %dir takes the direction affix set below: i for inputs and o for
                // outputs.
                naming.SymbolAffixes["Entity"] = naming.SymbolAffixes["Entity"].Clone("%name");
                naming.SymbolAffixes["Generic"] = naming.SymbolAffixes["Generic"].Clone("%NAME");
                naming.SymbolAffixes["EntityPortSignal"] = naming.SymbolAffixes["EntityPortSignal"].Clone("%name_%dir");
                naming.DirectionAffixes["in"] = naming.DirectionAffixes["in"].Clone("i");
                naming.DirectionAffixes["out"] = naming.DirectionAffixes["out"].Clone("o");
                naming.SymbolAffixes["Function"] = naming.SymbolAffixes["Function"].Clone("f_%name");
                naming.SymbolAffixes["BlockLabel"] = naming.SymbolAffixes["BlockLabel"].Clone("%name_blk");
                doc = Open(("names.v",
                    "module Names #(parameter WIDTH = 8, parameter depth = 2) (input clk_i, input rst, output reg q_o, output q);\n" +
                    "    function f_ok(input a); f_ok = a; endfunction\n" +
                    "    function bad(input a); bad = a; endfunction\n" +
                    "    always @(posedge clk_i) begin : main_blk q_o <= rst; end\n" +
                    "    initial begin : boot end\n" +
                    "endmodule\n"))[0];
                // For example, rst needs the suffix _i and is flagged at 1,78, while clk_i and q_o
                // pass. The parameter WIDTH, the function f_ok and the label main_blk also pass.
                Assert.Equal(new[]
                {
                    "1,8: Naming Rule Violation: 'Names' does not conform to rule for 'Entity': '%name'; Try something like 'name'; ",
                    "1,47: Naming Rule Violation: 'depth' does not conform to rule for 'Generic': '%NAME'; Try something like 'NAME'; ",
                    "1,78: Naming Rule Violation: 'rst' does not conform to rule for 'EntityPortSignal': '%name_%dir'; Try something like 'name_i'; ",
                    "1,106: Naming Rule Violation: 'q' does not conform to rule for 'EntityPortSignal': '%name_%dir'; Try something like 'name_o'; ",
                    "3,14: Naming Rule Violation: 'bad' does not conform to rule for 'Function': 'f_%name'; Try something like 'f_name'; ",
                    "5,21: Naming Rule Violation: 'boot' does not conform to rule for 'BlockLabel': '%name_blk'; Try something like 'name_blk'; ",
                }, Errors(doc).OrderBy(e => int.Parse(e.Split(',')[0])).ThenBy(e => int.Parse(e.Split(',', ':')[1])));
            }
            finally
            {
                if (doc != null)
                    _f.Host.Ide.Close(doc);
                naming.NamingChecksEnabled = enabled;
                // The affix entries replaced above are not put back one by one; reloading the
                // naming settings is relied on to bring them back.
                naming.ReloadSettings();
            }
        }

        [Fact]
        public void ModuleLevelRegIsColouredAsARegister()
        {
            var doc = Open(("state.v", "module fsm (input clk, input d);\n    reg [1:0] state;\n    always @(posedge clk) state <= {state[0], d};\nendmodule\n"))[0];
            try
            {
                var colours = _f.Host.Ide.Colorize(doc);
                // Line index 1 is "reg [1:0] state;", so the first "state" on it is the
                // declaration itself.
                Assert.Equal("Register Definitions", _f.Host.Ide.ColourName(doc, colours[1][doc.Buffer.GetLine(1).IndexOf("state")]).Replace("V3s - [Vlg] ", ""));
            }
            finally
            {
                _f.Host.Ide.Close(doc);
            }
        }

        [Fact]
        public void MacroStandsForADelay()
        {
            // `DLY expands to a #1 delay, used once after assign and once on the right side of a
            // nonblocking assignment. No errors means both uses parse after expansion.
            var doc = Open(("dly.v",
                "`define DLY #1\n" +
                "module dly (input clk, input d, output reg q, output y);\n" +
                "    assign `DLY y = d;\n" +
                "    always @(posedge clk) q <= `DLY d;\n" +
                "endmodule\n"))[0];
            try
            {
                Assert.Empty(Errors(doc));
            }
            finally
            {
                _f.Host.Ide.Close(doc);
            }
        }
    }
}
