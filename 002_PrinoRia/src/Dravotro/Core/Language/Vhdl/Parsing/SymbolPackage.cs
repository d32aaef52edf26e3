/*
 * Represents a VHDL package head, package body or package instantiation as a symbol. It renders
 * HDL code, short signatures and quickinfo for each of these forms. Two related packages are
 * resolved through V3sConditional wrappers, each built on a private Calculate method with a null
 * fallback. For an instantiation, that is the generic package it instantiates, found through the
 * scope's selected-name resolution. For a head or body, it is the matching body or head, found by
 * name, scope type and library in the global scope tree. The quickinfo for an instantiation embeds
 * the resolved package's own quickinfo.
 */
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.LanguagePackage.VHDL.Parser;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
	public class SymbolPackage : VhdlSymbolBase
	{
		public enum PackageCategory
		{
			PackageHead,
			PackageBody
		}

		private readonly V3sCiString _instPkgName = V3sCiString.Empty;
		private readonly V3sCiString _pkgGeneric = V3sCiString.Empty;
		private readonly V3sConditional<SymbolPackage> _instantiatedPackage;
		private readonly V3sConditional<SymbolPackage> _correspondingPackage;

		/// <summary>
		/// Both public constructors route through this one. Missing instantiation and generic texts
		/// become empty strings, and the two lookups are wired to their Calculate methods.
		/// </summary>
		private SymbolPackage(SourceLocation location, V3sCiString name, V3sCiString instPkgName, V3sCiString generic, V3sFlatTreeNode treeNode, bool isGeneric, bool isInstantiated, PackageCategory cat)
			: base(location, name, null, null, null, isGeneric, "", treeNode)
		{
			Category = cat;
			IsInstantiated = isInstantiated;
			_instPkgName = instPkgName.NullToEmpty();
			_pkgGeneric = generic.NullToEmpty();
			_instantiatedPackage = new V3sConditional<SymbolPackage>(CalculateInstantiatedPackage, () => null);
			_correspondingPackage = new V3sConditional<SymbolPackage>(CalculateCorrespondingPkg, () => null);
		}

		/// <summary>
		/// Used for "package X is new Y" declarations. It always marks the symbol as instantiated
		/// and files it as a package head.
		/// </summary>
		public SymbolPackage(SourceLocation location, V3sCiString name, V3sCiString instPkgName, V3sCiString generic, V3sFlatTreeNode treeNode, bool isGeneric)
			: this(location, name, instPkgName, generic, treeNode, isGeneric, true, PackageCategory.PackageHead)
		{
		}

		/// <summary>
		/// Used for ordinary heads and bodies, which are never instantiated or generic and carry no
		/// instantiation text.
		/// </summary>
		public SymbolPackage(SourceLocation location, V3sCiString name, PackageCategory cat, V3sFlatTreeNode treeNode)
			: this (location, name, V3sCiString.Empty, V3sCiString.Empty, treeNode, false, false, cat)
		{
		}

		public PackageCategory Category { get; }
		
		public bool IsInstantiated { get; }

		#region Overrides of Symbol

		public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlHierarchy;
		public override int GlyphIndex => (int)GlyphID.Package;
		public override SymbolTypeID TypeId => SymbolTypeID.Package;

		/// <summary>Function returns the HDL code of the module.</summary>
		public override string HdlCode(uint options = 0)
		{
			if (IsInstantiated)
			{
				// For example, name p, instantiated package gen_pkg and generic text "generic map
				// (n => 4)" give "package p is new gen_pkg generic map (n => 4);".
				return "package " + Name.Value + " is new " + _instPkgName.Value + " " + _pkgGeneric + ";";
			}
			return "package " + (Category == PackageCategory.PackageHead ? "" : "body ") + Name.Value + ";";
		}

		public override string ShortSignature(uint options = 0)
		{
			if (IsInstantiated)
			{
				return Name.Value + ": package is new " + _instPkgName.Value;
			}
			return Name.Value + ": " + (Category == PackageCategory.PackageHead ? "package head" : "package body");
		}

		public override VhdlFormatter QuickinfoFormatter(uint options = 0)
		{
			var format = new VhdlFormatter();
			if (IsInstantiated)
			{
				format.AddAuto(HdlCode(options), this);
				format.AddNewLine();
				format.SetIndent(1);
				var pkgInst = GetInstantiatedPackage();
				if (pkgInst != null)
				{
					format.Add("-- The instantiated package is defined as:", V3sTokenColor.VhdlComment);
					format.Add(pkgInst.QuickinfoFormatter(options));
				}
			}
			else
			{
				// Generic children are listed inside a "generic (" block. Each child's HDL code is
				// stripped of "(generic) " and a leading "port ". The last entry loses its
				// trailing semicolon, so the block reads like a generic clause closed by ");".
				var scopes = new VhdlSymbolList(_children.Where(child => child.IsGeneric));
				if (scopes.Count > 0)
				{
					format.AddAuto(HdlCode(options).TrimEnd(';'), this);
					format.AddNewLine(false);
					format.AddAuto(Indent + "generic (", null);
					format.AddNewLine(false);
					foreach (var sym in scopes)
					{
						var hdlCode = sym.HdlCode(options);
						hdlCode = hdlCode.Replace("(generic) ", "");
						hdlCode = hdlCode.StartsWith("port ") ? hdlCode.Substring(5) : hdlCode;
						// The last entry is found by comparing each symbol with scopes.Last(), so
						// only that entry skips the line break.
						if (sym == scopes.Last())
						{
							hdlCode = hdlCode.TrimEnd(';');
							format.AddAuto(Indent + Indent + hdlCode, sym);
						}
						else
						{
							format.AddAuto(Indent + Indent + hdlCode, sym);
							format.AddNewLine(false);
						}
					}
					format.AddNewLine(false);
					format.AddAuto(Indent + ");");
				}
				else
				{
					format.AddAuto(HdlCode(options));
				}
			}
			return format;
		}

		#endregion

		public SymbolPackage GetInstantiatedPackage()
		{
			return _instantiatedPackage.Value;
		}

		private SymbolPackage CalculateInstantiatedPackage()
		{
			if (IsInstantiated)
			{
				// The instantiated name is resolved from this package's location, and only the
				// last resolved element is kept. A result that is invalid or not a package gives
				// null.
				return Scope.ResolveSelectedName(_instPkgName, Location).Last().InvalidToNull() as SymbolPackage;
			}
			return null;
		}

		public SymbolPackage GetCorrespondingPkg()
		{
			return _correspondingPackage.Value;
		}

		/// <summary>
		/// A head looks for a package body of the same name in the same library, and a body looks
		/// for the head. If either is not found, the result is null.
		/// </summary>
		private SymbolPackage CalculateCorrespondingPkg()
		{
			VhdlCodeScope scope;
			if (Category == PackageCategory.PackageHead)
			{
				scope = V3sCore.ScopeTreeManager.FindScopeByNameAndType(Name, ScopeType.PackageBody, Library);
			}
			else
			{
				scope = V3sCore.ScopeTreeManager.FindScopeByNameAndType(Name, ScopeType.PackageHead, Library);
			}
			return scope?.AssociatedSymbol as SymbolPackage;
		}
	}
}
