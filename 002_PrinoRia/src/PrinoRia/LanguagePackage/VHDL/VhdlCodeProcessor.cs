/*
 * Resolves the VHDL token and symbols at a given line and column of a buffer, view, file or
 * source, for editor features. GetTokenAtLocation and GetTokenInfoAtLocation re-tokenize the whole
 * line on each call and keep the result in _tokenizedLine. GetSelectedNamePrefix and
 * FindMatchingBraceBackwardsIndex read that field, so they only give correct results after a token
 * lookup on the same line. GetTokenAtLocation also builds a dotted selected-name prefix from the
 * text to the left of the token. GetSymbolsAtLocation combines that token and prefix with the
 * file's scope tree to find matching symbols, and prefers one whose span covers the location.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Shell.Interop;

using Dravotro.Common;
using Dravotro.Core.Types;
using Dravotro.Core.Scope;

using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.LanguagePackage.VHDL.Parser;
using Microsoft.VisualStudio.PlatformUI;
using System.Windows.Forms;

namespace PrinoRia.LanguagePackage.VHDL
{
	/// <summary>
	/// Class: VhdlCodeProcessor
	/// Summary: helper class to help processing code structures
	/// </summary>
	public class VhdlCodeProcessor : V3sCodeProcessor
    {
        /// <summary>
        /// Tokens of the line looked up most recently; every token lookup replaces them and the
        /// brace search reads them, so they only hold for that same line.
        /// </summary>
        VhdlTokenList _tokenizedLine;

        /// <summary>
		/// Constructor
		/// </summary>
		/// <param name="file">source file</param>
		public VhdlCodeProcessor(string file) : base(file, VhdlGrammar.VhdlDelimiters)
		{
        }

        /// <summary>
        /// Each constructor passes its text source to the base class along with the VHDL delimiter
        /// set, which GetSelectedNamePrefix uses to find where a name starts.
        /// </summary>
        public VhdlCodeProcessor(IVsTextLines buffer) : base(buffer, VhdlGrammar.VhdlDelimiters)
        {
        }
        public VhdlCodeProcessor(IVsTextView view) : base(view, VhdlGrammar.VhdlDelimiters)
        {
        }

        public VhdlCodeProcessor(V3sSource source) : base(source, VhdlGrammar.VhdlDelimiters)
        {
        }


        /// <summary>
        /// Returns the dotted name that ends at the trailing '.' of lineStr, without that dot.
        /// Returns null if lineStr does not end in '.', if a ')' has no matching '(' or if the
        /// backward scan finds no delimiter. Example: for "x &lt;= rec.sub.", where the character
        /// before "rec" is a delimiter, the result is "rec.sub".
        /// </summary>
        string GetSelectedNamePrefix(string lineStr, int line)
        {
            if (!string.IsNullOrEmpty(lineStr) && lineStr.EndsWith("."))
            {
                // iterate from the end of the string upwards until finding a character that is not a valid identifier character
                bool inEscapedString = false;
                for (int i = lineStr.Length-1; i >= 0; i--)
                {
                   // Backslashes enclose VHDL extended identifiers, so delimiters inside them do
                   // not end the name.
                   if (lineStr[i] == '\\')
                    {
                        inEscapedString = !inEscapedString;
                        continue;
                    }

                    // A parenthesized call or index is cut out so the name before it stays joined
                    // to the following member, e.g. "f(a, b).x." continues as "f.x.".
                    if (lineStr[i] == ')') // check if there is a function/procedure call => consume it
                    {
                        // Brace positions come from the current line's tokens, which line up with
                        // lineStr because lineStr starts at column 0 of that line.
                        var lastOpenParenthesis = FindMatchingBraceBackwardsIndex(line, i);
                        if (lastOpenParenthesis == -1)
                            return null;
                        lineStr = lineStr.Remove(lastOpenParenthesis, i-lastOpenParenthesis+1);
                        i = lastOpenParenthesis;
                    }
                    if (!inEscapedString && _delimiters.Contains(lineStr[i]))
                        return lineStr.Substring(i+1).TrimEnd('.');
                }
            }
            else
                return null;
            return null;
        }


        /// <summary>
        /// Walks the tokens of _tokenizedLine backwards, where ')' decrements a count and '('
        /// increments it, so the '(' that brings the count back to zero matches the ')' at col.
        /// Example: with col on the last ')' of "f(g(x))" the count goes -1, -2, -1, 0 and the
        /// method returns 1. Returns -1 when there is no tokenized line, no match or an exception.
        /// </summary>
        private int FindMatchingBraceBackwardsIndex(int line, int col)
        {
            if (_tokenizedLine == null)
                return -1;
            try
            {

                int nrOfOpenBraces = 0;
                for (int i = _tokenizedLine.Count-1; i >= 0; i--)
                {
                    var tok = _tokenizedLine.Tokens[i];
                    // Only one-character tokens at or before col are counted.
                    if (tok.StartIndex <= col && tok.EndIndex == tok.StartIndex)
                    {
                        if (tok.Text.Value[0] == ')')
                            nrOfOpenBraces--;
                        else if (tok.Text.Value[0] == '(')
                        {
                            nrOfOpenBraces++;
                            if (nrOfOpenBraces == 0) // we found the initiating bracket for the closing bracket!
                                return tok.StartIndex;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new V3sException(ex.Message, ex);
            }
            return -1;
        }

		/// <summary>
		/// Re-tokenizes the line, replacing _tokenizedLine, and returns the first token that
		/// contains col, or null if none does or tokenizing throws.
		/// </summary>
		public override Dravotro.Core.Types.V3sTokenInfo GetTokenInfoAtLocation(int line, int col)
		{
            #region pre
            string currentLineStr = _buffer.GetLineText(line);
            _tokenizedLine = new VhdlTokenList(currentLineStr, line);

            try
            {
                foreach (var currToken in _tokenizedLine.Tokens)
                {
                    if (currToken.ContainsColumn(col))
                        return currToken;                    
                }
            }
            catch
            {
                return null;
            }
            #endregion
            return null;
		}



        public override string GetTokenAtLocation(int line, int col)
		{
            TextSpan wordSpan;
            string selectedNamePrefix;
            int listIndex;

            return GetTokenAtLocation(line, col, out wordSpan, out selectedNamePrefix, out listIndex);

        }

        /// <summary>
        /// Returns the trimmed text of the first token that contains col and fills the outs from
        /// that token. When there is no buffer or no such token, it returns null and the outs keep
        /// their reset values.
        /// </summary>
        public override string GetTokenAtLocation(int line, int col, out TextSpan wordSpan, out string selectedNamePrefix, out int listIndex)
        {
            string token = null;
            selectedNamePrefix = "";
            wordSpan = new TextSpan();
            listIndex = -1;
            #region basic checks
            if (_buffer == null)
                return null;

            string currentLineStr = _buffer.GetLineText(line);
            _tokenizedLine = new VhdlTokenList(currentLineStr, line);
            #endregion

            try
            {
                int i = 0;
                foreach (var currToken in _tokenizedLine.Tokens) /* find token at index */
                {
                    #region SET LISTINDEX IF FOUND
                    if (currToken.ContainsColumn(col))
                    {
                        string lineStrBeginingUntilToken;
                        // Text from column 0 up to the token start is passed to
                        // GetSelectedNamePrefix, which depends on _tokenizedLine being set above.
                        _buffer.GetLineText(line, 0, line, currToken.StartIndex, out lineStrBeginingUntilToken);

                        // a hack to support ".all" ending
                        token = (string)currToken.Text; // here we can also set the index of the found item
                        // Adding the dot makes the text end in '.', so a prefix is still found
                        // when the cursor is on the dot itself.
                        if (token == ".")
                            lineStrBeginingUntilToken += ".";

                        // get all stuff before the currently selected name (for localized symbol search e.g. for records)
                        selectedNamePrefix = GetSelectedNamePrefix(lineStrBeginingUntilToken, line);
                        if (!string.IsNullOrEmpty(selectedNamePrefix))
                        {
                            // Example: on "field" in "x <= rec.field" the prefix "rec" becomes
                            // "rec.field"; when the token is "." the extra trailing dot is trimmed
                            // away.
                            selectedNamePrefix = selectedNamePrefix + "." + token;
                            selectedNamePrefix = selectedNamePrefix.TrimEnd('.');
                        }
                        wordSpan.iEndLine = line;
                        wordSpan.iStartLine = line;
                        wordSpan.iStartIndex = currToken.StartIndex;
                        // The token's EndIndex is inclusive and the span end is exclusive, hence
                        // the +1.
                        wordSpan.iEndIndex = currToken.EndIndex + 1;
                        // listIndex is the token's position in _tokenizedLine.Tokens.
                        listIndex = i;
                        return token.Trim();
                    }
                    i++;
                    #endregion
                }
            }
            catch (Exception ex)
            {
                new V3sException(ex.Message, ex);
            }
            return null;
        }


        /// <summary>
        /// Returns null when the file has no VHDL scope. Otherwise it returns a list, which is
        /// empty when the token is missing, is a string or character literal, or lies outside any
        /// scope.
        /// </summary>
        public override VhdlSymbolList GetSymbolsAtLocation(string filename, int line, int col)
        {
            var ret = new VhdlSymbolList();

            VhdlScopeTree scopeTree = null;
            VhdlFileScope scope;
            if (!V3sCore.ScopeTreeManager.TryGetFileScope<VhdlFileScope>(filename, out scope))
            {
                return null;
            }

            TextSpan wordSpan;
            string selectedNamePrefix;
            int listIndex;


            var sourceHandle = V3sCore.Lang.GetOrCreateSource(filename);
            // The offset stays 0 when there is no source handle; otherwise it is the character
            // position of line and col.
            SourceLocation orgLocation = new SourceLocation(0, line, col);

            if (sourceHandle != null)
                orgLocation = new SourceLocation(sourceHandle.GetPositionOfLineIndex(line, col), line, col);

            scopeTree = scope.Tree;
            string token = this.GetTokenAtLocation(line, col, out wordSpan, out selectedNamePrefix, out listIndex);

            #region get symbols

            if (!string.IsNullOrEmpty(token))
            {
                if (!token.EndsWith("\"") && !token.EndsWith("'"))
                {
                    if (scopeTree != null)
                    {
                        #region try to get symbol from (belonging) scope

                        VhdlCodeScope scopeTemp = scopeTree.GetScopeOfLocation(line, col);
                        if (scopeTemp != null)
                        {
                            if (string.IsNullOrEmpty(selectedNamePrefix))
                            {
                                // The leading tick is stripped so names such as 'length are looked
                                // up by name; such results are then limited to attributes.
                                ret = VhdlSymbolProcessor.GetAllElements(scopeTemp, token.TrimStart('\''), true, true, orgLocation);

                                // here we can add a filter to exactly lookup for attributes...
                                if (token.StartsWith("'"))
                                {
                                    ret = new VhdlSymbolList(ret.Where(m => m.TypeId == SymbolTypeID.Attribute));
                                }
                            }
                            else
                            {
                                // With a dotted prefix only the last resolved element is kept, and
                                // it may be null.
                                var list = VhdlSymbolProcessor.ResolveSelectedName(scopeTemp, selectedNamePrefix, orgLocation);
                                // only append the last element
                                if (list.Count > 0)
                                    ret.Add(list.Last().InvalidToNull());
                            }
                        }
                        #endregion
                    }
                }
            }
            // If a found symbol's span covers the location, only the first such symbol is
            // returned, so a declaration under the cursor wins over other matches.
            VhdlSymbolList temp = new VhdlSymbolList();
            foreach (var x in ret)
            {
                if (x == null)
                    continue;

                if (x.Span.Contains(line, col))
                {
                    temp.Add(x);
                    break;
                }
            }

            if (temp.Count > 0)
                return temp;
            #endregion

            return ret;
        }

    }
}
