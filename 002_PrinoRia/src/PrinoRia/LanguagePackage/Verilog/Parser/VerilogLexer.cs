/*
 * Splits Verilog/SystemVerilog text, usually one editor line at a time, into colored tokens, and
 * uses the ANTLR-generated SV2012Lexer to do the scanning. A caller first loads text with SetLine
 * or SetSource, then pulls tokens with NextToken until it returns null, or calls Tokenize to
 * collect them all. Each raw ANTLR token type is used as an index into ColorMap to get an editor
 * color and a token category. A block comment, a string ending in a backslash, a directive
 * continued with a backslash, or an attribute "(* ... *)" can run past the end of a line, so a
 * bit-flag state word is carried between calls. At the start of the next line, the first call
 * reads these flags and emits the continued part before normal scanning resumes.
 */
using Antlr4.Runtime;
using System;
using System.Collections.Generic;
using Dravotro.Core.Types;
using System.Collections;
using Microsoft.VisualStudio.Package;
using System.Text.RegularExpressions;
using Dravotro.Common;

namespace PrinoRia.LanguagePackage.Verilog.Parser
{
    /// <summary>
    /// Implements ILangLexer. One instance holds a single source buffer and a lazily created ANTLR
    /// lexer over it. It can be reused by calling SetLine for each new line, and its carried state
    /// is kept across those calls.
    /// </summary>
    class VerilogLexer : ILangLexer
    {
        /// <summary>
        /// Lookup table indexed by the ANTLR token type number. Entry i gives the color and
        /// category for type i, so the row order must follow the token numbering of SV2012Lexer,
        /// and inserting or removing a row shifts every later type. Entry 0 is never read because
        /// NextToken only looks up types greater than 0. Types at or beyond the array length fall
        /// back to VerilogIdentifier with Keyword.
        /// </summary>
        static public readonly Tuple<V3sTokenColor, TokenType>[] ColorMap =
        {
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogIdentifier, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogString, TokenType.String),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogString, TokenType.String),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogOperator, TokenType.Operator),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDelimiter, TokenType.Delimiter),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet2, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet2, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet2, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet2, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet2, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet1, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet2, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogKeywordSet2, TokenType.Keyword),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemFunction, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogNumber, TokenType.Literal),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogTimeLiteral, TokenType.Literal),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogIdentifier, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogNumber, TokenType.Literal),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogNumber, TokenType.Literal),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogNumber, TokenType.Literal),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogNumber, TokenType.Literal),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogNumber, TokenType.Literal),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogNumber, TokenType.Literal),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogNumber, TokenType.Literal),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogNumber, TokenType.Literal),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogString, TokenType.String),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogComment, TokenType.LineComment),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogComment, TokenType.Comment),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogExtendedIdentifier, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogIdentifier, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDirective, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogSystemIdentifier, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogIdentifier, TokenType.Identifier),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDirective, TokenType.Text),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.VerilogDirective, TokenType.Text),
new Tuple<V3sTokenColor, TokenType>(V3sTokenColor.Text, TokenType.Text),
        };

        /// <summary>
        /// Bit flags for the carried state, set with | and cleared with &amp; ~, so several can be
        /// active at once. For example, 0x1 | 0x2 = 0x3 for a line that starts inside a block
        /// comment within an attribute. StateNone is the all-clear value.
        /// </summary>
        public int StateNone = 0;						// default state
        public int StateComment = 0x1;					// lines begins with block comments "/*"
        public int StateAttribute = 0x2;				// lines begins with attribute specs: "(*"
        /// <summary>
        /// Set when a string token reaches end of input still ending in a backslash, so the next
        /// line continues the string.
        /// </summary>
        public int StateString = 0x4;
        /// <summary>
        /// Set when a directive token ends with a backslash after trailing whitespace is trimmed,
        /// so the next line is treated as part of the same directive.
        /// </summary>
        public int StateDirective = 0x8;

        /// <summary>
        /// First line number of the current buffer. It is added to ANTLR's 1-based line numbers to
        /// report absolute lines.
        /// </summary>
        private int _startLine;
        private int _endLine;
        /// <summary>
        /// Text being scanned. The continuation branches in NextToken overwrite it with a
        /// space-padded or empty copy.
        /// </summary>
        private string _source;
        /// <summary>
        /// State word used by the parameterless NextToken. SetLine and SetSource do not reset it,
        /// which is what carries continuations from one line to the next.
        /// </summary>
        private int _state;

        /// <summary>
        /// Null means the current buffer has not been scanned yet, so the next NextToken checks the
        /// carried state first. The continuation branches set it to a lexer over an empty string so
        /// that the following call yields end of input.
        /// </summary>
        private SV2012Lexer _lexer = null;

        public VerilogLexer() { }
        /// <summary>
        /// Sets the source right away. With the default arguments, the start line is -1.
        /// </summary>
        public VerilogLexer(string source, int startLine = -1, int endLine = -1)
         : this()
        {
            SetSource(source, startLine, endLine);
        }

        #region ILanguageLexer interface implementation
        /// <summary>
        /// Pulls the next token using and updating the instance's own state word, so consecutive
        /// lines fed through SetLine share continuation state.
        /// </summary>
        public V3sTokenInfo NextToken()
        {
            return NextToken(ref _state);
        }
        /// <summary>
        /// Returns the next token of the current buffer, or null at end of input or after any
        /// exception. The state is read once at the start of a buffer and rewritten after each
        /// token, so the value left after the last token describes how the next line begins.
        /// Callers that keep per-line state themselves pass it in here by ref.
        /// </summary>
        public V3sTokenInfo NextToken(ref int state)
        {
            try
            {
                Antlr4.Runtime.IToken token;

                // long comments begins with /* will span multiple lines
                if (_lexer == null)
                {
                    // Runs only on the first call for a buffer, before the lexer exists, so a
                    // carried flag affects just the start of the line. The comment flag is checked
                    // first, then the directive flag, then the string flag.
                    if ((state & StateComment) != 0)
                    {
                        // Looks for the end of the block comment left open on an earlier line.
                        var eocind = _source.IndexOf("*/");
                        if (eocind >= 0 && eocind + 2 <= _source.Length)
                        {
                            var token1 = new V3sTokenInfo(
                                _source.Substring(0, eocind + 2).ToDravotroCsString(),
                                _startLine, 0, eocind + 1, V3sTokenColor.VerilogComment, TokenType.Comment);

                            var n = "".PadLeft(eocind + 2, ' ');
                            _source = n + _source.Substring(eocind + 2);
                            _lexer = new SV2012Lexer(new AntlrInputStream(_source));
                            // The comment is closed, so the rest of the line is scanned normally
                            // from the next call on.
                            state = state & ~StateComment;
                            return token1;
                        }
                        else
                        {
                            // No terminator on this line, so the whole line is comment text and
                            // the flag stays set for the next line.
                            state = state | StateComment;
                            // An empty-input lexer makes the next call return end of input, so
                            // this line yields exactly one token.
                            _lexer = new SV2012Lexer(new AntlrInputStream(""));
                            // End column is Length - 1, inclusive like every other token; an empty
                            // line gives -1.
                            return new V3sTokenInfo((_source.ToDravotroCsString()),
                                    _startLine, 0, _source.Length - 1, V3sTokenColor.VerilogComment, TokenType.Comment);
                        }
                    }
                    else if ((state & StateDirective) != 0)
                    {
                        // A continued directive line is emitted whole as a single directive token
                        // with category Text.
                        V3sTokenInfo v3token = new V3sTokenInfo(
                            (_source.ToDravotroCsString()),
                            _startLine, 0, _source.Length - 1, V3sTokenColor.VerilogDirective, TokenType.Text);
                        // Trailing spaces, tabs and line breaks are stripped before testing for
                        // the backslash, so a backslash followed by a newline or spaces still
                        // continues the directive.
                        var trimedSource = _source.TrimEnd(new char[] { ' ', '\r', '\n', '\t' });
                        // Without a trailing backslash, the directive ends on this line and the
                        // flag is cleared.
                        if (!trimedSource.EndsWith("\\"))
                            state = state & ~StateDirective;
                        // The buffer is emptied so nothing more comes from this line.
                        _source = "";
                        _lexer = new SV2012Lexer(new AntlrInputStream(""));
                        return v3token;
                    } else if ((state & StateString) != 0)
                    {
                        // Finds the first double quote not preceded by a backslash; the ^
                        // alternative lets the quote be the very first character. Group 2 is the
                        // quote itself, and escaped quotes such as \" are passed over.
                        Match qoutematch = Regex.Match(_source, @"([^\\]|^)("")");
                        // The pattern has two capture groups, so any successful match has three
                        // groups; the check reduces to Success.
                        if (qoutematch.Success && qoutematch.Groups.Count == 3)
                        {
                            // Index of the closing quote within the line.
                            var j = qoutematch.Groups[2].Index;
                            // Token for the tail of the string. For ab" c, j is 2 and the token
                            // ab" covers columns 0 to 2.
                            var token1 = new V3sTokenInfo(
                                _source.Substring(0, j + 1).ToDravotroCsString(),
                                _startLine, 0, j, V3sTokenColor.VerilogString, TokenType.String);

                            // Same space padding as in the comment case, so later tokens keep
                            // their columns. The example becomes three spaces plus " c".
                            var n = "".PadLeft(j + 1, ' ');
                            _source = n + _source.Substring(j + 1);
                            _lexer = new SV2012Lexer(new AntlrInputStream(_source));
                            state = state & ~StateString;
                            return token1;
                        }
                        else
                        {
                            // No closing quote on this line, so the whole line belongs to the
                            // string and the flag stays set.
                            state = state | StateString;
                            _lexer = new SV2012Lexer(new AntlrInputStream(""));
                            return new V3sTokenInfo((_source.ToDravotroCsString()),
                                _startLine, 0, _source.Length - 1, V3sTokenColor.VerilogString, TokenType.String);
                        }
                    }
                    // No continuation pending, so the whole buffer is scanned normally from column
                    // 0.
                    _lexer = new SV2012Lexer(new AntlrInputStream(_source));
                }

                // Later calls reuse the same lexer and continue where it stopped.
                token = _lexer.NextToken();
                // -1 is ANTLR's end-of-file type. In that case the method falls through to return
                // null.
                if (token.Type != -1)
                {
                    // Defaults used when the type is outside ColorMap's range.
                    V3sTokenColor c = V3sTokenColor.VerilogIdentifier;
                    TokenType tt = TokenType.Keyword;
                    // Guards the index: type 0 and types past the table keep the defaults.
                    if (token.Type > 0 && token.Type < ColorMap.Length)
                    {
                        c = ColorMap[token.Type].Item1;
                        tt = ColorMap[token.Type].Item2;
                    }

                    // No editor triggers are attached to any token here.
                    TokenTriggers triggers = TokenTriggers.None;

                    if (tt == TokenType.Comment && !token.Text.EndsWith("*/") && _lexer.HitEOF)
                        state = state | StateComment;
                    else
                        state = state & ~StateComment;
                    // Same rule for directives: a directive token ending in a backslash after
                    // trimming carries over to the next line; any other token clears the flag.
                    if (tt == TokenType.Text && c == V3sTokenColor.VerilogDirective
                        && token.Text.TrimEnd(new char[] { ' ', '\r', '\n', '\t' }).EndsWith("\\"))
                    {
                        state = state | StateDirective;
                    } else
                        state = state & ~StateDirective;
                    // A string token that ends with a backslash at end of input carries over to
                    // the next line; any other token clears the flag.
                    if (tt == TokenType.String && token.Text.EndsWith("\\") &&_lexer.HitEOF)
                    {
                        state = state | StateString;
                    }
                    else
                        state = state & ~StateString;

                    // Unlike the other flags, this one is not cleared per token. It is set by "(*"
                    // and kept, across lines too, until "*)" appears.
                    if (token.Text == "(*")
                        state = state | StateAttribute;
                    // Inside an attribute, every token except comments is recolored as
                    // VerilogAttribute. This includes the "(*" and "*)" delimiters themselves,
                    // because the flag is set before this step and cleared after it.
                    if ((state & StateAttribute) != 0)
                    {
                        if (tt != TokenType.Comment && tt != TokenType.LineComment)
                            c = V3sTokenColor.VerilogAttribute;
                        if (token.Text == "*)")
                            state = state & ~StateAttribute;
                    }

                    return new V3sTokenInfo(
                        token.Text.ToDravotroCsString(),
                        _startLine + token.Line - 1, token.Column, token.Column + token.Text.Length - 1, c, tt, triggers);
                }
            }
            catch (Exception ex)
            {
                new V3sException(ex.Message, ex);
            }
            // Reached at end of input and also after any exception, so a lexing error simply ends
            // the token stream.
            return null;
        }

        /// <summary>
        /// Loads one line for scanning at the given line number. Clearing _lexer makes the next
        /// NextToken check the carried state before scanning, and the state word itself is left as
        /// it is.
        /// </summary>
        public void SetLine(string lineStr, int offset, int line)
        {
            _source = lineStr;
            _startLine = _endLine = line;
            _lexer = null;
        }

        /// <summary>
        /// Loads a whole buffer whose ANTLR line numbers are offset by startLine. Like SetLine, it
        /// resets _lexer and keeps the carried state.
        /// </summary>
        public void SetSource(string source, int startLine = -1, int endLine = -1)
        {
            _startLine = startLine;
            _endLine = endLine;
            _source = source;
            _lexer = null;
        }

        /// <summary>
        /// Drains NextToken into a list, in source order, until null, using and updating the
        /// instance's own state word.
        /// </summary>
        public IEnumerable<V3sTokenInfo> Tokenize()
        {
            List <V3sTokenInfo> tokens = new List<V3sTokenInfo>();
            V3sTokenInfo token;
            // Stops at end of input or at the first error, since both make NextToken return null.
            while ((token = NextToken()) != null)
            {
                // action to store token
                tokens.Add(token);
            }
            return tokens;
        }
        #endregion
    }
}
