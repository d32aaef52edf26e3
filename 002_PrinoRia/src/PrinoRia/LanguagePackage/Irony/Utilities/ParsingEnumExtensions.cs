using System.Runtime.CompilerServices;
using PrinoRia.LanguagePackage.Irony.Parsing.Data;
using PrinoRia.LanguagePackage.Irony.Parsing.Grammar;
using PrinoRia.LanguagePackage.Irony.Parsing.Parser;

namespace PrinoRia.LanguagePackage.Irony.Utilities
{
    public static class ParsingEnumExtensions
    {
        /// <summary>
        /// Bit-wise extension methods -> a bit cleaner syntax 
        ///  for flags enum.
        /// </summary>
        /// <param name="flags">TermFlags instance</param>
        /// <param name="flag">A flag to check.</param>
        /// <returns>True if bit is set; otherwise false.</returns>
        public static bool IsSet(this TermFlags flags, TermFlags flag) {
            // True if any bit of flag is present. A mask of several flags passes when only one of
            // them is set, and a zero flag always gives false.
            return ((flags & flag) != 0); 
        }
        /// <summary>
        /// Same any-bit rule for the other flag enums below.
        /// </summary>
        public static bool IsSet(this LanguageFlags flags, LanguageFlags flag)
        {
            return ((flags & flag) != 0);
        }
        public static bool IsSet(this ParseOptions options, ParseOptions option)
        {
            return ((options & option) != 0);
        }
        public static bool IsSet(this TermListOptions options, TermListOptions option)
        {
            return ((options & option) != 0);
        }
        public static bool IsSet(this ProductionFlags flags, ProductionFlags flag)
        {
            return ((flags & flag) != 0);
        }

    }

}
