/*
 * Bit flags for free-text terminals covering terminator handling and whether end of file is
 * allowed.
 */
using System;

namespace PrinoRia.LanguagePackage.Irony.Parsing.Terminals {

    [Flags]
    public enum FreeTextOptions {
        None = 0x0,
        ConsumeTerminator = 0x01,
        IncludeTerminator = 0x02,
        AllowEof = 0x04
    }
}
