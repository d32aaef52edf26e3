/*
 * Recases VHDL keywords and identifiers inside one text span of the editor buffer. Tokenize must
 * run first: it scans the span's text once and stores the tokens and the span, and both format
 * methods then map each token's span back into the document with GetSpanOffset. Each format method
 * groups its edits in one undo operation that is closed in a finally block, so one undo step
 * reverts them. FormatSymbols rebuilds dotted names from the token stream, resolves each
 * identifier through the file's scope tree, and recases it only when exactly one valid symbol
 * matches.
 */
using Microsoft.VisualStudio.TextManager.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.VHDL.Parser;
using PrinoRia.ProjectPackage.Preferences;

namespace PrinoRia.LanguagePackage.VHDL.Features
{
    class VhdlCodeFormatter : DravotroCodeFormatter
    {
        public VhdlCodeFormatter(V3sSource source) : base(source)
        {
        }

        /// <summary>
        /// Token positions are relative to the extracted text rather than the document, which is
        /// why the span is kept alongside the tokens.
        /// </summary>
        public override void Tokenize(TextSpan span)
        {
            string text = _source.GetText(span);
            _tokens = V3sCore.Lang.Vhdl.Scanner.Tokenize(text);
            _span = span;
        }

        public override void FormatKeywords(CodeFormatKeywordStyle style)
        {
            DteHelper.UndoOperation undoOperation = new DteHelper.UndoOperation();
            try
            {
                // Every SetText below happens while this operation is open, so all replacements
                // form a single undo step; the finally block closes it even if a replacement
                // throws.
                undoOperation.Open("FormatKeywordsUndo");
                _tokens.Where(token => token.V3sColor.IsKeyword).ForEach(token =>
                {
                    // Automatic is replaced by the source's own keyword style; once resolved,
                    // style holds that concrete value for the remaining tokens, while explicit
                    // styles pass through unchanged.
                    style = style == CodeFormatKeywordStyle.Automatic ? _source.GetKeywordStyle() : style;
                    string replacee = token.Text.Value.AsKeyword(style);

                    // Only keywords whose spelling actually changes are written back, so
                    // conforming text causes no buffer edits.
                    if (token.Text.Value != replacee)
                    {
                        _source.SetText(GetSpanOffset(_span, token.GetTextSpan()), replacee);
                    }
                });
            }
            finally
            {
                undoOperation.Close();
            }
        }

        public override void FormatSymbols(CodeFormatLibraryCapitalization libStyle, CodeFormatLibraryCapitalization customStyle)
        {
            DteHelper.UndoOperation undoOperation = new DteHelper.UndoOperation();
            try
            {
                undoOperation.Open("FormatSymbolsUndo");
                // Each stack frame holds the dotted name being built at one parenthesis depth. For
                // "f(x).y": "f" gives "f", "(" pushes "", "x" gives "x", ")" pops back to "f",
                // then "." and "y" give "f.y".
                Stack<string> stack = new Stack<string>();
                stack.Push("");


                foreach (V3sTokenInfo token in _tokens)
                {
                    if (token.V3sColor.IsIdentifier || token.Text == ".")
                    {
                        stack.Push(stack.Pop() + (string)token.Text);
                    }
                    else if (token.Text == "(")
                    {
                        stack.Push("");
                    }
                    else if (token.Text == ")")
                    {
                        // The bottom frame is never popped, so an unbalanced ")" still leaves a
                        // frame for Peek and Pop.
                        if (stack.Count > 1)
                        {
                            stack.Pop();
                        }
                    }
                    else
                    {
                        // Any other token, such as a keyword, operator or literal, ends the
                        // current name and starts an empty one at the same depth.
                        stack.Pop();
                        stack.Push("");
                    }

                    if (token.V3sColor.IsIdentifier)
                    {
                        TextSpan span = GetSpanOffset(_span, token.GetTextSpan());
                        // The scope lookup needs the absolute character position as well as the
                        // line and column of the identifier's start.
                        SourceLocation location = new SourceLocation(_source.GetPositionOfLineIndex(span.iStartLine, span.iStartIndex), span.iStartLine, span.iStartIndex);
                        var scope = V3sCore.ScopeTreeManager.GetFile(_source.GetFilePath())?.FileScope?.Tree?.Root?.GetScopeOfLocation(location);

                        V3sCore.ScopeTreeManager.TryGetFileScope(_source.GetFilePath(), out IV3sFileScope fileScope);

                        if (fileScope != null)
                        {
                            var tmpScope = fileScope.Tree?.Root?.GetScopeOfLocation(location);
                        }

                        if (scope != null)
                        {
                            VhdlSymbolList list;

                            // A name containing a dot is resolved as a selected name, and only its
                            // last resolved element is kept; a plain identifier is looked up by
                            // name in the enclosing scope.
                            if (stack.Peek().Contains("."))
                            {
                                list = new VhdlSymbolList(VhdlSymbolProcessor.ResolveSelectedName(scope as VhdlCodeScope, (V3sCiString)stack.Peek(), location).Last());
                            }
                            else
                            {
                                list = VhdlSymbolProcessor.GetAllElements(scope as VhdlCodeScope, token.Text.AsCiString(), true, true, location);
                            }

                            VhdlSymbolBase symbol = null;

                            // Zero or several candidates, or one invalid candidate, leave the
                            // token untouched, so ambiguous names are never recased.
                            if (list.Count == 1 && list[0].IsValid)
                            {
                                symbol = list[0];
                            }

                            if (symbol != null)
                            {
                                string replacee = (string)token.Text;
                                // Symbols from the default libraries follow libStyle and all
                                // others follow customStyle; an invalid style keeps the token's
                                // current text.
                                if (symbol.IsDefaultLibSymbol)
                                {
                                    if (libStyle.IsValid)
                                    {
                                        replacee = ((string)symbol.Name).Capitalization(libStyle);
                                    }
                                }
                                else
                                {
                                    if (customStyle.IsValid)
                                    {
                                        replacee = ((string)symbol.Name).Capitalization(customStyle);
                                    }
                                }

                                // For an extended identifier such as "\bus\", the backslashes are
                                // put back around the recased name.
                                if (((string)token.Text).StartsWith("\\") && ((string)token.Text).EndsWith("\\"))
                                {
                                    replacee = "\\" + replacee + "\\";
                                }


                                // Requiring equal length means only case changes are written,
                                // keeping the column offsets of later tokens, taken from the
                                // single tokenization, correct.
                                if (replacee != token.Text.Value && replacee.Length == token.Text.Length)
                                {
                                    _source.SetText(span, replacee);
                                }
                            }
                        }
                    }

                }
            }
            finally
            {
                undoOperation.Close();
            }
        }



    }
}
