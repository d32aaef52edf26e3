/*
 * Models a VHDL alias declaration and follows it to what it names. CaluclateResolvedAlias walks
 * from this alias through each referenced alias until a non-alias symbol is reached. The resulting
 * list, read through GetResolvedAlias, drives two things: the token colour copies the final
 * target's colour, and the quick info prints every resolved step below the alias's own
 * declaration.
 */
using Antlr4.Runtime;
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.LanguagePackage.VHDL.Parser;
using System;
using System.Linq;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
    public class SymbolAlias : VhdlSymbolBase
    {
        /// <summary>
        /// The three names are stored with null turned into empty, so later code can test IsEmpty
        /// without null checks. In HdlCode the old type, when present, is printed in place of the
        /// old name.
        /// </summary>
        private readonly V3sCiString _newType;
        private readonly V3sCiString _oldName;
        private readonly V3sCiString _oldType;

        private readonly V3sConditional<VhdlSymbolList> _resolved;

        public SymbolAlias(SourceLocation location, V3sCiString new_name, V3sCiString new_type, V3sCiString old_name, V3sCiString old_type, V3sFlatTreeNode treeNode) :
            base(location, new_name, null, null, null, false, "", treeNode)
        {
            _oldName = old_name.NullToEmpty();
            _oldType = old_type.NullToEmpty();
            _newType = new_type.NullToEmpty();
            // The resolved list comes from the wrapper's Value, which is built by
            // CaluclateResolvedAlias; the second argument supplies an empty list.
            _resolved = new V3sConditional<VhdlSymbolList>(CaluclateResolvedAlias, () => new VhdlSymbolList());
        }

        public VhdlSymbolList GetResolvedAlias()
        {
            return _resolved.Value;
        }

        private VhdlSymbolList CaluclateResolvedAlias()
        {
            // The list starts with this alias itself, so a Count of 1 means nothing was resolved.
            // For a chain a → b → sig the result is [a, b, sig].
            VhdlSymbolList ret = new VhdlSymbolList(this);
            var sym = this as VhdlSymbolBase;
            // Each pass looks up the current alias's referenced name in that symbol's own scope.
            // Each breaking exit returns the part of the chain found so far.
            while (sym.TypeId == SymbolTypeID.Alias)
            {
                SymbolAlias alias = sym as SymbolAlias;
                if (alias.ReferencedName.IsEmpty())
                {
                    break;
                }
                if (alias.ReferencedName.Lower.EndsWith("'subtype"))
                {
                    // A name such as "x'subtype" has the suffix removed and is resolved as a
                    // selected name. A signal among the results is replaced by its corresponding
                    // type, and the last result becomes the next step.
                    sym = VhdlSymbolProcessor.ResolveSelectedName(sym.Scope, alias.ReferencedName.Lower.Replace("'subtype", "")).Select(it => (it as SymbolSignal)?.GetCorrespondingType() ?? it).Last();
                }
                else if (alias.ReferencedName.Value.IndexOf('.') >= 0)
                {
                    // Dotted names such as "lib.pkg.item" are resolved as a selected name, and the
                    // last symbol of the result is the target.
                    sym = VhdlSymbolProcessor.ResolveSelectedName(sym.Scope, alias.ReferencedName).Last();
                }
                else
                {
                    sym = VhdlSymbolProcessor.GetFirstElement(sym.Scope, alias.ReferencedName);
                }
                if (!DravotroSymbolBaseExtension.IsValid(sym))
                {
                    break;
                }
                // A step back to an entry already in the list (aliases that refer to each other in a
                // cycle) resolves to nothing.
                if (ret.IndexOf(sym) >= 0)
                {
                    return new VhdlSymbolList(this);
                }
                ret.Add(sym);
            }
            return ret;
        }

        public V3sCiString ReferencedName => _oldName;
        public override SymbolTypeID TypeId => SymbolTypeID.Alias;
        public override int GlyphIndex => (int)GlyphID.Alias;

        public override V3sTokenColor TokenColorIndex
        {
            get
            {
                VhdlSymbolList resolved = GetResolvedAlias();
                if (resolved.Count > 1)
                {
                    // Only a list longer than the alias itself has a real target, so only then is
                    // the target's colour shown.
                    return resolved.Last().TokenColorIndex;
                }
                return V3sTokenColor.VhdlIdentifier;
            }
        }

        public override string ShortSignature(uint options = 0)
        {
            return Name.Value + ": alias";
        }

        public override string HdlCode(uint options = 0)
        {
            string res = $"alias {Name.Value}";
            if (!_newType.IsEmpty())
            {
                res += $": {_newType}";
            }
            if (!_oldType.IsEmpty())
            {
                res += $" is {_oldType};";
            }
            else
            {
                res += $" is {_oldName};";
            }
            return res;
        }

        public override VhdlFormatter QuickinfoFormatter(uint options = 0)
        {
            VhdlFormatter output = new VhdlFormatter();
            output.AddAuto(HdlCode(options), this);
            if (V3sCore.Settings.General.QuickinfoShowResolvedTypes)
            {
                output.AddNewLine();
                output.IncIndent();
                var resolved = GetResolvedAlias();
                // Starts at 1 to skip the alias itself, which HdlCode has already printed above.
                for (int i = 1; i < resolved.Count; i++)
                {
                    output.AddAuto(resolved[i].HdlCode(options), resolved[i]);
                    output.AddNewLine();
                }
                output.DecIndent();
                output.RemoveTrailingEmptyLines();
            }
            return output;
        }
    }
}
