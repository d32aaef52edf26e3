/*
 * Defines the editor's token color categories as static instances of a class built on V3sEnumBase,
 * each tagged with an HDL language. IsIdentifier, IsKeyword and IsComment test an instance against
 * fixed groups of these instances through MatchesAnyOf. VhdlColors and VerilogColors filter GetAll
 * by the Language tag. V3sConversions turns an instance into the editor's TokenColor by casting
 * Value, and back by looking up that integer with Get, so the values the instances receive must
 * line up with that enum.
 */
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;

namespace Dravotro.Core.Types {
	/// <summary>
	/// Sealed, so categories come only from the static fields below or from the public constructor.
	/// </summary>
	public sealed class V3sTokenColor : V3sEnumBase<V3sTokenColor> {
		/// <summary>
		/// Instances made through this public constructor carry Language Undefined, so they appear
		/// in neither VhdlColors nor VerilogColors.
		/// </summary>
		public V3sTokenColor() : base() {
			Language = HdlLanguageType.Undefined;
		}
		/// <summary>
		/// The two private constructors are the only ones that set a real Language; without a
		/// display name, only the name is passed to the base.
		/// </summary>
		private V3sTokenColor(string name, HdlLanguageType lang) : base(name) {
			Language = lang;
		}
		private V3sTokenColor(string name, HdlLanguageType lang, string displayName) : base(name, displayName) {
			Language = lang;
		}
		/// <summary>
		/// Set only by the constructors and read by the two filtered lists below.
		/// </summary>
		public HdlLanguageType Language { get; }

		public bool IsIdentifier {
			// Covers the plain and extended identifiers of both languages; VerilogSystemIdentifier
			// is not in this group, so it reports false.
			get => this.MatchesAnyOf(VhdlIdentifier, VhdlExtendedIdentifier, VerilogExtendedIdentifier, VerilogIdentifier);
		}
		public bool IsKeyword {
			// Only the two keyword sets of each language count; VerilogDirective and every other
			// category report false.
			get => this.MatchesAnyOf(VhdlKeywordSet1, VhdlKeywordSet2, VerilogKeywordSet1, VerilogKeywordSet2);
		}
		public bool IsComment {
			// VhdlIpProtection counts as a comment here, alongside the VHDL and Verilog comment
			// categories.
			get => this.MatchesAnyOf(VhdlComment, VhdlIpProtection, VerilogComment);
		}
		public static IEnumerable<V3sTokenColor> VhdlColors {
			// Where is deferred, so the filter runs over GetAll each time the result is enumerated
			// rather than once.
			get => GetAll().Where(it => it.Language == HdlLanguageType.Vhdl);
		}
		public static IEnumerable<V3sTokenColor> VerilogColors {
			get => GetAll().Where(it => it.Language == HdlLanguageType.Verilog);
		}

		/// <summary>
		/// Text is tagged as VHDL and has no display name, so it is listed among VhdlColors but not
		/// VerilogColors.
		/// </summary>
		public static readonly V3sTokenColor Text = new V3sTokenColor("Text", HdlLanguageType.Vhdl);

		/// <summary>
		/// Display names repeat between the two languages, for instance "Keywords (Set 1)" for both
		/// keyword sets, so only the name and Language tell the two apart.
		/// </summary>
		public static readonly V3sTokenColor VhdlKeywordSet1 = new V3sTokenColor("VhdlKeywordSet1", HdlLanguageType.Vhdl, "Keywords (Set 1)");
		public static readonly V3sTokenColor VhdlKeywordSet2 = new V3sTokenColor("VhdlKeywordSet2", HdlLanguageType.Vhdl, "Keywords (Set 2)");
		public static readonly V3sTokenColor VhdlComment = new V3sTokenColor("VhdlComment", HdlLanguageType.Vhdl, "Comments");
		public static readonly V3sTokenColor VhdlIdentifier = new V3sTokenColor("VhdlIdentifier", HdlLanguageType.Vhdl, "Identifiers");
		public static readonly V3sTokenColor VhdlString = new V3sTokenColor("VhdlString", HdlLanguageType.Vhdl, "Strings");
		public static readonly V3sTokenColor VhdlNumber = new V3sTokenColor("VhdlNumber", HdlLanguageType.Vhdl, "Numbers");
		public static readonly V3sTokenColor VhdlOperator = new V3sTokenColor("VhdlOperator", HdlLanguageType.Vhdl, "Operators");
		public static readonly V3sTokenColor VhdlSubroutineCall = new V3sTokenColor("VhdlSubroutineCall", HdlLanguageType.Vhdl, "Procedures/Functions");
		public static readonly V3sTokenColor VhdlType = new V3sTokenColor("VhdlType", HdlLanguageType.Vhdl, "Types");
		public static readonly V3sTokenColor VhdlEnumeration = new V3sTokenColor("VhdlEnumeration", HdlLanguageType.Vhdl,"Enumerations");
		public static readonly V3sTokenColor VhdlLabel = new V3sTokenColor("VhdlLabel", HdlLanguageType.Vhdl, "Labels");
		public static readonly V3sTokenColor VhdlHierarchy = new V3sTokenColor("VhdlHierarchy", HdlLanguageType.Vhdl, "Hierarchy Names");
		public static readonly V3sTokenColor VhdlDelimiter = new V3sTokenColor("VhdlDelimiter", HdlLanguageType.Vhdl, "Delimiters");
		public static readonly V3sTokenColor VhdlBitstring = new V3sTokenColor("VhdlBitstring", HdlLanguageType.Vhdl, "Bitstrings");
		public static readonly V3sTokenColor VhdlCharacter = new V3sTokenColor("VhdlCharacter", HdlLanguageType.Vhdl, "Characters");
		/// <summary>
		/// VhdlError has no Verilog counterpart in this list.
		/// </summary>
		public static readonly V3sTokenColor VhdlError = new V3sTokenColor("VhdlError", HdlLanguageType.Vhdl, "Errors");
		public static readonly V3sTokenColor VhdlExtendedIdentifier = new V3sTokenColor("VhdlExtendedIdentifier", HdlLanguageType.Vhdl, "Extended Identifiers");
		public static readonly V3sTokenColor VhdlAttribute = new V3sTokenColor("VhdlAttribute", HdlLanguageType.Vhdl, "Attributes");

		/// <summary>
		/// These VHDL categories follow a blank line and cover declared objects: signals,
		/// variables, generics, constants and port signals.
		/// </summary>
		public static readonly V3sTokenColor VhdlSignal = new V3sTokenColor("VhdlSignal", HdlLanguageType.Vhdl, "Signals");
		public static readonly V3sTokenColor VhdlVariable = new V3sTokenColor("VhdlVariable", HdlLanguageType.Vhdl, "Variables");
		public static readonly V3sTokenColor VhdlGeneric = new V3sTokenColor("VhdlGeneric", HdlLanguageType.Vhdl, "Generics");
		public static readonly V3sTokenColor VhdlConstant = new V3sTokenColor("VhdlConstant", HdlLanguageType.Vhdl, "Constants");
		public static readonly V3sTokenColor VhdlPortSignal = new V3sTokenColor("VhdlPortSignal", HdlLanguageType.Vhdl, "Port Signals");
		public static readonly V3sTokenColor VhdlIpProtection = new V3sTokenColor("VhdlIpProtection", HdlLanguageType.Vhdl, "IP Protection");

		/// <summary>
		/// The Verilog categories mirror many VHDL ones as separate instances, and add categories
		/// with no VHDL counterpart here, such as time literals, directives and delays.
		/// </summary>
		public static readonly V3sTokenColor VerilogKeywordSet1 = new V3sTokenColor("VerilogKeywordSet1", HdlLanguageType.Verilog, "Keywords (Set 1)");
		public static readonly V3sTokenColor VerilogKeywordSet2 = new V3sTokenColor("VerilogKeywordSet2", HdlLanguageType.Verilog, "Keywords (Set 2)");
		public static readonly V3sTokenColor VerilogComment = new V3sTokenColor("VerilogComment", HdlLanguageType.Verilog, "Comments");
		public static readonly V3sTokenColor VerilogIdentifier = new V3sTokenColor("VerilogIdentifier", HdlLanguageType.Verilog, "Identifiers");
		public static readonly V3sTokenColor VerilogSystemIdentifier = new V3sTokenColor("VerilogSystemIdentifier", HdlLanguageType.Verilog, "System Identifiers");
		public static readonly V3sTokenColor VerilogString = new V3sTokenColor("VerilogString", HdlLanguageType.Verilog, "Strings");
		public static readonly V3sTokenColor VerilogNumber = new V3sTokenColor("VerilogNumber", HdlLanguageType.Verilog, "Numbers");
		public static readonly V3sTokenColor VerilogTimeLiteral = new V3sTokenColor("VerilogTimeLiteral", HdlLanguageType.Verilog,"Time Literals");
		public static readonly V3sTokenColor VerilogOperator = new V3sTokenColor("VerilogOperator", HdlLanguageType.Verilog, "Operators");
		public static readonly V3sTokenColor VerilogFunction = new V3sTokenColor("VerilogFunction", HdlLanguageType.Verilog, "Functions/Tasks");
		public static readonly V3sTokenColor VerilogHierarchy = new V3sTokenColor("VerilogHierarchy", HdlLanguageType.Verilog, "Hierarchy Names");
		public static readonly V3sTokenColor VerilogDelimiter = new V3sTokenColor("VerilogDelimiter", HdlLanguageType.Verilog, "Delimiters");
		public static readonly V3sTokenColor VerilogExtendedIdentifier = new V3sTokenColor("VerilogExtendedIdentifier", HdlLanguageType.Verilog, "Extended Identifiers");
		public static readonly V3sTokenColor VerilogRegSignal = new V3sTokenColor("VerilogRegSignal", HdlLanguageType.Verilog, "Register Definitions");
		public static readonly V3sTokenColor VerilogWireSignal = new V3sTokenColor("VerilogWireSignal", HdlLanguageType.Verilog, "Wire Definitions");
		public static readonly V3sTokenColor VerilogPortSignal = new V3sTokenColor("VerilogPortSignal", HdlLanguageType.Verilog, "Port Signals");
		public static readonly V3sTokenColor VerilogParam = new V3sTokenColor("VerilogParam", HdlLanguageType.Verilog, "Parameter Declarations");
		public static readonly V3sTokenColor VerilogLocalParam = new V3sTokenColor("VerilogLocalParam", HdlLanguageType.Verilog, "Local Parameter Declarations");
		public static readonly V3sTokenColor VerilogSpecParam = new V3sTokenColor("VerilogSpecParam", HdlLanguageType.Verilog, "SpecParam Declarations");
		public static readonly V3sTokenColor VerilogDirective = new V3sTokenColor("VerilogDirective", HdlLanguageType.Verilog, "Compiler Directives");
		public static readonly V3sTokenColor VerilogSystemFunction = new V3sTokenColor("VerilogSystemFunction", HdlLanguageType.Verilog, "System Functions");
		public static readonly V3sTokenColor VerilogAttribute = new V3sTokenColor("VerilogAttribute", HdlLanguageType.Verilog, "Attributes");
		/// <summary>
		/// From here on, the display names are longer descriptions rather than short labels.
		/// </summary>
		public static readonly V3sTokenColor VerilogVariable = new V3sTokenColor("VerilogVariable", HdlLanguageType.Verilog, "Local variables within functions etc.");
		public static readonly V3sTokenColor VerilogMemberVariable = new V3sTokenColor("VerilogMemberVariable", HdlLanguageType.Verilog, "Member variables of classes");
		public static readonly V3sTokenColor VerilogPortVariable = new V3sTokenColor("VerilogPortVariable", HdlLanguageType.Verilog, "Port-variables within classes (eg. function parameters)");
		public static readonly V3sTokenColor VerilogType = new V3sTokenColor("VerilogType", HdlLanguageType.Verilog, "Types, structs, interfaces, classes");
		public static readonly V3sTokenColor VerilogConstant = new V3sTokenColor("VerilogConstant", HdlLanguageType.Verilog, "Constants within classes");
		public static readonly V3sTokenColor VerilogEnumeration = new V3sTokenColor("VerilogEnumeration", HdlLanguageType.Verilog, "Enumerations");
		public static readonly V3sTokenColor VerilogDelay = new V3sTokenColor("VerilogDelay", HdlLanguageType.Verilog, "Delays");
		public static readonly V3sTokenColor VerilogLabel = new V3sTokenColor("VerilogLabel", HdlLanguageType.Verilog, "Labels");
		public static readonly V3sTokenColor VerilogOption = new V3sTokenColor("VerilogOption", HdlLanguageType.Verilog, "Options in CoverGroups");
		/// <summary>
		/// VerilogOption and VerilogBin are declared last; their display names tie them to cover
		/// groups.
		/// </summary>
		public static readonly V3sTokenColor VerilogBin = new V3sTokenColor("VerilogBin", HdlLanguageType.Verilog, "Bins in CoverGroups");
	}
}
