/*
 * Bit flags for regex terminals; Default combines two flags and leaves AllowLetterAfter off.
 */
using System;

namespace PrinoRia.LanguagePackage.Irony.Parsing.Terminals  {
    [Flags]
    public enum RegexTermOptions
    {
        None = 0,
        AllowLetterAfter = 0x1,
        CreateRegExObject = 0x2,
        UniqueSwitches = 0x4,
        Default = CreateRegExObject | UniqueSwitches //= 0x06
    }
}
