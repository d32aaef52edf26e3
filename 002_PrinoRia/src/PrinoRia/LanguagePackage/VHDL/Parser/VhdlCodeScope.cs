/*
 * Models one VHDL scope in a scope tree and answers which symbols are visible from it. Lookups go
 * through GetAllVisibleSymbols, which first calls UpdateSymbolLists. That method rebuilds four
 * cached containers whenever the global scope-tree change count has moved past the count stored
 * here. The containers hold this scope's own declarations, the symbols made visible by use
 * clauses, and the declarations and references of an associated scope such as a package head or
 * entity. Results then stream from the local caches, then the associated caches, then recursively
 * from the parent scope. New caches are swapped in under a lock, keeping whichever candidate
 * carries the higher change count.
 */
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using Dravotro.Core.Language.Vhdl.Parsing;
using PrinoRia.ProjectPackage.Preferences;

namespace PrinoRia.LanguagePackage.VHDL.Parser
{
    public class VhdlCodeScope : V3sCodeScope<VhdlScopeTree, VhdlCodeScope, VhdlSymbolBase, V3sCiString, VhdlSymbolContainer>
    {
        /// <summary>
        /// Caches for declarations, associated-scope declarations, use-clause symbols and
        /// associated-scope references, in that order; each stays null until UpdateSymbolLists
        /// first builds it, and each is stamped with the change count it was built at.
        /// </summary>
        VhdlSymbolContainer _visibleSymbols, _visibleSymbolsAssociated, _visibleReferenceSymbols, _visibleReferencesAssociated;
        public SymbolUseClause UseClauses { get; }
        private readonly object _lock = new object();
        /// <summary>
        /// Starts at -1 so it lies below any change count of zero or more, forcing a rebuild on the
        /// first lookup.
        /// </summary>
        private int _changeCount = -1;
        public VhdlCodeScope(VhdlScopeTree scopeTree, SourceLocation start, V3sCiString label, V3sCiString name, ScopeType type, int level, VhdlCodeScope parent, VhdlSymbolBase associatedSymbol, SymbolUseClause useClauses) : base(scopeTree, start, label, name, type, level, parent, associatedSymbol)
        {
            UseClauses = useClauses;
            // With no use clauses given, an empty clause set is created at the scope start; design
            // units (architecture, entity, package head or body) also get std.standard.all, the
            // context every VHDL unit implicitly sees, so standard types resolve.
            if (UseClauses == null)
            {
                UseClauses = new SymbolUseClause(start, null);
                if (Type.MatchesAnyOf(ScopeType.Architecture, ScopeType.Entity, ScopeType.PackageHead, ScopeType.PackageBody))
                {
                    UseClauses.AddClause("std", "standard", "all", null);
                }
            }
        }

        /// <summary>
        /// Search depths of the scope lookups; Local searches the scope itself.
        /// </summary>
        [Flags]
        public enum SearchMode : byte
        {
            Local = 1
        }

        /// <summary>
        /// Builds a child that shares this scope's tree and has this scope as parent, registers it
        /// through the base AddChild overload, and returns it for the caller to fill.
        /// </summary>
        public VhdlCodeScope AddChild(SourceLocation start, V3sCiString label, V3sCiString name, ScopeType type, int level, VhdlSymbolBase associatedSymbol, SymbolUseClause useClauses)
        {
            VhdlCodeScope child = new VhdlCodeScope(ScopeTree, start, label, name, type, level, this, associatedSymbol, useClauses);
            AddChild(child);
            return child;
        }
        /// <summary>
        /// Yields in two independent phases: declared symbols when includeSymbols is set, then
        /// use-clause references when includeReferences is set; each phase yields local, then
        /// associated (if requested), then parent results. Being an iterator, the cache refresh
        /// runs only when enumeration starts. When recursing, the parent always includes associated
        /// symbols but only the current phase, so a request for both phases walks the parent chain
        /// twice. The filter is passed to Where, so it must be non-null.
        /// </summary>
        public override IEnumerable<VhdlSymbolBase> GetAllVisibleSymbols(bool includeParents, bool includeAssociated, bool includeSymbols, bool includeReferences, V3sCiString name, Func<VhdlSymbolBase, bool> filter)
        {
            UpdateSymbolLists(includeAssociated);
            if (includeSymbols)
            {
                // Caches may stay null, for example the associated ones when this scope has no
                // associated scope, so empty containers stand in to keep enumeration going.
                VhdlSymbolContainer visibleSymbols = _visibleSymbols ?? new VhdlSymbolContainer();
                VhdlSymbolContainer visibleSymbolsAssociated = _visibleSymbolsAssociated ?? new VhdlSymbolContainer();

                foreach (var s in visibleSymbols.FilterByName(name).Where(filter))
                {
                    yield return s;
                }

                if (includeAssociated)
                    foreach (var s in visibleSymbolsAssociated.FilterByName(name).Where(filter))
                    {
                        yield return s;
                    }

                if (includeParents && Parent != null)
                    foreach (VhdlSymbolBase s in Parent.GetAllVisibleSymbols(true, true, true, false, name, filter))
                    {
                        yield return s;
                    }
            }

            if (includeReferences)
            {
                VhdlSymbolContainer visibleReferenceSymbols = _visibleReferenceSymbols ?? new VhdlSymbolContainer();
                VhdlSymbolContainer visibleReferencesAssociated = _visibleReferencesAssociated ?? new VhdlSymbolContainer();
                foreach (var s in visibleReferenceSymbols.FilterByName(name).Where(filter))
                {
                    yield return s;
                }

                if (includeAssociated)
                    foreach (var s in visibleReferencesAssociated.FilterByName(name).Where(filter))
                    {
                        yield return s;
                    }

                if (includeParents && Parent != null)
                    foreach (VhdlSymbolBase s in Parent.GetAllVisibleSymbols(true, true, false, true, name, filter))
                    {
                        yield return s;
                    }
            }
        }

        /// <summary>
        /// Builds candidates into locals and publishes them only at the end under the lock.
        /// Declarations and use-clause references are rebuilt when missing or stale; associated
        /// declarations are rebuilt only when includeAssociated asks for them. Candidates that are
        /// not rebuilt keep their current cache value, so BetterChoice leaves those caches
        /// unchanged.
        /// </summary>
        private void UpdateSymbolLists(bool includeAssociated)
        {
            VhdlCodeScope scopeAssociated = null;
            VhdlSymbolContainer visibleReferenceSymbols = _visibleReferenceSymbols;
            VhdlSymbolContainer visibleReferencesAssociated = _visibleReferencesAssociated;
            VhdlSymbolContainer visibleSymbols = _visibleSymbols;
            VhdlSymbolContainer visibleSymbolsAssociated = _visibleSymbolsAssociated;
            if (_visibleSymbols == null || _visibleReferenceSymbols == null || _changeCount < V3sCore.ScopeTreeManager.ChangeCount)
            {
                visibleReferenceSymbols = new VhdlSymbolContainer();
                visibleReferenceSymbols = UseClauses.GetReferencedSymbols();
                visibleReferenceSymbols.ChangeCount = V3sCore.ScopeTreeManager.ChangeCount;
                scopeAssociated = GetAssociatedScope();
                // Excluding this scope itself prevents the lookup below from re-entering this
                // scope. The associated scope is queried without parents or its own associated
                // scope, so only its direct references plus its associated symbol are taken.
                if (scopeAssociated != null && scopeAssociated != this)
                {
                    visibleReferencesAssociated = new VhdlSymbolContainer();
                    visibleReferencesAssociated.Add(scopeAssociated.AssociatedSymbol);
                    visibleReferencesAssociated.Add(scopeAssociated.GetAllVisibleSymbols(false, false, false, true, null, it => true));
                    visibleReferencesAssociated.ChangeCount = V3sCore.ScopeTreeManager.ChangeCount;
                }

                visibleSymbols = new VhdlSymbolContainer();
                visibleSymbols.Add(Symbols);
                visibleSymbols.ChangeCount = V3sCore.ScopeTreeManager.ChangeCount;
            }

            if (includeAssociated)
            {
                if (_visibleSymbolsAssociated == null || _changeCount < V3sCore.ScopeTreeManager.ChangeCount)
                {
                    scopeAssociated = GetAssociatedScope();
                    if (scopeAssociated != null && scopeAssociated != this)
                    {
                        visibleSymbolsAssociated = new VhdlSymbolContainer();
                        visibleSymbolsAssociated.Add(scopeAssociated.AssociatedSymbol);
                        visibleSymbolsAssociated.Add(scopeAssociated.GetAllVisibleSymbols(false, false, true, false, null, it => true));
                        visibleSymbolsAssociated.ChangeCount = V3sCore.ScopeTreeManager.ChangeCount;
                    }
                }
            }

            // Publishes all caches together with the change count. Example: if another thread
            // already stored a container stamped 6 while this one built at 5, BetterChoice keeps
            // the 6.
            lock (_lock)
            {
                _changeCount = V3sCore.ScopeTreeManager.ChangeCount;
                _visibleReferencesAssociated = BetterChoice(_visibleReferencesAssociated, visibleReferencesAssociated);
                _visibleReferenceSymbols = BetterChoice(_visibleReferenceSymbols, visibleReferenceSymbols);
                _visibleSymbols = BetterChoice(_visibleSymbols, visibleSymbols);
                _visibleSymbolsAssociated = BetterChoice(_visibleSymbolsAssociated, visibleSymbolsAssociated);
            }
        }

        /// <summary>
        /// A null side yields the other side; otherwise the higher change count wins, and a tie
        /// goes to the new container. Example: old 4, new 4 returns new.
        /// </summary>
        private VhdlSymbolContainer BetterChoice(VhdlSymbolContainer oldOne, VhdlSymbolContainer newOne)
        {
            if (oldOne == null)
            {
                return newOne;
            }
            if (newOne == null)
            {
                return oldOne;
            }

            return newOne.ChangeCount >= oldOne.ChangeCount ? newOne : oldOne;
        }

        /// <summary>
        /// Maps the scope type to the scope whose declarations are also visible here: package body
        /// to package head, architecture to entity, protected type body to its declaration, generic
        /// map to the instantiated package or subroutine, and signature to the instantiated
        /// subroutine. Any break in the null-conditional chain, an instance scope, or any other
        /// type yields null.
        /// </summary>
        private VhdlCodeScope GetAssociatedScope()
        {
            if (Type == ScopeType.PackageBody)
            {
                // add symbols of the package head
                return (AssociatedSymbol as SymbolPackage)?.GetCorrespondingPkg()?.AssociatedScope;
            }
            else if (Type == ScopeType.Architecture)
            {
                // add symbols of the entity
                return (AssociatedSymbol as SymbolArchitecture)?.GetCorrespondingEntity()?.AssociatedScope;
            }
            else if (Type == ScopeType.ProtectedTypeBody)
            {
                // add symbols of the protected type declaration
                return (AssociatedSymbol as SymbolType)?.GetCorrespondingProtectedType()?.AssociatedScope;
            }
            else if (Type != ScopeType.Instance)
            {
                // add symbols of the instantiated ressource
                if (Type == ScopeType.GenericMap)
                {
                    // A generic map whose associated symbol is neither a package nor a subroutine
                    // falls through to null.
                    if (AssociatedSymbol is SymbolPackage)
                    {
                        return (AssociatedSymbol as SymbolPackage).GetInstantiatedPackage()?.AssociatedScope;
                    }
                    else if (AssociatedSymbol is SymbolSubroutine)
                    {
                        return (AssociatedSymbol as SymbolSubroutine).InstantiatedSubroutine?.AssociatedScope;
                    }
                }
                else if (Type == ScopeType.Signature && AssociatedSymbol is SymbolSubroutine)
                {
                    return (AssociatedSymbol as SymbolSubroutine).InstantiatedSubroutine?.AssociatedScope;
                }
            }
            return null;
        }
    }
}
