/*
 * Holds the VHDL lexical tables and two custom matching routines used by the Irony grammar to read
 * the apostrophe. The delimiter string and the keyword list describe VHDL text, and the keyword
 * list also produces keyword symbols. Because an apostrophe can start an attribute name, a
 * qualified aggregate or a character literal, both routines look ahead in the source text to
 * decide whether the apostrophe at the preview position belongs to them, and they return null when
 * it does not.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using Irony.Parsing;
using PrinoRia.LanguagePackage.Irony.Parsing.Parser;
using PrinoRia.LanguagePackage.Irony.Parsing.Scanner;
using PrinoRia.LanguagePackage.ScopeTree;

namespace PrinoRia.LanguagePackage.VHDL.Parser
{
    public partial class VhdlGrammar : Grammar
    {
        /// <summary>
        /// Each character in this string separates tokens; it includes space, tab, carriage return
        /// and line feed as well as the single-character operators and punctuation.
        /// </summary>
        public static readonly string VhdlDelimiters = ",:()|;&+-*/[]'<>?= \t\r\n";
        /// <summary>
        /// Keywords are stored in lowercase.
        /// </summary>
        public static readonly List<string> VhdlKeywords = new List<string>()
        {
           "abs"
         , "access"
         , "after"
         , "alias"
         , "all"
         , "and"
         , "architecture"
         , "array"
         , "assert"
         , "assume"
         , "assume_guarantee"
         , "attribute"
         , "begin"
         , "block"
         , "body"
         , "buffer"
         , "bus"
         , "case"
         , "component"
         , "configuration"
         , "constant"
         , "context"
         , "cover"
         , "default"
         , "disconnect"
         , "downto"
         , "else"
         , "elsif"
         , "end"
         , "entity"
         , "exit"
         , "fairness"
         , "file"
         , "for"
         , "force"
         , "function"
         , "generate"
         , "generic"
         , "group"
         , "guarded"
         , "impure"
         , "if"
         , "in"
         , "inertial"
         , "inout"
         , "is"
         , "label"
         , "library"
         , "linkage"
         , "literal"
         , "loop"
         , "map"
         , "mod"
         , "nand"
         , "new"
         , "next"
         , "nor"
         , "not"
         , "null"
         , "open"
         , "of"
         , "on"
         , "or"
         , "others"
         , "out"
         , "package"
         , "parameter"
         , "port"
         , "postponed"
         , "procedure"
         , "process"
         , "property"
         , "protected"
         , "pure"
         , "range"
         , "record"
         , "register"
         , "release"
         , "rem"
         , "reject"
         , "report"
         , "return"
         , "rol"
         , "ror"
         , "restrict"
         , "restrict_guarantee"
         , "select"
         , "sequence"
         , "severity"
         , "signal"
         , "shared"
         , "sla"
         , "sll"
         , "sra"
         , "srl"
         , "strong"
         , "subtype"
         , "then"
         , "to"
         , "transport"
         , "type"
         , "unaffected"
         , "until"
         , "units"
         , "use"
         , "variable"
         , "vmode"
         , "vprop"
         , "vunit"
         , "wait"
         , "when"
         , "while"
         , "with"
         , "xor"
         , "xnor"
        };

        /// <summary>
        /// Select is deferred, so the keyword symbols are created again each time this sequence is
        /// enumerated.
        /// </summary>
        public static readonly IEnumerable<SymbolKeyword> VhdlKeywordSymbolList = VhdlKeywords.Select(m => SymbolKeyword.FromString(m));

        protected Token AttributedAggregateMatch(Terminal terminal, ParsingContext context, ISourceStream source)
        {
            // symbols like ' preceded and followed by whitespace, can lead to attribute token recommendation
            // need to distinguish aggregates from attributes
            bool aggregateIsPossible = false;
            // The scan starts one character past the apostrophe and skips spaces, tabs and line
            // breaks; the first other character decides, and reaching the end of the text leaves
            // the aggregate case false.
            int possibleOpenParenthesisPos = source.PreviewPosition + 1;

            for (; possibleOpenParenthesisPos < source.Text.Length; possibleOpenParenthesisPos++)
            {
                var c = source.Text[possibleOpenParenthesisPos];

                if (!" \t\r\n".Contains(c))
                {
                    if (c == '(')
                    {
                        aggregateIsPossible = true;
                    }
                    else
                    {
                        aggregateIsPossible = false;
                    }

                    break;
                }
            }

            if (aggregateIsPossible)
            {
                // After the "(", a quote that is not closed two characters later is not read as a
                // character literal, so no token is produced. For "T' ('0', '1')" the text after
                // "(" is "'0'", which closes, so the token is kept.
                if (source.Text.Length > possibleOpenParenthesisPos + 1 && source.Text[possibleOpenParenthesisPos + 1] == '\'')
                {
                    if (source.Text.Length <= possibleOpenParenthesisPos + 3 || source.Text[possibleOpenParenthesisPos + 3] != '\'')
                    {
                        return null;
                    }
                }

                // The token covers only the apostrophe and carries no value.
                return new Token(terminal, source.Location, "'", null);
            }

            return null;
        }

        /// <summary>
        /// Matches an attribute name such as "'event" in "clk'event": the apostrophe plus the
        /// identifier characters right after it.
        /// </summary>
        protected Token AttributedIdMatch(Terminal terminal, ParsingContext context, ISourceStream source)
        {
            char c = '\0';

            // The character two places ahead is read only when it exists; otherwise it stays '\0',
            // which never equals a quote.
            if ((source.PreviewPosition + 2) < source.Text.Length)
            {
                c = source.Text[source.PreviewPosition + 2];
            }

            // Three conditions rule out other uses: the preview character must be a quote, a quote
            // two places ahead would make it a character literal like 'a', and a following "("
            // would make it a qualified expression.
            if (source.PreviewChar == '\'' && (c != '\'') && source.NextPreviewChar != '(')
            {
                int start = source.PreviewPosition;
                source.PreviewPosition++;
                int end = start;

                // The preview position advances past every identifier character, so the stream is
                // left just after the attribute name.
                while (source.PreviewChar.IsV3sIdentifierChar())
                {
                    source.PreviewPosition++;
                }

                end = source.PreviewPosition - 1;
                end = end < start ? start : end;

                // The token text runs from the apostrophe through the last identifier character;
                // with none following, it is just "'". For "clk'event" the value is "'event".
                var val = source.Text.Substring(start, end - start + 1);

                return new Token(terminal, source.Location, val, val);
            }

            return null;
        }
    }

}
