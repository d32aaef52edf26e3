/*
 * Models one node in a tree of nested source regions. Each scope keeps its start and end
 * locations, a parent link, its own symbol container and an ordered list of child scopes. The
 * scope tree's PushScope creates a scope whose end equals its start, and Pop later fixes the end
 * and may clear the collapse start. AddChild appends children and clears the cached flattened
 * symbol list. Location lookup binary-searches the children, so they must sit in source order and
 * must not overlap. Ancestry tests, comparisons, searches and debug dumps all walk Parent links or
 * Children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Dravotro.Common;
using Dravotro.Core.Types;

namespace Dravotro.Core.Scope
{
	public abstract class V3sCodeScope<TTree, TScope, TSym, TStr, TContainer> : IV3sCodeScope
		where TTree : class, IV3sScopeTree
		where TScope : class, IV3sCodeScope
		where TSym : class, IV3sSymbolBase
		where TStr : class, IV3sString
		where TContainer : class, IV3sSymbolContainer, new()
	{
		// VARIABLES /////////////////////////////////////////////////////////
		readonly V3sConditional<List<TSym>> _allSymbols;
		readonly List<TScope> _children = new List<TScope>();

        IV3sSymbolBase IV3sCodeScope.AssociatedSymbol => (IV3sSymbolBase)AssociatedSymbol;
        IV3sString IV3sCodeScope.Name => (IV3sString)Name;
        IV3sString IV3sCodeScope.Label => (IV3sString)Label;
        IV3sCodeScope IV3sCodeScope.Parent => (IV3sCodeScope)Parent;
        IV3sFileScope IV3sCodeScope.FileScope => ScopeTree?.FileScope;
        IEnumerable<IV3sCodeScope> IV3sCodeScope.Children => Children;

        // PROPERTIES ////////////////////////////////////////////////////////
        public TStr Name { get; }
		public TStr Label { get; }
		public string Library => (ScopeTree?.FileScope?.Library).NullToEmpty();
		public int TreeLevel { get; }
		public ScopeType Type { get; }
		public TSym AssociatedSymbol { get; }
		public TTree ScopeTree { get; }
		public SourceLocation? CollideStartLocation { get; private set; }
		public SourceLocation EndLocation { get; private set; }
		public SourceLocation StartLocation { get; }
		public TScope Parent { get; }
		public TContainer Symbols { get; }
		public IEnumerable<TScope> Children => _children;

		public NewHiddenRegion? HiddenRegion
		{
			get
			{
				// A collapsible region exists only while a collapse start is set.
				// VhdlScopeTree.Pop clears it when that start is not before the scope's end.
				if (CollideStartLocation.HasValue)
				{
					// The end index adds 1 so the hidden text also covers the end column. For
					// example, an end at column 7 hides up to index 8, while Span keeps 7.
					return new NewHiddenRegion()
					{
						dwBehavior = (uint)HIDDEN_REGION_BEHAVIOR.hrbClientControlled,
						dwClient = IntPtr.Zero,
						dwState = (uint)HIDDEN_REGION_STATE.hrsExpanded,
						iType = (int)HIDDEN_REGION_TYPE.hrtCollapsible,
						pszBanner = "...",
						tsHiddenText = new TextSpan()
						{
							iStartLine = CollideStartLocation.Value.Line,
							iStartIndex = CollideStartLocation.Value.Column,
							iEndLine = EndLocation.Line,
							iEndIndex = EndLocation.Column + 1
						}
					};
				}
				return null;
			}
		}

		public TextSpan Span => new TextSpan()
		{
			iStartIndex = StartLocation.Column,
			iStartLine = StartLocation.Line,
			iEndIndex = EndLocation.Column,
			iEndLine = EndLocation.Line
		};

		public string FullPath => (ScopeTree?.FileScope?.FullPath).NullToEmpty();

		// CONSTRUCTOR ///////////////////////////////////////////////////////
		public V3sCodeScope(TTree scopeTree, SourceLocation start, TStr label, TStr name, ScopeType type, int level,
			TScope parent, TSym associatedSymbol)
		{
			Name = name ?? V3sString.ToEmpty<TStr>();
			Label = label ?? V3sString.ToEmpty<TStr>();

			Type = type;
			TreeLevel = level;
			ScopeTree = scopeTree;

			StartLocation = start;
			// Every new scope starts out collapsible from its own start. Its end equals its start
			// until SetEndLocation runs.
			CollideStartLocation = start;
			EndLocation = start;

			Parent = parent;
			Symbols = new TContainer();
			AssociatedSymbol = associatedSymbol;

			_allSymbols = new V3sConditional<List<TSym>>(
				CalculateAllChildrenRecursive,
				() => new List<TSym>());
		}

		// FUNCTIONS /////////////////////////////////////////////////////////
		public bool IsChildOf(TScope scope) => scope.IsParentOf(this);

		public bool IsParentOf(TScope scope)
		{
			// should not need to make a cast
			// but compiler says otherwise
			
			TScope tmp = scope;
			// The do-while tests the scope itself first, so IsParentOf(x) and IsChildOf(x) are
			// both true when x is this scope.
			do
			{
				// The object cast forces a reference comparison between this and the candidate
				// ancestor.
				if ((object)tmp == this) return true;
				tmp = tmp.Parent as TScope;
			} while (tmp != null);

			return false;
		}

		public TScope GetScopeOfLocation(SourceLocation location)
		{
			if (ContainsLocation(location) == 0)
			{
				var low = 0;
				var high = _children.Count - 1;
				while (low <= high)
				{
					var middle = (low + high) / 2;
					var child = _children[middle] as V3sCodeScope<TTree, TScope, TSym, TStr, TContainer>;

					var containsLocation = child.ContainsLocation(location);
					if (containsLocation == 0)
					{
						return child.GetScopeOfLocation(location);
					}

					if (containsLocation == -1)
					{
						high = middle - 1;
					}
					else
					{
						low = middle + 1;
					}
				}

				return this as TScope;
			}
			// A location outside this scope's own span gives null, not the nearest scope.
			return null;
		}

		public void SetCollideStartLocation(SourceLocation? loc)
		{
			CollideStartLocation = loc;
		}

		public void SetEndLocation(SourceLocation loc)
		{
			EndLocation = loc;
		}

		public void AddChild(TScope scope)
		{
			_children.Add(scope);
			// The cached recursive symbol list would otherwise miss the new child's symbols.
			_allSymbols.Clear();
		}

		public override string ToString()
		{
			// The loop stops before the root, so the root's name never appears. For example, a
			// process p inside entity e under a file root yields "e.p". A non-empty Label is
			// preferred over Name.
			var ret = $"{Label.ValueOrElse(Name.Value)}";
			var parent = Parent as IV3sCodeScope;
			while (parent?.Parent != null)
			{
				ret = $"{parent.Label.ValueOrElse(parent.Name.Value)}.{ret}";
				parent = parent.Parent;
			}

			return ret;
		}

		public ScopeComparison CompareTo(TScope scope2)
		{
			// This local function and the next one find the language-level pairs (architecture
			// with its entity, package body with its header). CompareTo tries both argument
			// orders, so either side may be the architecture or the body.
			bool CheckArchitectureEntity(IV3sCodeScope s1, IV3sCodeScope s2)
			{
				if (s1.Type == ScopeType.Architecture)
				{
					if (s1.AssociatedSymbol is Dravotro.Core.Language.Vhdl.Parsing.SymbolArchitecture arch)
						if (arch.GetCorrespondingEntity()?.AssociatedScope == s2) return true;
				}

				return false;
			}

			bool CheckPackageHeadBody(IV3sCodeScope s1, IV3sCodeScope s2)
			{
				if (s1.Type == ScopeType.PackageBody)
				{
					if (s1.AssociatedSymbol is Dravotro.Core.Language.Vhdl.Parsing.SymbolPackage body)
						if (body.GetCorrespondingPkg()?.AssociatedScope == s2) return true;
				}

				return false;
			}

			// Identity is checked first, then ancestry, because IsParentOf and IsChildOf are also
			// true for the same scope.
			if ((object)this == scope2) return ScopeComparison.Matching;
			if (IsParentOf(scope2)) return ScopeComparison.Superscope;
			if (IsChildOf(scope2)) return ScopeComparison.Subscope;

			if (CheckArchitectureEntity(this, scope2) || CheckArchitectureEntity(scope2, this)) return ScopeComparison.Connected;
			if (CheckPackageHeadBody(this, scope2) || CheckPackageHeadBody(scope2, this)) return ScopeComparison.Connected;
			return ScopeComparison.Unrelated;
		}

        IV3sCodeScope IV3sCodeScope.GetScopeOfLocation(SourceLocation location) => GetScopeOfLocation(location);
        bool IV3sCodeScope.IsChildOf(IV3sCodeScope scope) => IsChildOf(scope as TScope);
        bool IV3sCodeScope.IsParentOf(IV3sCodeScope scope) => IsParentOf(scope as TScope);

        public int ContainsLocation(int line, int col)
        {
            // The file component of the location is 0; only line and column take part in the
            // comparison.
            return ContainsLocation(new SourceLocation(0, line, col));
        }

		public int ContainsLocation(SourceLocation location)
		{
			// Both ends are inclusive, and columns matter only on the first and last lines.
			// Example: with a start of (3,4) and an end of (5,2), the location (4,0) is inside,
			// (3,3) gives -1 and (5,3) gives 1.
			if (location.Line < StartLocation.Line) return -1;
			if (location.Line > EndLocation.Line) return 1;
			if (location.Line == StartLocation.Line && location.Column < StartLocation.Column) return -1;
			if (location.Line == EndLocation.Line && location.Column > EndLocation.Column) return 1;
			return 0;
		}

		public string TreeAsString()
		{
			var ret = "";
			// This is a depth-first walk with an explicit stack. Children are pushed in order, so
			// sibling subtrees print last-first, each indented by TreeLevel spaces.
			var stack = new Stack<IV3sCodeScope>();
			stack.Push((IV3sCodeScope)this);

			while (stack.Count > 0)
			{
				if (!(stack.Pop() is V3sCodeScope<TTree, TScope, TSym, TStr, TContainer> cs)) continue;
				ret += "".PadLeft(cs.TreeLevel);
				ret += $"SCP {cs.Name}";
				ret += $" [{(cs.HiddenRegion.HasValue ? "HR " : "")}{cs.Span.AsString()}] -> {cs.AssociatedSymbol?.ShortSignature()}\n";

				cs.Symbols.AllAsList.Symbols.ForEach(sym =>
				{
					ret += "".PadLeft(cs.TreeLevel);
					ret += "-> {" + sym.HdlCode() + "}\n";
				});

				cs.Children.ForEach(child => stack.Push(child));
			}

			return ret;
		}

		string ToDebugString(bool recursive)
		{
			var res = "";
			if (recursive)
			{
				// Parent + "." uses the parent's ToString dotted path, not its debug string.
				if (Parent != null) res = Parent + ".";
			}

			if (Type == ScopeType.File)
			{
				var name = Name.Value;
				// A long file name keeps only its last 20 characters behind "...".
				if (Name.Length > 20)
				{
					name = "..." + Name.Value.Substring(Name.Length - 20, 20);
				}

				res += name;
			}
			else
			{
				res += "[" + Type.DebugString + "] " + Name.Value;
			}

			return res;
		}

		public void AddDebugTreeNode(TreeNode current)
		{
			current.Text = $"{{Scp}} {ToDebugString(false)}";
			foreach (var sym in Symbols.AllAsList.Symbols)
			{
				var node = current.Nodes.Add($"{{Sym}} ({sym.Location.ToString()}) {sym.ShortSignature()}");
				foreach (var child in sym.Children.Symbols)
					node.Nodes.Add($"--> {child}");
			}

			foreach (var child in Children)
			{
				// The empty node is added first and then fetched as the last entry, so the child
				// fills in its own text and subnodes.
				current.Nodes.Add("");
				var node = current.Nodes[current.Nodes.Count - 1];
				(child as V3sCodeScope<TTree, TScope, TSym, TStr, TContainer>).AddDebugTreeNode(node);
			}
		}

		public IEnumerable<TScope1> FindScopes<TScope1>(
			Func<TScope1, bool> filter,
			int search_depth = 1) where TScope1 : class, IV3sCodeScope
		{
			// search_depth 0 yields only this scope. A positive depth is decremented at each
			// level, so 1 yields this scope and its direct children. -1 passes -1 down without
			// limit, and any other negative value also yields only this scope. Each child is
			// hard-cast to TScope1.
			if (filter(this as TScope1)) yield return (this as TScope1);
			if (search_depth > 0 || search_depth == -1)
				foreach (IV3sCodeScope child in Children)
				{
					var cs = (TScope1)child;
					foreach (var item in cs.FindScopes(filter, search_depth > 0 ? search_depth - 1 : -1))
						yield return item;
				}
		}

		public TScope FindScopeByNameAndType(TStr name, ScopeType type, int search_depth = 1)
		{
			// The search_depth argument is passed on to FindScopes, so it limits how deep the
			// search goes.
			bool Lambda(TScope it) => it.Type == type && name.CompareValue == it.Name.CompareValue;
			// This returns the first match in pre-order, so with equal names an outer scope wins
			// over an inner one.
			return FindScopes<TScope>(Lambda, search_depth).FirstOrDefault();
		}

		public IEnumerable<TSym> GetAllChildrenRecursive()
		{
			return _allSymbols.Value;
		}

		List<TSym> CalculateAllChildrenRecursive()
		{
			var ret = new List<TSym>();
			// This scope's own symbols come first, then each child's full subtree in child order.
			// The recursion recomputes the children rather than using their caches.
			ret.AddRange(Symbols.AllAsList.Symbols.Select(it => it as TSym));
			foreach (var child in Children)
				ret.AddRange((child as V3sCodeScope<TTree, TScope, TSym, TStr, TContainer>).CalculateAllChildrenRecursive());

			return ret;
		}

		// Returns a list of the scope and all its predecessors, in order from the top down
		public IEnumerable<TScope> GetScopeHierarchy()
		{
			// The list includes this scope and is reversed at the end, so the root comes first.
			var stack = new List<TScope>();
			var scope = this as TScope;
			do
			{
				stack.Add(scope);
				scope = scope.Parent as TScope;
			} while (scope != null);

			stack.Reverse();
			return stack;
		}

		public abstract IEnumerable<TSym> GetAllVisibleSymbols(bool includeParents, bool includeAssociated,
			bool includeSymbols, bool includeReferences, TStr name, Func<TSym, bool> filter);
	}
}
