/*
 * Dumps every symbol known to the scope tree manager, writing one line per symbol followed by one
 * line for each of its direct children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Scope;
using PrinoRia.LanguagePackage.VHDL.Parser;
using static PrinoRia.Debug.V3sReleaseTests;

namespace PrinoRia.Debug
{
    /// <summary>
    /// Writes out all symbols
    /// </summary>
    class TestcaseSymbols : V3sTestcase
    {
        public TestcaseSymbols() : base("Symbol-Tests", "Symbols", "Prints out all symbols of all files")
        {
        }

        protected override void Execute(Dictionary<DravotroFileHandler, List<TestIdentifierInfo>> identifiers, V3sTestcaseWriter writer)
        {
            // The predicate accepts every symbol; they are ordered by the joined string of file
            // name, name and location under invariant culture, not field by field.
            V3sCore.ScopeTreeManager.GetAllSymbols(it => true).OrderBy(a => a.Filename + a.Name.Value + a.Location.ToString(), StringComparer.InvariantCulture).ForEach(sym =>
            {
                // Fields are separated by " # ": name, span, short signature, HDL code and
                // library.
                writer.WriteLine($"SYM {sym.Name} # {sym.Span.AsString()} # {sym.ShortSignature()} # {sym.HdlCode()} # {sym.Library}");
                // Only direct children are listed, sorted by name; the doubled braces print
                // literal braces, e.g. "Symbols:   -> {clk # ...}".
                sym.Children.OrderBy(a => a.Name.Value, StringComparer.InvariantCulture).ForEach(child =>
                {
                    writer.WriteLine($"  -> {{{child.Name} # {child.ShortSignature()}}}");
                }); ;
            });
        }
    }
}
