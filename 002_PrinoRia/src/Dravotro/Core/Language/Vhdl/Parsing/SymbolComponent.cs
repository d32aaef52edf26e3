/*
 * Represents a VHDL component declaration as a symbol. Its generics and ports are derived from its
 * child symbols through lazily evaluated V3sConditional values, which AddChild clears whenever a
 * child is accepted. HdlCode rebuilds a 'component ... end component;' text with the shared port
 * formatter in SymbolEntity. GetCorrespondingEntity looks up an entity scope of the same name
 * through the global scope tree manager.
 */
using System;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using V3sCiString = Dravotro.Common.V3sCiString;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
    public class SymbolComponent : VhdlSymbolBase
    {

        #region Constructor

        public SymbolComponent(SourceLocation location, V3sCiString name, PrinoRia.LanguagePackage.ScopeTree.V3sFlatTreeNode treeNode) :
            base(location, name, null, null, null, false, "", treeNode)
        {
            // The entity lookup is deferred until GetCorrespondingEntity is first read; the second
            // delegate yields null.
            _correspondingEntity = new V3sConditional<SymbolEntity>(CalculateCorrespondingEntity, () => { return null; });
            _generics = new V3sConditional<VhdlSymbolList>(
                () => { return _children.Where(n => n.IsGeneric).ToVhdlList(); },
                () => { return new VhdlSymbolList(); }
            );
            // Ports are child signals that are not generics. Unlike SymbolEntity, the signal
            // category is not checked, so any non-generic signal child counts.
            _ports = new V3sConditional<VhdlSymbolList>(
                () => { return _children.Where(n => { return n.TypeId == SymbolTypeID.Signal && !n.IsGeneric; }).ToVhdlList(); },
                () => { return new VhdlSymbolList(); }
            );
        }

        #endregion

        public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlHierarchy;

        public override int GlyphIndex => (int)GlyphID.Component;
        public override SymbolTypeID TypeId => SymbolTypeID.Component;

        #region Ports

        public VhdlSymbolList Ports => _ports.Value;
        private readonly V3sConditional<VhdlSymbolList> _ports;
        #endregion

        #region Generics

        public VhdlSymbolList Generics => _generics.Value;
        private readonly V3sConditional<VhdlSymbolList> _generics;
        #endregion

        public override bool AddChild(VhdlSymbolBase symbol)
        {
            var r = base.AddChild(symbol);
            if (r)
            {
                // Both derived lists are cleared only when the base accepted the child, so the
                // next Ports or Generics read includes it.
                _ports.Clear();
                _generics.Clear();
            }

            return r;
        }

        public override string ShortSignature(uint options = 0)
        {
            return Name.Value + ": " + "component";
        }

        public override string HdlCode(uint options = 0)
        {
            var ret = "component " + Name.Value + " is" + Environment.NewLine;
            // Options are passed through; with options 0 the default values are also evaluated
            // into trailing comments.
            ret += SymbolEntity.GetPortDeclaration(Generics, Ports, Scope, Indent, options);
            ret += "end component;";
            return ret;
        }

        #region Find Entity (use cached value)

        public SymbolEntity GetCorrespondingEntity() { return _correspondingEntity.Value; }
        private SymbolEntity CalculateCorrespondingEntity()
        {
            var ret = V3sCore.ScopeTreeManager.FindScopeByNameAndType(Name, ScopeType.Entity, null);
            // The scope search matches by name and entity scope type. The symbol type is checked
            // again, so a scope whose associated symbol is missing or is not an entity gives null.
            if (ret?.AssociatedSymbol?.TypeId == SymbolTypeID.Entity)
            {
                return ret.AssociatedSymbol as SymbolEntity;
            }
            return null;
        }
        private readonly V3sConditional<SymbolEntity> _correspondingEntity;
        #endregion

    }
}
