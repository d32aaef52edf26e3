/*
 * Delegate signatures for parsing actions that build a Verilog or VHDL symbol from a flat tree
 * walker and a parent symbol. The Verilog form takes attributes and object modifiers, and the VHDL
 * form takes a label and int modifiers.
 */
using System.Collections.Generic;
using Dravotro.Core.Language.Verilog.Parsing;
using Dravotro.Core.Language.Vhdl.Parsing;

namespace PrinoRia.LanguagePackage.ScopeTree
{
    public delegate VerilogSymbolBase VerilogParsingActionDelegate(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2);

    public delegate VhdlSymbolBase VhdlParsingActionDelegate(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2);
}
