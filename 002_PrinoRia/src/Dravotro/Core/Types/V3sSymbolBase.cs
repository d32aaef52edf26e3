/*
 * Generic base for symbols in a scope tree. Each symbol carries a name, location, parent, scope
 * and children. The children are kept twice: in insertion order in _children and grouped by name
 * key in _childSymbols. The non-generic interface members forward to the typed properties, and the
 * interface setters cast with "as", so an object of another type is stored as null. Subclasses
 * supply the type id, color, code text, signature and indent. NeedsEvaluation compares the change
 * count of the symbol's file scope with the count of that file in the scope tree manager.
 */
using Microsoft.VisualStudio.TextManager.Interop;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Scope;
using PrinoRia.LanguagePackage.ScopeTree;

namespace Dravotro.Core.Types
{
    public abstract class V3sSymbolBase<TSym, TStr, TList, TScope> : IV3sSymbolBase, IV3sConditional
        where TSym : class, IV3sSymbolBase
        where TStr : class, IV3sString
        where TList : class, IV3sSymbolList, new()
        where TScope : class, IV3sCodeScope
    {
        /// <summary>
        /// Keyed by Name.CompareValue; each list holds every child with that name, so several
        /// children sharing a name stay together.
        /// </summary>
        private readonly Dictionary<string, TList> _childSymbols = new Dictionary<string, TList>();
        /// <summary>
        /// All accepted children in the order added; Children hands out a fresh list built from
        /// these.
        /// </summary>
        protected readonly TList _children = new TList();
        /// <summary>
        /// Built once in the constructor from the location and name length; later changes to
        /// Location or Name do not update it.
        /// </summary>
        private readonly TextSpan nspan;

        /// <summary>
        /// Builds a placeholder symbol: IsValid false, empty name, default location and empty span.
        /// </summary>
        protected V3sSymbolBase()
        {
            IsValid = false;
            Name = V3sString.ToEmpty<TStr>();
            Parent = null;
            Scope = null;
            AssociatedScope = null;
            CodeLine = "";
            Language = HdlLanguageType.Undefined;
            TreeNode = null;
            Location = new SourceLocation();
            nspan = new TextSpan { };
            Flags = SymbolFlags.None;
        }
        public V3sSymbolBase(HdlLanguageType language, SourceLocation location, TStr name, TSym parent, bool isGeneric, V3sFlatTreeNode treeNode)
        {
            // A null name is replaced by an empty one, so Name.Length below never sees null.
            Name = name ?? V3sString.ToEmpty<TStr>();
            IsValid = true;
            Parent = parent;
            Scope = null;
            AssociatedScope = null;
            CodeLine = "";
            Language = language;
            TreeNode = treeNode;
            Location = location;
            // The span stays on one line: a name of length 3 at column 4 gives iStartIndex 4 and
            // iEndIndex 7.
            nspan = new TextSpan
            {
                iEndLine = Location.Line,
                iStartLine = Location.Line,
                iStartIndex = Location.Column,
                iEndIndex = Location.Column + Name.Length
            };
            Flags = SymbolFlags.None;
        }

        IV3sString IV3sSymbolBase.Name { get { return Name; } }
        IV3sSymbolBase IV3sSymbolBase.Parent { get { return Parent; } }
        IV3sCodeScope IV3sSymbolBase.Scope { get { return Scope; } }
        IV3sCodeScope IV3sSymbolBase.AssociatedScope { get { return AssociatedScope; } }
        IV3sSymbolList IV3sSymbolBase.Children { get { return Children; } }

        public TList Children
        {
            get
            {
                // A new list on each read, filled from the symbols of _children.
                var ret = new TList();
                ret.Add(_children.Symbols);
                return ret;
            }

        }
        public TStr Name { get; protected set; }
        public TSym Parent { get; protected set; }
        public TScope Scope { get; private set; }
        public TScope AssociatedScope { get; private set; }
        public string Filename { get { return Path.GetFileName(FullPath); } }
        public virtual string FullPath
        {
            get
            {
                // With no scope the path is empty, and Filename then yields an empty name.
                return Scope?.FullPath ?? "";
            }
        }
        public string CodeLine { get; private set; }
        public HdlLanguageType Language { get; }
        public V3sFlatTreeNode TreeNode { get; protected set; }
        public SourceLocation Location { get; protected set; }
        public TextSpan Span { get { return nspan; } }
        public bool IsValid { get; protected set; } = true;
        public SymbolFlags Flags { get; private set; } = SymbolFlags.None;
        public Bitmap Glyph
        {
            get { return V3sCore.Glyphs.V3sGlyphs[GlyphIndex]; }
        }
        public bool HasChildren
        {
            // AddChild puts every accepted child into the dictionary as well as _children, so this
            // matches _children having entries.
            get { return _childSymbols.Count > 0; }
        }
        public virtual int GlyphIndex
        {
            get { return (int)GlyphID.None; }
        }
        public abstract SymbolTypeID TypeId { get; }
        public abstract V3sTokenColor TokenColorIndex { get; }
        public abstract string HdlCode(uint options = 0);
        public abstract string ShortSignature(uint options = 0);
        protected abstract string Indent { get; }
        public virtual bool EnableQuickinfo => true;

        void IV3sSymbolBase.SetAssociatedScope(IV3sCodeScope scope)
        {
            // "as" turns a scope of another type into null rather than throwing; the two setters
            // below do the same.
            AssociatedScope = scope as TScope;
        }
        void IV3sSymbolBase.SetScope(IV3sCodeScope scope)
        {
            Scope = scope as TScope;
        }
        void IV3sSymbolBase.SetParent(IV3sSymbolBase parent)
        {
            Parent = parent as TSym;
        }
        public void SetScope(TScope scope)
        {
            ((IV3sSymbolBase)this).SetScope(scope);
        }
        public void SetAssociatedScope(TScope scope)
        {
            ((IV3sSymbolBase)this).SetAssociatedScope(scope);
        }
        public void SetParent(IV3sSymbolBase parent)
        {
            ((IV3sSymbolBase)this).SetParent(parent);
        }
        public void SetCodeline(string line)
        {
            CodeLine = line;
        }
        public void AddFlag(SymbolFlags flag)
        {
            Flags |= flag;
        }

        /// <summary>
        /// A name equal to this symbol's own name returns a one-item list holding the symbol;
        /// otherwise the children are looked up by CompareValue.
        /// </summary>
        public bool TryGetSymbol(TStr name, out TList syms)
        {
            if (name.Equals(Name))
            {
                syms = new TList();
                syms.Add(this);
                return true;
            }

            return _childSymbols.TryGetValue(name.CompareValue, out syms);
        }
        public override string ToString()
        {
            return ShortSignature();
        }
        public bool TryGetChildren(TStr name, out TList syms)
        {
            return _childSymbols.TryGetValue(name.CompareValue, out syms);
        }
        public bool TryGetFirstChild(TStr name, out TSym sym)
        {
            TList l;
            // A key whose list is empty gives false, the same as a missing key.
            if (_childSymbols.TryGetValue(name.CompareValue, out l) && l.Count > 0)
            {
                sym = l.Symbols.FirstOrDefault() as TSym;
                return true;
            }
            sym = null;
            return false;
        }
        public void AddChildren(IEnumerable<TSym> list)
        {
            list.ForEach(x => AddChild(x));
        }
        public virtual bool AddChild(TSym symbol)
        {
            // Null symbols and symbols with a null or empty name are rejected with false.
            if (symbol != null && symbol.Name?.IsEmpty() == false)
            {
                // The parent link is set before the child is stored, so every stored child points
                // back to this symbol.
                symbol.SetParent(this);
                // Adding a symbol under a name already present appends rather than replaces, so
                // adding the same symbol twice stores it twice.
                if (_childSymbols.ContainsKey(symbol.Name.CompareValue))
                {
                    _childSymbols[symbol.Name.CompareValue].Add(symbol);
                    _children.Add(symbol);
                }

                else
                {
                    _childSymbols[symbol.Name.CompareValue] = new TList();
                    _childSymbols[symbol.Name.CompareValue].Add(symbol);
                    _children.Add(symbol);
                }
                return true;
            }
            return false;
        }
        public bool NeedsEvaluation()
        {
            // -1 marks a symbol with no scope or no file scope, which always needs evaluation.
            long changeCount = Scope?.FileScope?.ChangeCount ?? -1;
            if (changeCount == -1)
                return true;

            // Only a newer count forces evaluation: built at count 3 with the file now at 5 gives
            // true; a file not found in the manager gives false.
            if (V3sCore.ScopeTreeManager.TryGetFile(FullPath, out var file) && file.ChangeCount > changeCount)
                return true;

            return false;
        }
    }
}
