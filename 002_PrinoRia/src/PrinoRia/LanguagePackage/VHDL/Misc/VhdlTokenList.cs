/*
 * Binds the shared token list to the VHDL line scanner and adds a check for a given token text
 * before a column.
 */
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Types;

namespace PrinoRia.LanguagePackage.VHDL.Misc
{
    public class VhdlTokenList : DravotroTokenList
    {

        public VhdlTokenList(string text, int line = -1) : base(text, line )
        {
        }
        public VhdlTokenList(V3sSource source, int line) : base(source, line)
        {
        }
        protected override V3sFastLineScanner GetFastLineScanner()
        {
            return V3sCore.Lang.Vhdl.Scanner;
        }
        /// <summary>
        /// True when any token whose text equals text starts left of col. A token starting exactly
        /// at col does not count.
        /// </summary>
        public bool ContainsTextBefore(V3sCiString text, int col)
        {
            return _tokens.Any(it => it.Text == text && it.StartIndex < col);
        }
    }
}
