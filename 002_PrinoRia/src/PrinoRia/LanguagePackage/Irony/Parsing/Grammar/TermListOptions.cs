/*
 * Options for term lists; PlusList is only AddPreferShiftHint (4), while StarList also adds
 * AllowEmpty, giving 5.
 */
namespace PrinoRia.LanguagePackage.Irony.Parsing.Grammar
{
    [System.Flags]
    public enum TermListOptions
    {
        None = 0,
        AllowEmpty = 0x01,
        AllowTrailingDelimiter = 0x02,
        AddPreferShiftHint = 0x04,
        //two most common combinations have shortcuts
        PlusList = AddPreferShiftHint,
        StarList = AllowEmpty | AddPreferShiftHint,
    }
}
