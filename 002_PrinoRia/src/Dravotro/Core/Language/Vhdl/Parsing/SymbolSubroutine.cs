/*
 * Models a VHDL function or procedure symbol and turns it into display text. HdlCode rebuilds a
 * declaration from the stored purity, kind and name, plus generic, parameter and return fragments
 * built from the child symbols; QuickinfoFormatter and ShortSignature wrap that text for hover and
 * list views. A subroutine is either declared directly or instantiated with "is new". For the
 * instantiated kind, the subroutine it is made from is looked up by selected name and shown
 * beneath it. The return type is held as text set through SetReturnType, and GetReturnType
 * resolves that text to a SymbolType, going through the instantiated subroutine when there is one.
 */
using System;
using System.Linq;
using System.Text;
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.VHDL;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.LanguagePackage.VHDL.Parser;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
    public class SymbolSubroutine : VhdlSymbolBase
    {
        /// <summary>
        /// Holds the subroutine named by _instSubName: the selected name is resolved from this
        /// symbol's scope and the last element is taken, and any result that is not a
        /// SymbolSubroutine becomes null.
        /// </summary>
        V3sConditional<SymbolSubroutine> _instantiatedSubroutine;
        /// <summary>
        /// Wraps CalculateReturnType, so GetReturnType gives a resolved SymbolType while ReturnType
        /// stays plain text.
        /// </summary>
        V3sConditional<SymbolType> _returnType;

        /// <summary>
        /// These three strings keep the raw text of an "is new" instantiation; HdlCode and
        /// ShortSignature paste them back verbatim.
        /// </summary>
        V3sCiString _instSubName = V3sCiString.Empty;
        V3sCiString _genericMap = V3sCiString.Empty;
        V3sCiString _signature = V3sCiString.Empty;

        /// <summary>
        /// Every string is turned from null into empty here, so later concatenation needs no null
        /// checks; ReturnType starts null and changes only through SetReturnType.
        /// </summary>
        SymbolSubroutine(SourceLocation location, V3sCiString name, SubroutineType type, PrinoRia.LanguagePackage.ScopeTree.V3sFlatTreeNode treeNode, V3sCiString generic_map, V3sCiString instSubName, V3sCiString signature, Purity purity, Implementation impl, bool isGeneric, bool isInstantiated)
            :base (location, name, null, null, null, isGeneric, "", treeNode)
        {
            PurityType = purity;
            SubType = type;
            ImplementationType = impl;
            IsInstantiated = isInstantiated;

            ReturnType = null;
            _instSubName = instSubName.NullToEmpty();
            _genericMap = generic_map.NullToEmpty();
            _signature = signature.NullToEmpty();

            // The lambda reads Scope and Location when it runs, not when the constructor runs.
            _instantiatedSubroutine = new V3sConditional<SymbolSubroutine>(
                () => VhdlSymbolProcessor.ResolveSelectedName(Scope, _instSubName, Location).Last().InvalidToNull() as SymbolSubroutine,
                () => null);

            _returnType = new Types.V3sConditional<SymbolType>(
                CalculateReturnType,
                () => null);
        }

        /// <summary>
        /// Constructor for an instantiated subroutine: purity is Undefined, implementation is
        /// Declaration, and both the generic and the instantiated flags are true.
        /// </summary>
        public SymbolSubroutine(SourceLocation location, V3sCiString name, SubroutineType type, PrinoRia.LanguagePackage.ScopeTree.V3sFlatTreeNode treeNode, V3sCiString generic_map, V3sCiString instSubName, V3sCiString signature)
            :this(location, name, type, treeNode, generic_map, instSubName, signature, Purity.Undefined, Implementation.Declaration, true, true)
        {}

        /// <summary>
        /// Constructor for a directly declared subroutine: the three instantiation strings are
        /// empty and IsInstantiated is false.
        /// </summary>
        public SymbolSubroutine(SourceLocation location, V3sCiString name, SubroutineType type, Purity purity, PrinoRia.LanguagePackage.ScopeTree.V3sFlatTreeNode treeNode, Implementation impl, bool isGeneric)
            : this(location, name, type, treeNode, "", "", "", purity, impl, isGeneric, false)
        {}

        public Purity PurityType { get; }
        public bool IsInstantiated { get; }
        public Implementation ImplementationType { get; }
        public SubroutineType SubType { get; }
        public string ReturnType { get; private set; }
        /// <summary>
        /// A function whose name begins and ends with a double quote, such as "+" written with its
        /// quotes, counts as an operator; a procedure never does.
        /// </summary>
        public bool IsOperator => SubType == SubroutineType.Function && Name.Value.StartsWith("\"") && Name.Value.EndsWith("\"");
        public override V3sTokenColor TokenColorIndex => CheckForKeywordSet2() ? V3sTokenColor.VhdlKeywordSet2 : V3sTokenColor.VhdlSubroutineCall;

        /// <summary>
        /// Only instantiated subroutines touch the lookup; all others return null at once.
        /// </summary>
        public SymbolSubroutine InstantiatedSubroutine => IsInstantiated ? _instantiatedSubroutine.Value : null;

        public override int GlyphIndex
        {
            get
            {
                if (SubType == SubroutineType.Procedure)
                    return (int)GlyphID.Procedure;
                else
                    return (int)GlyphID.Function;
            }
        }

        public override SymbolTypeID TypeId => SymbolTypeID.Subroutine;

        public void SetReturnType(string val)
        {
            ReturnType = val;
        }

        public string VhdlSignature
        {
            get
            {
                // Builds a compact line from parameter types only, e.g. a body function f with
                // ports of types bit and integer that returns boolean gives "(body) function
                // f[bit, integer return boolean];".
                var sig = "(" + (this.ImplementationType == Implementation.Body ? "body" : "head") + ") ";
                var formalParameters = "";
                // Only non-generic children that are port-category SymbolSignals count as
                // parameters.
                var inputParameter = _children.Where(it => (it as SymbolSignal)?.Category.IsPort() == true && !it.IsGeneric).ToList();
                if (inputParameter.Count > 0)
                    formalParameters = String.Join(", ", inputParameter.Select(x => (x as SymbolSignal)?.Type.Value));

                // The return part is added even when there are no parameters, giving "[ return
                // T]"; a null ReturnType concatenates as nothing.
                if (SubType == SubroutineType.Function)
                    formalParameters = formalParameters + " return " + ReturnType;

                sig = sig + SubType.ToString().ToLower() + " " + Name.Value + "[" + formalParameters + "]";
                sig += ";";

                return sig;
            }
        }

        public override string HdlCode(uint options = 0)
        {
            var b = new StringBuilder();
            if (IsInstantiated)
            {
                // _signature is appended straight after _instSubName with no space; the generic
                // map follows after one space.
                b.Append(SubType.ToString().ToLower() + " " + Name.Value + " is new " + _instSubName + _signature + " " + _genericMap);
            }
            else
            {
                if (IsGeneric) b.Append("(generic) ");
                if (SubType == SubroutineType.Function && PurityType != Purity.Undefined) b.Append(PurityType.ToString().ToLower() + " ");
                b.Append(SubType.ToString().ToLower() + " ");
                b.Append(Name.Value);
                // When generics exist they go on their own line, and the parameter list is then
                // introduced by "parameter".
                if (!string.IsNullOrEmpty(GenericSignature(options)))
                {
                    b.Append("\n ");
                    b.Append(GenericSignature(options));
                    b.Append("\n  parameter ");
                }
                b.Append(ParamSignature);

                // Empty for procedures and for functions whose return type text was never set, so
                // no stray space is written.
                var retType = ReturnSignature;
                if (!string.IsNullOrEmpty(retType))
                {
                    b.Append(" ");
                    b.Append(retType);
                }
                b.Append(";");
            }
            return b.ToString();
        }

        public override VhdlFormatter QuickinfoFormatter(uint options = 0)
        {
            VhdlFormatter form = new VhdlFormatter();
            if (IsInstantiated)
            {
                form.AddAuto(HdlCode(options), this);
                form.AddNewLine(true);
                form.SetIndent(1);
                var instantiated = this.InstantiatedSubroutine;
                // The identity check stops a subroutine that resolves to itself from recursing
                // into its own quick info without end.
                if (instantiated != null && instantiated != this)
                {
                    form.Add("-- The instantiated subroutine is defined as:", V3sTokenColor.VhdlComment);
                    form.Add(instantiated.QuickinfoFormatter(options));
                }
            }
            else
            {
                // The "(body)" or "(head)" prefix appears only when options is 0.
                if (options == 0)
                {
                    form.AddSymbol("(");
                    form.AddKeyword(ImplementationType == Implementation.Body ? "body" : "head");
                    form.AddSymbol(") ");
                }
                form.AddAuto(HdlCode(options), this);

                // A parent of type category Type is named in the note as a protected type; the
                // note also depends on the QuickinfoShowDefinedIn setting.
                if (Parent != null)
                    if (Parent.TypeId == SymbolTypeID.Type)
                        if (V3sCore.Settings.General.QuickinfoShowDefinedIn)
                            form.Add($" -- Protected Type '{Parent.Name}'", V3sTokenColor.VhdlComment);
            }
            return form;
        }

        public override string ShortSignature(uint options = 0)
        {
            if (IsInstantiated)
                return $"{Name.Value}: {SubType.ToString().ToLower()} is new {_instSubName}";
            else
                return Name.Value + GenericSignature(options) + ParamSignature + " " + ReturnSignature + ": " + SubType.ToStringCached().ToLower();
        }

        string GenericSignature(uint options = 0)
        {
            // Joins each generic child's HdlCode without its "(generic) " prefix, then trims only
            // the trailing semicolons and spaces; children rendering "a;" and "b;" give " generic
            // (a; b) ". Returns empty when there are no generic children.
            var generics = _children.Where(it => it.IsGeneric).ToList();
            if (generics.Count > 0)
            {
                var sig = " generic (";
                foreach (var item in generics)
                {
                    sig += item.HdlCode(options).Replace("(generic) ", "") + " ";
                }
                sig = sig.TrimEnd(';', ' ');
                sig += ") ";
                return sig;
            }
            return "";
        }

        string ParamSignature
        {
            get
            {
                // Merges runs of neighbouring parameters into one entry. For instance, a and b of
                // type bit followed by c of type integer in another mode give "(a, b: bit; c: M
                // integer)", where M is that mode's display name.
                if (HasChildren)
                {
                    string formalParameters = "(";
                    var inputParameter = _children.Where(it => (it as SymbolSignal)?.Category.IsPort() == true && !it.IsGeneric).ToList();
                    for (int i = 0; i < inputParameter.Count; i++)
                    {
                        var item = inputParameter[i] as SymbolSignal;
                        var j = i;
                        var c = item.Category;
                        var m = item.Modifier;
                        var d = item.DefaultValue;
                        var t = item.Type;

                        // j moves forward while the next parameter matches in category, modifier,
                        // default value and type; the first difference ends the group.
                        for (int k = i + 1; k < inputParameter.Count; k++)
                        {
                            var itemNext = inputParameter[k] as SymbolSignal;

                            if (c != itemNext.Category || m != itemNext.Modifier || d != itemNext.DefaultValue || t != itemNext.Type)
                                break;
                            else
                                j = k;
                        }

                        // Only the signal category gets an explicit "signal" class word.
                        if (c == SymbolSignal.SignalCategory.PortSignal)
                            formalParameters += "signal ";

                        var names = string.Join(", ", inputParameter.GetRange(i, j - i + 1).Select(it => it.Name));

                        var defaultValue = "";
                        if (!String.IsNullOrEmpty(item.DefaultValue))
                            defaultValue = " := " + item.DefaultValue;

                        var direction = "";
                        // Input mode is left out, as it is VHDL's default mode; other modes print
                        // their display name.
                        if (m != SymbolSignal.SignalModifier.Input)
                            direction = m.DisplayName + " ";

                        formalParameters = formalParameters + names + ": " + direction + t + defaultValue + "; ";
                        // Setting i to j makes the loop's i++ land on the first parameter after
                        // the group.
                        i = j;
                    }
                    formalParameters = formalParameters.TrimEnd(';', ' ');
                    formalParameters += ")";

                    // If children exist but none is a non-generic port, the text is just "()", and
                    // it becomes empty.
                    if (formalParameters.Length == 2)
                        formalParameters = "";

                    return formalParameters;
                }
                return "";
            }
        }

        string ReturnSignature
        {
            get
            {
                string ret = "";
                if (SubType == SubroutineType.Function)
                {
                    if (!string.IsNullOrEmpty(ReturnType))
                        ret += "return " + ReturnType;
                }
                return ret;
            }
        }

        public enum SubroutineType
        {
            Function,
            Procedure
        }

        public enum Purity
        {
            Pure,
            Impure,
            Undefined
        }

        public enum Implementation
        {
            Declaration,
            Body
        }

        public SymbolType GetReturnType()
        {
            return _returnType.Value;
        }

        /// <summary>
        /// For an instantiated subroutine, both the return type text and the scope come from the
        /// subroutine it instantiates; the first element of type Type found under that name wins.
        /// The result is null when there is no target, no return type text, or the target is a
        /// procedure.
        /// </summary>
        SymbolType CalculateReturnType()
        {
            SymbolType ret = null;
            var target = IsInstantiated ? InstantiatedSubroutine : this;
            if (target != null && !string.IsNullOrEmpty(target.ReturnType) && target.SubType == SubroutineType.Function)
            {
                ret = VhdlSymbolProcessor.GetAllElements(target.AssociatedScope, target.ReturnType, true, true, default).Where(it => it.TypeId == SymbolTypeID.Type).FirstOrDefault() as SymbolType;
            }
            return ret;
        }

        private bool CheckForKeywordSet2()
        {
            // The name is lower-cased and stripped of surrounding quotes before the keyword
            // lookup, so a quoted operator name can match a keyword.
            return (IsStringLiteral && VhdlLineScanner.KEYWORD_SET_2.Contains(Name.Lower.Trim('"')));
        }
    }
}
