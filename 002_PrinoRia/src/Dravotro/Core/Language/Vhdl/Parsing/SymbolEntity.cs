/*
 * Represents a VHDL entity declaration. Its generics and ports are derived lazily from child
 * symbols, and its architectures from a search of the whole scope tree. The static
 * GetPortDeclaration, GetPortStr and FormatSignal turn symbol lists into aligned 'generic (...)'
 * and 'port (...)' text, and SymbolComponent reuses GetPortDeclaration for its own HdlCode.
 * AddChild clears the ports and generics so they are rebuilt on the next read; the architecture
 * list is not cleared there.
 */
using System;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using V3sCiString = Dravotro.Common.V3sCiString;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
    public class SymbolEntity : VhdlSymbolBase
    {
        #region Constructor

        public SymbolEntity(SourceLocation location, V3sCiString name, PrinoRia.LanguagePackage.ScopeTree.V3sFlatTreeNode treeNode) :
            base(location, name, null, null, null, false, "", treeNode)
        {
            _generics = new V3sConditional<VhdlSymbolList>(
                () => { return _children.Where(n => n.IsGeneric).ToVhdlList(); },
                () => { return new VhdlSymbolList(); }
            );
            // A port must be a non-generic signal whose category reports IsPort; the cast to
            // SymbolSignal is reached only after the Signal type check passes.
            _ports = new V3sConditional<VhdlSymbolList>(
                () => { return _children.Where(n => { return n.TypeId == SymbolTypeID.Signal && ((SymbolSignal)n).Category.IsPort() && !n.IsGeneric; }).ToVhdlList(); },
                () => { return new VhdlSymbolList(); }
            );
            _architectures = new V3sConditional<VhdlSymbolList>(CalculateCorrespondingArchitectures, () => { return new VhdlSymbolList(); });
        }

        #endregion

        public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlHierarchy;
        public override int GlyphIndex => (int)GlyphID.Entity;
        public override SymbolTypeID TypeId => SymbolTypeID.Entity;

        #region Ports

        public  VhdlSymbolList Ports => _ports.Value;
        private readonly V3sConditional<VhdlSymbolList> _ports;
        #endregion

        #region Generics

        public VhdlSymbolList Generics => _generics.Value;
        private readonly V3sConditional<VhdlSymbolList> _generics;

        #endregion

        public string GetPortDeclaration(int spaces)
        {
            var tmp = new PrinoRia.LanguagePackage.VHDL.Misc.VhdlFormatter();
            // Spaces become indent levels by integer division: 8 spaces with a tab size of 4 give
            // 2 levels, and 6 give 1. Options 0 is passed, so default values are evaluated.
            tmp.IncIndent(spaces / V3sCore.Settings.Vhdl.TabSize);
            tmp.AddAuto(GetPortDeclaration(Generics, Ports, Scope, Indent, 0u));
            return tmp.ToString();
        }

        public override bool AddChild(VhdlSymbolBase symbol)
        {
            var r = base.AddChild(symbol);
            if (r)
            {
                _ports.Clear();
                _generics.Clear();
            }

            return r;
        }

        #region Find Architecture (use cached value; this one may cache its value)

        public VhdlSymbolList GetCorrespondingArchitectures()
        {
            return _architectures.Value;
        }

        private VhdlSymbolList CalculateCorrespondingArchitectures()
        {
            var tmp = new VhdlSymbolList();
            // Matches architecture scopes in this entity's library whose architecture symbol names
            // this entity; scopes with no associated symbol are then dropped.
            V3sCore.ScopeTreeManager.FindScopes(it => it.Type == ScopeType.Architecture && Library == it.Library && ((it.AssociatedSymbol as SymbolArchitecture)?.EntityName) == Name)
                .Where(it=>it.AssociatedSymbol != null)
                .ForEach(it =>
                {
                    tmp.Add(it.AssociatedSymbol);
                });
            return tmp;
        }

        private readonly V3sConditional<VhdlSymbolList> _architectures;
        #endregion

        public override string HdlCode(uint options = 0)
        {
            var ret = "entity " + Name.Value + " is" + Environment.NewLine;
            ret += GetPortDeclaration(Generics, Ports, Scope, Indent, options);
            ret += "end entity;";
            return ret;
        }

        public override PrinoRia.LanguagePackage.VHDL.Misc.VhdlFormatter QuickinfoFormatter(uint options = 0)
        {
            // The copy handed to the formatter has its scope and associated scope swapped relative
            // to this entity, and it shares this entity's parent.
            var sig = new SymbolEntity(Location, Name, TreeNode);
            sig.SetScope(AssociatedScope);
            sig.SetAssociatedScope(Scope);
            sig.SetParent(Parent);

            var lv = new PrinoRia.LanguagePackage.VHDL.Misc.VhdlFormatter();
            lv.AddAuto(HdlCode(options), sig);
            return lv;
        }

        public override string ShortSignature(uint options = 0)
        {
            return Name.Value + ": " + "entity";
        }

        private static string GetPortStr(VhdlSymbolList lst, PrinoRia.LanguagePackage.VHDL.Parser.VhdlCodeScope scope, int maxIdx, string prefix, string indent, uint options )
        {
            var ret = "";
            ret += indent + prefix + " (" + Environment.NewLine;
            lst.Symbols.ForEach(m =>
            {
                var sig = m as SymbolSignal;
                ret += indent + indent + SymbolEntity.FormatSignal(sig, scope, maxIdx, options == 0) + Environment.NewLine;
            });
            // Strips the semicolon from the last entry only, together with its line break, before
            // the closing parenthesis is appended. For example, a final line 'b : out bit;' plus
            // newline ends as 'b : out bit', then a newline and ');'.
            ret = ret.TrimEnd(';', '\r', '\n');
            ret += Environment.NewLine + indent + ");" + Environment.NewLine;
            return ret;
        }

        public static string GetPortDeclaration( VhdlSymbolList generics, VhdlSymbolList ports, PrinoRia.LanguagePackage.VHDL.Parser.VhdlCodeScope scope, string indent, uint options)
        {
            var retStr = "";
            // The extra 1 leaves at least one space before the colon. One width serves both lists,
            // so generics and ports line up; for example, longest names 'clk' and 'data_in' give
            // 8.
            int maxIdx = Math.Max(ports.GetMaxNameLength(), generics.GetMaxNameLength()) + 1;

            // An empty list emits no clause at all, so an entity without generics or ports yields
            // an empty string.
            if (generics.HasSymbols) {
                retStr += GetPortStr(generics, scope, maxIdx, "generic", indent, options);
            }

            if (ports.HasSymbols) {
                retStr += GetPortStr(ports, scope, maxIdx, "port", indent, options);
            }

            return retStr;
        }

        public static string FormatSignal(SymbolSignal sig, PrinoRia.LanguagePackage.VHDL.Parser.VhdlCodeScope scope, int maxIdx, bool exprEval)
        {
            if (sig == null) {
                return "";
            }
            string ret = "";
            // Padding goes negative for names longer than the width and is clamped to 0. With
            // width 8 and name 'clk' it gives 5 spaces, so the colon lands in the same column as
            // after 'data_in '.
            int indx = maxIdx - sig.Name.Length;
            indx = indx < 0 ? 0 : indx;
            if (sig != null) {
                ret += sig.CodeCompletionName;
                ret += "".PadRight(indx) + ": ";
                ret += sig.Modifier.DisplayName + " " + sig.Type;
                if (!string.IsNullOrEmpty(sig.DefaultValue)) {
                    ret += " := " + sig.DefaultValue;
                }
                ret += ";";
                // With exprEval, the default value is evaluated in the given scope. If the result
                // passes the sanity check, it is shown as a comment after the semicolon.
                if (exprEval && !sig.DefaultValue.IsEmpty()) {
                    var expr = new PrinoRia.LanguagePackage.VHDL.Misc.VhdlExpressionEvaluator(scope, sig.DefaultValue);
                    if (expr.OutputSanityCheck()) {
                        ret += " -- {" + sig.CodeCompletionName + " := " + expr.Value + "}";
                    }
                }
            }
            return ret;
        }

    }
}
