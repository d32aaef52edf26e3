/*
 * A Verilog signal-like symbol: a parameter, net, register, port, variable, constant, genvar or
 * option. Its category, data type, ranges and default value are set after construction through
 * Update methods that ignore empty input. SignalCategory is an enum-like class whose named
 * instances each carry a token colour, and its predicates group them. Category gives the token
 * colour and, together with the direction modifiers, the glyph index. UpdateCategory reconciles
 * the category with modifiers already present, so the const and reg rules apply only to modifiers
 * added before it runs.
 */
using Dravotro.Common;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.Verilog.Misc;
using PrinoRia.LanguagePackage.Verilog.Parser;
using System;
using System.Linq;

namespace Dravotro.Core.Language.Verilog.Parsing
{
    public class VlgSymbolSignal : VerilogSymbolBase
    {
        /// <summary>
        /// Several categories share a colour: the three port kinds use the port signal colour, Net
        /// uses the wire colour, Genvar uses the variable colour, and both option kinds use the
        /// option colour.
        /// </summary>
        public class SignalCategory : V3sEnumBase<SignalCategory>
        {
            public static readonly SignalCategory Parameter = new SignalCategory("Parameter", V3sTokenColor.VerilogParam);
            public static readonly SignalCategory LocalParam = new SignalCategory("LocalParam", V3sTokenColor.VerilogLocalParam);
            public static readonly SignalCategory SpecParam = new SignalCategory("SpecParam", V3sTokenColor.VerilogSpecParam);

            public static readonly SignalCategory Register = new SignalCategory("Register", V3sTokenColor.VerilogRegSignal);
            public static readonly SignalCategory Wire = new SignalCategory("Wire", V3sTokenColor.VerilogWireSignal);

            public static readonly SignalCategory PortRegister = new SignalCategory("PortRegister", V3sTokenColor.VerilogPortSignal);
            public static readonly SignalCategory PortWire = new SignalCategory("PortWire", V3sTokenColor.VerilogPortSignal);
            public static readonly SignalCategory Port = new SignalCategory("Port", V3sTokenColor.VerilogPortSignal);
            public static readonly SignalCategory Net = new SignalCategory("Net", V3sTokenColor.VerilogWireSignal);

            public static readonly SignalCategory Variable = new SignalCategory("Variable", V3sTokenColor.VerilogVariable);
            public static readonly SignalCategory PortVariable = new SignalCategory("PortVariable", V3sTokenColor.VerilogPortVariable);
            public static readonly SignalCategory MemberVariable = new SignalCategory("MemberVariable", V3sTokenColor.VerilogMemberVariable);
            
            public static readonly SignalCategory Constant = new SignalCategory("Constant", V3sTokenColor.VerilogConstant);
            public static readonly SignalCategory Genvar = new SignalCategory("Genvar", V3sTokenColor.VerilogVariable);

            public static readonly SignalCategory Option = new SignalCategory("Option", V3sTokenColor.VerilogOption);
            public static readonly SignalCategory TypeOption = new SignalCategory("TypeOption", V3sTokenColor.VerilogOption);

            public V3sTokenColor Color { get; }

            public SignalCategory() 
                : base()
            {
                // A category built with this constructor always has the variable colour.
                Color = V3sTokenColor.VerilogVariable;
            }

            private SignalCategory(string name, V3sTokenColor color) 
                : base(name)
            {
                Color = color;
            }

            /// <summary>
            /// The predicates overlap: PortRegister also counts as a register, PortWire as a wire
            /// and PortVariable as a variable.
            /// </summary>
            public bool IsPort()
            {
                return this.MatchesAnyOf(PortRegister, PortWire, Port, PortVariable);
            }

            public bool IsRegister()
            {
                return this.MatchesAnyOf(PortRegister, Register);
            }

            public bool IsWire()
            {
                return this.MatchesAnyOf(PortWire, Wire);
            }

            public bool IsParameter()
            {
                return this.MatchesAnyOf(Parameter, LocalParam, SpecParam);
            }

            public bool IsOption()
            {
                return this.MatchesAnyOf(Option, TypeOption);
            }

            public bool IsVariable()
            {
                return this.MatchesAnyOf(Variable, MemberVariable, PortVariable);
            }
        }

        public VlgSymbolSignal.SignalCategory Category { get; private set; }
        public VlgSymbolType DataType { get; private set; }
        /// <summary>
        /// Dimension and Range start as new VerilogRange objects and are replaced only by a range
        /// that HasValue.
        /// </summary>
        public VerilogRange Dimension { get; private set; } = new VerilogRange();
        public string DefaultValue { get; private set; } = "";
        public VerilogRange Range { get; private set; } = new VerilogRange();

        public override V3sTokenColor TokenColorIndex => Category.Color;

        public override SymbolTypeID TypeId => SymbolTypeID.VlgSignal;

        public override int GlyphIndex
        {
            get
            {
                // The order of checks decides overlaps. A port category gets a direction glyph
                // before the register or wire checks can apply, so PortRegister with modifiers
                // ["output","reg"] gives 11. Direction is tested as input, then output, then
                // inout, and a port without one gives 24.
                if (Category.IsParameter())
                    return 9;
                if (Category.IsPort())
                {
                    if (_modifiers.Contains("input"))
                        return 10;
                    if (_modifiers.Contains("output"))
                        return 11;
                    if (_modifiers.Contains("inout"))
                        return 12;
                    return 24;
                }
                if (Category.IsRegister())
                    return 6;
                if (Category.IsWire())
                    return 7;
                return 25;
            }
        }

        /// <summary>
        /// Starts with the InvalidNull category until UpdateCategory supplies a real one.
        /// </summary>
        public VlgSymbolSignal(SourceLocation location, V3sCsString name, V3sFlatTreeNode treeNode)
            :this(location, name, V3sEnumBase<SignalCategory>.InvalidNull, treeNode)
        {}

        public VlgSymbolSignal(SourceLocation location, V3sCsString name, SignalCategory category, V3sFlatTreeNode treeNode) 
            : base (location, name, treeNode)
        {
            Category = category;
        }

        public void UpdateCategory(SignalCategory category)
        {
            // InvalidNull keeps the current category. Otherwise the new category is taken, and the
            // modifiers can then change it.
            if (category != V3sEnumBase<SignalCategory>.InvalidNull)
            {
                Category = category;
                // const turns Variable, MemberVariable or PortVariable into Constant. For any
                // other category the reg rule still gets its turn, so "const reg" on Wire gives
                // Register.
                if (_modifiers.Contains("const") && Category.IsVariable())
                {
                    Category = VlgSymbolSignal.SignalCategory.Constant;
                }
                else if (_modifiers.Contains("reg"))
                {
                    // A reg modifier changes Wire to Register and PortWire to PortRegister. Any
                    // other category stays as set.
                    if (Category == VlgSymbolSignal.SignalCategory.Wire)
                        Category = VlgSymbolSignal.SignalCategory.Register;
                    else if (Category == VlgSymbolSignal.SignalCategory.PortWire)
                        Category = VlgSymbolSignal.SignalCategory.PortRegister;
                }
            }
        }

        public void UpdateDataType(VlgSymbolType type)
        {
            // A null type is ignored, so DataType stays null until a real type arrives.
            if (type != null)
                DataType = type;
        }

        public void UpdateDefaultValue(string value)
        {
            // Null or empty input keeps the previous value, which starts as "".
            if (!string.IsNullOrEmpty(value))
                DefaultValue = value;
        }

        public void UpdateDimension(VerilogRange dimension)
        {
            if (dimension?.HasValue == true)
                Dimension = dimension;
        }

        public void UpdateRange(VerilogRange range)
        {
            if (range?.HasValue == true)
                Range = range;            
        }

        public override V3sFormatter QuickinfoFormatter(uint options = 0U)
        {
            VerilogFormatter formatter = new VerilogFormatter();
            // Passes null as the symbol, where the base passes this. HdlCode still resolves to the
            // ShortSignature override below.
            formatter.AddAuto(HdlCode(), null);
            return formatter;
        }

        public override string ShortSignature(uint options = 0U)
        {
            // Modifiers ["input","wire"], no DataType and name data give "input wire  data (" plus
            // Category's string form and ")". The missing type name leaves a double space.
            return string.Join(" ", _modifiers) + string.Format(" {0} {1} ({2})", DataType?.Name, Name, Category);
        }
    }
}
