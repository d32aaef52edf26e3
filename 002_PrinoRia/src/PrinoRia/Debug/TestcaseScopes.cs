/*
 * Writes the scope tree of each file, as text from its root's TreeAsString, to the log in
 * invariant-culture file name order. VHDL files are read through VhdlFileScope and Verilog files
 * through VerilogFileScope; files of any other language produce no output.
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
    /// Writes out the scopetrees
    /// </summary>
    class TestcaseScopes : V3sTestcase
    {
        public TestcaseScopes() : base("Scope-Tests", "Scopes", "Prints out the Scope-Tree with child-symbols and hidden regions")
        {
        }

        protected override void Execute(Dictionary<DravotroFileHandler, List<TestIdentifierInfo>> identifiers, V3sTestcaseWriter writer)
        {
            foreach (var file in identifiers.Keys.OrderBy(x => x.Filename, StringComparer.InvariantCulture))
            {
                // The file's language decides which file-scope type its scope is cast to.
                if (file.HdlLanguage == Dravotro.Core.Types.HdlLanguageType.Vhdl)
                {
                    // When the tree or its root is missing, the null-conditional yields null and
                    // only the "Scopes: " prefix is written.
                    writer.WriteLine((file.FileScope as VhdlFileScope).Tree?.Root?.TreeAsString());
                }
                else if (file.HdlLanguage == Dravotro.Core.Types.HdlLanguageType.Verilog)
                {
                    writer.WriteLine((file.FileScope as VerilogFileScope).Tree?.Root?.TreeAsString());
                }
            }
        }
    }
}
