/*
 * Finds every place where a set of VHDL or Verilog symbols is used and can show those places in
 * the find-symbols tool window. The constructor does the whole search at once. It first decides
 * whether to scan every project file or only the scope of the first symbol, then tokenizes each
 * file for identifiers that match the symbol's name. Each hit is resolved to candidate symbols and
 * checked against the search set, with looser rules for overloads, component/entity pairs, ports,
 * packages and protected types. Each accepted hit becomes a dummy symbol in FoundRefs, and it also
 * updates the occurrence count, the file list and the syntax-error flag that the summary text
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using EnvDTE;
using Dravotro.Common;
using static Dravotro.Common.Utils;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Scope;
using PrinoRia.LanguagePackage.VHDL;
using PrinoRia.LanguagePackage.VHDL.Parser;
using PrinoRia.LanguagePackage.Verilog;

namespace Dravotro.Core.Types
{
    public class V3sFindReferences
    {
        /// <summary>
        /// Bit flags that loosen the matching in GetReferencesList; All is 1 | 2 = 3, so both
        /// relaxations are active.
        /// </summary>
        [Flags]
        public enum SearchFlags
        {
            None = 0,
            All = IncludeOverloadedSubroutines | IncludeComponentEntityPairs,
            IncludeOverloadedSubroutines = 1,
            IncludeComponentEntityPairs = 2
        }

        /// <summary>
        /// When set, GetReferencesList reports per-file progress to ProgressWindow.
        /// </summary>
        private readonly bool _updateProgressWindow;
        private int _foundTextCnt;
        /// <summary>
        /// Counts accepted references; it is reset at the start of the search and incremented only
        /// in AddToResults.
        /// </summary>
        private int _occurenceCnt;

        /// <summary>
        /// Files that contributed at least one accepted reference, filled through AddToResults; its
        /// count appears in StatusText.
        /// </summary>
        private readonly List<string> _files = new List<string>();
        /// <summary>
        /// Set from the first search symbol's name; it is both the text searched for and the name
        /// shown in StatusText.
        /// </summary>
        private string _name = "";

        public bool FoundAmbiguities { get; private set; }

        public SearchFlags Flags { get; private set; }

        public VhdlSymbolList SearchRefs { get; private set; }

        public VhdlSymbolList FoundRefs { get; private set; }

        public bool LookEverywhere { get; private set; }

        public float DurationMs { get; private set; }

        public int RefsCount => _occurenceCnt;

        public bool FilesHaveSyntaxErrors { get; private set; }

        public ReadOnlyCollection<string> Files => _files.AsReadOnly();


        /// <summary>
        /// The order matters here: Flags and SearchRefs must be set before MustLookEverywhere and
        /// GetReferencesList read them, and LookEverywhere must be computed before the search,
        /// which uses it to choose files and line ranges.
        /// </summary>
        public V3sFindReferences(VhdlSymbolList searchRefs, bool updateProgressWindow, bool includeAmbiguous, SearchFlags flags)
        {
            _updateProgressWindow = updateProgressWindow;
            SearchRefs = searchRefs;
            Flags = flags;

            LookEverywhere = MustLookEverywhere();
            FilesHaveSyntaxErrors = false;
            FoundAmbiguities = false;
            FoundRefs = GetReferencesList(includeAmbiguous);
        }

        /// <summary>
        /// Example: 3 hits spread over 2 files for the name clk give "Found 3 occurrences of 'clk'
        /// in 2 file(s).".
        /// </summary>
        public string StatusText => "Found " + _occurenceCnt + " occurrences of '" + _name + "' in " + _files.Count + " file(s).";

        /// <summary>
        /// The window is cleared and gets a "Nothing found" summary first, and it is shown only
        /// when the list has items, so an empty or null list leaves that default text and does not
        /// call Show. A maxDisplay of -1 means no limit.
        /// </summary>
        public void ShowInToolwindow(VhdlSymbolList list, int maxDisplay = -1)
        {
            V3sCore.ToolWindows.FindSymbols.ClearList();
            V3sCore.ToolWindows.FindSymbols.SetSummaryText("Nothing found...", MessageBoxImage.Asterisk);

            if (list?.Count > 0)
            {
                var cnt = 0;
                foreach (var sym in list.WhereNotNull())
                {
                    V3sCore.ToolWindows.FindSymbols.AddItem(sym, sym.CodeLine, sym.Location.Column, sym.Name.Length);
                    cnt++;
                    // The limit is checked after the current item has been added; the note reports
                    // how many list entries remain after the items already added.
                    if (maxDisplay != -1 && cnt > maxDisplay)
                    {
                        V3sCore.ToolWindows.FindSymbols.AddItem(SymbolTypeID.Comment, "Limited results to " + maxDisplay +
                                                                  "; There are " + (list.Count - cnt) +
                                                                  " more items which are not displayed");
                        break;
                    }
                }

                // A syntax-error warning replaces the count summary, because the resolved symbols
                // may be incomplete for broken files.
                if (FilesHaveSyntaxErrors)
                {
                    V3sCore.ToolWindows.FindSymbols.SetSummaryText("Some project files have syntax errors. Results might be inadequate.", MessageBoxImage.Exclamation);
                }
                else
                {
                    V3sCore.ToolWindows.FindSymbols.SetSummaryText(StatusText, MessageBoxImage.Asterisk);
                }
                V3sCore.ToolWindows.FindSymbols.Show();
            }
        }

      

        /// <summary>
        /// Decides whether a search has to scan all project files rather than only the declaring
        /// scope. It returns true as soon as any search symbol is declared directly in an entity,
        /// component, package, file or protected-type scope, is itself a component, is a record
        /// member whose record sits in one of those scopes, or is a port whose parent is a
        /// subroutine.
        /// </summary>
        private bool MustLookEverywhere()
        {
            var scopeTypesToLook = new List<ScopeType>
            {
                ScopeType.Entity,
                ScopeType.Component,
                ScopeType.PackageBody,
                ScopeType.PackageHead,
                ScopeType.File,
                ScopeType.ProtectedTypeBody,
                ScopeType.ProtectedTypeHead
            };
            foreach (var refSym in SearchRefs.Where(item => item != null))
            {
                if (scopeTypesToLook.Contains(refSym.Scope.Type)) return true;
                if (refSym.TypeId == SymbolTypeID.Component) return true;
                if (refSym.Scope.Type == ScopeType.Record && refSym.Scope.Parent != null && scopeTypesToLook.Contains(refSym.Scope.Parent.Type))
                {
                    return true;
                }
                // Subroutine parameters need the wide search so that parameters of other
                // declarations of the same subroutine can be matched by the port branch in
                // GetReferencesList.
                if (refSym.TypeId == SymbolTypeID.Signal  && (refSym as SymbolSignal).Category.IsPort() )
                {
                    if (refSym.Parent?.TypeId == SymbolTypeID.Subroutine)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the identifier tokens between fromLine and toLine whose text equals find; an
        /// empty text or search word gives an empty list.
        /// </summary>
        private IEnumerable<V3sTokenInfo> GetIndicesOfFoundWords(string text, int fromLine, int toLine, string find, bool ignoreCase)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(find))
            {
                return new List<V3sTokenInfo>();
            }

            // Both strings are lowercased so that the equality test below becomes
            // case-insensitive; the VHDL caller asks for this and the Verilog caller does not.
            if (ignoreCase)
            {
                text = text.ToLowerInvariant();
                find = find.ToLowerInvariant();
            }
            var toknz = V3sCore.Lang.Vhdl.Scanner.TokenizeLines(text, fromLine, toLine);
            // The filter is lazy, so tokens are compared only when the caller enumerates the
            // result; callers call ToList right away.
            return toknz.Where(tk => tk.V3sColor.IsIdentifier && tk.Text == find);
        }

   

        /// <summary>
        /// Runs the search. For each chosen file it finds name tokens, resolves every token to
        /// candidate symbols and keeps the token when a candidate matches the search set. At most
        /// one result is added per token, because every successful match breaks out of the
        /// candidate loop.
        /// </summary>
        private VhdlSymbolList GetReferencesList(bool includeAmbiguous)
        {
            var watch = new Watch();
            _occurenceCnt = 0;

            var results = new VhdlSymbolList();

            var refSym = SearchRefs.FirstOrDefault();

            // With no search symbol, an empty list is returned; DurationMs then stays at its
            // default.
            if (refSym == null || SearchRefs?.Count == 0) return new VhdlSymbolList();

            _name = refSym.Name;

            List<string> paths;
            // A file outside the solution is searched on its own, even when LookEverywhere is
            // true.
            if (!DteHelper.IsPartOfSolution(refSym.FullPath))
            {
                paths = new List<string> {refSym.FullPath};
            }
            else if (LookEverywhere)
            {
                paths = DteHelper.GetAllProjectFiles().Select(m => m.FileNames[1]).ToList();
            }
            else
            {
                paths = new List<string> { refSym.FullPath };
            }

            var cnt = 0;
            foreach (var path in paths)
            {
                if (_updateProgressWindow)
                {
                    // Integer percentage before the file is processed: with 4 files the values are
                    // 0, 25, 50 and 75. cnt only advances when progress is being reported.
                    ProgressWindow.SetProgress((100 * cnt) / paths.Count);
                    cnt++;
                }

                // Files without a file scope or with an undefined language are skipped, but they
                // still count towards the progress.
                if (V3sCore.ScopeTreeManager.TryGetFileScope(path, out VhdlFileScope fileScope) && fileScope.LanguageService != HdlLanguageType.Undefined)
                {
                    var vhdlSrc = fileScope.LanguageService.GetLs().GetOrCreateSource(path);
                    if (vhdlSrc != null)
                    {
                        var txtLines = vhdlSrc.GetTextLines();
                        txtLines.GetLineCount(out var maxLine);
                        var fromLine = 0;
                        // Line numbers are zero-based, so the last line is maxLine - 1.
                        var toLine = maxLine-1;
                        if (!LookEverywhere)
                        {
                            // For a narrow search only the lines of the first symbol's scope are
                            // scanned; the end is clamped in case the scope extends beyond the
                            // current text.
                            fromLine = refSym.Scope.Span.iStartLine;
                            toLine = Math.Min(refSym.Scope.Span.iEndLine, maxLine-1);
                        }

                        List<V3sTokenInfo> findings = null;
                        V3sCodeProcessor codeProcessor = null;
                        if (fileScope.LanguageService == HdlLanguageType.Vhdl)
                        {
                            // VHDL identifiers are case-insensitive, so the comparison ignores
                            // case; the Verilog call below compares exactly.
                            findings = GetIndicesOfFoundWords(vhdlSrc.GetText(), fromLine, toLine, _name, true).ToList();
                            codeProcessor = new VhdlCodeProcessor(txtLines);
                        }
                        else if (fileScope.LanguageService == HdlLanguageType.Verilog)
                        {
                            findings = GetIndicesOfFoundWords(vhdlSrc.GetText(), fromLine, toLine, _name, false).ToList();
                            codeProcessor = new VerilogCodeProcessor(txtLines);
                        }

                        // Counts raw textual hits, before any symbol resolution.
                        _foundTextCnt += findings.Count;
                        if (findings.Count > 0 && codeProcessor != null)
                        {
                            // The flag is set only for files that had textual hits, so a broken
                            // file with no hits does not trigger the warning.
                            if (fileScope.Tree != null && fileScope.Tree.SyntaxErrors.Count > 0)
                            {
                                FilesHaveSyntaxErrors = true;
                            }

                            foreach (var found in findings)
                            {
                                // The full line text becomes the display text of the result.
                                var line = txtLines.GetLineText(found.Line);
                                // Resolves the identifier at this position into the symbols it
                                // could refer to; more than one means the reference is ambiguous.
                                var syms = codeProcessor.GetSymbolsAtLocation(path, found.Line, found.StartIndex);

                                //if not OverloadResolution, select the symbols that are the same as the searched symbols
                                if (!includeAmbiguous && syms.Count > 1)
                                {
                                    syms = ResolveSubroutines(syms);
                                    syms = ResolveProtectedType(syms);
                                }
                                // FoundAmbiguities is raised even when the narrowing above left
                                // several candidates and the token is then dropped.
                                if (syms.Count > 1)
                                {
                                    FoundAmbiguities = true;
                                }
                                // Unless ambiguous results were requested, a token that still has
                                // several candidates produces no result.
                                if (includeAmbiguous || syms.Count <= 1)
                                {
                                    foreach (var sym in syms.WhereNotNull())
                                    {
                                        //if found reference is part of the originally found references, add them
                                        if (SearchRefs.Contains(sym))
                                        {
                                            var _ = new SymbolDummy(sym.Name, new SourceLocation(0, found.Line, found.StartIndex), path, sym.GlyphIndex, line);
                                            AddToResults(sym, found, path, line, results);
                                            break;
                                        }

                                        // With overload matching, a subroutine candidate that
                                        // fails here skips to the next candidate through continue,
                                        // so the later checks never see subroutines.
                                        if (Flags.HasFlag(SearchFlags.IncludeOverloadedSubroutines))
                                        {
                                            if (sym.TypeId == SymbolTypeID.Subroutine)
                                            {
                                                //Match all overloads
                                                var sym_sub = sym as SymbolSubroutine;
                                                // Accepts a search subroutine from the same library
                                                // with the same SubType whose parent is the
                                                // candidate's parent, or a type parent whose
                                                // corresponding protected type is the candidate's
                                                // parent, or a package parent whose
                                                // GetCorrespondingPkg is the candidate's parent.
                                                // This lets a call match a declaration in the
                                                // header/body counterpart as well.
                                                if (SearchRefs.Where(m => m.TypeId == SymbolTypeID.Subroutine && m.Library == sym.Library)
                                                              .Select(m => m as SymbolSubroutine)
                                                              .Where(m =>
                                                              {
                                                                  if (m.SubType == sym_sub.SubType)
                                                                  {
                                                                      if (m.Parent != sym_sub.Parent && !(m.Parent?.TypeId == SymbolTypeID.Type && ((m.Parent as SymbolType).GetCorrespondingProtectedType() == (sym_sub.Parent as SymbolType)) ||
                                                                                                           m.Parent?.TypeId == SymbolTypeID.Package && ((m.Parent as SymbolPackage).GetCorrespondingPkg() == (sym_sub.Parent as SymbolPackage))))
                                                                      {
                                                                          return false;
                                                                      }
                                                                      return true;
                                                                  }
                                                                  return false;
                                                              }).Count() > 0)
                                                {
                                                    AddToResults(sym, found, path, line, results);
                                                    break;
                                                }
                                                continue;
                                            }
                                        }

                                        if (Flags.HasFlag(SearchFlags.IncludeComponentEntityPairs))
                                        {
                                            // With pair matching, an entity or component candidate
                                            // is accepted when the search set holds any component,
                                            // or any entity from the same library; the token text
                                            // already equals the searched name.
                                            if (sym.TypeId == SymbolTypeID.Entity || sym.TypeId == SymbolTypeID.Component)
                                            {
                                                if (SearchRefs.Where(m => m.TypeId == SymbolTypeID.Component ||
                                                                          m.TypeId == SymbolTypeID.Entity && m.Library == sym.Library).Count() > 0)
                                                {
                                                    AddToResults(sym, found, path, line, results);
                                                    break;
                                                }
                                                continue;
                                            }
                                        }

                                        if (sym.TypeId == SymbolTypeID.Signal && (sym as SymbolSignal).IsPortOrGeneric() )
                                        {
                                            var matched = false;
                                            if (Flags.HasFlag(SearchFlags.IncludeComponentEntityPairs))
                                            {
                                                // A port or generic of an entity or component
                                                // matches a search port or generic whose owning
                                                // entity/component has the same name. For example,
                                                // port clk of component fifo matches port clk of
                                                // entity fifo.
                                                if (((sym)?.Scope?.Type == ScopeType.Entity || (sym)?.Scope?.Type == ScopeType.Component))
                                                {
                                                    foreach (var searchSym in SearchRefs.Where(item => item != null))
                                                    {
                                                        if (searchSym.TypeId == SymbolTypeID.Signal && (searchSym as SymbolSignal).IsPortOrGeneric())
                                                        {
                                                            if (searchSym.Scope?.Type == ScopeType.Component || searchSym.Scope?.Type == ScopeType.Entity)
                                                            {
                                                                if ((searchSym.Scope.AssociatedSymbol != null && sym.Scope.AssociatedSymbol != null) &&  searchSym.Scope.AssociatedSymbol.Name == sym.Scope.AssociatedSymbol.Name)
                                                                {
                                                                    AddToResults(sym, found, path, line, results);
                                                                    matched = true;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            if (!matched && Flags.HasFlag(SearchFlags.IncludeOverloadedSubroutines))
                                            {
                                                // A parameter inside a subroutine matches a search
                                                // parameter when both parent subroutines have the
                                                // same name and the same library, which covers the
                                                // parameters of overloads and of declaration/body
                                                // pairs.
                                                if (sym.Scope?.Type.IsSubroutine() == true)
                                                {
                                                    foreach (var searchSym in SearchRefs.Where(item => item != null))
                                                    {
                                                        if (searchSym.TypeId == SymbolTypeID.Signal && (searchSym as SymbolSignal).Category.IsPort() && searchSym.Parent != null && searchSym.Parent.TypeId == SymbolTypeID.Subroutine)
                                                        {
                                                            if ((searchSym.Parent.Name == sym.Parent?.Name) && searchSym.Library == sym.Library)
                                                            {
                                                                AddToResults(sym, found, path, line, results);
                                                                matched = true;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            if (matched)
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // Packages and protected types match by kind and
                                            // library rather than by identity, so a same-named
                                            // counterpart in the same library counts as well.
                                            if (sym.TypeId == SymbolTypeID.Package)
                                            {
                                                if (SearchRefs.Where(it => it.TypeId == SymbolTypeID.Package && it.Library == sym.Library).Count() > 0)
                                                {
                                                    AddToResults(sym, found, path, line, results);
                                                    break;
                                                }
                                            }

                                            if (sym.TypeId == SymbolTypeID.Type && (sym as SymbolType).Category.IsProtectedType())
                                            {
                                                if (SearchRefs.Where(it => it.TypeId == SymbolTypeID.Type && (it as SymbolType).Category.IsProtectedType() && it.Library == sym.Library).Count() > 0)
                                                {
                                                    AddToResults(sym, found, path, line, results);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Elapsed time covers the whole scan, including tokenizing and symbol resolution.
            DurationMs = watch.Stop(Watch.TimeUnit.ms);
            return results;
        }

        /// <summary>
        /// Collapses an overload set to the searched subroutine when one candidate is in SearchRefs
        /// and every candidate has the same SubType as it. This happens only when overload matching
        /// is on; otherwise the input is returned unchanged.
        /// </summary>
        private VhdlSymbolList ResolveSubroutines(VhdlSymbolList syms)
        {
            if (Flags.HasFlag(SearchFlags.IncludeOverloadedSubroutines))
            {
                var found = syms.Where(x => SearchRefs.Contains(x)).FirstOrDefault() as SymbolSubroutine;
                if (found != null && syms.All(x => (x as SymbolSubroutine)?.SubType == found.SubType))
                {
                    return new VhdlSymbolList(found);
                }
            }
            return syms;
        }

        /// <summary>
        /// Collapses the candidates to the searched type when every candidate's parent is a
        /// protected type and the candidates are only that type and its corresponding protected
        /// type, for example the head and body forms of one protected type. Otherwise the input is
        /// returned unchanged.
        /// </summary>
        private VhdlSymbolList ResolveProtectedType(VhdlSymbolList syms)
        {
            var match = syms.Where(x => SearchRefs.Contains(x)).FirstOrDefault() as SymbolType;
            if (match != null)
            {
                if (syms.All(x => (x.Parent as SymbolType)?.Category.IsProtectedType() ?? false))
                {
                    SymbolType prot1 = match;
                    SymbolType prot2 = match.GetCorrespondingProtectedType();
                    if (syms.All(x => x == prot1 || x == prot2))
                    {
                        return new VhdlSymbolList(match);
                    }
                }
            }
            return syms;
        }


        /// <summary>
        /// Adds one dummy result at the token's line and column and counts the occurrence and the
        /// file. A null list adds nothing and counts nothing.
        /// </summary>
        private void AddToResults(VhdlSymbolBase symbol, V3sTokenInfo info, string file, string line, VhdlSymbolList results)
        {
            if (results != null)
            {
                var addAsDummy = true;
                string firedLine = line;
                // When the hit is the subroutine's own declaration (its location equals the
                // token's), the signature replaces the line text and the dummy flag is cleared.
                if (symbol.TypeId == SymbolTypeID.Subroutine)
                {
                    if (symbol.Location.Equals(info.GetSourceLocation()))
                    {
                        addAsDummy = false;
                        firedLine = (symbol as SymbolSubroutine).VhdlSignature;
                    }
                }

                var sym = new SymbolDummy(symbol.Name, new SourceLocation(0, info.Line, info.StartIndex), file, symbol.GlyphIndex, firedLine, addAsDummy);
          
                results.Add(sym);
                _occurenceCnt++;
                _files.AddDistinct(file);
            }
        }

        /// <summary>
        /// Entry point that searches with ambiguous candidates included and all flags set, while a
        /// progress window is shown, and then lists every result without a display limit.
        /// </summary>
        public static void ShowFindReferences(VhdlSymbolList refSyms)
        {
           
            if (refSyms != null)
            {
                ProgressWindow.Show("Getting all references...");
                var factory = new V3sFindReferences(refSyms, true, true, SearchFlags.All);
                factory.ShowInToolwindow(factory.FoundRefs);
                ProgressWindow.Close();
             }
        }

        /// <summary>
        /// Convenience overload that wraps a single symbol in a list.
        /// </summary>
        public static void ShowFindReferences(VhdlSymbolBase refSym)
        {
            ShowFindReferences(new VhdlSymbolList(refSym));
        }
    }
}
