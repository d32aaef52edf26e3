/*
 * Writes the QuickInfo text of every identifier in the project. For each file, in invariant
 * file-name order, a QuickInfo authoring scope is fetched and bound to the file's source, then the
 * data tip is requested at every identifier's position. Each identifier gives one line: the test
 * prefix, the file name and location, followed by the tip converted to plain text. No language
 * check is made, so every file in the dictionary is included.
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
using System.IO;
using System.Linq;
using System.Windows.Controls;
using Dravotro.Core.Language;
using System.Windows.Documents;
using System.Windows.Input;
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
  internal class TestcaseQuickinfo : V3sTestcase
  {
    public TestcaseQuickinfo()
      : base("Quickinfo-Tests", "Quickinfo", "Prints out the QuickInfo string of all identifiers in the project")
    {
    }

    protected override void Execute(Dictionary<DravotroFileHandler, List<TestIdentifierInfo>> identifiers, V3sTestcaseWriter writer)
    {
      foreach (KeyValuePair<DravotroFileHandler, List<TestIdentifierInfo>> entry in identifiers.OrderBy(x => x.Key.Filename, StringComparer.InvariantCulture))
      {

        // One authoring scope per file, fetched for the QuickInfo parse reason and used for all
        // identifiers in that file.
        Dravotro.Core.Types.V3sAuthoringScope qiService = entry.Key.FileScope.GetAuthoringScope(Microsoft.VisualStudio.Package.ParseReason.QuickInfo);
        qiService.SetSource(V3sCore.Lang.GetOrCreateSource(entry.Key.FullPath));
        foreach (TestIdentifierInfo id in entry.Value)
        {
          // Write, not WriteLine, so the tip text below ends up on the same line as this header.
          writer.Write($"{Prefix}: {Path.GetFileName(id.FullPath)} ({id.Location}): ");
          // A zero-width span, with start and end both at the identifier's line and column, marks
          // the position to ask about.
          TextSpan span = new TextSpan() { iStartLine = id.Location.Line, iEndLine = id.Location.Line, iStartIndex = id.Location.Column, iEndIndex = id.Location.Column };
          TextSpan dummy;
          // The span returned through the out parameter is not read.
          V3sFormatter text = qiService.V3sGetDataTipText(span, out dummy);
          writer.WriteLine(text.GetText(FormatterOutputMode.Plain));
        }
      }
    }
  }
}
