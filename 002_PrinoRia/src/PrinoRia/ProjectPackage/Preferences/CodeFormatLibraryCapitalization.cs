/*
 * Lists four library-name capitalization choices as static instances of a V3sEnumBase subclass,
 * and ties the type to EnumToStringUsingDescription for component-model string conversion.
 */
using System.ComponentModel;
using Dravotro.Common;

namespace PrinoRia.ProjectPackage.Preferences
{
    /// <summary>
    /// TypeDescriptor reads this attribute to choose the converter for this type, so property grids
    /// and similar tools convert its values through that class.
    /// </summary>
    [TypeConverter(typeof(EnumToStringUsingDescription<CodeFormatLibraryCapitalization>))]
    public class CodeFormatLibraryCapitalization : V3sEnumBase<CodeFormatLibraryCapitalization>
    {
        public CodeFormatLibraryCapitalization()
        {
        }

        private CodeFormatLibraryCapitalization(string name)
            : base(name)
        {
        }

        private CodeFormatLibraryCapitalization(string name, string displayName)
            : base(name, displayName)
        {
        }

        /// <summary>
        /// The name AsDefined differs from its display label As Declared.
        /// </summary>
        public static readonly CodeFormatLibraryCapitalization AsDefined = new CodeFormatLibraryCapitalization("AsDefined", "As Declared");
        public static readonly CodeFormatLibraryCapitalization UpperCase = new CodeFormatLibraryCapitalization("UpperCase", "All Upper Case");
        public static readonly CodeFormatLibraryCapitalization LowerCase = new CodeFormatLibraryCapitalization("LowerCase", "All Lower Case");
        public static readonly CodeFormatLibraryCapitalization FirstCapital = new CodeFormatLibraryCapitalization("FirstCapital", "First Capital Letter");
    }
}
