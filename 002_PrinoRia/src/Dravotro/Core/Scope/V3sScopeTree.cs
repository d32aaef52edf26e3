/*
 * Holds one parse result of a file: the scope hierarchy, the error lists and the flat tree root.
 * The language subclasses build the hierarchy through PushScope and Pop as the parser enters and
 * leaves regions, with Current tracking the innermost open scope. Lookups search Root first. They
 * fall back to the alternate tree (the previous parse, linked by the file scope) only when this
 * tree has IsCurrentScope set and the primary search finds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Shell.Interop;
using Dravotro.Common;
using PrinoRia.LanguagePackage.ScopeTree;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.VHDL.Parser;

namespace Dravotro.Core.Scope
{
	public abstract class V3sScopeTree<TSelf, TFile, TScope> : IV3sScopeTree
		where TSelf : V3sScopeTree<TSelf, TFile, TScope>
		where TFile : class, IV3sFileScope
		where TScope : class, IV3sCodeScope
	{
		private TSelf _alternateTree;

        IV3sCodeScope IV3sScopeTree.Root => Root;
        IV3sScopeTree IV3sScopeTree.AlternateScopeTree => AlternateScopeTree;
        IV3sFileScope IV3sScopeTree.FileScope => FileScope;

        public V3sFlatTreeNode FlatTreeRoot { get; }
		public V3sAuthoringScope AuthoringScope { get; set; }
		public List<SinkError> Errors { get; }
		public List<SinkError> SyntaxErrors { get; }
		public List<SinkError> NamingErrors { get; }
		public DateTime ParseTime { get; }
		public TFile FileScope { get; private set; }
        public TScope Current { get; protected set; }
		public TScope Root { get; protected set; }

		public bool IsCurrentScope { get; set; }
		public TSelf AlternateScopeTree
		{
			// Only the current tree exposes its alternate. The older tree then reports no
			// alternate, so fallbacks stop after one hop.
			get => IsCurrentScope ? _alternateTree : null;
			set => _alternateTree = value;
		}

        public V3sScopeTree(V3sFlatTreeNode flatTreeRoot)
		{
			FlatTreeRoot = flatTreeRoot;
			Root = null;
			Current = null;
			AuthoringScope = null;
			Errors = new List<SinkError>();
			SyntaxErrors = new List<SinkError>();
			NamingErrors = new List<SinkError>();

			ParseTime = DateTime.Now;
		}

        void IV3sScopeTree.SetAlternateScopeTree(IV3sScopeTree tree) => AlternateScopeTree = tree as TSelf;
        void IV3sScopeTree.SetFileScope(IV3sFileScope fileScope) => FileScope = fileScope as TFile;

        private void SetFileScope(TFile fileScope) => ((IV3sScopeTree) this).SetFileScope(FileScope);

        public void SetAlternateScopeTree(TSelf tree)
        {
            (this as IV3sScopeTree).SetAlternateScopeTree(tree);
        }

		public bool AddVhdlUseClauses(SymbolUseClause useClause)
		{
			// The file-level scope takes no use clauses; the false return reports that nothing was
			// added.
			if (Current.Type == ScopeType.File) return false;

			(Current as VhdlCodeScope).UseClauses.AddClauses(useClause.UseClauses);
			(Current as VhdlCodeScope).UseClauses.AddContexts(useClause.Contexts);
			return true;
		}

		public TScope GetScopeOfLocation(int line, int col)
		{
			return GetScopeOfLocation(new SourceLocation(0, line, col));
		}

		public TScope GetScopeOfLocation(SourceLocation location)
		{
			// A null result fails the `is` pattern, so a location outside the root falls through
			// to the alternate tree.
			if (Root != null && Root.GetScopeOfLocation(location) is TScope s) return s;
			if (AlternateScopeTree?.Root != null)
			{
				return AlternateScopeTree.GetScopeOfLocation(location);
			}

			return null;
		}

		public TScope GetScopeByNameAndType(V3sString name, ScopeType type)
		{
			bool Lambda(TScope it) => it.Type == type && name == (V3sString)it.Name;
			// FindScopes is called with its default depth of -1, which searches the whole primary
			// tree.
			return FindScopes<TScope>(Lambda).FirstOrDefault();
		}

		/// <summary>
		/// 	Searches the code file's scope for matching scopes.
		/// </summary>
		/// <param name="filter">Returns true if the scope should be accepted</param>
		/// <param name="search_depth">
		/// 	How many levels should be searched. -1 for infinite.<br></br>
		/// 	-1 as default.
		/// </param>
		/// <returns>Returns a list of scopes, sorted  by location</returns>
		public IEnumerable<T> FindScopes<T>(
			Func<T, bool> filter,
			int search_depth = -1) where T : class, IV3sCodeScope
		{
			// The flag records whether the primary tree produced any match. The alternate tree is
			// searched only when it did not, and then only to depth 1 (its root and direct
			// children), whatever search_depth was.
			bool b = false;
			if (Root != null)
			{
				var res = Root.FindScopes<T>(filter, search_depth);
				foreach (var s in res)
				{
					yield return s;
					b = true;
				}
			}

			if (!b)
			{
				if (AlternateScopeTree?.Root != null)
				{
					var res = AlternateScopeTree.Root.FindScopes<T>(filter, 1);
					foreach (var s in res)
						yield return s;
				}
			}
		}

		public IEnumerable<T> GetScopesByType<T>(ScopeType type, int search_depth = -1) where T : class, IV3sCodeScope
		{
			// search_depth is passed on, so only the requested levels are searched.
			bool Lambda(T it) => it.Type == type;
			return FindScopes<T>(Lambda, search_depth);
		}
	}

	public class VhdlScopeTree : V3sScopeTree<VhdlScopeTree, VhdlFileScope, VhdlCodeScope>
	{
		/// <summary>
		/// This builds an empty file-level root with empty names and sets Current to it, so
		/// PushScope can add children at once.
		/// </summary>
		private VhdlScopeTree() : base(null)
		{
			Root = new VhdlCodeScope(this, default(SourceLocation), V3sCiString.Empty, V3sCiString.Empty, ScopeType.File, 0, null, null,
				null);
			Current = Root;
		}

		/// <summary>
		/// Root and Current stay null here, so the first PushScope call creates the root.
		/// </summary>
		public VhdlScopeTree(V3sFlatTreeNode flatTreeRoot) : base(flatTreeRoot)
		{
		}

		public VhdlCodeScope PushScope(SourceLocation start, V3sCiString label, V3sCiString name, ScopeType type, int level, VhdlSymbolBase associatedSymbol, SymbolUseClause useClause)
		{
			if (Current != null)
			{
				// Each nested VHDL scope gets std.standard.all added to its use clause before the
				// child is created. A root made in the branch below does not get this clause.
				useClause?.AddClause("std", "standard", "all");
				Current = Current.AddChild(start, label, name, type, level, associatedSymbol, useClause);
				// This links the symbol back to the scope that was just opened for it.
				associatedSymbol?.SetAssociatedScope(Current);
			}
			else if (Root == null)
			{
				// When Current is null but Root already exists (after the root was popped),
				// neither branch runs and the call returns null.
				Root = new VhdlCodeScope(this, start, label, name, type, level, null, null, useClause);
				Current = Root;
			}

			return Current;
		}

		public VhdlCodeScope Pop(SourceLocation currentEnd)
		{
			if (Current != null)
			{
				// The collapse region is dropped when its start is not before the closing
				// location, for example a scope whose collapse start lies at or after its end.
				if (Current.CollideStartLocation.HasValue && SourceLocation.Compare(Current.CollideStartLocation.Value, currentEnd) >= 0)
				{
					Current.SetCollideStartLocation(null);
				}

				Current.SetEndLocation(currentEnd);

				// Popping the root leaves Current null. Afterwards PushScope adds nothing, because
				// Root is already set.
				Current = Current.Parent;
			}

			return Current;
		}
	}

	public class VerilogScopeTree : V3sScopeTree<VerilogScopeTree, VerilogFileScope, PrinoRia.LanguagePackage.Verilog.Parser.VerilogCodeScope>
	{
		private VerilogScopeTree() : base(null)
		{
			Root = new PrinoRia.LanguagePackage.Verilog.Parser.VerilogCodeScope(this, default(SourceLocation), V3sCsString.Empty, V3sCsString.Empty, ScopeType.File, 0, null, null);
			Current = Root;
		}

		public VerilogScopeTree(V3sFlatTreeNode flatTreeRoot) : base(flatTreeRoot)
		{
		}

		public PrinoRia.LanguagePackage.Verilog.Parser.VerilogCodeScope PushScope(SourceLocation start, V3sCsString label, V3sCsString name, ScopeType type, int level, Dravotro.Core.Language.Verilog.Parsing.VerilogSymbolBase associatedSymbol)
		{
			if (Current != null)
			{
				// Unlike the VHDL tree, no use clause is passed here, and Pop below never clears
				// the collapse start.
				Current = Current.AddChild(start, label?.AsCsString(), name?.AsCsString(), type, level, associatedSymbol);
				associatedSymbol?.SetAssociatedScope(Current);
			}
			else if (Root == null)
			{
				Root = new PrinoRia.LanguagePackage.Verilog.Parser.VerilogCodeScope(this, start, label, name, type, level, null, null);
				Current = Root;
			}

			return Current;
		}

		public PrinoRia.LanguagePackage.Verilog.Parser.VerilogCodeScope Pop(SourceLocation currentEnd)
		{
			if (Current != null)
			{
				Current.SetEndLocation(currentEnd);
				Current = Current.Parent;
			}

			return Current;
		}
	}
}
