/*
 * Turns text into tokens by handing it to one shared lexer, taking input from a Source, a text
 * buffer line, a plain string or a whole text, and finds the token under a column. Every overload
 * ends in TokenizeLines, which sets the lexer's source and calls Tokenize inside a lock on the
 * scanner. Holding the lock over both steps keeps another thread from resetting the source between
 * the two calls.
 */
using EnvDTE;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;

namespace Dravotro.Core.Types
{
    public class V3sFastLineScanner
    {
        private readonly ILangLexer _lexer;
        private int _tempLine;
        public V3sFastLineScanner(ILangLexer lexer)
        {
            _lexer = lexer;
        }

        public bool IsIdentifier(string name)
        {
            // A name counts as an identifier only if the lexer yields exactly one token and that
            // token is an identifier; input the lexer splits in two fails.
            var tokens = TokenizeLine(name, 0).ToList();
            return tokens.Count == 1 && tokens[0].Type == TokenType.Identifier;
        }

        public IEnumerable<V3sTokenInfo> TokenizeLine(Source source, int line)
        {
            _tempLine = line;
            // With no source, an empty string is tokenized for the requested line.
            if (source == null)
                return TokenizeLine("", line);
            return TokenizeLine(source.GetLine(line), line);
        }

        public IEnumerable<V3sTokenInfo> TokenizeLine(IVsTextLines buffer, int line)
        {
            var text = buffer.GetLineText(line);
            _tempLine = line;
            return TokenizeLine(text, line);
        }
        
        public IEnumerable<V3sTokenInfo> TokenizeLine(string text, int line)
        {
            return TokenizeLines(text, line, line);
        }

        public IEnumerable<V3sTokenInfo> TokenizeLines(string text, int lineStart, int lineEnd)
        {
            lock (this)
            {
                _lexer.SetSource(text, lineStart, lineEnd);
                return _lexer.Tokenize();
            }
        }

        public IEnumerable<V3sTokenInfo> Tokenize(string text)
        {
            return TokenizeLines(text, 0, int.MaxValue);
        }

        public V3sTokenInfo GetTokenAtPosition(IVsTextLines buffer, int line, int col, out int index)
        {
            var tokens = TokenizeLine(buffer, line);

            return GetTokenAtPosition(tokens.ToList(), col, out index);
        }

        /// <summary>
        /// Returns null with index -1 when no token covers the column.
        /// </summary>
        public V3sTokenInfo GetTokenAtPosition(List<V3sTokenInfo> tokens, int col, out int index)
        {
            // The column arrives one-based and token indexes are zero-based and inclusive: column
            // 5 checks index 4, which matches a token with StartIndex 3 and EndIndex 6.
            col--;
            index = -1;

            for (int i = 0; i < tokens.Count; i++)
            {
                if (col >= tokens[i].StartIndex &&
                    col <= tokens[i].EndIndex)
                {
                    index = i;
                    return tokens[i];
                }
            }
            return null;
        }
    }
}
