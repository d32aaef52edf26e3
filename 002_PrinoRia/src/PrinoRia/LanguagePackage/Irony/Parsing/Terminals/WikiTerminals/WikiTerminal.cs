/*
 * Declares wiki term kinds and block kinds, covering text, headings, lists, tables, code blocks,
 * anchors, links and images.
 */
namespace PrinoRia.LanguagePackage.Irony.Parsing.Terminals.WikiTerminals
{
    public enum WikiTermType
    {
        Text,
        Element,
        Format,
        Heading,
        List,
        Block,
        Table
    }

    public enum WikiBlockType {
        EscapedText,
        CodeBlock,
        Anchor,
        LinkToAnchor,
        Url,
        FileLink,
        Image
     };
}
