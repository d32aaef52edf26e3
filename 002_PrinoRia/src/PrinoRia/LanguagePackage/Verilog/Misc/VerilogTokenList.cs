/*
 * Token list for Verilog text or one source line; it scans lines with the Verilog scanner from the
 * core language registry.
 */
using Dravotro.Common;
using Dravotro.Core.Types;

namespace PrinoRia.LanguagePackage.Verilog.Misc
{
    public class VerilogTokenList : DravotroTokenList
    {
        public VerilogTokenList(string text, int line = -1) : base(text, line, false) { }
        public VerilogTokenList(V3sSource source, int line) : base(source, line, false) { }

        protected override V3sFastLineScanner GetFastLineScanner()
        {
            return V3sCore.Lang.Verilog.Scanner;
        }
    }
}
