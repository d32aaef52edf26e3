/*
 * Bit flags for a grammar production; no member uses bit 0x01.
 */
using System;
using System.Diagnostics.Contracts;
using PrinoRia.LanguagePackage.Irony.Parsing.Grammar;

namespace PrinoRia.LanguagePackage.Irony.Parsing.Data
{
    [Flags]
    public enum ProductionFlags
    {
        None = 0,
        HasTerminals = 0x02,
        IsError = 0x04,
        IsEmpty = 0x08, 
    }
}
