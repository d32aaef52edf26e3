/*
 * Represents a VHDL attribute specification, which gives an attribute a value for a named item of
 * a given entity class. The parent symbol stands for the attribute being specified, and Name for
 * the item it applies to. Both HdlCode and ShortSignature fall back to text without the attribute
 * name when no parent is set.
 */
using Dravotro.Common;
using Dravotro.Core;
using Dravotro.Core.Types;

using PrinoRia.ProjectPackage.Preferences;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Misc;
using System;
using System.Text.RegularExpressions;

using Dravotro.Core.Language.Vhdl;
using PrinoRia.LanguagePackage.VHDL.Parser;


namespace Dravotro.Core.Language.Vhdl.Parsing
{
    public class SymbolAttributeSpec : VhdlSymbolBase
    {
        /// <summary>
        /// Entity classes an attribute specification can name. HdlCode prints the member name in
        /// lower case as the VHDL keyword, so Signal becomes "signal".
        /// </summary>
        public enum EntityClass
        {
            Unknown,
            Entity,
            Architecture,
            Configuration,
            Procedure,
            Function,
            Package,
            Type,
            Subtype,
            Constant,
            Signal,
            Variable,
            Component,
            Label,
            Literal,
            Units,
            Group,
            File,
            Property,
            Sequence
        };

        private readonly V3sCiString _value;

        public SymbolAttributeSpec(SourceLocation location, V3sCiString name, EntityClass ent_class, V3sCiString value, VhdlSymbolBase parent, V3sFlatTreeNode treeNode) :
            base(location, name, parent, null, null, false, "", treeNode)
        {
            _value = value.NullToEmpty();
            AttributeEntityClass = ent_class;
        }

        public EntityClass AttributeEntityClass { get; }

        public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlAttribute;
        public override int GlyphIndex => (int)GlyphID.Attribute;
        public override SymbolTypeID TypeId => SymbolTypeID.Attribute;

        public override string HdlCode(uint options = 0)
        {
            string res = "";
            if (Parent != null)
            {
                res += "attribute " + Parent.Name.Value + " ";
            }
            else
            {
                // Without a parent the attribute name is unknown, and "??" takes its place.
                res += "attribute ?? ";
            }

            // Example: parent "keep", name "data", class Signal and value "true" give "attribute
            // keep of data: signal is true;".
            res += $"of {Name.Value}: {AttributeEntityClass.ToString().ToLowerFast()} is {_value};";
            return res;
        }

        public override string ShortSignature(uint options = 0)
        {
            if (Parent != null)
            {
                return Parent.Name.Value + " (" + Name.Value + "): attribute-specification";
            }
            return Name.Value + ": attribute-specification";
        }
    }
}
