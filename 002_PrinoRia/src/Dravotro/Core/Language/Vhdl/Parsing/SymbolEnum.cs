/*
 * Represents one literal of a VHDL enumeration type, whose declaring type is held as the parent;
 * its text output refers back to that type instead of repeating it.
 */
using System;
using Dravotro.Common;
using Dravotro.Core.Types;
using V3sCiString = Dravotro.Common.V3sCiString;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
    public class SymbolEnum : VhdlSymbolBase
    {
        public SymbolEnum(SourceLocation location, SymbolType parent, V3sCiString name, PrinoRia.LanguagePackage.ScopeTree.V3sFlatTreeNode treeNode) :
            base(location, name, parent, null, null, false, "", treeNode)
        { }

        /// <summary>
        /// Character literals such as '0' keep their quotes in the name.
        /// </summary>
        public bool IsCharacterEnumeration => Name.Value.StartsWith("'");

        public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlEnumeration;

        public override int GlyphIndex => (int)GlyphID.EnumLiteral;
        public override SymbolTypeID TypeId => SymbolTypeID.Enum;

        public override string HdlCode(uint options = 0)
        {
            return ""; // Do not forward, it's the same as in parent!
        }

        public override string CodeCompletionName
        {
            get
            {
                // Character literals complete with the raw quoted name; other literals use the
                // base completion name.
                if (!IsCharacterEnumeration)
                    return base.CodeCompletionName;
                return Name.Value;
            }
        }

        public override PrinoRia.LanguagePackage.VHDL.Misc.VhdlFormatter QuickinfoFormatter(uint options = 0)
        {
            var f = new PrinoRia.LanguagePackage.VHDL.Misc.VhdlFormatter();
            f.AddKeyword("enum literal ");
            // Parent is dereferenced here and in ShortSignature, so a literal needs its type as
            // parent. For example, literal IDLE of type state_t renders 'IDLE: type state_t;'.
            f.AddAuto($"{Name}: type {Parent.Name};", this);
            if (V3sCore.Settings.General.QuickinfoShowDefinedIn) {
                f.AddNewLine();
                f.IncIndent();
                f.Add(Parent.QuickinfoFormatter(options));
            }
            return f;
        }

        public override string ShortSignature(uint options = 0)
        {
            return Name.Value + " (type " + Parent.Name.Value + "): " + "enumeration";
        }
    }
}
