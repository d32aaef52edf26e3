/*
 * Represents a VHDL statement label. An instance attaches itself as the label's associated block,
 * so the label's quick-info can append the block's quick-info.
 */
using Dravotro.Common;
using Dravotro.Core.Types;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
    public class SymbolLabel : VhdlSymbolBase
    {
        /// <summary>
        /// Used only for the shared InvalidLabel: an empty name, a default location, no tree node,
        /// and IsValid set to false.
        /// </summary>
        private SymbolLabel() : this(new SourceLocation(), "", null)
        {
            IsValid = false;
        }

        public SymbolLabel(SourceLocation location, V3sCiString name, PrinoRia.LanguagePackage.ScopeTree.V3sFlatTreeNode treeNode) :
            base(location, name, null, null, null, false, "", treeNode)
        {}

        public static readonly SymbolLabel InvalidLabel = new SymbolLabel();

        public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlLabel;
        public VhdlSymbolBase AssociatedBlock { get; private set; }
        public override int GlyphIndex => (int)GlyphID.Label;
        public override SymbolTypeID TypeId => SymbolTypeID.Label;

        /// <summary>
        /// The text is just the name and a semicolon, e.g. 'u1;'.
        /// </summary>
        public override string HdlCode(uint options = 0)
        {
            return Name.Value + ";";
        }

        public override PrinoRia.LanguagePackage.VHDL.Misc.VhdlFormatter QuickinfoFormatter(uint options = 0)
        {
            var lv = new PrinoRia.LanguagePackage.VHDL.Misc.VhdlFormatter();
            lv.AddAuto("label " + Name.Value + ";", this);
            // Without an associated block, only the 'label NAME;' line is shown.
            if (AssociatedBlock != null)
            {
                lv.AddNewLine();
                lv.IncIndent();
                lv.Add(AssociatedBlock.QuickinfoFormatter(options));
            }
            return lv;
        }

        public override string ShortSignature(uint options = 0)
        {
            return Name.Value + ": " + "label";
        }

        public override bool EnableQuickinfo => false;

        /// <summary>
        /// Called from the SymbolInstance constructor; a later call replaces the block.
        /// </summary>
        public void SetAssociatedBlock(VhdlSymbolBase block)
        {
            AssociatedBlock = block;
        }
    }
}
