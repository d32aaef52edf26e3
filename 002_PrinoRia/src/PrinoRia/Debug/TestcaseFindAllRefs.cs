/*
 * Runs Find All References once for every distinct symbol that the project's VHDL identifiers
 * resolve to, and writes each search's hits. Files are visited in invariant file-name order. Each
 * identifier's symbols are looked up at its position, and a set shared across the whole run
 * removes any symbol that was already searched. Only identifiers with at least one new symbol
 * start a search, so each symbol is reported once, under the first identifier that reached it.
 */
using Microsoft.VisualStudio.Text.Editor;
using System;
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Language;
using Dravotro.Core;
using Microsoft.VisualStudio.Language.StandardClassification;
using Dravotro.Core.Language.Vhdl.Parsing;
using Microsoft.VisualStudio.Text;
using System.Windows;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio;
using static Microsoft.VisualStudio.VSConstants;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Core.Types;
using static PrinoRia.Debug.V3sReleaseTests;
using System.Windows.Media.Animation;
using System.Diagnostics.CodeAnalysis;
using Microsoft.VisualStudio.Shell.Interop;
using Dravotro.Core.Scope;
using PrinoRia.LanguagePackage.VHDL;
using PrinoRia.LanguagePackage.VHDL.Parser;
using EnvDTE;
using EnvDTE80;
using Ionic.Zip;
using PrinoRia.LanguagePackage.ScopeTree;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace PrinoRia.Debug
{
  [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter names should begin with lower-case letter", Justification = "<Pending>")]
  [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
  [SuppressMessage("Design", "CA1822:Mark members as static", Justification = "<Pending>")]
  internal class TestcaseFindAllRefs : V3sTestcase
  {
    public TestcaseFindAllRefs()
      : base("FindAllRefs-Tests", "AllRefs", "Calls FindAllReferences for each identifier.")
    {
    }

    protected override void Execute(Dictionary<DravotroFileHandler, List<TestIdentifierInfo>> identifiers, V3sTestcaseWriter writer)
    {
      // Shared by all files and identifiers, so a symbol reached from a second place is not
      // searched again.
      HashSet<VhdlSymbolBase> handled = new HashSet<VhdlSymbolBase>();

      foreach (KeyValuePair<DravotroFileHandler, List<TestIdentifierInfo>> entry in identifiers.OrderBy(x => x.Key.Filename, StringComparer.InvariantCulture))
      {
        if (entry.Key.FileScope.LanguageService == HdlLanguageType.Vhdl)
        {
          foreach (TestIdentifierInfo id in entry.Value)
          {
            var match = V3sCodeProcessor.GetScopeAtLocation(entry.Key.FullPath, id.Location.Line, id.Location.Column);
            VhdlSymbolList refSyms = new VhdlCodeProcessor(entry.Key.FullPath).GetSymbolsAtLocation(entry.Key.FullPath, id.Location.Line, id.Location.Column);
            // The loop runs over a copy so refSyms can be changed while it goes. For example, if
            // two uses of the same signal are visited, the first keeps the symbol and marks it
            // handled, and the second removes it and ends with an empty list.
            new List<VhdlSymbolBase>(refSyms).ForEach(x => {
              if (handled.Contains(x))
              {
                refSyms.Remove(x);
              }
              else
              {
                handled.Add(x);
              }
            });

            // An empty list means every symbol was handled before, so no header and no hits are
            // written for this identifier.
            if (refSyms.Count > 0)
            {
              V3sFindReferences refs = new V3sFindReferences(refSyms, false, true, V3sFindReferences.SearchFlags.All);

              writer.WriteLine($"FindAllRefs for {entry.Key.Filename} ({id.Location}): {id.Name}");
              foreach (VhdlSymbolBase r in refs.FoundRefs)
              {
                // Each hit is written on its own line with its file, location and source line,
                // below the header of the identifier that started the search.
                writer.WriteLine($"-> {r.Filename} ({r.Location}): {r.CodeLine}");
              }
            }
          }
        }
      }
    }
  }
}
