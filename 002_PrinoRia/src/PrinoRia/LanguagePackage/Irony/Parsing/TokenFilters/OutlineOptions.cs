/*
 * Bit flags for outlining: producing indents, checking braces and checking operators.
 */
using System;

namespace PrinoRia.LanguagePackage.Irony.Parsing.TokenFilters {
    [System.Flags]
    public enum OutlineOptions {
        None = 0,
        ProduceIndents = 0x01,
        CheckBraces = 0x02,
        CheckOperator = 0x04
    }
}
