/*
 * For every identifier in the project's VHDL files, finds the scope at its position and writes the
 * first element that GetFirstElement returns for its name in that scope. Files are processed in
 * invariant file-name order, and non-VHDL files are skipped. Unlike the GetAllElements test, an
 * identifier with no match writes nothing, so the output holds only resolved identifiers, one line
 * each, showing the scope, the symbol, its file and its location.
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
  internal class TestcaseGetFirstElement : V3sTestcase
  {
    public TestcaseGetFirstElement()
      : base("GetFirstElement-Tests", "GetFirst", "Calls GetFirstElement for each identifier with its respective scope.")
    {
    }

    protected override void Execute(Dictionary<DravotroFileHandler, List<TestIdentifierInfo>> identifiers, V3sTestcaseWriter writer)
    {
      foreach (KeyValuePair<DravotroFileHandler, List<TestIdentifierInfo>> entry in identifiers.OrderBy(x => x.Key.Filename, StringComparer.InvariantCulture))
      {
        if (entry.Key.FileScope.LanguageService == HdlLanguageType.Vhdl)
        {
          foreach (TestIdentifierInfo id in entry.Value)
          {
            // The scope is looked up by the file's full path and the identifier's line and column.
            VhdlCodeScope localScope = V3sCodeProcessor.GetScopeAtLocation(entry.Key.FullPath, id.Location.Line, id.Location.Column);
            VhdlSymbolBase symbol = VhdlSymbolProcessor.GetFirstElement(localScope, id.Name, true, true, id.Location);
            // A null result writes no line, so identifiers that do not resolve leave no trace in
            // the output.
            if (symbol != null)
            {
              writer.WriteLine(localScope.ToString() + $" (GetFirstElement): {symbol} ({symbol.Filename}@{symbol.Location})");
            }
          }
        }
      }
    }
  }
}
