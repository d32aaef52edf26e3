/*
 * Capability bits combine with bitwise OR. Default equals None (0), and the values jump from 0x8
 * to 0x200 and then to 0x1000.
 */
namespace PrinoRia.LanguagePackage.Irony.Parsing.Grammar
{
    // Defines language flags, which describe various language capabilities.
    [System.Flags]
    public enum LanguageFlags
    {
        None = 0,

        NewLineBeforeEOF = 0x01,
        
        EmitLineStartToken = 0x02,

        DisableScannerParserLink = 0x4,

        CreateAst = 0x8,

        SupportsCommandLine = 0x200,

        TailRecursive = 0x400,

        SupportsBigInt = 0x1000,
        SupportsComplex = 0x2000,
        SupportsRational = 0x4000,
        Default = LanguageFlags.None,
    }
}
