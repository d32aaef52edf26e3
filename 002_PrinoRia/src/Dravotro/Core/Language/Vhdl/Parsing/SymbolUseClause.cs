/*
 * Gathers the VHDL use clauses and context references that apply at one point in the source and
 * resolves them to the symbols they make visible. Clauses and contexts are stored in dictionaries
 * keyed by their lowercased dotted text, so repeats are dropped, and adding a new one clears the
 * cached symbol container. AllClauses yields the direct clauses followed by those found by
 * resolving each context, which may pull in nested contexts. GetReferencedSymbols rebuilds its
 * cache under a recursive write lock whenever the scope tree manager's change count has moved past
 * the one seen at the last build.
 */
using System.Collections.Generic;
using Dravotro.Common;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Parser;
using System;
using System.Linq;
using System.Threading;
using Dravotro.Core;
using SymbolProcessor = PrinoRia.LanguagePackage.VHDL.Parser.VhdlSymbolProcessor;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
	public class SymbolUseClause : VhdlSymbolBase
	{
		/// <summary>
		/// Compared against Package and Symbol to recognise the keyword all in a clause.
		/// </summary>
		private readonly V3sCiString AllStr = new V3sCiString("all", "all");
		private readonly Dictionary<string, UseClauseInfo> _clauses = new Dictionary<string, UseClauseInfo>();
		private readonly Dictionary<string, ContextInfo> _contexts = new Dictionary<string, ContextInfo>();
		private readonly ReaderWriterLockSlim _mylock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
		/// <summary>
		/// Change count seen at the last cache rebuild; a higher current count forces
		/// GetReferencedSymbols to rebuild.
		/// </summary>
		private int _changeCnt;
		private VhdlSymbolContainer _referencedSymbols;
		private readonly V3sConditional<VhdlSymbolList> _clausesAsSymbols;

		public SymbolUseClause(SourceLocation location, V3sFlatTreeNode treeNode) : base(location, (V3sCiString)$"use_clause{location}", null, null, null, false, "", treeNode)
		{
			_clausesAsSymbols = new V3sConditional<VhdlSymbolList>(CalculateClausesAsSymbols, () => new VhdlSymbolList());
		}

		public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlEnumeration;

		public IEnumerable<ContextInfo> Contexts => _contexts.Values;
		public IEnumerable<UseClauseInfo> UseClauses => _clauses.Values;

		public override SymbolTypeID TypeId => SymbolTypeID.UseClause;

		/// <summary>
		/// Lazily yields direct clauses first, then the clauses of every context, resolving
		/// contexts only when enumeration reaches them.
		/// </summary>
		public IEnumerable<UseClauseInfo> AllClauses
		{
			get
			{
				foreach (var c in UseClauses)
					yield return c;

				foreach (var c in Contexts)
					foreach (var d in c.ResolveContext())
						yield return d;
			}
		}

		/// <summary>
		/// Only direct clauses are written, one "use lib.pkg.sym;" per line; context references are
		/// left out.
		/// </summary>
		public override string HdlCode(uint options = 0)
		{
			var hdl = "";
			foreach (var c in _clauses)
			{
				hdl += "use " + c.Value.Library.Value + "." + c.Value.Package.Value + "." + c.Value.Symbol.Value + ";";
				hdl += Environment.NewLine;
			}
			return hdl;
		}

		public override string ShortSignature(uint options = 0)
		{
			return Name.Value + ": use-clause";
		}

		public void AddContexts(IEnumerable<ContextInfo> contexts)
		{
			contexts?.ForEach(it => AddContext(it.Library, it.Context, it.Scope));
		}

		public void AddClauses(IEnumerable<UseClauseInfo> clauses)
		{
			clauses?.ForEach(it => AddClause(it.Library, it.Package, it.Symbol, it.Scope));
		}

		public void AddContext(string lib, string ctxt, VhdlCodeScope scope)
		{
			if (string.IsNullOrEmpty(lib) || string.IsNullOrEmpty(ctxt))
				return;

			var cx = new ContextInfo(lib, ctxt, scope);
			// Key is e.g. "ieee.ieee_std_context", lowercased so the same context written in
			// another case is added once.
			var key = cx.ToString().ToLowerFast();
			if (!_contexts.ContainsKey(key))
			{
				_contexts[key] = cx;
				_referencedSymbols = null;
			}
		}

		/// <summary>
		/// A clause without a symbol is keyed "lib.pkg", one with a symbol "lib.pkg.sym"; an empty
		/// library or package is ignored.
		/// </summary>
		public void AddClause(string lib, string pack, string sym, VhdlCodeScope scope = null)
		{
			if (string.IsNullOrEmpty(lib) || string.IsNullOrEmpty(pack))
				return;

			var uci = new UseClauseInfo(lib, pack, sym, scope);
			var key = uci.ToString().ToLowerFast();
			if (!_clauses.ContainsKey(key))
			{
				_clauses[key] = uci;
				_referencedSymbols = null;
			}
		}

		public VhdlSymbolList GetClausesAsSymbols()
		{
			return _clausesAsSymbols.Value;
		}

		/// <summary>
		/// For each clause, searches every VHDL file of the clause's library: package all adds
		/// every package head's symbol, a named package adds its symbol when the clause's symbol is
		/// all, and otherwise the matching declarations from the first such package's scope.
		/// </summary>
		private VhdlSymbolList CalculateClausesAsSymbols()
		{
			var symList = new VhdlSymbolList();
			foreach (var clause in AllClauses)
			{
				var pkgHead = V3sCore.ScopeTreeManager.GetAllFileScopes<VhdlFileScope>()
										.Where(it => it.Library == clause.Library);

				foreach (var file in pkgHead)
				{
					if (clause.Package == AllStr)
					{
						symList.Add(file.Tree?.GetScopesByType<VhdlCodeScope>(ScopeType.PackageHead).Select(it => it.AssociatedSymbol));
					}
					else
					{
						var pkg = file.Tree?.GetScopesByType<VhdlCodeScope>(ScopeType.PackageHead)
										.Where(it => it.Name == clause.Package)
										.Select(it => it.AssociatedSymbol);
						var symbols = pkg;
						if (clause.Symbol != AllStr)
						{
							var first = symbols?.FirstOrDefault();
							if (first != null) symList.Add(first.AssociatedScope?.Symbols.FilterByName(clause.Symbol));
						}
						else
						{
							symList.Add(symbols);
						}
					}
				}
			}
			return symList;
		}

		public VhdlSymbolContainer GetReferencedSymbols()
		{
			try
			{
				// The write lock is taken even on a cache hit so check and rebuild happen
				// together; recursion support lets the same thread re-enter without deadlock.
				_mylock.EnterWriteLock();
				if (_referencedSymbols == null || _changeCnt < V3sCore.ScopeTreeManager.ChangeCount)
				{
					var container = new VhdlSymbolContainer();
					_changeCnt = V3sCore.ScopeTreeManager.ChangeCount;
					foreach (var clause in AllClauses)
					{
						// This shortcut applies only to clauses without a symbol part and only at
						// the outermost lock entry on this thread; nested entries fall through to
						// the file search.
						if (_mylock.RecursiveWriteCount == 1 && clause.Symbol.IsEmpty() && SymbolProcessor.GetFirstElement(clause.Scope, clause.Library) is SymbolPackage sp)
						{
							if (clause.Package == AllStr)
								container.Add(sp.GetInstantiatedPackage()?.AssociatedScope?.Symbols);
							else
								container.Add(sp.GetInstantiatedPackage()?.AssociatedScope?.Symbols.FilterByName(clause.Package.Lower));
							continue;
						}


						var files = V3sCore.ScopeTreeManager.GetAllFileScopes<VhdlFileScope>()
							.Where(it => CheckLibrary(it.Library, clause.Library));

						foreach (var file in files)
						{
							// A missing tree gives an empty list; all keeps every package head in
							// the file, otherwise only heads named like the clause's package.
							var fms = file.Tree?.GetScopesByType<VhdlCodeScope>(ScopeType.PackageHead)
								.Where(ph => clause.Package == AllStr || ph.Name == clause.Package).ToList() ?? new List<VhdlCodeScope>();
							
							foreach (var fm in fms)
							{
								var s = fm.Symbols;
								// For an instantiated package, the instantiated package's
								// declarations are used when available, else the head's own.
								if ((fm?.AssociatedSymbol as SymbolPackage)?.IsInstantiated == true)
									s = (fm?.AssociatedSymbol as SymbolPackage)?.GetInstantiatedPackage()?.AssociatedScope?.Symbols ?? s;
								if (clause.Symbol == AllStr)
									container.Add(s);
								else
									container.Add(s.FilterByName(clause.Symbol.Lower));
							}
						}
					}
					_referencedSymbols = container;
				}
			}
			finally
			{
				_mylock.ExitWriteLock();
			}
			return _referencedSymbols;
		}

		/// <summary>
		/// With StrictWork on and a clause library of work, a file matches if its lowercased
		/// library is work or this symbol's library; otherwise the names must be equal.
		/// </summary>
		private bool CheckLibrary(string fileLib, V3sString clauseLib)
		{
			if (clauseLib.Lower == "work" && V3sCore.Settings.Vhdl.StrictWork)
				return fileLib.ToLowerFast().MatchesAnyOf(new[] {Library.Lower, "work"});

			return fileLib == clauseLib;
		}

		#region SubClasses

		/// <summary>
		/// One context reference, resolving to its context declaration and, through nested context
		/// clauses, to the use clauses they hold.
		/// </summary>
		public class ContextInfo
		{
			private readonly object _lock = new object();
			private List<SymbolContext> _allContexts;
			private SymbolContext _context;

			public ContextInfo(V3sCiString lib, V3sCiString ctxt, VhdlCodeScope scope)
			{
				Library = lib.NullToEmpty();
				Context = ctxt.NullToEmpty();
				Scope = scope;
			}

			public VhdlCodeScope Scope { get; }

			public V3sCiString Library { get; }
			public V3sCiString Context { get; }

			public override string ToString()
			{
				return $"{Library}.{Context}";
			}

			public SymbolContext GetCorrespondingContext()
			{
				// Takes the first context symbol with this name anywhere in a tree of the
				// library's files, or null; only the assignment runs under the lock.
				if (_context.EvaluationRequired())
				{
					var c = V3sCore.ScopeTreeManager.GetAllFileScopes<VhdlFileScope>()
						.Where(file => file.Library == Library)
						.Select(it => it.Tree?.Root?.GetAllChildrenRecursive().FirstOrDefault(i1 => i1.TypeId == SymbolTypeID.Context && i1.Name == Context))
						.Where(it => it != null).FirstOrDefault() as SymbolContext;
					lock (_lock)
					{
						_context = c;
					}
				}
				return _context;
			}

			public IEnumerable<SymbolContext> GetContextsRecursive()
			{
				// Rebuilt when never built or when any cached context requires evaluation.
				if (_allContexts == null || _allContexts.Any(it => it.EvaluationRequired()))
				{
					var c = new List<SymbolContext>();
					c.AddDistinct(GetCorrespondingContext());
					// An index loop is used because the list grows while it is walked, so contexts
					// named by contexts are visited in turn; null entries are skipped.
					for (var i = 0; i < c.Count; i++)
					{
						var ctxt = c[i];
						if (ctxt == null)
							continue;

						ctxt.GetContextClauses().ForEach(it => c.AddDistinct(it.GetCorrespondingContext()));
					}
					lock (_lock)
					{
						_allContexts = c;
					}
				}
				return _allContexts;
			}

			public IEnumerable<UseClauseInfo> ResolveContext()
			{
				var result = GetContextsRecursive();
				if (result != null)
					foreach (var res in result)
						if (res != null)
							foreach (var clause in res.GetUseClauses())
								yield return clause;
			}
		}

		/// <summary>
		/// One use clause as library, package and optional symbol, with lookups of the named
		/// package head and body.
		/// </summary>
		public class UseClauseInfo
		{
			private readonly object _lock = new object();
			private readonly VhdlSymbolList _symbols = new VhdlSymbolList();
			private SymbolPackage _pkgBody;
			private SymbolPackage _pkgHead;

			public UseClauseInfo(V3sCiString lib, V3sCiString pkg, V3sCiString sym, VhdlCodeScope scope)
			{
				Library = lib.NullToEmpty();
				Package = pkg.NullToEmpty();
				Symbol = sym.NullToEmpty();
				Scope = scope;
			}

			public VhdlCodeScope Scope { get; }

			public V3sCiString Library { get; }
			public V3sCiString Package { get; }
			public V3sCiString Symbol { get; }

			public override string ToString()
			{
				if (Symbol.IsEmpty())
					return $"{Library}.{Package}";
				return $"{Library}.{Package}.{Symbol}";
			}

			public SymbolPackage GetCorrespondingPackageHead()
			{
				// Takes the first package head named Package in any file of the library, or null;
				// package bodies below are found the same way.
				if (_pkgHead.EvaluationRequired())
				{
					var p = V3sCore.ScopeTreeManager.GetAllFileScopes<VhdlFileScope>()
						.Where(file => file.Library == Library)
						.Select(file => file.Tree?.Root?.FindScopeByNameAndType(Package, ScopeType.PackageHead))
						.Where(scope => scope != null).FirstOrDefault()?.AssociatedSymbol as SymbolPackage;

					lock (_lock)
					{
						_pkgHead = p;
					}
				}
				return _pkgHead;
			}

			public SymbolPackage GetCorrespondingPackageBody()
			{
				if (_pkgBody.EvaluationRequired())
				{
					var p = V3sCore.ScopeTreeManager.GetAllFileScopes<VhdlFileScope>()
						.Where(file => file.Library == Library)
						.Select(file => file.Tree?.Root?.FindScopeByNameAndType(Package, ScopeType.PackageBody))
						.Where(scope => scope != null).FirstOrDefault()?.AssociatedSymbol as SymbolPackage;

					lock (_lock)
					{
						_pkgBody = p;
					}
				}
				return _pkgBody;
			}
		}

		#endregion
	}
}
