/*
 * Declares operator associativity choices and how a term is grouped in reports.
 */
namespace PrinoRia.LanguagePackage.Irony.Parsing.Grammar
{
    public enum Associativity
    {
        Left,
        Right,
        Neutral
    }

    public enum TermReportGroupType
    {
        Normal,
        DoNotReport,
        Operator
    }
}
