/*
 * Runs a timed identifier-lookup pass over a test project. UnzipProject extracts the embedded
 * project into Folder, LoadProject opens its solution, and ParseProject reparses every non-library
 * code file. ProcessIdentifiers then walks each VHDL file's flat tree, resolves every identifier
 * at its position, and can log the symbols it found. Cleanup removes Folder. All steps share only
 * Folder, so they are meant to be called in that order, because each step needs the files or parse
 * results of the one before.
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
using PrinoRia.ProjectPackage.Preferences;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace PrinoRia.Debug
{
  class PerformanceComparisonTest
  {
    /// <summary>
    /// Working directory for the whole run: UnzipProject fills it, LoadProject opens the solution
    /// inside it, and Cleanup deletes it with everything below.
    /// </summary>
    public readonly string Folder;

    public PerformanceComparisonTest(string folder)
    {
      this.Folder = folder;

      // Builds one scope/settings entry per color preset entry, with the normal preset first and
      // the dark preset after it, each entry on its own line; the text stays in this local.
      string vscodeTheme = "";
      foreach (var entry in OptionsColoring.NormalColorPreset)
      {
        vscodeTheme += $"\n{{\"scope\": [\"{entry.Name}\"], \"settings\": {{\"foreground\": \"{entry.ForeColor.ToVsCodeColor()}\", \"background\": \"{entry.BackColor.ToVsCodeColor()}\", \"fontStyle\": \"{entry.FontFlags}\"}}";
      }
      foreach (var entry in OptionsColoring.DarkThemeColorPreset)
      {
        vscodeTheme += $"\n{{\"scope\": [\"{entry.Name}\"], \"settings\": {{\"foreground\": \"{entry.ForeColor.ToVsCodeColor()}\", \"background\": \"{entry.BackColor.ToVsCodeColor()}\", \"fontStyle\": \"{entry.FontFlags}\"}}";
      }

      if (vscodeTheme == null)
        vscodeTheme = "";
    }

    public void UnzipProject()
    {
      Directory.CreateDirectory(this.Folder);

      // The embedded resource TestProject is read as a byte array and wrapped in a memory stream,
      // so the archive is read without a file on disk.
      MemoryStream zipStream = new MemoryStream(Utils.GetResourceFile<byte[]>("TestProject"));
      using (ZipFile projectZip = ZipFile.Read(zipStream))
      {
        foreach (ZipEntry e in projectZip)
        {
          // OverwriteSilently lets a repeated run extract over files already left in Folder
          // instead of stopping on the first existing one.
          e.Extract(this.Folder, ExtractExistingFileAction.OverwriteSilently);
        }
      }
    }

    public void LoadProject()
    {
      // ForceLoad runs before the solution is opened.
      V3sCore.Package.ForceLoad();

      // The solution is expected directly in Folder under the name ReleaseTest.sln, so the archive
      // must hold it at its root.
      V3sCore.VsDTE2.Solution.Open(Path.Combine(this.Folder, "ReleaseTest.sln"));
    }

    public void ParseProject()
    {
      // Library files are left out; every other code file is reparsed.
      foreach (DravotroFileHandler file in V3sCore.ScopeTreeManager.GetAllCodeFiles().Where(it => !it.IsDravotroLibraryFile))
      {
        file.Reparse(true);
      }
    }

    /// <summary>
    /// Maps a symbol's type to the short tag used in the log. Attribute gives at for a
    /// SymbolAttribute and as for anything else; Package gives pb for a package body, ph for any
    /// other category, and ?? if the object is not a SymbolPackage; an unlisted type gives ?.
    /// </summary>
    private string TypeToShortStr(Dravotro.Core.Language.Vhdl.Parsing.VhdlSymbolBase id)
    {
      switch (id.TypeId)
      {
        case SymbolTypeID.Alias:
          return "al";
        case SymbolTypeID.Attribute:
          return id is Dravotro.Core.Language.Vhdl.Parsing.SymbolAttribute ? "at" : "as";
        case SymbolTypeID.Component:
          return "c";
        case SymbolTypeID.Entity:
          return "e";
        case SymbolTypeID.Instance:
          return "i";
        case SymbolTypeID.Label:
          return "l";
        case SymbolTypeID.Package:
          if (id is Dravotro.Core.Language.Vhdl.Parsing.SymbolPackage symbolPackage)
            return symbolPackage.Category == Dravotro.Core.Language.Vhdl.Parsing.SymbolPackage.PackageCategory.PackageBody ? "pb" : "ph";
          return "??";
        case SymbolTypeID.Signal:
          return "s";
        case SymbolTypeID.Subroutine:
          return "sr";
        case SymbolTypeID.Type:
          return "t";
      }
      return "?";
    }

    /// <summary>
    /// Drops every symbol whose lowercased name is work, then passes the remaining sequence to a
    /// new list through its collection initializer, which calls the list's Add with it.
    /// </summary>
    private VhdlSymbolList PostProcess(VhdlSymbolList list)
    {
      var filtered = list.Where(it => it.Name.Lower != "work");
      return
        new VhdlSymbolList()
        {
          filtered
        };
    }

    /// <summary>
    /// outfile is opened only when output is true; postProcess adds the PostProcess filter to each
    /// result before it is counted and logged.
    /// </summary>
    public void ProcessIdentifiers(string outfile, bool output, bool postProcess)
    {
      int identifiersSearched = 0;
      StreamWriter logWriter = null;
      if (output)
      {
        logWriter = File.CreateText(outfile);
      }

      // Only non-library VHDL files are walked, and they are ordered by file name so two logs can
      // be compared line by line.
      foreach (DravotroFileHandler fileHandler in V3sCore.ScopeTreeManager.GetAllCodeFiles().Where(it => !it.IsDravotroLibraryFile && it.HdlLanguage == HdlLanguageType.Vhdl).OrderBy(it => it.Filename))
      {
        V3sFlatTreeWalker walker = fileHandler.FileScope.Tree.FlatTreeRoot.GetWalker();
        while (walker.MoveNext())
        {
          // Only identifier and attributed-identifier nodes are looked up; each one adds one to
          // identifiersSearched, whether or not symbols are found.
          if (walker.Current.NodeID.MatchesAnyOf(V3sNodeID.identifier, V3sNodeID.attributedIdentifier))
          {
            SourceLocation loc = walker.Current.Span.Location;
            string text = walker.MoveAndGetFullText(false);
            // The scope is looked up at the identifier's start line and column, which are taken
            // before the text is read.
            var scopeObj = (fileHandler.FileScope.Tree as VhdlScopeTree).GetScopeOfLocation(loc.Line, loc.Column);
            bool isAttribute = false;

            // An attribute's text starts with an apostrophe; it is stripped for the lookup and
            // remembered so the log line can put it back.
            if (text.StartsWith("'"))
            {
              isAttribute = true;
              text = text.Substring(1);
            }

            new VhdlCodeProcessor(V3sCore.Lang.GetOrCreateSource(fileHandler.FullPath)).GetTokenAtLocation(loc.Line, loc.Column, out Microsoft.VisualStudio.TextManager.Interop.TextSpan _, out string qName, out int _);

            VhdlSymbolList symbols = new VhdlSymbolList();
            // With no qualified name, all elements matching the plain text are collected;
            // otherwise the selected name is resolved and only its last resolved symbol is kept.
            if (string.IsNullOrEmpty(qName))
            {
              symbols = VhdlSymbolProcessor.GetAllElements(scopeObj, text, true, true, loc);
            }
            else
            {
              var resolved = VhdlSymbolProcessor.ResolveSelectedName(scopeObj, qName, loc);
              symbols.Add(resolved.Last());
            }

            if (postProcess)
            {
              symbols = PostProcess(symbols);
            }

            ++identifiersSearched;

            if (output)
            {
              IEnumerable<string> foundIds = symbols.OrderBy(it => it.Location.Position).Select(it => $"{it.Name.Lower}[{TypeToShortStr(it)}:{it.Location.Position}@{it.Filename}]").Where(it => !it.EndsWith("0@]"));
              // Each log line starts with the identifier and its own position and file, followed
              // by the comma-joined symbols it resolved to.
              logWriter.WriteLine($"{(isAttribute ? "'" : "")}{text}[{loc.Position}@{fileHandler.Filename}]: " + string.Join(", ", foundIds));
            }
          }
        }
      }

      if (output)
      {
        logWriter.Flush();
        logWriter.Close();
      }

      // The count covers every identifier looked up, even when output was off.
      V3sCore.Log.Write($"PerfTest: Looked up {identifiersSearched} identifiers", V3sLogEventArgs.LogPriority.Info, false, true, true);
    }

    public void Cleanup()
    {
      Directory.Delete(this.Folder, true);
    }
  }
}
