/*
 * Bit flags for string literal terminals, stored as short. AllowsAllEscapes is 0xE0, which covers
 * the three escape kinds, and VhdlSpecialChar uses bit 0x100, beyond the low byte.
 */
using System;

namespace PrinoRia.LanguagePackage.Irony.Parsing.Terminals {
    [Flags]
    public enum StringOptions : short {

        None = 0,
        IsChar = 0x01,        
        AllowsDoubledQuote = 0x02,
        AllowsLineBreak = 0x04,
        IsTemplate = 0x08,
        NoEscapes = 0x10,
        AllowsUEscapes = 0x20,  
        AllowsXEscapes = 0x40,
        AllowsOctalEscapes = 0x80,

        AllowsAllEscapes = AllowsUEscapes | AllowsXEscapes | AllowsOctalEscapes,

        VhdlSpecialChar = 0x100
    }
}
