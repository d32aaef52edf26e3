/*
 * Navigation-bar dropdown entry that keeps the symbol behind it and shortens its label with
 * Ellipsis before passing it to the base entry.
 */
#region Using Directives

using System;
using Microsoft.VisualStudio.Package;
using Dravotro.Common;
using Dravotro.Core.Language.Verilog.Parsing;
using Dravotro.Core.Language.Vhdl.Parsing;

#endregion

namespace Dravotro.Core.Types {
    public class V3sDropDownMember : DropDownMember {
        #region Fields

        private object _symbol;

        #endregion

        public V3sDropDownMember(String label, Microsoft.VisualStudio.TextManager.Interop.TextSpan span, Int32 glyph, Microsoft.VisualStudio.TextManager.Interop.DROPDOWNFONTATTR fontAttr,
            Object symbol) : base(label.Ellipsis(), span, glyph, fontAttr) { _symbol = symbol; }

        #region Properties

        /// <summary>
        /// Each accessor returns null when the stored symbol belongs to the other language or is
        /// absent.
        /// </summary>
        public VhdlSymbolBase VhdlSymbol => _symbol as VhdlSymbolBase;
        public VerilogSymbolBase VerilogSymbol => _symbol as VerilogSymbolBase;

        #endregion
    }
}
