/*
 * A placeholder symbol that shows a name, glyph and optional text with no real VHDL declaration
 * behind it. It is built either from a parse tree node or from plain strings. The tree-node
 * constructors leave path and code unset, so FullPath falls back to the base path and HdlCode to
 * the name; the string constructors fill both in.
 */
using Dravotro.Common;
using Dravotro.Core.Types;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
    public class SymbolDummy : VhdlSymbolBase
    {
        /// <summary>
        /// The name is the full text read by the node's walker.
        /// </summary>
        public SymbolDummy(PrinoRia.LanguagePackage.ScopeTree.V3sFlatTreeNode node) :
            base(node.Span.Location, node.GetWalker().MoveAndGetFullText(false), null, null, null, false, "", node)
        {}

        public SymbolDummy(PrinoRia.LanguagePackage.ScopeTree.V3sFlatTreeNode node, V3sCiString name) :
            base(node.Span.Location, name, null, null, null, false, "", node)
        { }

        /// <summary>
        /// A null filename becomes empty, so FullPath returns it rather than the base path;
        /// Specifics carries whatever object the caller supplies.
        /// </summary>
        public SymbolDummy(string name, SourceLocation location, string filename, int glyphIndex, string textline, object specifics = null) : 
            base(location, name, null, null, null, false, textline, null)
        { 
            _fullpath = filename.NullToEmpty();
            _hdlCode = "";
            _glyphIndex = glyphIndex;
            Specifics = specifics;
        }

        public SymbolDummy(string name, string hdlCode, int glyphIndex) : base(new SourceLocation(), name, null, null, null, false, "", null)
        {
            _hdlCode = hdlCode.NullToEmpty();
            _fullpath = "";
            _glyphIndex = glyphIndex;
        }

        public object Specifics { get; set; }
        public override V3sTokenColor TokenColorIndex => V3sTokenColor.Text;

        /// <summary>
        /// Only null defers to the base; an empty path set by the string constructors is returned
        /// as is.
        /// </summary>
        public override string FullPath => _fullpath ?? base.FullPath;
        public override int GlyphIndex => _glyphIndex;
        #region Member Data

        private readonly string _fullpath = null;
        private readonly string _hdlCode = null;
        private readonly int _glyphIndex = (int)GlyphID.None;
        #endregion

        public override bool EnableQuickinfo => false;

        public override SymbolTypeID TypeId => SymbolTypeID.Dummy;

        public override string HdlCode(uint options = 0)
        {
            // An empty or null code string falls back to the symbol name.
            if (!string.IsNullOrEmpty(_hdlCode))
            {
                return _hdlCode;
            }
            else
            {
                return Name.Value;
            }
        }

        public override PrinoRia.LanguagePackage.VHDL.Misc.VhdlFormatter QuickinfoFormatter(uint options = 0)
        {
            return new PrinoRia.LanguagePackage.VHDL.Misc.VhdlFormatter();
        }

        public override string ShortSignature(uint options = 0)
        {
            return Name.Value;
        }
    }
}
