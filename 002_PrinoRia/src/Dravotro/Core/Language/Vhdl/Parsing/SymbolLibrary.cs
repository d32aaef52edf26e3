/*
 * Represents a VHDL library clause as a symbol that renders as "library name;" in HDL code and
 * "name: library" in short signatures. Quickinfo is offered only for a library named work, and
 * only when the strict-work setting is on.
 */
using Dravotro.Common;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.LanguagePackage.VHDL.Parser;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
	public class SymbolLibrary : VhdlSymbolBase
	{
		public SymbolLibrary(SourceLocation location, V3sCiString name, V3sFlatTreeNode treeNode) :
			base(location, name, null, null, null, false, "", treeNode)
		{
		}

		#region Overrides of Symbol

		public override V3sTokenColor TokenColorIndex { get { return V3sTokenColor.VhdlHierarchy; } }
		public override int GlyphIndex { get { return (int)GlyphID.Library; } }
		public override SymbolTypeID TypeId { get { return SymbolTypeID.Library; } }

		public override string HdlCode(uint options = 0)
		{
			return "library " + Name.Value + ";";
		}

		public override string ShortSignature(uint options = 0)
		{
			return Name.Value + ": library";
		}

		public override VhdlFormatter QuickinfoFormatter(uint options = 0)
		{
			var format = new VhdlFormatter();
			// When a file refers to work but its scope belongs to another library, the tooltip
			// adds the real library name under the clause. In every other case the formatter comes
			// back empty.
			if (V3sCore.Settings.Vhdl.StrictWork && Name == "work" && Scope.Library != "work")
			{
				format.AddAuto(HdlCode(options));
				format.AddNewLine();
				format.IncIndent(1);
				format.AddAuto("library " + Scope.Library + "; -- library referenced by 'work' in this file");
			}
			return format;
		}

		/// <summary>
		/// This matches the first two tests in QuickinfoFormatter, but the third test, the scope's
		/// library, can still leave the tooltip empty.
		/// </summary>
		public override bool EnableQuickinfo { get { return V3sCore.Settings.Vhdl.StrictWork && Name == "work"; } }

		#endregion
	}
}
