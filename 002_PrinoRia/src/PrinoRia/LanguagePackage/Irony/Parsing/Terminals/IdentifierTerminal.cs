/*
 * Declares identifier option flags stored as short and case restriction choices;
 * CanStartWithEscape (0x03) includes the AllowsEscapes bit.
 */
using System;

namespace PrinoRia.LanguagePackage.Irony.Parsing.Terminals {
    [System.Flags]
    public enum IdOptions : short {
        None = 0,
        AllowsEscapes = 0x001,
        CanStartWithEscape= 0x003,
        IsNotKeyword = 0x010,
        NameIncludesPrefix = 0x20
    }

    public enum CaseRestriction {
        None,
        FirstUpper,
        FirstLower,
        AllUpper,
        AllLower
    }
}
