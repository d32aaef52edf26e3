/*
 * Probes every line of each file not stored directly in the roaming folder for a ';'-separated
 * list and logs the matches. For each line, a VhdlTupleMatcher is built at a column three quarters
 * of the way into the line, using the file's source and its VHDL scope tree. Whenever it returns
 * two or more tuples, the test writes a heading with file, line and column, followed by each
 * tuple's start line and text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Scope;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.LanguagePackage.VHDL.Parser;
using static PrinoRia.Debug.V3sReleaseTests;

namespace PrinoRia.Debug
{
    class TestcaseTupleMatcher : V3sTestcase
    {
        public TestcaseTupleMatcher() : base("TupleMatcher-Tests", "TupleMatcher", "Performs tuple matching and prints the result")
        {
        }

        protected override void Execute(Dictionary<DravotroFileHandler, List<TestIdentifierInfo>> identifiers, V3sTestcaseWriter writer)
        {
            foreach (var kvp in identifiers
                .Where(x => Path.GetDirectoryName(x.Key.FullPath) != V3sConstants.RoamingFolder)
                .OrderBy(x => x.Key.Filename, StringComparer.InvariantCulture))
            {
                var source = V3sCore.Lang.GetOrCreateSource(kvp.Key.FullPath);
                int col = 0;
                for (int line = 0; line < source.GetLineCount(); line++)
                {
                    // Integer arithmetic: a 40-character line gives 40*3/4 = 30, a 3-character
                    // line gives 9/4 = 2, and an empty line gives 0.
                    col = source.GetLineLength(line) * 3 / 4;
                    // near the end of the line, we want to find a list of elements separated by ';'
                    var tupleMatcher = new VhdlTupleMatcher(line, col, source, kvp.Key.FileScope.Tree as VhdlScopeTree, ";");
                    var result = tupleMatcher.GetTuples();
                    // A null result makes the comparison false, so null results and single tuples
                    // are both skipped.
                    if (result?.Count >= 2)
                    {
                        // Line and column are the zero-based loop values, e.g. "Match for
                        // a.vhd@[12/30]:".
                        writer.WriteLine(string.Format("Match for {0}@[{1}/{2}]:", kvp.Key.Filename, line, col));
                        foreach (var tuple in result)
                        {
                            // Each tuple line shows its start line and the text the source returns
                            // for that tuple.
                            writer.WriteLine(string.Format("[{0}]: {1}", tuple.iStartLine, source.GetText(tuple)));
                        }
                    }
                }
            }
        }
    }
}
