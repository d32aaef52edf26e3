using Dravotro.Common;
using Dravotro.Core.Misc;
using Dravotro.Core.Scope;
using Dravotro.Core.Streams;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.LanguagePackage.VHDL.Parser;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
	/// <summary>
	/// Symbol for one unit of a physical type; Factor and BaseUnit are empty for the primary unit,
	/// which has no conversion.
	/// </summary>
	public class SymbolUnit : VhdlSymbolBase
	{
		public SymbolUnit(SymbolType parent, SourceLocation location, DravotroCiString name, DravotroCiString factor, DravotroCiString baseUnit, DravotroFlatTreeNode treeNode) : base(location, name, parent, null, null, false, "", treeNode)
		{
			Factor = factor.NullToEmpty();
			BaseUnit = baseUnit.NullToEmpty();
		}

		public DravotroCiString Factor { get; }

		public DravotroCiString BaseUnit { get; }

		public override DravotroTokenColor TokenColorIndex => DravotroTokenColor.VhdlEnumeration;

		public override int GlyphIndex => 15;

		public override SymbolTypeID TypeId => SymbolTypeID.Unit;

		public override string HdlCode(uint options = 0)
		{
			var hdl = "";
			// Both parts must be present to print a secondary unit such as "ns = 1000 ps;";
			// otherwise only the name is printed, e.g. "fs;".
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
			// The defining physical type is appended as nested, indented quick info only when the
			// setting asks for it.
			if (DravotroCore.Settings.General.QuickinfoShowDefinedIn)
			{
				f.IncIndent(1);
				f.Add(Parent.QuickinfoFormatter(options));
			}
			return f;
		}

		public override string ShortSignature(uint options = 0)
		{
			return Name.Value + " (type " + Parent.Name.Value + "): physical unit";
		}
	}
}
