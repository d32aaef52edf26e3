/*
 * Represents one unit literal declared inside a VHDL physical type, keeping the parent type, an
 * optional scale factor and base unit, and renders it as declaration text, quick info and a short
 * signature.
 */
using Dravotro.Common;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.LanguagePackage.VHDL.Parser;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
	public class SymbolUnit : VhdlSymbolBase
	{
		public SymbolUnit(SymbolType parent, SourceLocation location, V3sCiString name, V3sCiString factor, V3sCiString baseUnit, V3sFlatTreeNode treeNode) : base(location, name, parent, null, null, false, "", treeNode)
		{
			Factor = factor.NullToEmpty();
			BaseUnit = baseUnit.NullToEmpty();
		}

		public V3sCiString Factor { get; }

		public V3sCiString BaseUnit { get; }

		public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlEnumeration;

		public override int GlyphIndex => 15;

		public override SymbolTypeID TypeId => SymbolTypeID.Unit;

		/// <summary>
		/// With both factor and base unit, e.g. name "ns", factor "1000", base "ps", this yields
		/// "ns = 1000 ps;"; otherwise only the name, as in "fs;".
		/// </summary>
		public override string HdlCode(uint options = 0)
		{
			var hdl = "";
			if (!string.IsNullOrEmpty(Factor) && !string.IsNullOrEmpty(BaseUnit))
			{
				hdl += Name.Value;
				hdl += " = ";
				hdl += Factor.Value + " " + BaseUnit.Value;
			}
			else
			{
				hdl += Name.Value;
			}

			hdl += ";";
			return hdl;
		}

		public override VhdlFormatter QuickinfoFormatter(uint options = 0)
		{
			var f = new VhdlFormatter();
			f.AddKeyword("unit literal ");
			f.AddAuto(HdlCode(options), this);
			f.AddNewLine(true);
			// The defining physical type's own quick info is appended one indent level deeper only
			// when this setting is on.
			if (V3sCore.Settings.General.QuickinfoShowDefinedIn)
			{
				f.IncIndent(1);
				f.Add(Parent.QuickinfoFormatter(options));
			}
			return f;
		}

		public override string ShortSignature(uint options = 0)
		{
			// Example: "ns (type time): physical unit".
			return Name.Value + " (type " + Parent.Name.Value + "): physical unit";
		}
	}
}
