/*
 * Maps a scanned VHDL token to an editor colour. Identifiers, literals and comments are settled by
 * their terminal's name; keyword terms are split into reserved words, delimiters and operators;
 * any other token is plain text.
 */
using Irony.Parsing;
using Dravotro.Core.Types;

namespace PrinoRia.LanguagePackage.VHDL.Parser
{
    public partial class VhdlGrammar
    {
        /// <summary>
        /// The editor colour of a token, by its terminal: reserved words are keywords, other
        /// symbols are delimiters or operators.
        /// </summary>
        public static V3sTokenColor ColorOf(Token token)
        {
            if (token?.Terminal == null)
                return V3sTokenColor.Text;
            switch (token.Terminal.Name)
            {
                case "basic_identifier": return V3sTokenColor.VhdlIdentifier;
                case "extended_identifier": return V3sTokenColor.VhdlExtendedIdentifier;
                case "attributedIdentifier": return V3sTokenColor.VhdlAttribute;
                case "comment":
                case "block_comment": return V3sTokenColor.VhdlComment;
                case s_string_literal: return V3sTokenColor.VhdlString;
                case "character_literal": return V3sTokenColor.VhdlCharacter;
                case s_bit_string_literal: return V3sTokenColor.VhdlBitstring;
                case s_decimal_literal:
                case s_based_literal: return V3sTokenColor.VhdlNumber;
            }
            // Only terms made with ToTerm reach this branch, since the named terminals above have
            // already returned.
            if (token.Terminal is KeyTerm)
            {
                if (token.Terminal.Flags.HasFlag(TermFlags.IsReservedWord))
                    return V3sTokenColor.VhdlKeywordSet1;
                // A symbol is a delimiter only if VhdlDelimiters holds it, it is one character
                // long and it is none of + - * / & < > =. For example, if ";" is in the set it is
                // a delimiter, "+" is an operator, and any two-character symbol such as "=>" or
                // "<=" is always an operator.
                return VhdlDelimiters.Contains(token.Text) && token.Text.Length == 1 && "+-*/&<>=".IndexOf(token.Text[0]) < 0
                    ? V3sTokenColor.VhdlDelimiter
                    : V3sTokenColor.VhdlOperator;
            }
            return V3sTokenColor.Text;
        }
    }
}
