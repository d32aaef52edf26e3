/*
 * Represents a VHDL generate statement of the for, if or case kind.
 */
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using System;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
    internal class SymbolGenerate : VhdlSymbolBase
    {
        /// <summary>
        /// The generate kind, printed in lower case by HdlCode and ShortSignature.
        /// </summary>
        public enum GenerateType
        {
            For,
            If,
            Case
        };

        /// <summary>
        /// Names the symbol after the full text under the parse node; Label and StatementType are
        /// not assigned here.
        /// </summary>
        public SymbolGenerate(V3sFlatTreeNode node) :
            base(node.Span.Location, node.GetWalker().MoveAndGetFullText(), null, null, null, false, "", node)
        {
        }

        /// <summary>
        /// Names the symbol after its label with "_generate" appended, and registers the symbol as
        /// the block the label heads.
        /// </summary>
        public SymbolGenerate(V3sFlatTreeNode node, SymbolLabel label, GenerateType genType) :
            base(node.Span.Location, label.Name.Value + "_generate", null, null, null, false, "", node)
        {
            Label = label;
            StatementType = genType;
            Label.SetAssociatedBlock(this);
        }

        public override V3sTokenColor TokenColorIndex => V3sTokenColor.Text;
        public GenerateType StatementType { get; }
        public SymbolLabel Label { get; }
        public override int GlyphIndex => (int)GlyphID.Generate;
        public override SymbolTypeID TypeId => SymbolTypeID.Generate;

        public override string HdlCode(uint options = 0)
        {
            // Example: label "gen_bits" with GenerateType.For prints "gen_bits: generate (for);".
            return Label.Name.Value + ": generate (" + StatementType.ToStringCached().ToLower() + ");";
        }

        public override string ShortSignature(uint options = 0)
        {
            return Label.Name.Value + ": generate (" + StatementType.ToStringCached().ToLower() + ")";
        }

        public override bool EnableQuickinfo => false;
    }
}
