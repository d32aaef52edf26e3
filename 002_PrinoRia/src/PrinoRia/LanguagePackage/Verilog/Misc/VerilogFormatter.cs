using Dravotro.Common;
using Dravotro.Core.Types;

namespace PrinoRia.LanguagePackage.Verilog.Misc
{
    public class VerilogFormatter : V3sFormatter
    {
        /// <summary>
        /// The symbol is ignored, so auto text always comes out as plain text.
        /// </summary>
        public override void AddAuto(string text, IV3sSymbolBase symbol = null)
        {
            AddText(text);
        }
    }
}
