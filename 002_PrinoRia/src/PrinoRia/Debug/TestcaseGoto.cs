/*
 * Writes the go-to-declaration and go-to-definition targets of every identifier in the project.
 * For each file, in invariant file-name order, a goto authoring scope is fetched and bound to the
 * file's source, then both commands are run at every identifier's position. A target is written
 * only when it lies somewhere other than the identifier itself, so the output shows real jumps.
 * Unlike the lookup tests, no language check is made here.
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
  internal class TestcaseGoto : V3sTestcase
  {
    public TestcaseGoto()
      : base("Goto-Tests", "Goto", "Prints out the Goto-targets of all identifiers in the project, for both goto-decl and goto-defn")
    {
    }

    protected override void Execute(Dictionary<DravotroFileHandler, List<TestIdentifierInfo>> identifiers, V3sTestcaseWriter writer)
    {
      foreach (KeyValuePair<DravotroFileHandler, List<TestIdentifierInfo>> entry in identifiers.OrderBy(x => x.Key.Filename, StringComparer.InvariantCulture))
      {

        // One authoring scope per file, fetched for the Goto parse reason and used for all
        // identifiers in that file.
        Dravotro.Core.Types.V3sAuthoringScope gotoService = entry.Key.FileScope.GetAuthoringScope(Microsoft.VisualStudio.Package.ParseReason.Goto);
        // The source must be set before any V3sGoto call.
        gotoService.SetSource(V3sCore.Lang.GetOrCreateSource(entry.Key.FullPath));

        foreach (TestIdentifierInfo id in entry.Value)
        {
          // Both lists are produced for the same line and column, so declaration and definition
          // can be compared per identifier.
          VhdlSymbolList gotoDecl = gotoService.V3sGoto(VSConstants.VSStd97CmdID.GotoDecl, id.Location.Line, id.Location.Column);
          VhdlSymbolList gotoDefn = gotoService.V3sGoto(VSConstants.VSStd97CmdID.GotoDefn, id.Location.Line, id.Location.Column);

          gotoDecl.Where(item => item != null).ForEach(item =>
          {
            // A target at the identifier's own path, line and column is skipped; for example,
            // running the command on a declaration that resolves to itself writes nothing.
            if (id.FullPath != item.FullPath || id.Location.Line != item.Location.Line || id.Location.Column != item.Location.Column)
            {
              writer.WriteLine($"GotoDecl: {Path.GetFileName(id.FullPath)} ({id.Name};{id.Location}): " +
                               $"{item.Filename} {item.Location} {item.TypeId}");
            }
          });

          gotoDefn.Where(item => item != null).ForEach(item =>
          {
            if (id.FullPath != item.FullPath || id.Location.Line != item.Location.Line || id.Location.Column != item.Location.Column)
            {
              // The line format matches the GotoDecl lines except for its label.
              writer.WriteLine($"GotoDefn: {Path.GetFileName(id.FullPath)} ({id.Name};{id.Location}): " +
                               $"{item.Filename} {item.Location} {item.TypeId}");
            }
          });
        }
      }
    }
  }
}
