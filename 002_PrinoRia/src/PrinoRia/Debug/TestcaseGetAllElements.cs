/*
 * For every identifier in the project's VHDL files, finds the scope at its position and writes all
 * elements that GetAllElements returns for its name in that scope. Files are processed in
 * invariant file-name order, and non-VHDL files are skipped. Each identifier writes a header line
 * with the scope, followed by one line per non-null symbol showing its file and location.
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
  internal class TestcaseGetAllElements : V3sTestcase
  {
    public TestcaseGetAllElements()
      : base("GetAllElements-Tests", "GetAll", "Calls GetAllElements for each identifier with its respective scope.")
    {
    }

    protected override void Execute(Dictionary<DravotroFileHandler, List<TestIdentifierInfo>> identifiers, V3sTestcaseWriter writer)
    {
      foreach (KeyValuePair<DravotroFileHandler, List<TestIdentifierInfo>> entry in identifiers.OrderBy(x => x.Key.Filename, StringComparer.InvariantCulture))
      {
        // Only VHDL files are processed, because the scope and symbol lookups below are the VHDL
        // ones.
        if (entry.Key.FileScope.LanguageService == HdlLanguageType.Vhdl)
        {
          foreach (TestIdentifierInfo id in entry.Value)
          {
            VhdlCodeScope localScope = V3sCodeProcessor.GetScopeAtLocation(entry.Key.FullPath, id.Location.Line, id.Location.Column);
            // The identifier's own location is passed along with its name and scope.
            VhdlSymbolList symbols = VhdlSymbolProcessor.GetAllElements(localScope, id.Name, true, true, id.Location);
            // The header is written even when no symbols are found, so every identifier appears in
            // the output.
            writer.WriteLine(localScope.ToString() + " (GetAllElements)");
            symbols.Where(item => item != null).ForEach(item =>
            {
              writer.WriteLine(item.ToString() + $"({item.Filename}@{item.Location})");
            });
          }
        }
      }
    }
  }
}
