/*
 * Reformats every non-library file in the identifier dictionary with the current formatting
 * settings and logs each result, in invariant-culture file name order. For each file the editor
 * source is fetched by full path and its whole document span is reformatted. A heading line, the
 * full text and a blank line follow; files with no source are skipped without output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Scope;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.LanguagePackage.VHDL.Parser;
using static PrinoRia.Debug.V3sReleaseTests;

namespace PrinoRia.Debug
{
    /// <summary>
    /// Formats all files and writes out the result
    /// </summary>
    class TestcaseFormatFile : V3sTestcase
    {
        public TestcaseFormatFile() : base("FormatFile-Tests", "Format", "Formats each file according to the current settings and stores the result in the logfile")
        {
        }

        protected override void Execute(Dictionary<DravotroFileHandler, List<TestIdentifierInfo>> identifiers, V3sTestcaseWriter writer)
        {
            // Files flagged as Dravotro library files are left out.
            foreach (var file in identifiers.Keys.OrderBy(x => x.Filename, StringComparer.InvariantCulture).Where(it => !it.IsDravotroLibraryFile))
            {
                var source = V3sCore.Lang.GetOrCreateSource(file.FullPath);
                if (source != null)
                {
                    // The span covers the whole document, so GetText below returns the entire
                    // reformatted file.
                    source.ReformatSpan(null, source.GetDocumentSpan());
                    writer.WriteLine("Reformatted file '" + file.Filename + "'");
                    // The file text is passed as one string, so only its first line carries the
                    // "Format: " prefix.
                    writer.WriteLine(source.GetText());
                    writer.WriteLine();
                }
            }
        }
    }
}
