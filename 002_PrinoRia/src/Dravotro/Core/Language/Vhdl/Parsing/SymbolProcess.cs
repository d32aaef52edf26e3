/*
 * Represents a VHDL process as a symbol named after its label, or after its source line when it
 * has no label. It produces no HDL code and turns quickinfo off, so its visible text is the short
 * signature.
 */
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.LanguagePackage.VHDL.Parser;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
	public class SymbolProcess : VhdlSymbolBase
	{
		public SymbolLabel Label { get; }

		public SymbolProcess(VhdlCodeScope scope, SourceLocation location, SymbolLabel label, V3sFlatTreeNode treeNode)
			: base(location, GetName(label, location), null, scope, null, false, "", treeNode)
		{
			Label = label ?? SymbolLabel.InvalidLabel;
			Label?.SetAssociatedBlock(this);
		}

		private static string GetName(SymbolLabel label, SourceLocation location)
		{
			if (!string.IsNullOrEmpty(label?.Name.Value))
			{
				return label.Name.Value + "_process";
			}
			return "process (Line " + location.Line + ")";
		}
		
		#region Overrides of Symbol

		public override V3sTokenColor TokenColorIndex { get { return V3sTokenColor.VhdlIdentifier; } }
		public override SymbolTypeID TypeId { get { return SymbolTypeID.Process; } }
		public override int GlyphIndex { get { return (int)GlyphID.Process; } }

		public override bool EnableQuickinfo { get { return false; } }

		public override string HdlCode(uint options = 0)
		{
			return "";
		}

		public override VhdlFormatter QuickinfoFormatter(uint options = 0)
		{
			var format = new VhdlFormatter();
			format.AddAuto(ShortSignature(options), this);
			return format;
		}

		public override string ShortSignature(uint options = 0)
		{
			string sig = "";
			if (string.IsNullOrEmpty(Label?.Name.Value))
			{
				sig += Name.Value;
			}
			else
			{
				sig += Label.Name.Value;
			}
			sig += ": process";
			return sig;
		}

		#endregion
	}
}
