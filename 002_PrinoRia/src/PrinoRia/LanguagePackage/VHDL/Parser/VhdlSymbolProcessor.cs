/*
 * Resolves VHDL names to symbols in the scope tree. ResolveSelectedName walks a dotted name one
 * segment at a time, and each segment is looked up inside the symbol found for the one before it.
 * GetFirstElement and GetAllElements both call GetElementsInternal, which first tries lookups tied
 * to the source context: configuration units, instance port maps, subroutine arguments, record
 * fields and assignment targets. Only then does it search the visible symbols, the alternate scope
 * tree and the library names. These lookups call each other recursively, so a per-thread counter
 * stops a lookup once the nesting depth reaches 32. Candidates are ranked by ComputeDistance.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;

namespace PrinoRia.LanguagePackage.VHDL.Parser
    {
    /// <summary>
    /// Class VhdlSymbolProcessor.
    /// </summary>
    public static class VhdlSymbolProcessor
        {
        /// <summary>
        /// Encapsualtes a structure which stores both the scope and the string used to lookup symbols in that scope.
        /// </summary>
        public struct UseClauseScope
            {
            /// <summary>
            /// The scope.
            /// </summary>
            public VhdlCodeScope scope;

            /// <summary>
            /// The symbol.
            /// </summary>
            public V3sString symbol;

            /// <summary>
            /// Returns a string that represents the current object.
            /// </summary>
            /// <returns>A string that represents the current object.</returns>
            public override string ToString() { return scope?.ToString() + "." + (string)symbol; }
            }

        /// <summary>
        /// Resolves the name of the selected.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="selectedName">Name of the selected.</param>
        /// <param name="location">The location.</param>
        /// <returns>VhdlSymbolList.</returns>
        public static VhdlSymbolList ResolveSelectedName(this VhdlCodeScope scope, V3sCiString selectedName, SourceLocation location = new SourceLocation())
            {
            var watch = new Stopwatch();
            var slices = new VhdlSymbolList();
            // A null or empty name gives back an empty list, not null.
            if (String.IsNullOrEmpty(selectedName))
                {
                return slices;
                }

            watch.Reset();
            watch.Start();
            VhdlSymbolBase current = null;
            // The name is lowercased, split on dots, and backslashes are trimmed from each part.
            // For example, "Work.\Pkg\.sig" becomes ["work", "pkg", "sig"], and each part is
            // resolved against the symbol found for the part before it.
            var searchSlices = selectedName.Lower.Split('.').Select(it => it.Trim('\\')).ToArray();
            for (int i = 0; i < searchSlices.Length; i++)
                {
                var slice = searchSlices[i];
                VhdlSymbolBase sym = null;
                // An empty segment, as in "a..b", leaves sym null, so the loop records Invalid for
                // it and stops.
                if (!String.IsNullOrEmpty(slice))
                    {
                    // "all" adds no entry and keeps current unchanged. So
                    // "ieee.std_logic_1164.all" gives a list of two entries.
                    if (slice == "all")
                        {
                        continue;
                        }

                    // Only the first segment is looked up in the caller's scope, with both parents
                    // and references enabled.
                    if (current == null)
                        {
                        sym = GetFirstElement(scope, slice, true, true, location);
                        // With StrictWork set, a first segment that resolves to the "work" library
                        // from a scope in another library is replaced by that library's symbol.
                        // For example, "work.pkg" used from a scope in "mylib" then looks for
                        // "pkg" in "mylib".
                        if (V3sCore.Settings.Vhdl.StrictWork)
                            {
                            if (sym?.Name == "work" && sym != null && sym.TypeId == SymbolTypeID.Library && scope.Library != "work")
                                {
                                var lib = new SymbolLibrary(sym.Location, scope.Library, sym.TreeNode);
                                lib.SetScope(sym.Scope);
                                sym = lib;
                                }
                            }
                        }
                    else if (current.TypeId == SymbolTypeID.Signal)
                        {
                        // For a signal, the next segment is a member of the last type in its
                        // resolved type chain, such as a record field.
                        var signalType = (current as SymbolSignal).GetCorrespondingType();
                        if (signalType != null)
                            {
                            signalType = signalType.GetResolvedType().Last();
                            signalType.TryGetFirstChild(slice, out sym);
                            }
                        }
                    else if (current.TypeId == SymbolTypeID.Subroutine)
                        {
                        // For a subroutine, the next segment is looked up in its resolved return
                        // type, which covers a field selected on a function result.
                        var returnType = (current as SymbolSubroutine).GetReturnType();
                        if (returnType != null)
                            {
                            returnType = returnType.GetResolvedType().Last();
                            returnType.TryGetFirstChild(slice, out sym);
                            }
                        }
                    else if (current.TypeId == SymbolTypeID.Library)
                        {
                        // In a library, package heads are tried before entities, both searched by
                        // the library's name. Context declarations of that library are the last
                        // fallback.
                        sym = V3sCore.ScopeTreeManager.FindScopeByNameAndType(slice, ScopeType.PackageHead, current.Name)?.AssociatedSymbol ?? V3sCore.ScopeTreeManager.FindScopeByNameAndType(slice, ScopeType.Entity, current.Name)?.AssociatedSymbol;

                        if (sym == null)
                            {
                            var contexts = V3sCore.ScopeTreeManager.GetVhdlSymbolsOfLibrary(current as SymbolLibrary).Where(m => m.TypeId == SymbolTypeID.Context && (V3sString)m.Name == slice).ToVhdlList();
                            if (contexts?.Count > 0)
                                {
                                sym = contexts.First();
                                }
                            }
                        }
                    else if (current.TypeId == SymbolTypeID.Package)
                        {
                        if (current.AssociatedScope != null)
                            {
                            // A package is searched only in its own scope, without parents or
                            // references, so names outside the package cannot match.
                            sym = GetFirstElement(current.AssociatedScope, slice, false, false, location);
                            }
                        }
                    else if (current.TypeId == SymbolTypeID.Label)
                        {
                        var curLabel = current as SymbolLabel;
                        var blockScope = curLabel.AssociatedBlock?.AssociatedScope;
                        if (blockScope != null)
                            {
                            // An instance label leads into the architecture of the instantiated
                            // unit. Any other labelled block is searched in its own scope.
                            if (blockScope.Type == ScopeType.Instance)
                                {
                                sym = (curLabel.AssociatedBlock as SymbolInstance)?.GetCorrespondingArchitecture()?.AssociatedScope?.GetAllVisibleSymbols(false, true, true, true, slice, it => true).FirstOrDefault();
                                }
                            else
                                {
                                sym = blockScope.GetAllVisibleSymbols(false, true, true, false, slice, it => true).FirstOrDefault();
                                }
                            }
                        }
                    else if (current.TypeId == SymbolTypeID.Type)
                        {
                        (current as SymbolType).GetResolvedType().Last().TryGetFirstChild(slice, out sym);
                        }
                    }

                // After an alias, the next segment continues from the last symbol the alias
                // resolves to, or from the alias itself if that chain is empty. The list still
                // records the alias.
                if (sym?.TypeId == SymbolTypeID.Alias)
                    {
                    current = (sym as SymbolAlias).GetResolvedAlias().LastOrDefault() ?? sym;
                    }
                else
                    {
                    current = sym;
                    }

                // The list holds one entry per consumed segment, up to and including the first
                // failure, which is marked with Invalid.
                slices.Add(sym ?? VhdlSymbolBase.Invalid);

                // A failed segment ends the walk, because later segments have nothing to be
                // resolved against.
                if (sym == null)
                    {
                    break;
                    }
                }

            watch.Stop();
            return slices;
            }

        /// <summary>
        /// Nesting depth of GetFirstElement and GetAllElements for each managed thread id. Each
        /// thread only touches its own key.
        /// </summary>
        private static ConcurrentDictionary<int, int> _threadCalls = new ConcurrentDictionary<int, int>();
        private static readonly int MAX_RECURSIVE_COUNT = 32;

        /// <summary>
        /// The counter is raised even when false is returned, so every caller must call
        /// LeaveFunction in a finally block. The first call stores 1. The 32nd nested call stores
        /// 32 and fails, so at most 31 levels do real work.
        /// </summary>
        private static bool CanEnterFunction()
            {
            var th = Thread.CurrentThread.ManagedThreadId;
            if (_threadCalls.ContainsKey(th))
                {
                _threadCalls[th]++;
                }
            else
                {
                _threadCalls[th] = 1;
                }

            return _threadCalls[th] < MAX_RECURSIVE_COUNT;
            }

        private static void LeaveFunction()
            {
            var th = Thread.CurrentThread.ManagedThreadId;
            // The entry is removed when it reaches zero, so threads that have finished leave no
            // keys behind.
            _threadCalls[th]--;
            if (_threadCalls[th] == 0)
                {
                _threadCalls.TryRemove(th, out int _);
                }
            }

        /// <summary>
        /// Gets the first element.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="name">The name.</param>
        /// <param name="lookInParents">if set to <c>true</c> [look in parents].</param>
        /// <param name="lookInReferences">if set to <c>true</c> [look in references].</param>
        /// <param name="location">The location.</param>
        /// <returns>The first symbol with the corresponding name.</returns>
        public static VhdlSymbolBase GetFirstElement(this VhdlCodeScope scope, V3sCiString name, bool lookInParents = true, bool lookInReferences = true, SourceLocation location = new SourceLocation())
            {
            try
                {
                // When the depth limit is hit or the name is empty, the result is null. The
                // finally block still balances the counter.
                if (!CanEnterFunction() || name.IsEmpty())
                    {
                    return null;
                    }

                var ret = new VhdlSymbolList();
                // findFirst lets GetElementsInternal return as soon as one stage yields a symbol,
                // and skips the later fallbacks.
                GetElementsInternal(ret, scope, name, lookInParents, lookInReferences, location, true);
                if (ret.Count > 0)
                    {
                    // Candidates are ranked by distance, and the first non-null one is taken.
                    // OrderBy is stable, so equal ranks keep the order in which they were found.
                    return ret.OrderByDistance(scope, location).FirstOrDefault(it => it != null);
                    }

                return null;
                }
            finally
                {
                LeaveFunction();
                }
            }

        /// <summary>
        /// Orders the by distance.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="location">The location.</param>
        /// <returns>IEnumerable&lt;VhdlSymbolBase&gt;.</returns>
        private static IEnumerable<VhdlSymbolBase> OrderByDistance(this IEnumerable<VhdlSymbolBase> list, VhdlCodeScope scope, SourceLocation location)
            {
            return list.OrderBy(it => ComputeDistance(it, scope, location));

            // Lower numbers rank first. A symbol in the same scope whose span contains the
            // location scores 0. In the same file, a symbol declared after the location scores
            // Int32.MaxValue. Otherwise it scores 10000 for the same scope, 20000 for a parent
            // scope, 30000 for a child scope and 40000 for any other scope. Symbols from other
            // files score 50000. So an earlier declaration in an enclosing architecture (20000)
            // beats a package symbol from another file (50000).
            int ComputeDistance(VhdlSymbolBase sym, VhdlCodeScope scp, SourceLocation loc)
                {
                if (sym.Scope == scp && sym.Span.Contains(loc.Line, loc.Column))
                    {
                    return 0;
                    }

                if (sym.Filename == scp.ScopeTree.FileScope.Filename)
                    {
                    // A symbol counts as later if either its position or its line/column
                    // comparison comes after the location. This ranks it behind even symbols from
                    // other files.
                    if (sym.Location.Position > loc.Position || SourceLocation.Compare(sym.Location, loc) > 0)
                        {
                        return Int32.MaxValue;
                        }

                    if (sym.Scope == scope)
                        {
                        return 10000;
                        }

                    if (sym.Scope.IsParentOf(scope))
                        {
                        return 20000;
                        }

                    if (sym.Scope.IsChildOf(scope))
                        {
                        return 30000;
                        }

                    return 40000;
                    }

                return 50000;
                }
            }

        /// <summary>
        /// Gets the all elements.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="name">The name.</param>
        /// <param name="lookInParents">if set to <c>true</c> [look in parents].</param>
        /// <param name="lookInReferences">if set to <c>true</c> [look in references].</param>
        /// <param name="location">The location.</param>
        /// <returns>VhdlSymbolList.</returns>
        public static VhdlSymbolList GetAllElements(this VhdlCodeScope scope, V3sCiString name, bool lookInParents, bool lookInReferences, SourceLocation location = new SourceLocation())
            {
            try
                {
                var ret = new VhdlSymbolList();
                // The returned list is never null. When the depth limit is hit or the name is
                // empty, it is empty.
                if (!CanEnterFunction() || name.IsEmpty())
                    {
                    return ret;
                    }

                GetElementsInternal(ret, scope, name, lookInParents, lookInReferences, location, false);
                // For the wildcard "*", the full set of candidates is kept and the subroutine/port
                // filtering is skipped.
                if ((V3sString)name != "*")
                    {
                    ResolveAmbiguities(ret, scope, location);
                    }

                // Results are ordered by distance, then nulls are dropped and duplicates removed.
                // The first occurrence keeps the nearest rank.
                return ret.OrderByDistance(scope, location).WhereNotNull().Distinct().ToVhdlList();
                }
            finally
                {
                LeaveFunction();
                }
            }

        /// <summary>
        /// Follows Callee links while the node is not an identifier. Stops at the first identifier,
        /// or at a node with no callee, which can itself be a non-identifier. A null input gives
        /// null.
        /// </summary>
        private static V3sFlatTreeNode ResolveCallee(V3sFlatTreeNode current)
            {
            var res = current;
            while (res?.TokenColor.IsIdentifier == false && res?.Callee != null)
                {
                res = res.Callee;
                }

            return res;
            }

        /// <summary>
        /// Appends to ret and returns it, trying the stages in order until one of them fills the
        /// list. When findFirst is set, most stages return as soon as they find something.
        /// </summary>
        private static VhdlSymbolList GetElementsInternal(VhdlSymbolList ret, VhdlCodeScope scope, V3sCiString name, bool lookInParents, bool lookInReferences, SourceLocation location, bool findFirst)
            {
            if (scope == null)
                {
                return ret;
                }

            bool triedLookups = false;
            if (scope.Type == ScopeType.Configuration)
                {
                // In a configuration, the name is matched case-insensitively against the entities,
                // architectures, components and instances of the scope's library, and against
                // labels that belong to instances.
                var map = V3sCore.ScopeTreeManager.GetAllSymbols(it => it.Library == scope.Library).Where(it => it.TypeId.MatchesAnyOf(SymbolTypeID.Entity, SymbolTypeID.Architecture, SymbolTypeID.Component, SymbolTypeID.Instance, SymbolTypeID.Label)).Where(it => it.Name.Lower == name.Lower && (it.TypeId != SymbolTypeID.Label || (it as SymbolLabel).AssociatedBlock?.TypeId == SymbolTypeID.Instance));

                ret.Add(map);
                if (ret.Count > 0)
                    {
                    return ret;
                    }
                }

            // In an instance scope, the token at the location decides the lookup: a unit name, an
            // architecture hint, or a formal in a map.
            if (scope.Type == ScopeType.Instance)
                {
                var instTokenWalker = scope.AssociatedSymbol.TreeNode.GetWalker();
                var instSym = scope.AssociatedSymbol as SymbolInstance;
                instTokenWalker.MoveToNode(instTokenWalker.GetChildAtLocation(location));
                if (instTokenWalker.Current != null)
                    {
                    // Inside the instantiated unit, a token under nameHint resolves to the
                    // architecture. A name equal to the entity name resolves to the unit itself.
                    if (instTokenWalker.HasParentWithName("instantiated_unit") && instSym != null)
                        {
                        if (instTokenWalker.HasParentWithName("nameHint"))
                            {
                            ret.Add(instSym.GetCorrespondingArchitecture());
                            return ret;
                            }

                        if ((V3sString)name == (V3sString)instSym.EntityName)
                            {
                            ret.Add(instSym.GetCorrespondingUnit());
                            return ret;
                            }
                        }

                    // Otherwise the name is treated as a formal of the unit. ResolveAssociation
                    // can return true with nothing added, and then the empty list is returned here
                    // without further search.
                    if (ResolveAssociation(ret, instTokenWalker.Clone(), instSym.GetCorrespondingUnit(), scope, name, lookInParents, lookInReferences, false))
                        {
                        return ret;
                        }

                    triedLookups = true;
                    }
                }

            // Non-instance scopes, and instance scopes whose map lookup failed, go on to the call
            // and record lookups below.
            if (triedLookups || scope.Type != ScopeType.Instance)
                {
                if (ret.Count == 0)
                    {
                    var currentTokenWalker = scope?.AssociatedSymbol?.TreeNode?.GetWalker();
                    currentTokenWalker?.MoveToNode(currentTokenWalker.GetChildAtLocation(location));
                    // Only tokens with a Callee, such as arguments of a call or parts of a
                    // selected name, reach the call and record lookups.
                    if (currentTokenWalker?.Current?.Callee != null)
                        {
                        currentTokenWalker.MoveToNode(currentTokenWalker.GetChildAtLocation(location));
                        if (currentTokenWalker.Current != null)
                            {
                            // A token counts as an argument if it is in an association_element, or
                            // in a paraExpression of a procedure_call, and also has a name
                            // ancestor.
                            bool isAssociation = currentTokenWalker.HasParentWithName(V3sNodeID.association_element) || (currentTokenWalker.HasParentWithName("paraExpression") && currentTokenWalker.HasParentWithName("procedure_call"));
                            if (isAssociation && currentTokenWalker.HasParentWithName(V3sNodeID.name, 12))
                                {
                                var proc = GetCalledSymbol(currentTokenWalker.Clone(), scope, true);
                                if (proc != null)
                                    {
                                    var filteredProc = proc.Where(x => x.TypeId == SymbolTypeID.Subroutine);
                                    // Resolution only counts when there is at least one subroutine
                                    // candidate and every candidate resolves the association. A
                                    // single failure sends the lookup on to the fallback.
                                    var resolved = filteredProc.Count() > 0;
                                    foreach (var p in filteredProc)
                                        {
                                        resolved &= ResolveAssociation(ret, currentTokenWalker.Clone(), p as SymbolSubroutine, scope, name, lookInParents, lookInReferences, true);
                                        }

                                    if (resolved)
                                        {
                                        return ret;
                                        }
                                    }

                                if (ret.Count == 0)
                                    {
                                    // Fallback: the name is matched against the members of the
                                    // port and generic types of every subroutine named by the
                                    // callee.
                                    var callee = ResolveCallee(currentTokenWalker.Current.Callee);
                                    var defs = GetAllElements(scope, callee.Text, true, true, callee.Span.Location).SelectNotNull(it => it as SymbolSubroutine).SelectMany(it => it.Children.SelectNotNull(ch => ch as SymbolSignal).Where(ch => ch.IsPortOrGeneric()).SelectNotNull(ch => ch.GetCorrespondingType()).SelectMany(tp => tp.Children)).Where(it => it.Name.Lower == name.Lower);
                                    ret.Add(defs);
                                    }
                                }
                            else if (!String.IsNullOrEmpty(currentTokenWalker.Current.Callee?.Text))
                                {
                                var callee = ResolveCallee(currentTokenWalker.Current.Callee);
                                SymbolType sym;
                                // For the "return" callee, the record type is the return type of
                                // the enclosing subroutine. If that is not resolved yet, it is
                                // looked up by the ReturnType name.
                                if (callee.Text.ToLowerFast() == "return")
                                    {
                                    sym = (scope.AssociatedSymbol as SymbolSubroutine)?.GetReturnType(); //return type already resolved
                                    if (sym == null)
                                        {
                                        sym = GetFirstElement(scope, (scope.AssociatedSymbol as SymbolSubroutine)?.ReturnType, true, true, callee.Span.Location) as SymbolType;
                                        }
                                    }
                                else
                                    {
                                    var res = GetFirstElement(scope, callee.Text, true, true, callee.Span.Location);
                                    // A signal is replaced by its type, and AliasToType unwraps an
                                    // alias, so that both lead to a type that can be inspected.
                                    if (res?.TypeId == SymbolTypeID.Signal)
                                        {
                                        if (res is SymbolSignal signal)
                                            {
                                            res = signal.GetCorrespondingType();
                                            }
                                        }

                                    sym = SymbolType.AliasToType(res) as SymbolType;
                                    }

                                // Fields are collected only when the last resolved type is a
                                // record. The name is compared against all field names, nested
                                // ones included.
                                if (sym?.GetResolvedType().Last().Category == SymbolType.TypeCategory.Record)
                                    {
                                    ret.Add(sym.GetAllFieldNamesRecursively().Where(it => (V3sString)it.Name == (V3sString)name));
                                    }
                                }
                            }
                        }
                    }
                }

            // In all-elements mode, "*" gathers every visible symbol plus a library symbol for
            // each known and default library. Both lists are added as they are, even if they share
            // names.
            if (!findFirst && (V3sString)name == "*")
                {
                ret.Add(scope.GetAllVisibleSymbols(lookInParents, true, true, lookInReferences, null, _ => true));
                var libs = new List<V3sCiString>(V3sCore.ScopeTreeManager.GetAllLibraries());
                libs.AddRange(VhdlLanguageService.DefaultLibraries);
                libs.ForEach(lib => ret.Add(new SymbolLibrary(new SourceLocation(), lib, null)));
                }
            else if (findFirst)
                {
                // In first-element mode, the first visible symbol found ends the search at once.
                var firstSymbol = scope.GetAllVisibleSymbols(lookInParents, true, true, lookInReferences, name, _ => true).FirstOrDefault();
                if (firstSymbol != null)
                    {
                    ret.Add(firstSymbol);
                    return ret;
                    }
                }
            else
                {
                ret.Add(scope.GetAllVisibleSymbols(lookInParents, true, true, lookInReferences, name, _ => true));
                }

            // In a DefaultAssignment scope, the type named after the scope's symbol is looked up
            // in the parent scope, and its record fields are matched against the name.
            if (ret.Count == 0 && scope.Type == ScopeType.DefaultAssignment)
                {
                var parentType = GetFirstElement(scope.Parent, scope.AssociatedSymbol.Name.Value, true, true, scope.AssociatedSymbol.Location) as SymbolType; //Recursive type
                ret.Add(parentType?.GetAllFieldNamesRecursively().Where(it => (V3sString)it.Name == (V3sString)name));
                }

            if (ret.Count == 0)
                {
                // When the location is inside an association list or an assignment, the signal
                // named there is resolved, and its record type's fields are matched against the
                // name.
                var scopymbol = GetScopeSymbolForAssociation(scope, name, location, out var _);
                ret.Add(scopymbol?.GetCorrespondingType()?.GetResolvedType().Last().GetAllFieldNamesRecursively().Where(it => (V3sString)it.Name == (V3sString)name));
                }

            if (ret.Count == 0 && scope.ScopeTree.AlternateScopeTree != null)
                {
                var scopeLoc = new SourceLocation(0, (scope.StartLocation.Line + scope.EndLocation.Line) / 2, (scope.StartLocation.Column + scope.EndLocation.Column) / 2);
                var altScope = scope.ScopeTree.AlternateScopeTree.GetScopeOfLocation(scopeLoc);
                if (altScope != null)
                    {
                    GetElementsInternal(ret, altScope, name, lookInParents, lookInReferences, location, findFirst);
                    if (findFirst && ret.Count > 0)
                        {
                        return ret;
                        }
                    }
                }

            if (ret.Count == 0)
                {
                // Last resort: a name that equals a known or default library becomes a library
                // symbol.
                CheckForLibraries(ret, name, scope);
                if (findFirst && ret.Count > 0)
                    {
                    return ret;
                    }
                }

            return ret;
            }

        /// <summary>
        /// Resolves the association.
        /// </summary>
        /// <param name="ret">The ret.</param>
        /// <param name="current">The current.</param>
        /// <param name="correspondingUnit">The corresponding unit.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="name">The name.</param>
        /// <param name="lookInParents">if set to <c>true</c> [look in parents].</param>
        /// <param name="lookInReferences">if set to <c>true</c> [look in references].</param>
        /// <param name="isFunctionCall">if set to <c>true</c> [is function call].</param>
        /// <returns>VhdlSymbolList.</returns>
        public static bool ResolveAssociation(VhdlSymbolList ret, V3sFlatTreeWalker current, VhdlSymbolBase correspondingUnit, VhdlCodeScope scope, V3sCiString name, bool lookInParents, bool lookInReferences, bool isFunctionCall)
            {
            // Without an enclosing association_element the name is not a formal, and false sends
            // the caller on to its next stage.
            var association = current.GetParentWithName(V3sNodeID.association_element);
            if (association != null)
                {
                // For instance maps, an association element nested inside another one is ignored.
                // Function calls accept nested elements.
                if (isFunctionCall || !association.GetWalker().HasParentWithName(V3sNodeID.association_element))
                    {
                    var associationMapCheck = current.Clone();
                    // The clone moves to the association node one level below the element. That
                    // node and its ancestors show whether the name belongs to this element.
                    associationMapCheck.GotoNodeWithName(V3sNodeID.association, association.Level + 1);

                    var parentAssociation = associationMapCheck.GetParentWithName(V3sNodeID.association_element);
                    var parentAssociationMap = associationMapCheck.GetParentWithName(V3sNodeID.element_association);

                    if (associationMapCheck != null && parentAssociation == association)
                        {
                        // The lookup continues only if no element_association encloses the node,
                        // or if the nearest one lies above the association element.
                        if (parentAssociationMap == null || parentAssociationMap.Level < parentAssociation.Level)
                            {
                            // A formal that is a child of the unit (a port, generic or parameter)
                            // resolves immediately.
                            if (correspondingUnit?.TryGetFirstChild(name.Lower, out VhdlSymbolBase unitSym) == true)
                                {
                                ret.Add(unitSym);
                                return true;
                                }

                            var currentAssociationMapCheck = current.GetParentWithName(V3sNodeID.nameHint);

                            // Without a nameHint, or with one lying above the element, the name
                            // still ends the association search with true, even if nothing is
                            // added.
                            if (currentAssociationMapCheck == null || currentAssociationMapCheck.Level < association.Level)
                                {
                                if (correspondingUnit == null && !isFunctionCall)
                                    {
                                    //default assignment
                                    SymbolDummy sym = new SymbolDummy(current.Current, name);
                                    sym.SetScope(scope);
                                    ret.Add(sym);
                                    return true;
                                    }

                                // Otherwise only a subroutine or type from the parent scope is
                                // kept. Any other kind of symbol is dropped, but true is still
                                // returned.
                                var symb = GetFirstElement(scope.Parent, name, true, true);
                                if (symb?.TypeId.MatchesAnyOf(SymbolTypeID.Subroutine, SymbolTypeID.Type) == true)
                                    {
                                    ret.Add(symb);
                                    }

                                return true;
                                }
                            }
                        }
                    }
                }

            return false;
            }

        /// <summary>
        /// Finds the subroutines or units that the token at the walker is an argument of.
        /// </summary>
        public static VhdlSymbolList GetCalledSymbol(V3sFlatTreeWalker walker, VhdlCodeScope scope, bool isFunctionCall)
            {
            if (!isFunctionCall)
                {
                // Outside function calls, an instance scope resolves to its own instance symbol.
                if (scope?.Type == ScopeType.Instance)
                    {
                    return new VhdlSymbolList(scope.AssociatedSymbol);
                    }
                }

            if (walker.Current.Callee != null)
                {
                VhdlSymbolBase func = null;
                // A callee that is part of a selected name is rebuilt from the source text at its
                // location, and then resolved segment by segment.
                if (walker.Current.Callee.GetWalker().HasParentWithName(V3sNodeID.selected_name))
                    {
                    var loc = walker.Current.Callee.Span.Location;
                    var codeProcessor = new VhdlCodeProcessor(V3sCore.Lang.GetOrCreateSource(scope.FullPath));
                    var call = codeProcessor.GetTokenAtLocation(loc.Line, loc.Column, out var _, out var name, out var _);
                    // The name output of GetTokenAtLocation is preferred. The bare token is used
                    // when that name is empty.
                    if (String.IsNullOrEmpty(name))
                        {
                        name = call;
                        }

                    var slices = ResolveSelectedName(scope, name, loc);
                    func = slices.LastOrDefault();
                    // For a multi-part name, every sibling with the last symbol's name is
                    // returned, so overloads are included. For a one-part name, the name is looked
                    // up normally.
                    if (slices.Count > 1)
                        {
                        return new VhdlSymbolList(func?.Parent?.Children.Where(it => (V3sString)it.Name == (V3sString)func.Name));
                        }
                    else if (slices.Count > 0)
                        {
                        return GetAllElements(scope, func.Name, true, true, loc);
                        }
                    }
                else if (walker.Current.Callee.TokenColor.IsIdentifier)
                    {
                    // A plain identifier callee gives every visible symbol with that name,
                    // including overloads.
                    return GetAllElements(scope, walker.Current.Callee.Text, true, true, walker.Current.Callee.Span.Location).ToVhdlList();
                    }
                }

            return new VhdlSymbolList();
            }

        /// <summary>
        /// Finds the signal whose record fields can hold the name. That is the signal on the other
        /// side of an association, a procedure parameter, or the target of an assignment.
        /// parentColor gets the token color of that signal's first segment.
        /// </summary>
        public static SymbolSignal GetScopeSymbolForAssociation(VhdlCodeScope scope, V3sString name, SourceLocation location, out V3sTokenColor parentColor)
            {
            parentColor = V3sTokenColor.InvalidNull;
            var currentTokenWalker = scope?.AssociatedSymbol?.TreeNode?.GetWalker().GetChildAtLocation(location);
            if (currentTokenWalker != null)
                {
                V3sFlatTreeNode parent = null;
                // Grammar node names of assignment statements. Their target child names the signal
                // being assigned.
                string[] assign = new string[]
                    {
                    "concurrent_conditional_signal_assignment",
                    "concurrent_simple_signal_assignment",
                    "simple_waveform_assignment",
                    "simple_force_assignment",
                    "simple_release_assignment",
                    "conditional_waveform_assignment",
                    "conditional_force_assignment",
                    "variable_assignment_statement",
                    "simple_variable_assignment",
                    "conditional_variable_assignment"
                    };

                string[] mapList = new string[]
                { "association_list" };

                var par = currentTokenWalker.GetWalker();
                // An association list, or a paraExpression inside a procedure_call, is treated as
                // an association context. Assignments are checked only when the token is in
                // neither.
                if ((par.HasAnyParentWithName(mapList, out parent) && parent != null) || (par.HasParentWithName("procedure_call") && par.HasParentWithName("paraExpression")))
                    {
                    // The nearest association_element is preferred, then the paraExpression, and
                    // then the association list itself.
                    parent = par.GetParentWithName(V3sNodeID.association_element) ?? par.GetParentWithName("paraExpression") ?? parent;
                    var assocWalk = parent?.GetWalker();
                    if (assocWalk != null)
                        {
                        if (assocWalk.Current.Children.Any(it => it.NodeID == V3sNodeID.name))
                            {
                            parent = assocWalk.GetFirstChildByName(V3sNodeID.name.ToString());
                            }
                        else if (assocWalk?.HasParentWithName("procedure_call") == true)
                            {
                            if (parent.NodeID != V3sNodeID.association_element)
                                {
                                parent = par.GetParentWithName("paraExpression") ?? parent;
                                }

                            // A positional procedure argument maps to the subroutine child at its
                            // parameter index. It falls back to the first child when the index is
                            // out of range: index 2 of two children gives the first. The cast
                            // gives null if that child is not a signal.
                            if (!assocWalk.Current.Callee.Text.IsNullOrEmpty())
                                {
                                var idx = assocWalk.Current.ParameterIndex;
                                return ResolveSelectedName(scope, assocWalk.Current.Callee.Text, assocWalk.Current.Callee.Span.Location).Where(it => it.TypeId == SymbolTypeID.Subroutine).Select(it => idx < it.Children.Count ? it.Children.ElementAt(idx) : it.Children.FirstOrDefault()).FirstOrDefault() as SymbolSignal;
                                }
                            }
                        }
                    }
                else if (par.HasAnyParentWithName(assign, out parent) && parent != null)
                    {
                    parent = parent.GetWalker().GetFirstChildByName("target");
                    }

                if (parent != null)
                    {
                    // The full text of the chosen node, for example "rec.a", is resolved as a
                    // selected name.
                    var slice = parent.GetWalker().MoveAndGetFullText(true);
                    var parentLoc = parent.Span.Location;
                    // The lookup is skipped when that text is the name itself, or when the node
                    // starts at the queried location. This prevents resolving the name through
                    // itself.
                    if (name != slice && !location.Equals(parentLoc))
                        {
                        var slices = ResolveSelectedName(scope, slice, parentLoc);
                        parentColor = slices.FirstOrDefault()?.TokenColorIndex ?? V3sTokenColor.InvalidNull;
                        return slices.LastOrDefault() as SymbolSignal;
                        }
                    }
                }

            return null;
            }

        /// <summary>
        /// Resolves the ambiguities.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="location">The location.</param>
        /// <returns>VhdlSymbolList.</returns>
        private static VhdlSymbolList ResolveAmbiguities(VhdlSymbolList list, VhdlCodeScope scope, SourceLocation location)
            {
            // Only acts when both subroutines and port signals are among the candidates. It
            // narrows the list in place using the scope type or the syntax around the location,
            // and leaves it unchanged otherwise.
            if (list.Count > 1)
                {
                var resSubs = list.Where(it => it.TypeId == SymbolTypeID.Subroutine).ToList();
                var resSigs = list.Where(it => it.TypeId == SymbolTypeID.Signal && (it as SymbolSignal).Category.IsPort()).ToList();
                if (resSubs.Count > 0 && resSigs.Count > 0)
                    {
                    // In a DefaultAssignment scope, port signals are dropped and the subroutines
                    // are kept.
                    if (scope.Type == ScopeType.DefaultAssignment)
                        {
                        list.Remove(resSigs);
                        }
                    else
                        {
                        var walker = scope?.ScopeTree.FileScope.Tree?.FlatTreeRoot?.GetWalker().GetChildAtLocation(location)?.GetWalker();
                        // Inside a formal parameter list, the ports are kept and the subroutines
                        // are dropped. Inside a function specification, the ports are dropped.
                        if (walker?.HasParentWithName(V3sNodeID.formal_parameter_list) == true)
                            {
                            list.Remove(resSubs);
                            }
                        else if (walker?.HasParentWithName("function_specification") == true || walker?.HasParentWithName("interface_function_specification") == true)
                            {
                            list.Remove(resSigs);
                            }
                        }
                    }
                }

            return list;
            }

        /// <summary>
        /// If the name is a known or default library, a library symbol bound to the given scope is
        /// added and true is returned. Otherwise ret is left unchanged.
        /// </summary>
        private static bool CheckForLibraries(VhdlSymbolList ret, V3sCiString name, VhdlCodeScope scope)
            {
            var libs = new List<V3sCiString>(V3sCore.ScopeTreeManager.GetAllLibraries());
            libs.AddRange(VhdlLanguageService.DefaultLibraries);
            if (libs.Contains(name))
                {
                var lib = new SymbolLibrary(new SourceLocation(0, 0, 0), name, null);
                lib.SetScope(scope);
                ret.Add(lib);
                return true;
                }

            return false;
            }
        }
    }
