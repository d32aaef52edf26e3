/*
 * Finds the spans to highlight around a caret at a given line and column. GetTuples first tries
 * parenthesis matching: an opening char at the caret starts a forward scan, and a closing char
 * just before it starts a backward scan. If neither scan yields anything, the subclass's Process
 * walks the scope tree and its result is sorted. ProcessStatements and GetSpan serve Process by
 * walking a flat tree and turning matching node names into spans. PostProcess splits multi-line
 * spans into per-line spans trimmed to code. The scans count only "(" and ")" for nesting, and a
 * cancel character ends a scan with nothing.
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;
using Dravotro.Integration.VisualStudio;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Misc;

namespace Dravotro.Core.Types
{
    public abstract class V3sTupleMatcher
    {
        protected abstract List<TextSpan> Process(IV3sScopeTree tree, SourceLocation loc);
        /// <summary>
        /// Supplies tokens for one line to the forward scan and PostProcess; the backward scan
        /// builds VhdlTokenList directly.
        /// </summary>
        protected abstract DravotroTokenList GetTokenList(int line);

        private readonly string _cancelChars;
        private readonly string _closingChars;
        private readonly int _col;
        private readonly int _line;
        private readonly string _openingChars;
        private readonly IV3sScopeTree _tree;
        protected V3sSource _source;

        public V3sTupleMatcher(int line, int col, V3sSource source, IV3sScopeTree tree, string openingChars, string closingChars, string cancelChars)
        {
            _line = line;
            _col = col;
            _tree = tree;
            _source = source;
            _openingChars = openingChars;
            _closingChars = closingChars;
            _cancelChars = cancelChars;
        }

        public List<TextSpan> GetTuples()
        {
            var ret = new List<TextSpan>();
            SourceLocation loc = new SourceLocation();
            try
            {
                // If the line and column cannot be turned into a position, the call throws and an
                // empty list is returned.
                loc = new SourceLocation(_source.GetPositionOfLineIndex(_line, _col), _line, _col);
            }
            catch
            {
                return ret;
            }

            var currentDisplayedLine = _source.GetLine(_line);

            // The caret may sit just past the last character, where the current char becomes '\0'.
            if (_col <= currentDisplayedLine.Length)
            {
                var currentSelectedChar = _col < currentDisplayedLine.Length ? currentDisplayedLine[_col] : '\0';

                var previuosSelectedChar = _col > 0 ? currentDisplayedLine[_col - 1] : '\0';

                // Both checks can succeed, so a caret between ")" and "(" collects matches in both
                // directions.
                if (_openingChars.Contains(currentSelectedChar))
                {
                    ret.AddRange(MatchBracesForward());
                }

                if (_closingChars.Contains(previuosSelectedChar))
                {
                    ret.AddRange(MatchBracesBackward());
                }

                // A parenthesis match takes precedence, and Process is not called.
                if (ret.Count > 0)
                {
                    return ret;
                }
            }

            ret = Process(_tree, loc);

            ret.Sort(ExtensionMethods.CompareTo);

            return ret;
        }

        /// <summary>
        /// Walks the nodes after the walker's current node while they are deeper than it,
        /// collecting spans for the first pair whose First name a node carries. With real_skip the
        /// whole subtree is jumped over. With skip and a non-null always, only the always pairs are
        /// collected, and a node named except_in is skipped whole. When skip is set but always is
        /// null, the normal walk runs.
        /// </summary>
        protected List<TextSpan> ProcessStatements(V3sFlatTreeWalker walker, List<MatchPair> pairs, List<string> skips, List<MatchPair> always = null, string except_in = null, bool skip = false, bool real_skip = false)
        {
            // The loops stop on the first node not deeper than this level, leaving the walker
            // there.
            int entryLevel = walker.Current.Level;

            var tmprets = new List<TextSpan>();

            if (real_skip)
            {
                walker.GotoNodeWithLowerLevel(entryLevel);
                return tmprets;
            }

            if (skip && always != null)
            {
                while (walker.MoveNext() && walker.Current.Level > entryLevel)
                {
                    if (walker.Current.Name == except_in)
                    {
                        tmprets.AddRange(ProcessStatements(walker, pairs, skips, always, except_in, true, true));
                    }
                    foreach (var t in always)
                    {
                        if (walker.Current.CheckNodeForName(t.First))
                        {
                            tmprets.Add(GetSpan(walker, t.Second));
                            break;
                        }
                    }
                }
                return tmprets;
            }

            while (walker.MoveNext() && walker.Current.Level > entryLevel)
            {
                if (skips.Contains(walker.Current.Name))
                {
                    // A skip-listed node is jumped over entirely when except_in is empty or names
                    // this node; otherwise its subtree is walked in skip mode.
                    bool allow_skip = string.IsNullOrEmpty(except_in) || except_in == walker.Current.Name;
                    tmprets.AddRange(ProcessStatements(walker, pairs, skips, always, except_in, true, allow_skip));
                }
                // The level is checked again because the nested call may leave the walker outside
                // this subtree.
                if (walker.Current.Level > entryLevel)
                {
                    foreach (var t in pairs)
                    {
                        // The first matching pair wins; later pairs are not tried for the same
                        // node.
                        if (walker.Current.CheckNodeForName(t.First))
                        {
                            tmprets.Add(GetSpan(walker, t.Second));
                            break;
                        }
                    }
                }
            }
            return tmprets;
        }

        /// <summary>
        /// Splits each multi-line span into one span per line. The start line runs from the later
        /// of its first non-blank column and the span start to just past the last non-comment
        /// token. The end line runs from its first non-blank column to the earlier of that token
        /// end and the span end. Middle lines cover their code in full. Lines holding only comments
        /// are dropped.
        /// </summary>
        protected virtual void PostProcess(List<TextSpan> ret)
        {
            List<TextSpan> tmp = new List<TextSpan>(ret);
            ret.Clear();

            foreach (TextSpan span in tmp)
            {
                if (span.iStartLine != span.iEndLine)
                {
                    for (int i = span.iStartLine; i <= span.iEndLine; i++)
                    {
                        TextSpan lineSpan = new TextSpan();
                        string currentCodeLine = _source.GetLine(i);
                        lineSpan.iStartLine = i;
                        lineSpan.iEndLine = i;

                        var tokenList = GetTokenList(i);
                        // A line with no tokens gets one text token spanning the whole line, so it
                        // still yields a span.
                        if (tokenList.Count == 0)
                            tokenList.Tokens.Add(new V3sTokenInfo(new TokenInfo(0, currentCodeLine.Length, TokenType.Text)));

                        V3sTokenInfo lastToken = null;

                        for (int j = tokenList.Count - 1; j >= 0; j--)
                        {
                            if (tokenList.Tokens[j].Type != TokenType.Comment && tokenList.Tokens[j].Type != TokenType.LineComment)
                            {
                                lastToken = tokenList.Tokens[j];
                                break;
                            }
                        }

                        if (lastToken != null)
                        {
                            if (i == span.iStartLine)
                            {
                                lineSpan.iStartIndex = Math.Max(currentCodeLine.IndexOfFirstNoneWhitespace(), span.iStartIndex);
                                lineSpan.iEndIndex = lastToken.EndIndex+1;
                            }
                            else if (i == span.iEndLine)
                            {
                                lineSpan.iStartIndex = currentCodeLine.IndexOfFirstNoneWhitespace();
                                lineSpan.iEndIndex = Math.Min(lastToken.EndIndex+1, span.iEndIndex);
                            }
                            else
                            {
                                lineSpan.iStartIndex = currentCodeLine.IndexOfFirstNoneWhitespace();
                                lineSpan.iEndIndex = lastToken.EndIndex+1;
                            }
                            ret.Add(lineSpan);
                        }
                    }
                }
                else
                {
                    ret.Add(span);
                }
            }

            tmp = new List<TextSpan>(ret);
            ret.Clear();

            // Each pair of consecutive single-line spans on the same line also yields a span from
            // the first's start to the second's end.
            for (int i = 0; i < tmp.Count; i++)
            {
                if (i < tmp.Count - 1 && tmp[i].iStartLine == tmp[i].iEndLine && tmp[i + 1].iStartLine == tmp[i + 1].iEndLine && tmp[i].iStartLine == tmp[i + 1].iStartLine)
                {
                    TextSpan span = new TextSpan();
                    span.iStartLine = tmp[i].iStartLine;
                    span.iEndLine = tmp[i].iStartLine;
                    span.iStartIndex = tmp[i].iStartIndex;
                    span.iEndIndex = tmp[i + 1].iEndIndex;
                    ret.Add(span);
                }
                else
                {
                    ret.Add(tmp[i]);
                }
            }
        }

        /// <summary>
        /// Starts the span at the current node. With a second name, the walker moves to a node of
        /// that name, passing the current level, then backs up over zero-length nodes so the end
        /// falls on a node with text. The end is that node's column plus its length; without a
        /// second name the span covers only the current node.
        /// </summary>
        protected TextSpan GetSpan(V3sFlatTreeWalker walker, string second)
        {
            TextSpan span = new TextSpan();
            span.iStartLine = walker.Current.Span.Location.Line;
            span.iStartIndex = walker.Current.Span.Location.Column;

            if (!string.IsNullOrEmpty(second))
            {
                walker.GotoNodeWithName(second, walker.Current.Level);

                while (walker.Previous != null && walker.Current.Span.Length == 0)
                {
                    walker.MoveBack();
                }
            }
            span.iEndLine = walker.Current.Span.Location.Line;
            span.iEndIndex = walker.Current.Span.Location.Column + walker.Current.Span.Length;
            return span;
        }

        /// <summary>
        /// Scans from the caret line to the line count, keeping a nesting depth. On the caret line,
        /// tokens up to the caret are skipped, and the one starting at the caret is recorded as the
        /// opening bracket. With the caret on the first "(" of "f(a(b))", the inner "(" raises the
        /// depth to 1, the first ")" lowers it to 0, and the last ")" matches. Running out of lines
        /// returns only the opening bracket.
        /// </summary>
        public List<TextSpan> MatchBracesForward()
        {
            List<TextSpan> ret = new List<TextSpan>();
            int Line = _line;
            int maxLine = _source.GetLineCount();
            int nestedBrace = 0;

            while (Line <= maxLine)
            {
                var tokenList = GetTokenList(Line);
                foreach (var t in tokenList.Tokens)
                {
                    if (Line == _line && t.StartIndex <= _col)
                    {
                        if (t.StartIndex == _col)
                            ret.Add(t.GetTextSpan());
                        continue;
                    }


                    if (t.Text.Value == "(")
                    {
                        nestedBrace++;
                        continue;
                    }
                    else if (t.Text.Value == ")")
                    {

                        if (nestedBrace == 0)
                        {
                            ret.Add(t.GetTextSpan());
                            return ret;
                        }
                        nestedBrace--;
                        continue;
                    }
                    else if (t.Text.Length == 1 && _cancelChars.Contains(t.Text.Value[0]))
                    {
                        // A cancel character discards the opening bracket too and returns an empty
                        // list.
                        return new List<TextSpan>();
                    }
                }


                Line++;
            }

            return ret;
        }

        public List<TextSpan> MatchBracesBackward()
        {
            List<TextSpan> ret = new List<TextSpan>();
            int Line = _line;

            int nestedBrace = 0;

            while (Line >= 0)
            {
                var tokenList = new VhdlTokenList(_source, Line);
                for (int i = tokenList.Count - 1; i >= 0; i--)
                {
                    if (Line == _line && tokenList.Tokens[i].StartIndex >= _col - 1)
                    {
                        if (tokenList.Tokens[i].StartIndex == _col - 1)
                            ret.Add(tokenList.Tokens[i].GetTextSpan());
                        continue;
                    }


                    if (tokenList.Tokens[i].Text.Value == ")")
                    {
                        nestedBrace++;
                        continue;
                    }
                    else if (tokenList.Tokens[i].Text.Value == "(")
                    {
                        if (nestedBrace == 0)
                        {
                            ret.Add(tokenList.Tokens[i].GetTextSpan());
                            return ret;
                        }
                        nestedBrace--;
                        continue;
                    }
                    else if (tokenList.Tokens[i].Text.Length == 1 && _cancelChars.Contains(tokenList.Tokens[i].Text.Value[0]))
                    {
                        return new List<TextSpan>();
                    }
                }


                Line--;
            }
            return ret;
        }

        /// <summary>
        /// First names the node that starts a span; Second, when set, names the node that ends it,
        /// and null makes the span cover only the first node.
        /// </summary>
        protected struct MatchPair
        {
            public string First;
            public string Second;

            public MatchPair(string s1, string s2)
            {
                First = s1;
                Second = s2;
            }

            public MatchPair(string s1)
            {
                First = s1;
                Second = null;
            }
        }
    }
}
