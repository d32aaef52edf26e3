/*
 * Declares the shared enums for HDL symbols: formatter output modes, glyph indices, language kind,
 * symbol access flags, symbol type ids, font decoration and family, and naming tuple categories.
 * SymbolFlags and V3sFontDecoration are flag enums whose members are single bits that may be
 * combined. The others are plain ordinal lists. Font family and naming category members carry
 * Description attributes holding a string apart from the member name.
 */
namespace Dravotro.Core.Types
{
    public enum FormatterOutputMode
    {
        Plain = 0,
        Html = 1,
        Rtf = 2,
    }

    /// <summary>
    /// Values run from 0 to 42 with no gaps, and None sits at 23 rather than 0, so a default
    /// GlyphID is Error.
    /// </summary>
    public enum GlyphID
    {
        Error = 0,
        Library = 1,
        Architecture = 2,
        Entity = 3,
        Package = 4,
        Component = 5,
        Signal = 6,
        Variable = 7,
        Constant = 8,
        Generic = 9,
        PortIn = 10,
        PortOut = 11,
        PortInOut = 12,
        File = 13,
        SharedVar = 14,
        EnumLiteral = 15,
        Label = 16,
        Function = 17,
        Procedure = 18,
        RecordType = 19,
        EnumType = 20,
        Type = 21,
        AccessType = 22,
        None = 23,
        Port = 24,
        SignalGeneral = 25,
        Attribute = 26,
        SnippetsAlternative = 27,
        Keyword = 28,
        Instance = 29,
        Process = 30,
        Block = 31,
        Generate = 32,
        WarningIcon = 33,
        ErrorIcon = 34,
        ProtectedType = 35,
        VhdlFile = 36,
        VerilogFile = 37,
        UseClause = 38,
        ArchCompRefs = 39,
        Snippets = 40,
        SystemVerilogFile = 41,
        Alias = 42,
    }

    /// <summary>
    /// Undefined is 0, so an unset language field reads as Undefined rather than as either
    /// language.
    /// </summary>
    public enum HdlLanguageType
    {
        Undefined = 0,
        Vhdl = 1,
        Verilog = 2,
    }

    /// <summary>
    /// Members combine with bitwise OR; for example ReadFrom | WrittenTo gives 3, and None (0)
    /// means no bit is set.
    /// </summary>
    [System.Flags]
    public enum SymbolFlags
    {
        None = 0,
        ReadFrom = 1,
        WrittenTo = 2,
        IsReadOnly = 4,
        IsWriteOnly = 8,
    }

    /// <summary>
    /// Members prefixed Vlg occupy 27 to 38, and Comment comes last at 39; the default value is
    /// None.
    /// </summary>
    public enum SymbolTypeID
    {
        None = 0,
        Package = 1,
        Entity = 2,
        Architecture = 3,
        Subroutine = 4,
        Component = 5,
        Configuration = 6,
        Type = 7,
        Unit = 8,
        Signal = 9,
        Attribute = 10,
        Alias = 11,
        Instance = 12,
        Generate = 13,
        Process = 14,
        Block = 15,
        Enum = 16,
        Error = 17,
        Label = 18,
        Library = 19,
        Loop = 20,
        Manager = 21,
        UseClause = 22,
        Context = 23,
        Keyword = 24,
        DefaultAssignment = 25,
        Dummy = 26,
        VlgSignal = 27,
        VlgModule = 28,
        VlgAttribute = 29,
        VlgUdp = 30,
        VlgType = 31,
        VlgPackage = 32,
        VlgFunction = 33,
        VlgBlock = 34,
        VlgLabel = 35,
        VlgEnum = 36,
        VlgBins = 37,
        VlgDummy = 38,
        Comment = 39,
    }

    /// <summary>
    /// Each decoration is its own bit, so Bold | Italic gives 5, and Normal (0) means no
    /// decoration.
    /// </summary>
    [System.Flags]
    public enum V3sFontDecoration
    {
        Normal = 0,
        Bold = 1,
        SuperBold = 2,
        Italic = 4,
        Underline = 8,
        Strikeout = 16,
        Superscript = 32,
        Subscript = 64,
        Overline = 128,
    }

    /// <summary>
    /// Each family's Description names a concrete font, which code can read through reflection on
    /// the attribute.
    /// </summary>
    public enum V3sFontFamily
    {
        [System.ComponentModel.Description("Courier New")]
        Monospace = 0,

        [System.ComponentModel.Description("Arial")]
        SansSerif = 1,

        [System.ComponentModel.Description("Times New Roman")]
        Serif = 2,
    }

    public enum V3sNamingTupleCategory
    {
        [System.ComponentModel.Description("V3sNamingTypes")]
        Types = 0,

        [System.ComponentModel.Description("V3sNamingDirections")]
        Directions = 1,

        [System.ComponentModel.Description("V3sNamingSymbols")]
        Symbols = 2,

        [System.ComponentModel.Description("V3sNamingTypeSpecs")]
        TypeSpec = 3,

        [System.ComponentModel.Description("V3sIgnoredNames")]
        IgnoredNames = 4,
    }
}
