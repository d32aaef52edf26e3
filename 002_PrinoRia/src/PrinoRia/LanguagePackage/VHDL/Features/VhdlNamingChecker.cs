/*
 * Checks every symbol declared in a VHDL file against the configured naming rules and records a
 * SinkError for each one that fails. CheckFile walks all symbols of the file's scope tree, skips
 * components and anything inside a component declaration, and turns each symbol into a category
 * string, a modifier name, a base type category name and a list of type names. The base class's
 * CheckSymbol judges these values, and the same category string selects the rule affix quoted in
 * the error message. Errors collect in the inherited _errors list, all with the severity chosen in
 * the settings.
 */
using Microsoft.VisualStudio.Package;
using System;
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.ProjectPackage.Preferences;

namespace PrinoRia.LanguagePackage.VHDL.Features
{
    public class VhdlNamingChecker : V3sNamingChecker
    {
        public VhdlNamingChecker(V3sNamingSettings settings) : base(settings)
        {
        }

        public override void CheckFile(IV3sFileScope file)
        {
            // The severity comes from the settings once per file and is shared by every error this
            // call adds.
            Severity sv = _rules.NamingChecksSeverity.ToVsSeverity();
            VhdlFileScope vfile = file as VhdlFileScope;

            // A file without a parsed tree root yields no errors.
            if (vfile.Tree?.Root == null)
            {
                return;
            }

            foreach (VhdlSymbolBase symbol in vfile.Tree.Root.GetAllChildrenRecursive())
            {
                // These four values are reset for every symbol; a symbol kind the switch does not
                // handle keeps them empty when passed to CheckSymbol.
                List<V3sCiString> types = new List<V3sCiString>();
                string mods = "";
                string categories = "";
                string baseTypeName = "";

                // Components and the symbols declared inside a component declaration, such as its
                // ports, are left out of naming checks.
                if (symbol.TypeId == SymbolTypeID.Component || symbol.TreeNode.GetWalker().HasParentWithName(V3sNodeID.component_declaration))
                {
                    continue;
                }

                switch (symbol.TypeId)
                {
                    case SymbolTypeID.Signal:
                        SymbolSignal vsig = symbol as SymbolSignal;
                        SymbolType vStype = vsig.GetCorrespondingType();

                        if (vStype != null)
                        {
                            // The type name list holds each name from the type's resolution chain,
                            // plus the lowercase base type name when one is set.
                            types = vStype.GetResolvedType().Select(t_it => t_it.Name).ToList();

                            if (!string.IsNullOrEmpty(vStype.BaseTypeName?.Lower))
                            {
                                types.Add(vStype.BaseTypeName.Lower);
                            }

                            baseTypeName = vStype.Category.DisplayName;
                        }

                        // Signals are the only kind that pass a modifier and a type category name;
                        // every other branch sets them to empty strings.
                        mods = vsig.Modifier.DisplayName;
                        baseTypeName = vStype == null ? "" : vStype.Category.DisplayName;
                        var sCategory = vsig.Category;
                        // Port constants and port files share the rules of their non-port
                        // counterparts, so both map to the same category key.
                        if (sCategory == SymbolSignal.SignalCategory.PortConstant || sCategory == SymbolSignal.SignalCategory.Constant)
                        {
                            categories = "Constant";
                        }
                        else if (sCategory == SymbolSignal.SignalCategory.PortFile || sCategory == SymbolSignal.SignalCategory.File)
                        {
                            categories = "File";
                        }
                        else if (sCategory == SymbolSignal.SignalCategory.Signal)
                        {
                            categories = "Signal";
                        }
                        else if (sCategory == SymbolSignal.SignalCategory.LoopVariable)
                        {
                            categories = "LoopVariable";
                        }
                        else if (sCategory == SymbolSignal.SignalCategory.Variable)
                        {
                            categories = "Variable";
                        }
                        else if (sCategory == SymbolSignal.SignalCategory.PortSignal)
                        {
                            // A port signal is an entity port when its parent is an entity or
                            // component and a subroutine parameter when its parent is a
                            // subroutine; with no parent or another parent kind, the category
                            // stays empty.
                            if (vsig.Parent != null)
                            {
                                if (vsig.Parent.TypeId == SymbolTypeID.Entity || vsig.Parent.TypeId == SymbolTypeID.Component)
                                {
                                    categories = "EntityPortSignal";
                                }
                                else if (vsig.Parent.TypeId == SymbolTypeID.Subroutine)
                                {
                                    categories = "SubroutinePortSignal";
                                }
                            }
                        }
                        else if (sCategory == SymbolSignal.SignalCategory.PortVariable)
                        {
                            // Port variables are always treated as subroutine parameters, without
                            // checking the parent.
                            categories = "SubroutinePortVariable";
                        }
                        else if (sCategory == SymbolSignal.SignalCategory.SharedVariable)
                        {
                            categories = "SharedVariable";
                        }
                        else if (sCategory == SymbolSignal.SignalCategory.RecordField)
                        {
                            categories = "RecordField";
                        }



                        break;

                    case SymbolTypeID.Label:
                        var sLab = symbol as SymbolLabel;
                        mods = "";
                        baseTypeName = "";

                        // A label's category follows the kind of block it names; a label with no
                        // associated block, or attached to another block kind, keeps an empty
                        // category.
                        if (sLab.AssociatedBlock != null)
                        {
                            switch (sLab.AssociatedBlock.TypeId)
                            {
                                case SymbolTypeID.Process:
                                    categories = "ProcessLabel";
                                    break;
                                case SymbolTypeID.Generate:
                                    categories = "GenerateLabel";
                                    break;
                                case SymbolTypeID.Instance:
                                    categories = "InstanceLabel";
                                    break;
                                case SymbolTypeID.Block:
                                    categories = "BlockLabel";
                                    break;
                                case SymbolTypeID.Loop:
                                    categories = "LoopLabel";
                                    break;
                            }
                        }
                        break;

                    case SymbolTypeID.Type:
                        SymbolType vst = symbol as SymbolType;
                        mods = "";
                        baseTypeName = "";

                        var tCategory = vst.Category;
                        // Access, array, enumeration, record and physical unit types each have
                        // their own category; every other type category falls back to the general
                        // "Type".
                        if (tCategory == SymbolType.TypeCategory.Access)
                        {
                            categories = "AccessType";
                        }
                        else if (tCategory == SymbolType.TypeCategory.Array)
                        {
                            categories = "ArrayType";
                        }
                        else if (tCategory == SymbolType.TypeCategory.Enum)
                        {
                            categories = "EnumType";
                        }
                        else if (tCategory == SymbolType.TypeCategory.Record)
                        {
                            categories = "RecordType";
                        }
                        else if (tCategory == SymbolType.TypeCategory.Units)
                        {
                            categories = "UnitType";
                        }
                        else
                        {
                            categories = "Type";
                        }

                        break;

                    case SymbolTypeID.Package:
                    case SymbolTypeID.Entity:
                    case SymbolTypeID.Architecture:
                    case SymbolTypeID.Attribute:
                    case SymbolTypeID.Enum:
                        // For these kinds the category key is simply the name of the symbol kind,
                        // such as "Entity" for an entity.
                        categories = symbol.TypeId.ToStringCached();
                        mods = "";
                        baseTypeName = "";
                        break;

                    case SymbolTypeID.Subroutine:
                        // Subroutines are keyed by their subtype's name rather than by the general
                        // symbol kind, so the settings can tell subroutine subtypes apart.
                        categories = (symbol as SymbolSubroutine).SubType.ToStringCached();
                        mods = "";
                        baseTypeName = "";
                        break;

                    case SymbolTypeID.Component:
                        break;
                    case SymbolTypeID.Configuration:
                        break;
                    case SymbolTypeID.Unit:
                        break;
                    default:
                        break;
                }

                // The avoid text returned by CheckSymbol is a suggested name; when it is set it is
                // appended to the message.
                if (!CheckSymbol(symbol.Name, categories, mods, baseTypeName, types, out string avoid))
                {
                    // The message quotes the symbol name, its category and the affix rule
                    // configured for that category, looked up with the same key passed to
                    // CheckSymbol.
                    string error = $"Naming Rule Violation: '{(string)symbol.Name}' does not conform to rule for '{categories}': '{_rules.SymbolAffixes[categories].Value}';";

                    if (!string.IsNullOrEmpty(avoid))
                    {
                        error += " Try something like " + avoid + "; ";
                    }

                    // The error is placed on the symbol's own span in the file, so it points at
                    // the declaration.
                    _errors.Add(new SinkError(error, vfile.FullPath, sv, symbol.Span));
                }
            }
        }
    }
}
