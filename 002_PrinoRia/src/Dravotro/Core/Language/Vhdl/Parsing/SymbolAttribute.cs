/*
 * Represents a VHDL attribute declaration and supplies help text for predefined attribute names.
 * HdlCode prints the declaration followed by the help text from GetAttributeDescription, written
 * as a VHDL comment. QuickinfoFormatter adds the quick info of each child symbol below a
 * separator. The help text is chosen by the lowered name. For the range-like attributes it also
 * depends on whether the parent symbol is a type and whether that type is an array, so one name
 * can yield three different texts.
 */
using Dravotro.Common;
using Dravotro.Core;
using Dravotro.Core.Types;

using PrinoRia.ProjectPackage.Preferences;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Misc;
using System;
using System.Linq;

using Dravotro.Core.Language.Vhdl;
using PrinoRia.LanguagePackage.VHDL.Parser;


namespace Dravotro.Core.Language.Vhdl.Parsing
{
    public class SymbolAttribute : VhdlSymbolBase
    {
        /// <summary>
        /// Type mark of the attribute, stored as empty rather than null.
        /// </summary>
        private readonly V3sCiString _type;

        public SymbolAttribute(SourceLocation location, V3sCiString name, V3sCiString type, V3sFlatTreeNode treeNode) :
            base(location, name, null, null, null, false, "", treeNode)
        {
            _type = type.NullToEmpty();
        }

        public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlAttribute;
        public override int GlyphIndex => (int)GlyphID.Attribute;
        public override SymbolTypeID TypeId => SymbolTypeID.Attribute;

        public override string ShortSignature(uint options = 0)
        {
            // Example: an attribute "keep" of type boolean gives "keep (type boolean): attribute".
            return $"{Name.Value} (type {_type}): attribute";
        }

        public override string HdlCode(uint options = 0)
        {
            // An unknown name yields an empty description, so only the declaration and a trailing
            // space are printed. The name "length", for example, appends "-- " and the array
            // length text after "attribute length: <type>;".
            string desc = GetAttributeDescription();
            if (!string.IsNullOrEmpty(desc))
            {
                // The prefix turns the description into a VHDL comment on the same line as the
                // declaration.
                desc = "-- " + desc;
            }
            return $"attribute {Name.Value}: {_type}; {desc}";
        }

        public override VhdlFormatter QuickinfoFormatter(uint options = 0)
        {
            // Starts from the base quick info, which is this symbol's own HdlCode line, including
            // the description comment.
            VhdlFormatter output = base.QuickinfoFormatter(options);

            // The separator line is added once, before the first child, and only when children
            // exist.
            if (HasChildren)
            {
                output.AddSeparatorLine();
                foreach (var d in _children)
                {
                    output.Add(d.QuickinfoFormatter(options));
                }
            }
            return output;
        }

        public string GetAttributeDescription()
        {
            // The switch uses the lowered name, so "LENGTH" and "length" select the same text.
            switch (Name.Lower)
            {
                // base ignores the parent and always gets the type wording.
                case "base":
                    return "T'base: Returns the base type of the type T";
                case "left":
                    // For left, right, high, low and ascending the wording has three forms. An
                    // array type parent gives the subscript form, any other type parent gives the
                    // value-of-type form, and a missing or non-type parent gives the general
                    // element form.
                    if (Parent != null && (Parent.TypeId == SymbolTypeID.Type))
                    {
                        // Parent is cast to SymbolType to read its category; only the Array
                        // category selects the array wording.
                        if ((Parent as SymbolType).Category == SymbolType.TypeCategory.Array)
                        {
                            return "A'left[(N)]: Returns the leftmost subscript of array A or contrained array type, optionally for dimension N";
                        }
                        else
                        {
                            return "T'left: Returns the leftmost value of type T (largest if downto)";
                        }
                    }
                    // Reached when Parent is null or is not a type.
                    return "E'left[(N)]: Returns the leftmost value or array index of element E, optionally for dimension N";
                case "right":
                    if (Parent != null && (Parent.TypeId == SymbolTypeID.Type))
                    {
                        if ((Parent as SymbolType).Category == SymbolType.TypeCategory.Array)
                        {
                            return "A'right[(N)]: Returns the rightmost subscript of array A or contrained array type, optionally for dimension N";
                        }
                        else
                        {
                            return "T'right: Returns the rightmost value of type T (smallest if downto)";
                        }
                    }
                    return "E'right[(N)]: Returns the rightmost value or array index of element E, optionally for dimension N";
                // Same three-way choice as for left and right, applied to the highest value or
                // subscript.
                case "high":
                    if (Parent != null && (Parent.TypeId == SymbolTypeID.Type))
                    {
                        if ((Parent as SymbolType).Category == SymbolType.TypeCategory.Array)
                        {
                            return "A'high[(N)]: Returns the highest subscript of array A or contrained array type, optionally for dimension N";
                        }
                        else
                        {
                            return "T'high: Returns the highest value of type T";
                        }
                    }
                    return "E'high[(N)]: Returns the highest value or array index of element E, optionally for dimension N";
                case "low":
                    if (Parent != null && (Parent.TypeId == SymbolTypeID.Type))
                    {
                        if ((Parent as SymbolType).Category == SymbolType.TypeCategory.Array)
                        {
                            return "A'low[(N)]: Returns the lowest subscript of array A or contrained array type, optionally for dimension N";
                        }
                        else
                        {
                            return "T'low: Returns the lowest value of type T";
                        }
                    }
                    return "E'low[(N)]: Returns the lowest value or array index of element E, optionally for dimension N";
                // Same three-way choice, here describing the direction of the range.
                case "ascending":
                    if (Parent != null && (Parent.TypeId == SymbolTypeID.Type))
                    {
                        if ((Parent as SymbolType).Category == SymbolType.TypeCategory.Array)
                        {
                            return "A'ascending[(N)]: Returns true if the range of A is defined with 'to', optionally for dimension N";
                        }
                        else
                        {
                            return "T'ascending: Returns true if the range of T is defined  with 'to'";
                        }
                    }
                    return "E'ascending[(N)]: Returns true if the range of E is defined with 'to', optionally for dimension N";
                // From here on, each name has one fixed text whatever the parent is.
                case "image":
                    return "T'image(X): Returns a string repesentation of X that is of type T";
                case "value":
                    return "T'value(X): Returns a value of type T converted from the string X";
                case "pos":
                    return "T'pos(X): Returns the integer position of X in the discrete type T";
                case "val":
                    return "T'val(X): Returns the value of discrete type T at integer position X";
                case "succ":
                    return "T'succ(X): Returns the value of discrete type T that is the successor of X";
                case "pred":
                    return "T'pred(X): Returns the value of discrete type T that is the predecessor of X";
                case "leftof":
                    return "T'leftof(X): Returns the value of discrete type T that is left of X";
                case "rightof":
                    return "T'rightof(X): Returns the value of discrete type T that is right of X";
                // The range and length group always uses the array wording, even when the parent
                // is not an array type.
                case "range":
                    return "A'range[(N)]: Returns the range A'left to A'right, or A'left downto A'right, optionally for dimension N";
                case "reverse_range":
                    return "A'reverse_range[(N)]: Returns the range of A with 'to' and 'downto' reversed, optionally for dimension N";
                case "length":
                    return "A'length[(N)]: Returns the number of elements in array A, optionally for dimension N";
                // The signal attributes follow, each again with one fixed text.
                case "delayed":
                    return "S'delayed(t): Returns the signal value of S at time 'now - t'";
                case "stable":
                    return "S'stable[(t)]: Returns true, if no event is occurring on signal S right now, or - optionally - for t units of time";
                case "quiet":
                    return "S'quiet[(t)]: Returns true if signal S is quiet (no event this simulation cycle), or - optionally - for t units of time";
                case "transaction":
                    return "S'transaction: Bit signal, the inverse of previous value each cycle S is active";
                case "event":
                    return "S'event: Returns true if signal S has had an event this simulation cycle";
                case "active":
                    return "S'active: Returns true if signal S is active during current simulatin cycle";
                case "last_event":
                    return "S'last_event: Returns the time since the last event on signal S";
                case "last_active":
                    return "S'last_active: Returns the time since signal S was last active";
                case "last_value":
                    return "S'last_value: Returns the previous value of signal S";
                case "driving":
                    return "S'driving: Is false only if the current driver of S is a null transaction";
                case "driving_value":
                    return "S'driving_value: Returns the current driving value of S";
                // The name and path attributes use the E prefix for any named element.
                case "simple_name":
                    return "E'simple_name: Returns a string containing the name of entity E";
                case "instance_name":
                    return "E'instance_name: Returns a string containing the design hierarchy including E";
                case "path_name":
                    return "E'path_name: Returns a string containing the design hierarchy of E to design root";
                // The object and array subtype attributes, also with fixed text.
                case "subtype":
                    return "O'subtype: The fully constrained subtype that is the subtype of object O";
                case "element":
                    return "A'element: The result is the element subtype of array A. If A is an array object, the result is the fully constrained element subtype that is the element subtype of A";
                // Any other name, including user-defined attributes, returns an empty string,
                // which HdlCode then leaves out.
                default:
                    return $"";
            }
        }
    }
}
