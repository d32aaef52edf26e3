/*
 * Models a VHDL type, subtype or alias symbol. It keeps the classification, a category, the raw
 * definition text and the name of its base type; everything except the classification is filled in
 * through setters after construction. HdlCode rebuilds declaration text from these values and from
 * the child symbols (enum literals, record fields, units, protected-type members).
 * QuickinfoFormatter can add the chain of base types below it. That chain comes from
 * CalculateResolvedType, which looks up BaseTypeName again and again and turns aliases into types
 * through AliasToType; the record field gathering uses the same chain. Chain, fields and the
 * matching protected head or body are exposed through Get methods over conditional wrappers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dravotro.Core.Types;
using Dravotro.Common;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.LanguagePackage.VHDL.Parser;
using static PrinoRia.LanguagePackage.VHDL.VhdlLineScanner;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
    public class SymbolType : VhdlSymbolBase
    {
        /// <summary>
        /// Category values carry a display name that HdlCode writes as the keyword after "is"; None
        /// and Other have empty display names.
        /// </summary>
        public class TypeCategory : V3sEnumBase<TypeCategory>
        {
            public TypeCategory() : base()
            {
            }

            private TypeCategory(string name, string displayName) : base(name, displayName)
            {
            }

            public static readonly TypeCategory None = new TypeCategory("None", "");
            public static readonly TypeCategory Enum = new TypeCategory("Enum", "enum");
            public static readonly TypeCategory Record = new TypeCategory("Record", "record");
            public static readonly TypeCategory Array = new TypeCategory("Array", "array");
            public static readonly TypeCategory File = new TypeCategory("File", "file");
            public static readonly TypeCategory Units = new TypeCategory("Units", "units");
            public static readonly TypeCategory Range = new TypeCategory("Range", "range");
            public static readonly TypeCategory Access = new TypeCategory("Access", "access");
            public static readonly TypeCategory ProtectedHead = new TypeCategory("ProtectedHead", "protected");
            public static readonly TypeCategory ProtectedBody = new TypeCategory("ProtectedBody", "protected body");
            public static readonly TypeCategory Other = new TypeCategory("Other", "");

            /// <summary>
            /// True for either half of a protected type.
            /// </summary>
            public bool IsProtectedType() => this.MatchesAnyOf(ProtectedBody, ProtectedHead);
        }

        public enum TypeClassification
        {
            Type,
            Subtype,
            Alias
        }

        /// <summary>
        /// These wrap the Calculate methods below; their second delegates give an empty list, null
        /// and an empty symbol list.
        /// </summary>
        V3sConditional<List<SymbolType>> _resolved;
        V3sConditional<SymbolType> _protectedType;
        V3sConditional<VhdlSymbolList> _allFields;

        public SymbolType(SourceLocation location, V3sCiString name, TypeClassification type, PrinoRia.LanguagePackage.ScopeTree.V3sFlatTreeNode treeNode, bool isGeneric)
            : base(location, name, null, null, null, isGeneric, "", treeNode)
        {
            Classification = type;
            // Category starts as None, which HdlCode renders as a bare "type N;" until SetCategory
            // changes it.
            Category = TypeCategory.None;

            _resolved = new Types.V3sConditional<List<SymbolType>>(
                CalculateResolvedType,
                () => new List<SymbolType>());

            _protectedType = new Types.V3sConditional<SymbolType>(
                CalculateCorrespondingProtectedType,
                () => null);

            _allFields = new Types.V3sConditional<VhdlSymbolList>(
                CalcluateAllFieldNamesRecursively,
                () => new VhdlSymbolList());
        }

        public TypeClassification Classification { get; }
        public V3sCiString TypeDefinition { get; private set; }
        public V3sCiString BaseTypeName { get; private set; }
        public TypeCategory Category { get; private set; }
        public bool IsForwardDeclaration { get; private set; }
        public override SymbolTypeID TypeId => SymbolTypeID.Type;
        public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlType;

        public override int GlyphIndex
        {
            get
            {
                // Protected head and body share one glyph; array, file, units, range, None and
                // Other all use the plain type glyph.
                if (Category == TypeCategory.Access)
                    return (int)GlyphID.AccessType;
                else if (Category == TypeCategory.Enum)
                    return (int)GlyphID.EnumType;
                else if (Category == TypeCategory.Record)
                    return (int)GlyphID.RecordType;
                else if (Category == TypeCategory.ProtectedBody || Category == TypeCategory.ProtectedHead)
                    return (int)GlyphID.ProtectedType;
                else 
                    return (int)GlyphID.Type;
            }
        }

        public IEnumerable<SymbolType> GetResolvedType()
        {
            return _resolved.Value;
        }

        /// <summary>
        /// An alias that resolves to a type becomes a new Alias-classified SymbolType carrying the
        /// alias's name and scope, with the resolved type's name as its base. An alias whose
        /// referenced name contains "'subtype" and resolves to a signal becomes that signal's type.
        /// Anything else, including a symbol that is not an alias, is returned unchanged.
        /// </summary>
        public static VhdlSymbolBase AliasToType(VhdlSymbolBase sym)
        {
            if (sym is SymbolAlias alias)
            {
                bool isSubtype = alias.ReferencedName.Lower.Contains("'subtype");

                // If resolution gives nothing, the alias itself is tested; it is not a SymbolType,
                // so it falls through to the later checks.
                var resAlias =  alias.GetResolvedAlias().LastOrDefault() ?? sym;
                if (resAlias is SymbolType t)
                {
                    // A fresh symbol is built on each call, so two calls for the same alias do not
                    // return the same object.
                    var type = new SymbolType(alias.Location, alias.Name, TypeClassification.Alias, alias.TreeNode, alias.IsGeneric);
                    type.SetBaseTypeName(t.Name);
                    type.SetScope(alias.Scope);
                    return type;
                }

                if (isSubtype)
                {
                    if (resAlias is SymbolSignal s)
                        return s.GetCorrespondingType();
                }

                return sym;
            }
            else
            {
                return sym;
            }
        }

        /// <summary>
        /// Walks from this type through its base types. For example, A with base B, and B with base
        /// C, gives [A, B, C]. The walk stops at a type with no base name, at a name that finds no
        /// usable type, at a default-library type when QuickinfoResolveStandardTypes is off, or at
        /// a type already in the list.
        /// </summary>
        private List<SymbolType> CalculateResolvedType()
        {
            List<SymbolType> list = new List<SymbolType>();

            list.Add(this);

            var sym = this;
            while (!String.IsNullOrEmpty(sym.BaseTypeName))
            {
                VhdlSymbolList elements;
                // A base written as X'subtype is looked up by X with the attribute removed. A
                // dotted base goes through selected-name resolution, and a plain name is searched
                // among the visible elements.
                if (sym.BaseTypeName.Lower.EndsWith("'subtype"))
                {
                    elements = VhdlSymbolProcessor.ResolveSelectedName(sym.Scope, sym.BaseTypeName.Lower.Replace("'subtype", "").ToDravotroCiString(), sym.Location);
                }
                else if (sym.BaseTypeName.Value.Contains("."))
                {
                    elements = VhdlSymbolProcessor.ResolveSelectedName(sym.Scope, sym.BaseTypeName, sym.Location);
                }
                else
                {
                    elements = VhdlSymbolProcessor.GetAllElements(sym.Scope, sym.BaseTypeName, true, true, default);
                }

                // Aliases are converted first, and forward declarations are skipped, so the full
                // declaration supplies the next base name.
                var nextType = elements
                    .Select(it => AliasToType(it))
                    .SelectNotNull(x => x as SymbolType)
                    .Where(x => !x.IsForwardDeclaration)
                    .FirstOrDefault();

                if (nextType == null || (!V3sCore.Settings.General.QuickinfoResolveStandardTypes && nextType.IsDefaultLibSymbol))
                    break;

                sym = nextType;

                // If AddDistinct leaves the count unchanged, the type was already in the chain;
                // stopping here keeps cyclic base names from looping forever.
                int n = list.Count;
                list.AddDistinct(sym);
                if (n == list.Count)
                    break;
            }

            return list;
        }

        public void SetTypeDefinition(V3sCiString val)
        {
            // Null becomes empty, so HdlCode can concatenate the definition directly.
            TypeDefinition = val.NullToEmpty();
        }

        public void SetBaseTypeName(V3sCiString name)
        {
            BaseTypeName = name.NullToEmpty();
        }

        public void SetCategory(TypeCategory cat)
        {
            Category = cat;
        }

        public void SetIsForwardDeclaration(bool val)
        {
            IsForwardDeclaration = val;
        }

        public override string ShortSignature(uint options = 0)
        {
            return Name.Value + ": type";
        }

        public override VhdlFormatter QuickinfoFormatter(uint options = 0)
        {
            var form = new VhdlFormatter();
            form.AddAuto(HdlCode(options), this);

            if (V3sCore.Settings.General.QuickinfoShowResolvedTypes)
            {
                // The cast relies on GetResolvedType handing back the List built by
                // CalculateResolvedType. More than one entry means at least one base type, and
                // each entry other than this one is shown indented beneath it.
                var list = GetResolvedType() as List<SymbolType>;

                if (list.Count() > 1)
                {
                    form.AddNewLine(true);
                    form.IncIndent(1);
                    foreach (var item in list)
                    {
                        if (item != this)
                        {
                            form.AddAuto(item.HdlCode(options), item);
                            form.AddNewLine(true);
                        }
                    }
                    form.DecIndent(1);
                    form.RemoveTrailingEmptyLines();
                }
            }

            return form;
        }

        public override string HdlCode(uint options = 0)
        {
            var b = new StringBuilder();
            if (IsGeneric) b.Append("(generic) ");

            if (Classification == TypeClassification.Alias)
            {
                // Aliases render as "alias N is Base;" and return early, skipping every category
                // branch.
                b.Append($"alias {Name} is {BaseTypeName};");
                return b.ToString();
            }

            // The lowered classification gives "type" or "subtype".
            b.Append($"{Classification.ToString().ToLowerFast()} ");
            b.Append(Name.Value);

            if (Category.MatchesAnyOf(TypeCategory.Access, TypeCategory.Other, TypeCategory.Range, TypeCategory.File, TypeCategory.Array))
            {
                b.Append(" is " + TypeDefinition + ";");
            }
            else if (Category == TypeCategory.Enum)
            {
                // e.g. literals red and green give " (red, green);"; the last two characters
                // removed are the trailing ", ".
                var enums = " (";
                foreach (var item in _children)
                {
                    enums += item.Name + ", ";
                }
                enums = enums.Substring(0, enums.Length - 2) + ")";

                b.Append(enums + ";");
            }
            else if (Category == TypeCategory.None)
            {
                b.Append(";");
            }
            else if (Category == TypeCategory.Record)
            {
                // Field names are padded to the longest name so the colons line up; with fields a
                // and count, a gets four spaces of padding.
                int max = _children.GetMaxNameLength();
                b.Append(" is " + TypeDefinition);
                b.Append(Environment.NewLine);
                b.Append("record");
                foreach (var item in _children)
                {
                    var signal = item as SymbolSignal;
                    b.Append(Environment.NewLine);
                    b.Append(Indent + signal.Name + "".PadRight(max - signal.Name.Length) + " : " + signal.Type + ";");
                }
                b.Append(Environment.NewLine);
                b.Append("end record;");
            }
            else if (Category == TypeCategory.Units)
            {
                int max = _children.GetMaxNameLength();
                b.Append(" is " + TypeDefinition);
                b.Append(Environment.NewLine);
                b.Append("units");
                foreach (var item in _children)
                {
                    var unit = item as SymbolUnit;
                    b.Append(Environment.NewLine + Indent);
                    // A unit with both a factor and a base unit renders as "ns = 1000 ps;". A unit
                    // missing either renders as just its name.
                    if (!string.IsNullOrEmpty(unit.Factor) && !string.IsNullOrEmpty(unit.BaseUnit))
                    {
                        b.Append(unit.Name.Value + "".PadRight(max - unit.Name.Length));
                        b.Append(" = " + unit.Factor + " " + unit.BaseUnit + ";");
                    }
                    else
                    {
                        b.Append(unit.Name + ";");
                    }
                }
                b.Append(Environment.NewLine);
                b.Append("end units;");
            }
            else if (Category == TypeCategory.ProtectedBody || Category == TypeCategory.ProtectedHead)
            {
                // Each child prints its own HdlCode indented, and the block is closed by "end
                // protected;" or "end protected body;".
                b.Append(" is " + Category.DisplayName);
                foreach (var item in _children)
                {
                    b.Append(Environment.NewLine);
                    b.Append(Indent + item.HdlCode(options));
                }
                b.Append(Environment.NewLine);
                b.Append("end " + Category.DisplayName + ";");
            }

            return b.ToString();
        }

        public SymbolType GetCorrespondingProtectedType()
        {
            return _protectedType.Value;
        }

        /// <summary>
        /// A head looks for the body scope with the same name in the same library, and every other
        /// category looks for a head scope. The scope's associated symbol is returned only when it
        /// is a SymbolType.
        /// </summary>
        private SymbolType CalculateCorrespondingProtectedType()
        {
            SymbolType ret = null;
            if (Category == TypeCategory.ProtectedHead)
                ret = V3sCore.ScopeTreeManager.FindScopeByNameAndType(Name, Dravotro.Core.Scope.ScopeType.ProtectedTypeBody, Library)?.AssociatedSymbol as SymbolType;
            else
                ret = V3sCore.ScopeTreeManager.FindScopeByNameAndType(Name, Dravotro.Core.Scope.ScopeType.ProtectedTypeHead, Library)?.AssociatedSymbol as SymbolType;
            return ret;
        }

        public VhdlSymbolList GetAllFieldNamesRecursively()
        {
            return _allFields.Value;
        }

        /// <summary>
        /// Gathers the fields of every record in the resolved chain, then of record types reached
        /// through those fields. Because records grows while it is being iterated, nested records
        /// are visited breadth-first, and AddDistinct keeps a record from being visited twice. For
        /// example, record R with field p of record type Q (fields x, y) yields R's fields, then x
        /// and y.
        /// </summary>
        private VhdlSymbolList CalcluateAllFieldNamesRecursively()
        {
            VhdlSymbolList fields = new VhdlSymbolList();
            List<SymbolType> records = new List<SymbolType>();

            // collect all record types of the resolved type chain
            GetResolvedType().Where(it => it.Category == TypeCategory.Record).ForEach(it => records.AddDistinct(it));

            // iterate over this list: collect all sub-composites
            for (int i = 0; i < records.Count; i++)
            {
                var item = records[i];
                if (item != null)
                {
                    fields.Add(item._children);

                    foreach (var x in item._children)
                    {
                        var y = (x as SymbolSignal)?.GetCorrespondingType();
                        if (y?.Category == TypeCategory.Record)
                        {
                            records.AddDistinct(y);
                        }
                    }
                }
            }

            return fields;
        }
    }
}
