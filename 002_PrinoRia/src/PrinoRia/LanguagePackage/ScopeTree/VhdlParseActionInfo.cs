/*
 * Small value types that pair a parse-action delegate with two extra arguments: integer modifiers
 * for VHDL actions and object modifiers for Verilog actions.
 */
using System;

namespace PrinoRia.LanguagePackage.ScopeTree
{
    using Dravotro.Core.Types;

    public struct VhdlParseActionInfo
    {
        public VhdlParsingActionDelegate Action;
        public int Modifier1;
        public int Modifier2;

        /// <summary>
        /// Omitted modifiers default to 0; a default-constructed struct also has a null Action.
        /// </summary>
        public VhdlParseActionInfo(VhdlParsingActionDelegate action, int mod1 = 0, int mod2 = 0)
        {
            Action = action;
            Modifier1 = mod1;
            Modifier2 = mod2;
        }
    }
    public struct VerilogParseActionInfo
    {
        public VerilogParsingActionDelegate Action;
        public object Modifier1;
        public object Modifier2;

        /// <summary>
        /// Omitted modifiers default to null.
        /// </summary>
        public VerilogParseActionInfo(VerilogParsingActionDelegate action, object mod1 = null, object mod2 = null)
        {
            Action = action;
            Modifier1 = mod1;
            Modifier2 = mod2;
        }
    }
}
