/*
 * Keeps one DravotroFileHandler per full path together with the parse trees of each file, and
 * answers project-wide queries for libraries, scopes and VHDL symbols. Handlers live in a
 * dictionary guarded by _lock, while file, scope and library lists are cached in V3sConditional
 * objects that Invalidate clears after each change to the dictionary or the trees, also raising
 * ChangeCount. UpdateFile receives a freshly parsed tree and decides which tree becomes current
 * and which older tree is kept as its alternate. Scope and symbol lookups search the current trees
 * first and use the kept older trees when the current ones give nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Types;
using PrinoRia.Debug;
using PrinoRia.LanguagePackage.VHDL.Parser;

namespace Dravotro.Core.Scope
{
    public class V3sScopeManager
    {
        /// <summary>
        /// Library names are derived from the cached file scopes; a null scope or null Library is
        /// stored as an empty name.
        /// </summary>
        private readonly V3sConditional<HashSet<V3sCiString>> _libraries;
        private readonly V3sConditional<List<DravotroFileHandler>> _filelist;
        private readonly V3sConditional<List<IV3sFileScope>> _filescopes;

        /// <summary>
        /// Keyed by the full path with the default string comparer, so paths differing only in case
        /// are separate entries.
        /// </summary>
        private readonly Dictionary<string, DravotroFileHandler> _files = new Dictionary<string, DravotroFileHandler>();
        private readonly object _lock = new object();

        /// <summary>
        /// Raised by each Invalidate; UpdateFile hands its value to SetFileScope before raising it
        /// again.
        /// </summary>
        public int ChangeCount { get; private set; } = 0;

        /// <summary>
        /// Each cache gets a factory that builds the value and a second factory that yields an
        /// empty collection; the library factory reads the file-scope cache, so clearing both
        /// together keeps them consistent.
        /// </summary>
        public V3sScopeManager()
        {
            _libraries = new V3sConditional<HashSet<V3sCiString>>(
                () => new HashSet<V3sCiString>(_filescopes.Value.Select(x => new V3sCiString(x?.Library ?? ""))),
                () => new HashSet<V3sCiString>());

            _filelist = new V3sConditional<List<DravotroFileHandler>>(
                () =>
                {
                    lock (_lock)
                    {
                        return _files.Values.ToList();
                    }
                },
                () => new List<DravotroFileHandler>());

            _filescopes = new V3sConditional<List<IV3sFileScope>>(
                () =>
                {
                    lock (_lock)
                    {
                        return _files.Values.SelectNotNull(x => x.FileScope).ToList();
                    }
                },
                () => new List<IV3sFileScope>());
        }

        /// <summary>
        /// An existing handler keeps its identity and only gets its library and language updated; a
        /// file watcher is added only when a new handler is created. The calls to TryGetFile
        /// re-enter _lock, which the same thread may take again.
        /// </summary>
        private DravotroFileHandler GetOrCreateFile(HdlLanguageType lang, string fullpath, string library)
        {
            DravotroFileHandler file;

            lock (_lock)
            {
                if (TryGetFile(fullpath, out file))
                {
                    file.SetLibrary(library);
                    file.SetHdlLang(lang);
                }
                else
                {
                    file = new DravotroFileHandler(lang, fullpath, library);
                    FileWatcher.AddWatcher(fullpath);
                }

                _files[fullpath] = file;

                Invalidate();
            }

            return file;
        }

        public IEnumerable<DravotroFileHandler> GetAllFiles() => _filelist.Value;

        public IEnumerable<DravotroFileHandler> GetAllFilesUnguarded() => _filelist.ValueUnguarded;

        /// <summary>
        /// Excludes handlers of Undefined language, such as those created only to hold a property
        /// by SetProperty.
        /// </summary>
        public IEnumerable<DravotroFileHandler> GetAllCodeFiles() => _filelist.Value.Where(x => x.HdlLanguage != HdlLanguageType.Undefined);

        public IEnumerable<V3sCiString> GetAllLibraries() => _libraries.Value;

        public IEnumerable<TFile> GetAllFileScopes<TFile>() where TFile : class, IV3sFileScope
            => _filescopes.Value.SelectNotNull(x => x as TFile);

        /// <summary>
        /// An unknown path is first registered with Undefined language, an empty library and no
        /// tree, so the property is never dropped.
        /// </summary>
        public void SetProperty(string fullpath, V3sNodeProperties name, string value)
        {
            if (!TryGetFile(fullpath, out var file))
                file = UpdateFile(HdlLanguageType.Undefined, fullpath, "", null);

            file.SetProperty(name, value);
        }

        /// <summary>
        /// Unknown paths give an empty string rather than null.
        /// </summary>
        public string GetProperty(string fullpath, V3sNodeProperties name)
        {
            if (TryGetFile(fullpath, out var file))
            {
                return file.GetProperty(name);
            }
            return "";
        }

        public DravotroFileHandler GetFile(string fullpath)
        {
            if (TryGetFile(fullpath, out var file))
                return file;
            return null;
        }

        public bool TryGetFile(string fullpath, out DravotroFileHandler out_file)
        {
            lock (_lock)
            {
                return _files.TryGetValue(fullpath, out out_file);
            }
        }

        /// <summary>
        /// Returns false when the path is unknown, the handler has no scope yet, or the scope is
        /// not a TScope.
        /// </summary>
        public bool TryGetFileScope<TScope>(string fullpath, out TScope out_file)
            where TScope : class, IV3sFileScope
        {
            out_file = default(TScope);
            if (TryGetFile(fullpath, out var file))
                out_file = file.FileScope as TScope;
            return out_file != null;
        }

        /// <summary>
        /// Unknown paths are ignored.
        /// </summary>
        public void SetAllowParse(string fullpath, bool val)
        {
            if (TryGetFile(fullpath, out var file))
            {
                file.EnableParsing = val;
            }
        }

        /// <summary>
        /// The same handler object moves to the new key, so its trees and properties carry over.
        /// </summary>
        public void RenameFile(string oldPath, string newPath)
        {
            lock (_lock)
            {
                if (TryGetFile(oldPath, out var file))
                {
                    file.SetPath(newPath);
                    _files[newPath] = file;
                    _files.Remove(oldPath);
                }
            }
        }

        /// <summary>
        /// Both trees are marked as no longer current, and any language-service buffer for the path
        /// is disposed.
        /// </summary>
        public void RemoveFile(string fullpath)
        {
            lock (_lock)
            {
                if (TryGetFile(fullpath, out var file))
                {
                    _files.Remove(fullpath);

                    if (file.FileScope?.Tree != null) file.FileScope.Tree.IsCurrentScope = false;
                    if (file.FileScope?.LastTree != null) file.FileScope.LastTree.IsCurrentScope = false;

                    if (file.FileScope?.LanguageService.GetLs()?.GetSource(fullpath) is V3sSource src)
                        file.FileScope.LanguageService.GetLs().DisposeBuffer(src.GetTextLines());

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Chooses the current and the kept older tree from the incoming one: none keeps both old
        /// trees, a tree with errors becomes current while the previous one is kept, and an
        /// error-free tree becomes current with no older tree kept.
        /// </summary>
        public DravotroFileHandler UpdateFile(HdlLanguageType lang, string fullpath, string library, IV3sScopeTree tree = null)
        {
            V3sCore.Log.Write($"UpdateFile: {Path.GetFileName(fullpath)}: {lang} {library} '{tree}'", V3sLogEventArgs.LogPriority.Info, false, true, true);

            DravotroFileHandler file = GetOrCreateFile(lang, fullpath, library);

            IV3sScopeTree curTree;
            IV3sScopeTree lastTree;

            // if file load is canceled, keep old file
            if (tree == null)
            {
                curTree = file.FileScope?.Tree;
                lastTree = file.FileScope?.LastTree;
            }
            else if (tree.SyntaxErrors?.Count != 0)
            {
                curTree = tree;
                lastTree = file.FileScope?.Tree;
                if (file.FileScope?.LastTree != null)
                {
                    // if it never got useable, use it again
                    if ((file.FileScope.Tree == null && file.FileScope.LastTree != null)
                    || (file.FileScope.Tree.Root == null && file.FileScope.LastTree.Root != null)
                    || (file.FileScope.Tree.Errors.Count > file.FileScope.LastTree.Errors.Count))
                    {
                        lastTree = file.FileScope.LastTree;
                    }
                }
            }
            else
            {
                curTree = tree;
                lastTree = null;
            }

            // SetFileScope sees the ChangeCount from before this update's Invalidate.
            var visible = file.SetFileScope(ChangeCount, curTree, lastTree);

            // Current and older tree point at each other as alternates, and only the current one
            // carries IsCurrentScope.
            if (curTree != null)
            {
                curTree.IsCurrentScope = true;
                curTree.SetAlternateScopeTree(lastTree);
            }
            if (lastTree != null)
            {
                lastTree.IsCurrentScope = false;
                lastTree.SetAlternateScopeTree(curTree);
            }

            Invalidate();
            return file;
        }

        /// <summary>
        /// The root is tested on its own before the tree search, so a matching root is yielded once
        /// before its descendants.
        /// </summary>
        private IEnumerable<VhdlCodeScope> FindScopes(Func<VhdlCodeScope, bool> filter, bool useCurrent)
        {
            foreach (var file in GetAllFileScopes<VhdlFileScope>())
            {
                var node = useCurrent ? file.Tree : file.LastTree;
                if (node?.Root != null)
                {
                    var root = node.Root;
                    if (filter(root))
                        yield return root;

                    foreach (var match in node.FindScopes<VhdlCodeScope>(filter, -1))
                        yield return match;
                }
            }
        }

        /// <summary>
        /// Older trees are searched only when no file's current tree gave any match, so one current
        /// match anywhere suppresses every fallback.
        /// </summary>
        public IEnumerable<VhdlCodeScope> FindScopes(Func<VhdlCodeScope, bool> filter)
        {
            bool found = false;
            foreach (var scope in FindScopes(filter, true))
            {
                yield return scope;
                found = true;
            }

            if (!found)
                foreach (var scope in FindScopes(filter, false))
                    yield return scope;
        }

        /// <summary>
        /// A null or empty library matches scopes in any library; the first hit in current trees
        /// wins before older trees are tried.
        /// </summary>
        public VhdlCodeScope FindScopeByNameAndType(V3sCiString name, ScopeType type, V3sCiString library = null)
        {
            Func<VhdlCodeScope, bool> filter = it =>
            {
                if (it.Type == type && (library.IsNullOrEmpty() || library == it.Library))
                    return name == it.Name;
                return false;
            };

            return FindScopes(filter, true).FirstOrDefault() ?? FindScopes(filter, false).FirstOrDefault();
        }

        /// <summary>
        /// Collects only Package, Entity, Component and Context symbols from the root of each file
        /// whose library equals lib.Name.
        /// </summary>
        private VhdlSymbolList GetVhdlSymbolsOfLibrary(bool useCurrent, SymbolLibrary lib)
        {
            var symbols = new List<VhdlSymbolBase>();

            foreach (VhdlFileScope file in GetAllFileScopes<VhdlFileScope>())
            {
                var node = useCurrent ? file.Tree : file.LastTree;

                if (node?.Root != null)
                {
                    if (node.FileScope?.Library == lib.Name)
                    {
                        var packs =  new List<VhdlSymbolBase>(node.Root.Symbols.AllAsList.Where(m => m.TypeId == SymbolTypeID.Package || m.TypeId == SymbolTypeID.Entity||m.TypeId==SymbolTypeID.Component||m.TypeId==SymbolTypeID.Context));
                        symbols.AddRange(packs);
                    }
                }
            }
            return symbols.ToVhdlList();
        }

        /// <summary>
        /// Falls back to the older trees only when the current trees yield no symbol of the library
        /// at all.
        /// </summary>
        public VhdlSymbolList GetVhdlSymbolsOfLibrary(SymbolLibrary lib)
        {
            var symbols = GetVhdlSymbolsOfLibrary(true, lib);
            if (symbols.Count > 0)
                return symbols;

            return GetVhdlSymbolsOfLibrary(false, lib);
        }

        public VhdlSymbolList GetVhdlSymbolsOfLibrary(V3sCiString lib) => GetVhdlSymbolsOfLibrary(new SymbolLibrary(new SourceLocation(), lib, null));

        /// <summary>
        /// Here the fallback is per file: each file uses its current tree when it has a root,
        /// otherwise its older tree.
        /// </summary>
        public VhdlSymbolList GetAllSymbols(Func<VhdlSymbolBase, bool> filter)
        {
            var symbols = new VhdlSymbolList();

            foreach (VhdlFileScope file in GetAllFileScopes<VhdlFileScope>())
            {
                if (file.Tree?.Root != null)
                {
                    symbols.Add(file.Tree.Root.GetAllChildrenRecursive().Where(filter));
                }
                else if (file.LastTree?.Root != null)
                {
                    symbols.Add(file.LastTree.Root.GetAllChildrenRecursive().Where(filter));
                }
            }

            return symbols;
        }

        /// <summary>
        /// Clearing the caches makes the next Value access rebuild the lists from _files.
        /// </summary>
        private void Invalidate()
        {
            lock (_lock)
            {
                ChangeCount++;
                _libraries.Clear();
                _filelist.Clear();
                _filescopes.Clear();
            }
        }
    }
}
