/*
 * Lists, for each source file not stored directly in the roaming folder, the code-completion
 * entries offered at the start of every scope in its VHDL scope tree. Execute first saves and
 * clears four completion-list settings and turns expression evaluation off. It then walks each
 * file's scope tree, asks the authoring scope for declarations at each scope's start location, and
 * writes a header line followed by the entry texts. Finally it writes the four settings back and
 * turns evaluation on again.
 */
using Microsoft.VisualStudio.Package;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.VHDL.Parser;
using static PrinoRia.Debug.V3sReleaseTests;

namespace PrinoRia.Debug
{
    class TestcaseCodeCompletion : V3sTestcase
    {
        /// <summary>
        /// Passes name, log prefix and description to the base class; "CodeCompletion" starts every
        /// prefixed log line of this test.
        /// </summary>
        public TestcaseCodeCompletion() : base("CodeCompletion-Tests", "CodeCompletion", "Prints out CodeCompletion-list for each scope (no keywords, no operators, no enums, no chars)")
        {
        }

        protected override void Execute(Dictionary<DravotroFileHandler, List<TestIdentifierInfo>> identifiers, V3sTestcaseWriter writer)
        {
            // Remember the user's four completion settings so they can be written back after the
            // walk.
            var oldOperators = V3sCore.Settings.General.CodeCompletionIncludeOperators;
            var oldChars = V3sCore.Settings.General.CodeCompletionIncludeCharacterEnums;
            var oldEnums = V3sCore.Settings.General.CodeCompletionIncludeStandardEnums;
            var oldKeywords = V3sCore.Settings.General.CodeCompletionIncludeKeywords;

            // Switching these off keeps operators, character and standard enums and keywords out
            // of every declarations list, as the description states.
            V3sCore.Settings.General.CodeCompletionIncludeOperators = false;
            V3sCore.Settings.General.CodeCompletionIncludeCharacterEnums = false;
            V3sCore.Settings.General.CodeCompletionIncludeStandardEnums = false;
            V3sCore.Settings.General.CodeCompletionIncludeKeywords = false;
            // Expression evaluation stays off for the whole walk and is set to true again after
            // it.
            V3sExpressionEvaluator.EnableEvaluation = false;
            // A file is skipped only when its directory equals the roaming folder itself; files in
            // subfolders such as the extracted test project stay in. The rest are visited in
            // invariant-culture file name order.
            foreach (var kvp in identifiers
                    .Where(x => Path.GetDirectoryName(x.Key.FullPath) != V3sConstants.RoamingFolder)
                .OrderBy(x => x.Key.Filename, StringComparer.InvariantCulture))
            {
                // Generates CC-List for ALL scopes ...
                var authoring = kvp.Key.FileScope.GetAuthoringScope(ParseReason.CompleteWord);

                // Depth-first walk over the file's scope tree, starting at its root; one authoring
                // scope per file serves every scope.
                var stack = new Stack<VhdlCodeScope>();
                // A missing tree, or a root that is not a VhdlCodeScope, pushes null; it is popped
                // once and skipped by the null check, so such a file writes nothing.
                stack.Push(kvp.Key.FileScope.Tree?.Root as VhdlCodeScope);
                while (stack.Count > 0)
                {
                    var scope = stack.Pop();
                    if (scope != null)
                    {
                        // Children are pushed in list order and popped in reverse, so for a root
                        // with children A, B, C the order is root, C and its subtree, B, then A.
                        scope.Children.ForEach(x => stack.Push(x));

                        // The source is set again before every query, looked up by the file's full
                        // path.
                        authoring.SetSource(V3sCore.Lang.GetOrCreateSource(kvp.Key.FullPath));

                        // Asks for the completion list as if the caret stood at the scope's first
                        // line and column.
                        var decls = authoring.GetDeclarations(null, scope.StartLocation.Line, scope.StartLocation.Column, null, ParseReason.CompleteWord);
                        int count = decls.GetCount();
                        // Header line, e.g. "CodeCompletion: ... for top.vhd: <scope> [12
                        // Elements]"; the entries follow on the next line.
                        writer.WriteLine(string.Format("... for {0}: {1} [{2} Elements]", kvp.Key.Filename, scope.ToString(), count));
                        for (int i = 0; i < count; i++)
                        {
                            // Write adds no prefix, so all entries run on one line, each followed
                            // by a space, until the WriteLine below ends it; zero entries leave an
                            // empty line.
                            writer.Write(decls.GetDisplayText(i) + " ");
                        }
                        writer.WriteLine();
                    }
                }
            }

            V3sExpressionEvaluator.EnableEvaluation = true;
            // Put the four completion settings back to the values saved before the walk.
            V3sCore.Settings.General.CodeCompletionIncludeOperators = oldOperators;
            V3sCore.Settings.General.CodeCompletionIncludeCharacterEnums = oldChars;
            V3sCore.Settings.General.CodeCompletionIncludeStandardEnums = oldEnums;
            V3sCore.Settings.General.CodeCompletionIncludeKeywords = oldKeywords;
        }
    }
}
