/*
 * Defines three VHDL symbol kinds on top of VhdlSymbolBase: configuration declarations,
 * default-value assignments and plain keywords. Each passes its name and tree node to the base
 * with the remaining slots left empty. Each then supplies its own type ID and token color, plus
 * two text forms: ShortSignature for compact listings and HdlCode for a VHDL-like rendering.
 */
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Parser;

#pragma warning disable 659

namespace Dravotro.Core.Language.Vhdl.Parsing
{
	#region Misc stuff

	/// <summary>
	/// Symbol for a configuration unit; the bound entity name is stored here because the base
	/// constructor only receives the configuration's own name.
	/// </summary>
	public class SymbolConfiguration : VhdlSymbolBase
	{
		public V3sCiString EntityName { get; }

		public SymbolConfiguration(SourceLocation location, V3sCiString name, V3sCiString entityName, V3sFlatTreeNode treeNode) : 
			base(location, name, null, null, null, false, "", treeNode)
		{
			EntityName = entityName;
		}
		
		public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlHierarchy;
		public override int GlyphIndex => 39;
		public override SymbolTypeID TypeId => SymbolTypeID.Configuration;

		#region Public/Override methods

		public override string ShortSignature(uint options = 0)
		{
			return Name.Value + ": configuration";
		}

		/// <summary>
		/// Rebuilds the declaration head, e.g. name cfg_top with entity top gives "configuration
		/// cfg_top of top;".
		/// </summary>
		public override string HdlCode(uint options = 0)
		{
			return "configuration " + Name.Value + " of " + EntityName.Value + ";";
		}
		#endregion
	}

	public class SymbolDefaultAssignment : VhdlSymbolBase
	{
		/// <summary>
		/// Coloring follows the signal category, so a default assignment is colored like a signal
		/// of the same category.
		/// </summary>
		public override V3sTokenColor TokenColorIndex => SymbolSignal.GetTokenColor(Category);
		public SymbolSignal.SignalCategory Category { get; }

		/// <summary>
		/// The base type string becomes the symbol's name, which is why ShortSignature prints it
		/// before the fixed suffix.
		/// </summary>
		public SymbolDefaultAssignment(string base_type, SourceLocation location, SymbolSignal.SignalCategory category, V3sFlatTreeNode treeNode) : 
			base(location, (V3sCiString)base_type, null, null, null, false, "", treeNode)
		{
			Category = category;
		}

		public override SymbolTypeID TypeId => SymbolTypeID.DefaultAssignment;

		#region Public/Override methods
		/// <summary>
		/// There is no separate VHDL form for this symbol, so the short signature is reused.
		/// </summary>
		public override string HdlCode(uint options = 0)
		{
			return ShortSignature(options);
		}

		public override string ShortSignature(uint options = 0)
		{
			return Name.Value + ": " + "default_value_assignment";
		}
		#endregion
	}

	#endregion

	#region Standard stuff

	public class SymbolKeyword : VhdlSymbolBase
	{
		/// <summary>
		/// File Token constructor (used to create Custom intellisense entries)
		/// </summary>
		/// <param name="name"></param>
		public SymbolKeyword(V3sCiString name) : base(new SourceLocation(), name, null, null, null, false, "", null)
		{
		}

		/// <summary>
		/// Completion inserts the bare keyword text rather than a decorated signature.
		/// </summary>
		public override string CodeCompletionName => (string)Name;
		public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlKeywordSet1;
		public override int GlyphIndex => (int)GlyphID.Keyword;
		public override SymbolTypeID TypeId => SymbolTypeID.Keyword;

		public override string HdlCode(uint options = 0)
		{
			return Name.Value + " (keyword)";
		}

		public override string ShortSignature(uint options = 0)
		{
			return Name.Value;
		}

		#region Public methods
		/// <summary>
		/// Wraps a plain string in the case-insensitive name type and builds the keyword symbol
		/// from it.
		/// </summary>
		public static SymbolKeyword FromString(string name)
		{
			return new SymbolKeyword((V3sCiString)name);
		}

		#endregion
	}
	
	#endregion
}
