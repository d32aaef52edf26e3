/*
 * Verilog symbol list that only forwards empty, single-symbol and sequence construction to
 * DravotroSymbolList.
 */
#region Using Directives

using Dravotro.Core.Language.Verilog.Parsing;

#endregion

namespace Dravotro.Core.Types {
    public class VerilogSymbolList : DravotroSymbolList<VerilogSymbolList, VerilogSymbolBase> {
        public VerilogSymbolList() { }

        public VerilogSymbolList(VerilogSymbolBase sym) : base(sym) { }

        public VerilogSymbolList(System.Collections.Generic.IEnumerable<VerilogSymbolBase> list) : base(list) { }
    }
}
