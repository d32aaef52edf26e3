/*
 * VHDL symbol list that adds alias resolution on top of DravotroSymbolList construction.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;

#endregion

namespace Dravotro.Core.Types {
    public class VhdlSymbolList : DravotroSymbolList<VhdlSymbolList, VhdlSymbolBase>, IV3sConditional {
        public VhdlSymbolList() { }

        public VhdlSymbolList(VhdlSymbolBase sym) : base(sym) { }

        public VhdlSymbolList(IEnumerable<VhdlSymbolBase> list) : base(list) { }

        /// <summary>
        /// Returns a new list in which each alias becomes the last entry of its resolved chain, or
        /// stays itself when that chain is empty.
        /// </summary>
        public VhdlSymbolList ResolveAliases() => this.Select(it => it is SymbolAlias a ? a.GetResolvedAlias().LastOrDefault() ?? it : it).ToVhdlList();
    }
}
