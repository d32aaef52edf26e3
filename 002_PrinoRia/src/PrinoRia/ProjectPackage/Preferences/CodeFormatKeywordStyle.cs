/*
 * Lists four keyword-casing choices as static instances of a V3sEnumBase subclass, each built with
 * an internal name and a display label that may differ from it.
 */
using Dravotro.Common;

namespace PrinoRia.ProjectPackage.Preferences
{
    public class CodeFormatKeywordStyle : V3sEnumBase<CodeFormatKeywordStyle>
    {
        /// <summary>
        /// Public, and passes no name to the base; the named values come only from the private
        /// constructors, which code outside this class cannot call.
        /// </summary>
        public CodeFormatKeywordStyle()
        {
        }

        private CodeFormatKeywordStyle(string name)
            : base(name)
        {
        }

        private CodeFormatKeywordStyle(string name, string displayName)
            : base(name, displayName)
        {
        }

        public static readonly CodeFormatKeywordStyle Automatic = new CodeFormatKeywordStyle("Automatic", "Automatic");
        public static readonly CodeFormatKeywordStyle UpperCase = new CodeFormatKeywordStyle("UpperCase", "All Upper Case");
        public static readonly CodeFormatKeywordStyle LowerCase = new CodeFormatKeywordStyle("LowerCase", "All Lower Case");
        public static readonly CodeFormatKeywordStyle FirstCapital = new CodeFormatKeywordStyle("FirstCapital", "First Capital Letter");
    }
}
