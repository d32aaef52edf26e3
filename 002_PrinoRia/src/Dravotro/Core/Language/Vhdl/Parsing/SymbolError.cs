/*
 * A symbol marking an erroneous construct. It is coloured and glyphed as an error, contributes no
 * VHDL text, gives an empty quick-info formatter, and its short signature is its name followed by
 * ': error'.
 */
using Dravotro.Common;
using Dravotro.Core.Types;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
    public class SymbolError : VhdlSymbolBase
    {
        public SymbolError(SourceLocation location, V3sCiString name, PrinoRia.LanguagePackage.ScopeTree.V3sFlatTreeNode treeNode) :
            base(location, name, null, null, null, false, "", treeNode)
        { }

        public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlError;

        public override int GlyphIndex => (int)GlyphID.Error;
        public override SymbolTypeID TypeId => SymbolTypeID.Error;

        public override string HdlCode(uint options = 0)
        {
            return "";
        }

        public override PrinoRia.LanguagePackage.VHDL.Misc.VhdlFormatter QuickinfoFormatter(uint options = 0)
        {
            return new PrinoRia.LanguagePackage.VHDL.Misc.VhdlFormatter();
        }

        public override string ShortSignature(uint options = 0)
        {
            return Name.Value + ": " + "error";
        }
    }
}
