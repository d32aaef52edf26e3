using System;
using System.Diagnostics.CodeAnalysis;

namespace PrinoRia.LanguagePackage.Irony.Parsing.Terminals {
    // Options for number literal
    [Flags]
    public enum NumberOptions {
        None = 0,
        /// <summary>
        /// Default shares zero with None; both mean no options.
        /// </summary>
        Default = 0,  //Normal number
        AllowStartEndDot = 0x01, //Number starting or ending with a dot 
        IntOnly = 0x02, //Integer number only (not a float)
        NoDotAfterInt = 0x04, //Dot cannot be after integer
        AllowSign = 0x08, //Allow sign prefix ( - or +) 
        DisableQuickParse = 0x10,
        AllowLetterAfter = 0X20, //allow identifier letter after number
        AllowUnderscore = 0x40, //allow underscore inside the number

        /// <summary>
        /// Binary, Octal and Hex start at 0x0100, clear of the lower option bits.
        /// </summary>
        Binary = 0x0100,

        Octal = 0x200,

        Hex = 0x400
    }
}
