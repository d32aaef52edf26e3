/*
 * Represents VHDL objects as a single symbol type: signals, variables, constants, generics, files,
 * ports, loop variables and record fields. Two enum-like classes give each object its category and
 * port mode. The constructor turns category, mode and default value into read/write flags. The
 * category and generic status then choose the token color and glyph. HDL code is assembled from
 * category, name, mode, type and default value. Quickinfo can add the resolved base type and the
 * defining module or record type. The base type is resolved through a V3sConditional wrapping
 * CalculateCorrespondingType.
 */
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.LanguagePackage.VHDL.Parser;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
	public class SymbolSignal : VhdlSymbolBase
	{
		/// <summary>
		/// Display names feed ShortSignature and HdlCode in lowercase. The entries built with only
		/// a name leave the display text to V3sEnumBase.
		/// </summary>
		public class SignalCategory : V3sEnumBase<SignalCategory>
		{
			public static readonly SignalCategory None = new SignalCategory("None", "");
			public static readonly SignalCategory RecordField = new SignalCategory("RecordField", "record signal");
			public static readonly SignalCategory LoopVariable = new SignalCategory("LoopVariable", "loop variable");
			public static readonly SignalCategory SharedVariable = new SignalCategory("SharedVariable", "shared variable");
			public static readonly SignalCategory PortSignal = new SignalCategory("PortSignal", "port signal");
			public static readonly SignalCategory PortVariable = new SignalCategory("PortVariable", "port variable");
			public static readonly SignalCategory PortConstant = new SignalCategory("PortConstant", "port constant");
			public static readonly SignalCategory PortFile = new SignalCategory("PortFile", "port file");
			public static readonly SignalCategory Signal = new SignalCategory("Signal");
			public static readonly SignalCategory Variable = new SignalCategory("Variable");
			public static readonly SignalCategory Constant = new SignalCategory("Constant");
			public static readonly SignalCategory Generic = new SignalCategory("Generic");
			public static readonly SignalCategory File = new SignalCategory("File");

			public SignalCategory()
			{

			}

			private SignalCategory(string name)
				: base(name)
			{ }

			private SignalCategory(string name, string displayName)
				: base(name, displayName)
			{ }

			/// <summary>
			/// These groups overlap. PortConstant counts as both constant and port, PortVariable as
			/// both port and variable, and PortFile as both port and file.
			/// </summary>
			public bool IsConstant() { return this.MatchesAnyOf(Generic, Constant, PortConstant); }
			public bool IsPort() { return this.MatchesAnyOf(PortConstant, PortFile, PortSignal, PortVariable); }
			public bool IsVariable() { return this.MatchesAnyOf(PortVariable, Variable, SharedVariable, LoopVariable); }
			public bool IsSignal() { return this.MatchesAnyOf(PortSignal, Signal); }
			public bool IsFile() { return this.MatchesAnyOf(PortFile, File); }
		}

		public class SignalModifier : V3sEnumBase<SignalModifier>
		{
			public static readonly SignalModifier None = new SignalModifier("None", "");
			public static readonly SignalModifier Input = new SignalModifier("Input", "in");
			public static readonly SignalModifier Output = new SignalModifier("Output", "out");
			public static readonly SignalModifier InOut = new SignalModifier("InOut", "inout");
			public static readonly SignalModifier Buffer = new SignalModifier("Buffer", "buffer");
			public static readonly SignalModifier Linkage = new SignalModifier("Linkage", "linkage");

			public SignalModifier()
			{

			}

			private SignalModifier(string name, string displayName)
				: base(name, displayName)
			{ }
		}

		public V3sCiString Type { get; }
		public V3sCiString BaseType { get; }
		public V3sCiString DefaultValue { get; }
		public SignalCategory Category { get; }
		public SignalModifier Modifier { get; }

		private readonly V3sConditional<SymbolType> _correspondingType;

		/// <summary>
		/// Lowercase names of standard and IEEE types. QuickinfoFormatter skips base-type
		/// resolution for these, comparing them against BaseType.Lower.
		/// </summary>
		private readonly HashSet<string> ExcludeTypes = new HashSet<string>
		{
			"std_logic", "std_ulogic", "std_logic_vector", "std_ulogic_vector",
			"boolean", "bit", "bit_vector", "integer", "natural", "positive", "real", "time",
			"integer_vector", "boolean_vector", "real_vector", "time_vector",
			"x01", "x01z", "ux01", "ux01z", "unsigned", "signed",
			"character"
		};

		public SymbolSignal(SourceLocation location, SignalCategory category, SignalModifier modifier, V3sCiString name, V3sCiString type, V3sCiString base_type, V3sCiString defaultValue, VhdlSymbolBase parent, V3sFlatTreeNode treeNode, bool isGeneric)
			: base(location, name, parent, null, null, isGeneric, "", treeNode)
		{
			Category = category;
			Type = type.NullToEmpty();
			DefaultValue = defaultValue.NullToEmpty();
			Modifier = modifier;
			BaseType = base_type.NullToEmpty();
			_correspondingType = new V3sConditional<SymbolType>(CalculateCorrespondingType, () => null);
			// A non-empty default value counts as a write, so such objects start flagged
			// WrittenTo.
			if (!string.IsNullOrEmpty(DefaultValue))
			{
				AddFlag(SymbolFlags.WrittenTo);
			}
			// In-mode objects are read-only. Out-mode objects are write-only unless the
			// OutputsReadable setting is on; inout, buffer and linkage get no flag here.
			if (Modifier == SignalModifier.Input)
			{
				AddFlag(SymbolFlags.IsReadOnly);
			}
			else if (Modifier == SignalModifier.Output && !V3sCore.Settings.Vhdl.OutputsReadable)
			{
				AddFlag(SymbolFlags.IsWriteOnly);
			}

			// Constants and port constants are read-only. Loop variables count as written, read
			// and read-only. Files, including port files, are read-only.
			if (Category.MatchesAnyOf(SignalCategory.Constant, SignalCategory.PortConstant))
			{
				AddFlag(SymbolFlags.IsReadOnly);
			}
			else if (Category == SignalCategory.LoopVariable)
			{
				AddFlag(SymbolFlags.WrittenTo);
				AddFlag(SymbolFlags.IsReadOnly);
				AddFlag(SymbolFlags.ReadFrom);
			}
			else if (category.IsFile())
			{
				AddFlag(SymbolFlags.IsReadOnly);
			}

			// Generics drop their mode only after the flag checks above, so a mode passed in for a
			// generic still sets its flags.
			if (Category == SignalCategory.Generic)
			{
				Modifier = SignalModifier.None;
			}
		}

		public bool ReadOnly { get { return (Flags & SymbolFlags.IsReadOnly) != 0; } }
		public bool WriteOnly { get { return (Flags & SymbolFlags.IsWriteOnly) != 0; } }

		public override SymbolTypeID TypeId { get { return SymbolTypeID.Signal; } }

		/// <summary>
		/// The mode's display text goes through Separate(" ") before the lowercased category name.
		/// A generic's mode is already None at this point.
		/// </summary>
		public override string ShortSignature(uint options = 0)
		{
			return Name.Value + ": "
				+ Modifier.DisplayName.Separate(" ") + Category.DisplayName.ToLowerFast();
		}

		public bool IsPortOrGeneric()
		{
			return Category.IsPort() || IsGeneric;
		}

		/// <summary>
		/// Any symbol marked generic is colored as a generic, whatever its category.
		/// </summary>
		public override V3sTokenColor TokenColorIndex { get { return !IsGeneric ? GetTokenColor(Category) : V3sTokenColor.VhdlGeneric; } }

		/// <summary>
		/// Ports are tested after the plain categories; the port categories do not overlap with
		/// those. None, loop variables, record fields and any other category all end as plain
		/// identifiers.
		/// </summary>
		public static V3sTokenColor GetTokenColor(SignalCategory category)
		{
			if (category == SignalCategory.Signal || category == SignalCategory.File) return V3sTokenColor.VhdlSignal;
			if (category == SignalCategory.Variable || category == SignalCategory.SharedVariable) return V3sTokenColor.VhdlVariable;
			if (category == SignalCategory.Constant) return V3sTokenColor.VhdlConstant;
			if (category.IsPort()) return V3sTokenColor.VhdlPortSignal;
			if (category == SignalCategory.Generic) return V3sTokenColor.VhdlGeneric;
			if (category == SignalCategory.None || category == SignalCategory.LoopVariable || category == SignalCategory.RecordField) return V3sTokenColor.VhdlIdentifier;
			return V3sTokenColor.VhdlIdentifier;
		}

		/// <summary>
		/// Generic status wins first. Only PortSignal gets mode-specific glyphs; buffer, linkage
		/// and no mode give the plain port glyph. Port variables, port constants, port files, loop
		/// variables and record fields fall through to SignalGeneral.
		/// </summary>
		public override int GlyphIndex
		{
			get
			{
				if (IsGeneric)
				{
					return (int)GlyphID.Generic;
				}
				else if (Category == SignalCategory.Constant)
				{
					return (int)GlyphID.Constant;
				}
				else if (Category == SignalCategory.File)
				{
					return (int)GlyphID.File;
				}
				else if (Category == SignalCategory.PortSignal)
				{
					if (Modifier == SignalModifier.Input)
					{
						return (int)GlyphID.PortIn;
					}
					else if (Modifier == SignalModifier.Output)
					{
						return (int)GlyphID.PortOut;
					}
					else if (Modifier == SignalModifier.InOut)
					{
						return (int)GlyphID.PortInOut;
					}
					else
					{
						return (int)GlyphID.Port;
					}
				}
				else if (Category == SignalCategory.SharedVariable)
				{
					return (int)GlyphID.SharedVar;
				}
				else if (Category == SignalCategory.Signal)
				{
					return (int)GlyphID.Signal;
				}
				else if (Category == SignalCategory.Variable)
				{
					return (int)GlyphID.Variable;
				}
				else
				{
					return (int)GlyphID.SignalGeneral;
				}
			}
		}

		public override string HdlCode(uint options = 0)
		{
			string code = "";
			// The in mode is left out of the code text, while every other mode prints its keyword.
			string mod = Modifier == SignalModifier.Input ? "" : Modifier.DisplayName;
			if (Category == SignalCategory.None)
			{
				code += Name.Value + ": ";
			}
			else
			{
				code += Category.DisplayName.ToLowerFast() + " " + Name.Value + ": ";
			}
			// Example: a PortSignal q with mode Output, type std_logic and default '0' becomes
			// "port signal q: out std_logic := '0';".
			if (mod.Length > 0)
			{
				code += mod + " ";
			}
			code += Type;
			if (!string.IsNullOrEmpty(DefaultValue))
			{
				// File declarations get the default text without ":=".
				if (Category != SignalCategory.File)
				{
					code += " :=";
				}
				code += " " + DefaultValue;
			}
			code += ";";
			// Check if the default value is mathmetical
			if (options == 0 && !string.IsNullOrEmpty(DefaultValue))
			{
				// This runs only when options is 0. The default is evaluated in this symbol's
				// scope, and the value is appended as a trailing comment only if the evaluator's
				// sanity check passes.
				var eval = new VhdlExpressionEvaluator(Scope, DefaultValue);
				if (eval.OutputSanityCheck())
				{
					code += " -- {" + Name.Value + " := " + eval.Value + "}";
				}
			}
			return code;
		}

		public override VhdlFormatter QuickinfoFormatter(uint options = 0)
		{
			var format = new VhdlFormatter();
			format.AddAuto(HdlCode(options), this);
			// The base type is resolved only when the setting is on, the base type is non-empty
			// and it is not one of ExcludeTypes. It is shown only if the result is a Type symbol.
			if (V3sCore.Settings.General.QuickinfoShowResolvedTypes
				&& !string.IsNullOrEmpty(BaseType) && !ExcludeTypes.Contains(BaseType.Lower))
			{
				var corType = GetCorrespondingType();
				if (corType != null && corType.TypeId == SymbolTypeID.Type)
				{
					format.AddNewLine();
					format.SetIndent(1);
					format.Add("-- The base type of the signal can be resolved to:", V3sTokenColor.VhdlComment);
					format.Add(corType.QuickinfoFormatter(options));
				}
			}
			if (V3sCore.Settings.General.QuickinfoShowDefinedIn)
			{
				// Ports and generics with a parent get the parent's short signature as their
				// defining module.
				if (Category.IsPort() || IsGeneric)
				{
					if (Parent != null)
					{
						format.RemoveTrailingEmptyLines();
						format.AddNewLine();
						format.SetIndent(1);
						format.Add("-- The symbol is defined in the following module:", V3sTokenColor.VhdlComment);
						format.AddNewLine(false);
						format.AddAuto(Parent.ShortSignature(options), Parent);
					}
				}
				// Record fields show the parent type's full quickinfo instead of a short
				// signature. A port or generic that is also a record field would get both
				// sections.
				if (Category == SignalCategory.RecordField && Parent != null)
				{
					format.RemoveTrailingEmptyLines();
					format.AddNewLine();
					format.SetIndent(1);
					format.Add("-- The record field is defined in the following type:", V3sTokenColor.VhdlComment);
					format.Add(Parent.QuickinfoFormatter(options));
				}
			}
			return format;
		}

		public SymbolType GetCorrespondingType()
		{
			return _correspondingType.Value;
		}

		/// <summary>
		/// The result is null when the base type is empty or no matching type or alias is found.
		/// </summary>
		private SymbolType CalculateCorrespondingType()
		{
			if (!BaseType.IsEmpty())
			{
				VhdlSymbolList list;
				// For subtypes, each symbol the base type resolves to is replaced by its own
				// resolved type when it is a signal. This chains through nested declarations.
				if (Type.Lower.EndsWith("subtype"))
				{
					list = Scope.ResolveSelectedName(BaseType).Select(it => (it as SymbolSignal)?.GetCorrespondingType() ?? it).ToVhdlList();
				}
				else if (BaseType.Value.Contains("."))
				{
					list = Scope.ResolveSelectedName(BaseType);
				}
				else
				{
					list = Scope.GetAllElements(BaseType, true, true);
				}
				// Only types and aliases are kept. Types that are forward declarations are
				// dropped, while aliases are kept and converted with SymbolType.AliasToType.
				var types = list.Where(it => it.TypeId == SymbolTypeID.Type || it.TypeId == SymbolTypeID.Alias)
					.Where(it => it.TypeId == SymbolTypeID.Alias || (it as SymbolType)?.IsForwardDeclaration == false)
					.Select(it => it.TypeId != SymbolTypeID.Alias ? it as SymbolType : SymbolType.AliasToType(it) as SymbolType)
					.ToList();
				if (types.Count > 1 && types[0].Category.IsProtectedType())
				{
					// Special case: protected type implementation overlaps declaration.
					// Take the head, not the body!
					return types.FirstOrDefault(x => x.Category == SymbolType.TypeCategory.ProtectedHead) ?? types[0];
				}
				// Outside the protected-type case, the first surviving candidate is returned, or
				// null if none are left.
				return types.FirstOrDefault();
			}
			return null;
		}
	}
}
