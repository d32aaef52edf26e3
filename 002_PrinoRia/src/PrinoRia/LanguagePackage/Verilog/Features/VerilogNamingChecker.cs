using Microsoft.VisualStudio.Package;
using System.Collections.Generic;
using System.Linq;
using PrinoRia.LanguagePackage;
using PrinoRia.ProjectPackage.Preferences;
using Dravotro.Common;
using Dravotro.Core.Language.Verilog.Parsing;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;

namespace PrinoRia.LanguagePackage.Verilog.Features
{
    /// <summary>
    /// Settings go to the base unchanged; no Verilog-specific naming rules are added.
    /// </summary>
    class VerilogNamingChecker : V3sNamingChecker
    {
        public VerilogNamingChecker(V3sNamingSettings settings) : base(settings)
        {
        }

        /// <summary>
        /// Walks every symbol in the file and records a SinkError for each name that fails its
        /// category rule; does nothing when the file has no tree root. The Verilog naming settings
        /// share the VHDL rule names, so each Verilog symbol is checked against the rule of its
        /// VHDL counterpart (a module as an entity, a parameter as a generic, a task as a
        /// procedure, ...) and a port direction against the rule of in, out or inout. Symbols
        /// without a counterpart (generated block names, attributes, bins, end labels) get no
        /// category and are not checked.
        /// </summary>
        public override void CheckFile(IV3sFileScope file)
        {
            Severity sv = _rules.NamingChecksSeverity.ToVsSeverity();
            VerilogFileScope vfile = file as VerilogFileScope;

            if (vfile.Tree?.Root == null)
            {
                return;
            }

            foreach (VerilogSymbolBase symbol in vfile.Tree.Root.GetAllChildrenRecursive())
            {
                List<V3sCiString> types = new List<V3sCiString>();
                string mods = "";
                string categories = "";
                string baseTypeName = "";

                switch (symbol)
                {
                    case VlgSymbolSignal vsig:
                        var cat = vsig.Category;
                        mods = vsig.Modifiers.Contains("input") ? "in" : vsig.Modifiers.Contains("output") ? "out" : vsig.Modifiers.Contains("inout") ? "inout" : "";

                        // The candidate types are the declared type name and its keywords (reg,
                        // integer, bit, ...), without the direction.
                        if (vsig.DataType != null)
                        {
                            types = new[] { (string)vsig.DataType.Name }.Concat(vsig.DataType.Modifiers)
                                .Where(t => !string.IsNullOrEmpty(t) && !t.MatchesAnyOf("input", "output", "inout", "ref"))
                                .Select(t => (V3sCiString)t).ToList();

                            if (vsig.DataType.Category == VlgSymbolType.TypeCategory.Enum)
                                baseTypeName = "enum";
                            else if (vsig.DataType.Category.MatchesAnyOf(VlgSymbolType.TypeCategory.Struct, VlgSymbolType.TypeCategory.Union))
                                baseTypeName = "record";
                        }

                        if (cat == VlgSymbolSignal.SignalCategory.Parameter)
                        {
                            categories = "Generic";
                        }
                        else if (cat.MatchesAnyOf(VlgSymbolSignal.SignalCategory.LocalParam, VlgSymbolSignal.SignalCategory.SpecParam, VlgSymbolSignal.SignalCategory.Constant))
                        {
                            categories = "Constant";
                        }
                        else if (cat.IsPort() || mods != "")
                        {
                            // Ports of functions and tasks are subroutine arguments, all others
                            // belong to a module, interface or program.
                            if (vsig.Parent is VlgSymbolFunction)
                                categories = cat == VlgSymbolSignal.SignalCategory.PortVariable ? "SubroutinePortVariable" : "SubroutinePortSignal";
                            else
                                categories = "EntityPortSignal";
                        }
                        else if (cat.MatchesAnyOf(VlgSymbolSignal.SignalCategory.Register, VlgSymbolSignal.SignalCategory.Wire, VlgSymbolSignal.SignalCategory.Net))
                        {
                            categories = "Signal";
                        }
                        else if (cat.MatchesAnyOf(VlgSymbolSignal.SignalCategory.Variable, VlgSymbolSignal.SignalCategory.MemberVariable))
                        {
                            categories = "Variable";
                        }
                        else if (cat == VlgSymbolSignal.SignalCategory.Genvar)
                        {
                            categories = "LoopVariable";
                        }
                        break;

                    case VlgSymbolModule _:
                    case VlgSymbolUdp _:
                        categories = "Entity";
                        break;

                    case VlgSymbolFunction vfunc:
                        categories = vfunc.Category == VlgSymbolFunction.FunctionCategory.Task ? "Procedure" : "Function";
                        break;

                    case VlgSymbolType vtype:
                        if (vtype.Category == VlgSymbolType.TypeCategory.Enum)
                            categories = "EnumType";
                        else if (vtype.Category.MatchesAnyOf(VlgSymbolType.TypeCategory.Struct, VlgSymbolType.TypeCategory.Union))
                            categories = "RecordType";
                        else if (vtype.Category.MatchesAnyOf(VlgSymbolType.TypeCategory.Parameter, VlgSymbolType.TypeCategory.LocalParam))
                            categories = vtype.Category == VlgSymbolType.TypeCategory.Parameter ? "Generic" : "Constant";
                        else if (vtype.Category.MatchesAnyOf(VlgSymbolType.TypeCategory.Type, VlgSymbolType.TypeCategory.NetType, VlgSymbolType.TypeCategory.Class, VlgSymbolType.TypeCategory.Interface))
                            categories = "Type";
                        break;

                    case VlgSymbolEnum _:
                        categories = "Enum";
                        break;

                    case VlgSymbolBlock vblock:
                        // Other blocks carry generated names (always_block..., seq_...); their
                        // labels are checked instead.
                        if (vblock.Category == VlgSymbolBlock.BlockCategory.Package)
                            categories = "Package";
                        break;

                    case VlgSymbolLabel _:
                        // A label names the block whose scope holds it; labels in the scope of a
                        // module, function etc. repeat that declaration's name at its end.
                        if (symbol.Scope?.AssociatedSymbol is VlgSymbolBlock lblock)
                        {
                            var bc = lblock.Category;
                            if (bc == VlgSymbolBlock.BlockCategory.Generate)
                                categories = "GenerateLabel";
                            else if (bc.MatchesAnyOf(VlgSymbolBlock.BlockCategory.Always, VlgSymbolBlock.BlockCategory.Initial))
                                categories = "ProcessLabel";
                            else if (bc.MatchesAnyOf(VlgSymbolBlock.BlockCategory.ForLoop, VlgSymbolBlock.BlockCategory.RepeatLoop, VlgSymbolBlock.BlockCategory.ForeverLoop,
                                VlgSymbolBlock.BlockCategory.WhileLoop, VlgSymbolBlock.BlockCategory.DoLoop, VlgSymbolBlock.BlockCategory.ForeachLoop))
                                categories = "LoopLabel";
                            else if (bc == VlgSymbolBlock.BlockCategory.Block)
                                categories = "BlockLabel";
                        }
                        break;
                }

                if (!CheckSymbol((string)symbol.Name, categories, mods, baseTypeName, types, out string avoid))
                {
                    string error = $"Naming Rule Violation: '{(string)symbol.Name}' does not conform to rule for '{categories}': '{_rules.SymbolAffixes[categories].Value}';";

                    if (!string.IsNullOrEmpty(avoid))
                    {
                        error += " Try something like " + avoid + "; ";
                    }

                    _errors.Add(new SinkError(error, vfile.FullPath, sv, symbol.Span));
                }
            }
        }
    }
}
