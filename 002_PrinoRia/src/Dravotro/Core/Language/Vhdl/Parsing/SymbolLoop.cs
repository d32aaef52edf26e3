/*
 * Models a for, while or plain VHDL loop as a symbol. Its name comes from its label when one
 * exists, or from its source location otherwise. The loop produces no HDL code and turns quickinfo
 * off, so its text appears only through ShortSignature.
 */
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.LanguagePackage.VHDL.Parser;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
	public class SymbolLoop : VhdlSymbolBase
	{
		public enum LoopType
		{
			For,
			While,
			Loop
		}

		public SymbolLabel Label { get; }
		private LoopType _loopType = LoopType.For;

		public SymbolLoop(VhdlCodeScope scope, SourceLocation location, SymbolLabel label, LoopType loopType, V3sFlatTreeNode treeNode)
			: base(location, GetName(label, location), null, scope, null, false, "", treeNode)
		{
			// A missing label is replaced by SymbolLabel.InvalidLabel, and the label is then
			// linked back to this loop as its block.
			Label = label ?? SymbolLabel.InvalidLabel;
			_loopType = loopType;
			Label?.SetAssociatedBlock(this);
		}

		/// <summary>
		/// A label named outer gives "outer_loop". With no label, or a label with an empty name,
		/// the result is "loop " followed by the location's string form.
		/// </summary>
		private static string GetName(SymbolLabel label, SourceLocation location)
		{
			if (!string.IsNullOrEmpty(label?.Name.Value))
			{
				return label.Name.Value + "_loop";
			}
			return "loop " + location;
		}


		#region Overrides of Symbol

		public override V3sTokenColor TokenColorIndex { get { return V3sTokenColor.VhdlIdentifier; } }
		public override SymbolTypeID TypeId { get { return SymbolTypeID.Loop; } }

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

		/// <summary>
		/// A labelled loop shows its label, a colon, the loop type's text and "-loop". An
		/// unlabelled one shows its generated name wrapped in backslashes.
		/// </summary>
		public override string ShortSignature(uint options = 0)
		{
			string sig = "";
			if (Label != null && !string.IsNullOrEmpty(Label.Name.Value))
			{
				sig += Label.Name.Value;
			}
			else
			{
				sig += "\\" + Name + "\\";
			}
			sig += ": " + _loopType.ToStringCached() + "-loop";
			return sig;
		}
		
		public override bool EnableQuickinfo { get { return false; } }

		#endregion
	}
}
