/*
 * Represents a VHDL block statement, named after its label with "_block" appended and linked back
 * to that label.
 */
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Parser;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
    public class SymbolBlock : VhdlSymbolBase
    {
        public SymbolBlock(VhdlCodeScope scope, SourceLocation location, SymbolLabel label, V3sFlatTreeNode treeNode) :
            base(location, (label ?? SymbolLabel.InvalidLabel).Name.Value + "_block", null, scope, null, false, "", treeNode)
        {
            // A missing label is replaced by SymbolLabel.InvalidLabel, the same value used for the
            // name, so Label is not null. The label is then told which block it heads.
            Label = label ?? SymbolLabel.InvalidLabel;
            Label.SetAssociatedBlock(this);
        }

        public SymbolLabel Label { get; }

        public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlIdentifier;
        public override SymbolTypeID TypeId => SymbolTypeID.Block;

        public override int GlyphIndex => (int)GlyphID.Block;

        public override bool EnableQuickinfo => false;

        public override string HdlCode(uint options = 0)
        {
            string res = "";
            // An empty label name drops the "label: " prefix, leaving only "block;".
            if (!Label.Name.IsEmpty())
            {
                res += Label.Name.Value + ": ";
            }
            res += "block;";
            return res;
        }

        public override string ShortSignature(uint options = 0)
        {
            // Compared by reference to the shared invalid label; in that case the derived Name is
            // shown.
            if (Label == SymbolLabel.InvalidLabel)
            {
                return Name.Value + ": block";
            }
            else
            {
                return Label.Name.Value + ": block";
            }
        }
    }
}
