/*
 * Holds the tokens of a single source line and answers structural questions about that line. The
 * tokens are produced once at construction by a scanner that each language supplies. Queries cover
 * brace balance, the first unmatched closing brace, token lookup by column or text, and checks on
 * the first or last significant token. Text comparisons use each token's GetValue(CaseSensitive),
 * and GetFirstColumnOfToken and GetFirstIndexOfToken also lower their argument when the list is
 * case-insensitive. Nothing re-scans if the line later changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.VisualStudio.Package;
using Dravotro.Common;

namespace Dravotro.Core.Types
{
    public abstract class DravotroTokenList
    {
        protected V3sFastLineScanner _scanner;
        protected string _text;
        protected abstract V3sFastLineScanner GetFastLineScanner();
        protected int _line = -1;
        protected List<V3sTokenInfo> _tokens = new List<V3sTokenInfo>();

        /// <summary>
        /// GetFastLineScanner is dispatched virtually from this base constructor, so it runs before
        /// any derived constructor body; an override must not depend on anything that body sets.
        /// </summary>
        private DravotroTokenList(bool caseSensitive)
        {
            _scanner = GetFastLineScanner();
            CaseSensitive = caseSensitive;
        }

        protected DravotroTokenList(string text, int line, bool caseSensitive = false) : this(caseSensitive)
        {
            _tokens.AddRange(_scanner.TokenizeLine(text, line));
            _text = text;
            _line = line;
        }

        /// <summary>
        /// Reads the line's text from the source, then behaves exactly like the string overload.
        /// </summary>
        protected DravotroTokenList(V3sSource source, int line, bool caseSensitive = false) : 
            this(source.GetLine(line), line, caseSensitive)
        {
        }

        public override string ToString() => $"'{_text}' ({_tokens.Count} Tokens)";

        public bool EndsWithSemicolon()
        {
            return EndsWith(";");
        }

        public bool HasBalancedBraces(string openBrace = "(", string closeBrace = ")")
        {
            // Braces longer than one character are rejected outright, so a pair like "begin"/"end"
            // always reports unbalanced; GetBraceBalance itself has no such limit.
            if (openBrace.Length != 1 || closeBrace.Length != 1)
            {
                return false;
            }

            // Zero only means the counts cancel: tokens ) ( give 0 and pass, while
            // GetFirstMismatchedClosingBrace reports that order.
            int balance = GetBraceBalance(openBrace, closeBrace);
            return balance == 0;
        }

        [DebuggerStepThrough]
        public int GetBraceBalance(string openBrace = "(", string closeBrace = ")")
        {
            // Positive when opens outnumber closes, negative for the reverse: tokens f ( ( a )
            // give 1. The comparison is exact and ignores CaseSensitive.
            int braceDepth = 0;
            foreach(V3sTokenInfo token in _tokens)
            {
                if (token.Text.Value == openBrace)
                {
                    braceDepth++;
                }
                else if (token.Text.Value == closeBrace)
                {
                    braceDepth--;
                }
            }
            return braceDepth;
        }

        public V3sTokenInfo GetTokenAtColumn(int col)
        {
            foreach (V3sTokenInfo token in _tokens)
            {
                // Both bounds are inclusive; the first token in list order covering col wins, and
                // null is returned when none does.
                if (col >= token.StartIndex && col <= token.EndIndex)
                {
                    return token;
                }
            }
            return null;
        }

        public V3sTokenInfo GetFirstMismatchedClosingBrace(string openBrace = "(", string closeBrace = ")")
        {
            int braceDepth = 0;
            foreach (V3sTokenInfo token in _tokens)
            {
                if (token.Text.Value == openBrace)
                {
                    braceDepth++;
                }
                else if (token.Text.Value == closeBrace)
                {
                    braceDepth--;
                }

                // Checked after every token, so the closing brace that first drives the depth
                // below zero is returned: in a ) ( that is the ')' at depth -1, and an unclosed
                // trailing '(' never counts.
                if (braceDepth < 0)
                {
                    return token;
                }
            }
            return null;
        }
        

        [DebuggerStepThrough]
        public int GetFirstColumnOfToken(string txt)
        {
            if (!CaseSensitive)
            {
                txt = txt.ToLower();
            }
            foreach(V3sTokenInfo token in _tokens)
            {
                if (token.Text.GetValue(CaseSensitive) == txt)
                {
                    return token.StartIndex;
                }
            }
            // -1 when no token matches; GetFirstIndexOfToken below returns a list position instead
            // of a column.
            return -1;
        }

        [DebuggerStepThrough]
        public int GetFirstIndexOfToken(string txt)
        {
            if (!CaseSensitive)
            {
                txt = txt.ToLower();
            }
            for (int i = 0; i < _tokens.Count; ++i)
            {
                if (_tokens[i].Text.GetValue(CaseSensitive) == txt)
                {
                    return i;
                }
            }
            return -1;
        }

        [DebuggerStepThrough]
        public bool Contains(string lookFor)
        {
            return ContainsAnyOf(new List<string>() { lookFor });
        }

        [DebuggerStepThrough]
        public bool ContainsAnyOf(params string[] args)
        {
            return ContainsAnyOf(args.ToList());
        }

        [DebuggerStepThrough]
        public bool ContainsAnyOf(List<string> lookFor)
        {
            foreach (V3sTokenInfo token in _tokens)
            {
                string tokenStr = token.Text.GetValue(CaseSensitive);
                // The search strings are used as given, so on a case-insensitive list they must
                // already be in the form GetValue(false) yields.
                if (lookFor.Contains(tokenStr))
                {
                    return true;
                }
            }
            return false;
        }

        [DebuggerStepThrough]
        public bool StartsWithAnyOf(List<string> lookFor)
        {
            if (_tokens == null || _tokens.Count == 0)
            {
                return false;
            }

            string tokenStr = _tokens.First().Text.GetValue(CaseSensitive);
            if (lookFor.Contains(tokenStr))
            {
                return true;
            }
            return false;
        }

        [DebuggerStepThrough]
        public bool ContainsAllOf(List<string> lookFor)
        {
            // An empty lookFor yields true; each entry costs a separate full scan of the tokens.
            foreach (string lookForStr in lookFor)
            {
                if (!Contains(lookForStr))
                {
                    return false;
                }
            }
            return true;
        }

        [DebuggerStepThrough]
        public bool StartsWith(string text)
        {
            for (int i = 0; i < _tokens.Count; ++i)
            {
                V3sTokenInfo token = _tokens[i];
                // Whitespace and comment tokens are skipped so indentation or a leading comment
                // does not hide the first real token; false if the line has only those.
                if (token.Type == TokenType.WhiteSpace || token.Type == TokenType.Comment)
                {
                    continue;
                }

                return token.Text.GetValue(CaseSensitive) == text;
            }

            return false;
        }

        [DebuggerStepThrough]
        public bool EndsWith(string text)
        {
            for (int i = _tokens.Count - 1; i >= 0; --i)
            {
                V3sTokenInfo token = _tokens[i];
                if (token.Type == TokenType.WhiteSpace || token.Type == TokenType.Comment)
                {
                    continue;
                }
                // Mirrors StartsWith from the end: for x = 1; // note, EndsWith(";") is true
                // because the trailing comment and space are skipped.
                return token.Text.GetValue(CaseSensitive) == text;
            }

            return false;
        }

#pragma warning disable CS1591
        public V3sTokenInfo First()
        {
            // An empty line yields a new default V3sTokenInfo rather than null, unlike the indexer
            // below.
            return (Count > 0) ? _tokens.First() : new V3sTokenInfo();
        }

        public V3sTokenInfo Last()
        {
            return (Count > 0) ? _tokens.Last() : new V3sTokenInfo();
        }

        public int Count => _tokens.Count;
        public bool CaseSensitive { get; private set; }
        public List<V3sTokenInfo> Tokens => _tokens;
        public string Text => _text;
        public int Line => _line;
#pragma warning restore CS1591

        /// <summary>
        /// Indices at or beyond Count give null instead of throwing.
        /// </summary>
        public V3sTokenInfo this[int index] => (index < _tokens.Count) ? _tokens[index] : null;
    }
}
