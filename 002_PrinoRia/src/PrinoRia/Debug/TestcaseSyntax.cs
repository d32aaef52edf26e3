/*
 * Writes every syntax error found in the project to the test writer. Files are taken from the
 * dictionary's keys and ordered by file name with an invariant comparer, so the output order is
 * stable. For each file, every entry in its scope tree's SyntaxErrors list is written on its own
 * line through ToString; it mirrors the errors test but reads syntax errors instead of semantic
 * ones.
 */
using EnvDTE;
using EnvDTE80;
using Ionic.Zip;
using Dravotro.Common;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL;
using PrinoRia.LanguagePackage.VHDL.Parser;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Dravotro.Core.Language;
using System.Windows.Documents;
using Microsoft.VisualStudio.Shell.Interop;
using Dravotro.Core;
using Microsoft.VisualStudio.Language.StandardClassification;
using Dravotro.Core.Language.Vhdl.Parsing;
using Microsoft.VisualStudio.Text;
using System.Windows;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio;
using static Microsoft.VisualStudio.VSConstants;
using Microsoft.VisualStudio.TextManager.Interop;
using static PrinoRia.Debug.V3sReleaseTests;
using System.Windows.Media.Animation;
using System.Diagnostics.CodeAnalysis;
using PrinoRia.ProjectPackage.Preferences;

namespace PrinoRia.Debug
{
  [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter names should begin with lower-case letter", Justification = "<Pending>")]
  [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
  [SuppressMessage("Style", "IDE0052:Remove unread private members", Justification = "<Pending>")]
  internal class TestcaseSyntax : V3sTestcase
  {
    public TestcaseSyntax()
      : base("Syntax-Tests", "Syntax", "Prints out all syntax errors found in the project")
    {
    }

    protected override void Execute(Dictionary<DravotroFileHandler, List<TestIdentifierInfo>> identifiers, V3sTestcaseWriter writer)
    {
      foreach (DravotroFileHandler fileHandler in identifiers.Keys.OrderBy(x => x.Filename, StringComparer.InvariantCulture))
      {
        // A file with no scope tree is passed over by the null-conditional, so it adds no lines.
        fileHandler.FileScope.Tree?.SyntaxErrors.ForEach(error =>
        {
          writer.WriteLine(error.ToString());
        });
      }
    }
  }
}
