using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using System;
using System.Collections.Generic;
using System.Linq;

using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;

using PrinoRia.LanguagePackage.VHDL.Parser;

namespace PrinoRia.LanguagePackage.VHDL
{
    /// <summary>
    /// Line scanner for VHDL sources.
    /// The main task of the line scanner is to find tokens and give
    /// information about each one of them to the colorizer and moreover to suggest features that the languageservice could provide.
    /// As suggested in the VSSDK docs, this method should discover the tokens on only one line even in the presence of multiline comments,
    /// that's because the Source calls this scanner one line at the time.
    /// The method has a state parameter as input, as output it expects the state at the end of the scanned line,
    /// that will be passed as input with the next line.
    /// </summary>
    class VhdlLineScanner : V3sLineScanner
    {
        /// <summary>
        /// keywords in set 2 of VHDL (logical, shift and arithmetic operator keywords)
        /// </summary>
        public static readonly HashSet<string> KEYWORD_SET_2 = new HashSet<string>()
        {
            "and", "or", "nand", "nor", "xor", "xnor", "sll", "srl", "sla", "sra", "rol", "ror", "mod", "rem", "abs", "not"
        };
        /// <summary>
        /// symbols of the VHDL language
        /// </summary>
        public static readonly HashSet<string> SYMBOL_SET = new HashSet<string>()
        {
            ".", ",", ";", "(", ")", ":=", "<=", "=>", "[", "]", "'", 
            ">=", "=", "/=", "?=", "?/=", "?>", "?<", "?>=", "?<="
        };
        /// <summary>
        /// operators of the VHDL language
        /// </summary>
        public static readonly HashSet<string> OPERATOR_SET = new HashSet<string>()
        {
            "+", "-", "/", "*", "&", "**"
        };

        /// <summary>
        /// Previous token on the scanned line, used to recognise attribute names after "'" or the
        /// keyword "attribute".
        /// </summary>
        private V3sTokenInfo _lastToken = null;

        /// <summary>
        /// Let Lexer know about buffer
        /// </summary>
        /// <param name="buffer"></param>
        public VhdlLineScanner(IVsTextLines buffer)
            : base(buffer)
        {
            _lexer = new VhdlLexer();
        }

        /// <summary>
        /// Needed for syntax highlight in command window. If we provide support for a language we have to override this method.
        /// Ask line scanner if we have language specific support for the line
        /// If we have language specific support we set the flags in OnScanToken
        /// Other token properties will be set in Colorize() response handler.
        /// </summary>
        /// <returns>true if we have language support for the line</returns>
        public override bool ScanTokenAndProvideInfoAboutIt(TokenInfo tokenInfo, ref int state)
        {
            #region license check
            // Without the licensed feature the line is left to default colouring.
            if (!V3sCore.License.SupportsFeature(Dravotro.Common.Licensing.LicenseFeatures.VdhlSupport))
                return false;
            #endregion

            #region check if parsing type is supported by the node (e.g. parse syntax highlight only)
            // Files whose parsing is switched off or whose content type is not VHDL are not
            // coloured by this scanner.
            if (V3sCore.ScopeTreeManager.GetProperty(Filename, V3sNodeProperties.ParsingOptions) == ParsingOptionProperty.None.Name
                || V3sCore.ScopeTreeManager.GetProperty(Filename, V3sNodeProperties.ContentTypeProperty) != ContentTypeProperty.Vhdl.Name)
                return false;
            #endregion


            V3sTokenInfo token;
            try
            {
                token = _lexer.NextToken(ref state);
            }
            catch (Exception ex)
            {
                new V3sException(ex.Message, ex);
                V3sCore.Log.Write(ex.Message + Environment.NewLine + ex.StackTrace, PrinoRia.Debug.V3sLogEventArgs.LogPriority.Info, false, true, true);
                return false;
            }

            if (token != null)
            {
                TokenTriggers trigger = token.Trigger;
                V3sTokenColor color = token.V3sColor;
                TokenType type = token.Type;

                // To fill navigation bar, etc..
                tokenInfo.StartIndex = token.StartIndex;
                tokenInfo.EndIndex = token.EndIndex;

                #region symbol based highlighting (skipped if only syntax highlight is required)

				// Selected-name tracking, completion triggers and symbol colouring are skipped
				// when only syntax highlighting is required.
				if (V3sCore.ScopeTreeManager.GetProperty(Filename, V3sNodeProperties.ParsingOptions) != ParsingOptionProperty.SyntaxHighlightOnly.Name)
				{
					// process opening of selected name brackets
					if (token.Text.Value == "(")
					{
						// Brackets nest selected names: the current name is saved and restarted
						// inside, then restored on the matching ")".
						_selectedNameStack.Push(_selectedName);
						_selectedName = "";
					}

					// one of the following must hold true to encounter a selected name member addition
					if ((string.IsNullOrEmpty(_selectedName) && token.V3sColor.IsIdentifier) ||
						(!string.IsNullOrEmpty(_selectedName) && !_selectedName.EndsWith(".") && token.Text.Value == ".") ||
						(!string.IsNullOrEmpty(_selectedName) && _selectedName.EndsWith(".") && token.Text.Value != "."))
					{
						// if the first item is an identifier or the string is not empty and the last character is a dot or a "(" and the first identifier in a row
						_selectedName += token.Text.Value;
					}
					else // otherwise selected name is invalid
					{
						_selectedName = "";
					}

					// process closing selected name brackets
					if (token.Text.Value == ")" && _selectedNameStack.Count > 0)
					{
						_selectedName = _selectedNameStack.Pop();
					}

					#region code completion dropdown events
					// ------------------------------------ CODE COMPLETION ---------------
					// only enable hooking for identifiers if automatic code completion option has been activated
					if (token.V3sColor.IsIdentifier && token.Text.Length == 1 && V3sCore.Settings.General.CodeCompletionShowOnKeypress &&
						!V3sCore.CodeCompletionActive)
					{
						trigger |= TokenTriggers.MemberSelect;
					}
					switch (token.Text.Value)
					{
						case "(": // (multiline) functions/procedures parameter (associations)
							trigger |= TokenTriggers.MatchBraces | TokenTriggers.ParameterStart;
							break;
						case ")": // (multiline) functions/procedures parameter (associations)
							trigger |= TokenTriggers.MatchBraces | TokenTriggers.ParameterEnd;
							break;
						case ".":
						// "'" triggers member selection as well, so attribute lists can be
						// offered.
						case "'":
							trigger |= TokenTriggers.MemberSelect;
							break;
					}
				
                    // ------------------------------ END CODE COMPLETION -------------------------
					#endregion


					#region attributes
					if (((_lastToken?.Text.Value == "'") ||
						 (_lastToken?.V3sColor == V3sTokenColor.VhdlKeywordSet1 && _lastToken?.Text.Lower == "attribute")) &&
						token.Text.Value != "(")
					{
						type = TokenType.Identifier;
						color = V3sTokenColor.VhdlAttribute;
					}
					#endregion

					else if (!token.V3sColor.IsIdentifier && KEYWORD_SET_2.Contains(token.Text.Lower))
					{
						type = token.Type;
						color = V3sTokenColor.VhdlKeywordSet2;
					}
					else if (!token.V3sColor.IsIdentifier && SYMBOL_SET.Contains(token.Text.Value))
					{
						type = token.Type;
						color = V3sTokenColor.VhdlDelimiter;
					}
					else if (!token.V3sColor.IsIdentifier && OPERATOR_SET.Contains(token.Text.Value))
					{
						type = token.Type;
						color = V3sTokenColor.VhdlOperator;
					}

					else if (token.V3sColor == V3sTokenColor.VhdlIdentifier)
					{
						VhdlSymbolBase symbol = null;
						VhdlFileScope vhdlScope;
						VhdlCodeScope codeScope = null;

						V3sCore.ScopeTreeManager.TryGetFileScope(Filename, out vhdlScope);
						// Cached colours older than the last scope-tree change are discarded
						// before use.
						vhdlScope?.ColorCache.ClearIfNewer(V3sCore.ScopeTreeManager.ChangeCount);

						_buffer.GetPositionOfLineIndex(token.Line, token.StartIndex, out int lineCharOfs);
						V3sTokenColor cacheColor = color;
						// Colours are cached by absolute buffer offset, so a token is resolved
						// against the scopes only once per tree change.
						if(vhdlScope?.ColorCache.TryGet(lineCharOfs, out cacheColor) == true)
						{
							color = cacheColor;
						}

						else
						{
							if (vhdlScope?.Tree != null)
								codeScope = vhdlScope.Tree.GetScopeOfLocation(token.GetSourceLocation());

							if (codeScope != null)
							{
								#region retrieve the symbol
								var pos = token.GetSourceLocation();
								_buffer.GetPositionOfLineIndex(pos.Line, pos.Column, out int idx);
								pos = new SourceLocation(idx, pos.Line, pos.Column);
								// selected names
								if (!string.IsNullOrEmpty(_selectedName) && _selectedName.Contains('.'))
								{
									var list = VhdlSymbolProcessor.ResolveSelectedName(codeScope, _selectedName, pos);
									symbol = list.Last().InvalidToNull();

									// there could be record fields as intermediate steps. These symbols are not what we are looking for if we refer to aliases or signals
									if (symbol != null && (symbol.TypeId == SymbolTypeID.Signal))
									{
										for (int i = list.Count - 1; i >= 0; --i)
										{
											var _s = list[i];
											if (_s == null)
												continue;
											if (_s.TypeId == SymbolTypeID.Signal)
											{
												if (((_s as SymbolSignal).Category == SymbolSignal.SignalCategory.RecordField))
													continue;
												symbol = _s;
												break;
											}
											else if (_s.TypeId == SymbolTypeID.Alias)
											{
												symbol = _s;
												break;
											}
										}
									}
								}
								else
								{
									string text = (string)token.Text;
									var list = VhdlSymbolProcessor.GetAllElements(codeScope, text, true, true, pos);
									// sort out non-resolvable elements
									symbol = ResolveConflicts(list, text);
								}

								if (symbol != null && symbol.TypeId == SymbolTypeID.Signal)
								{
									var signal = symbol as SymbolSignal;
									// A record field that resolved here may really be a formal in
									// an association; the symbol is then looked up again for this
									// position.
									if (signal.Category == SymbolSignal.SignalCategory.RecordField &&   // sometimes record fields are assigned wrongly e.g. formal part of generic map 
											signal.TokenColorIndex.IsIdentifier)
									{
										// re-resolve symbol at this position
										pos = token.GetSourceLocation();
										_buffer.GetPositionOfLineIndex(pos.Line, pos.Column, out idx);
										pos = new SourceLocation(idx, pos.Line, pos.Column);
										V3sTokenColor parentColor;
										symbol = VhdlSymbolProcessor.GetScopeSymbolForAssociation(codeScope, token.Text, pos, out parentColor);
										// check if it's a port/generic or a signal
										if (parentColor.IsValid)
										{
											color = parentColor;
											symbol = null;
										}
										// even worse: if a record field is only partially associated, wait for the next parsing round after the record field has been added
										else if (symbol == null && (codeScope.Type == ScopeType.DefaultAssignment))
										{
											color = codeScope?.AssociatedSymbol.TokenColorIndex ?? V3sTokenColor.VhdlIdentifier;
										}
									}
								}

								if (symbol != null)
								{
									if (symbol.TypeId == SymbolTypeID.Alias)
										// color the alias like the symbol it stands for
										symbol = ((symbol as SymbolAlias).GetResolvedAlias()).Last();
									color = symbol.TokenColorIndex;
								}
								#endregion region
							}
							// The colour is cached even when no symbol was found, so unresolved
							// identifiers keep the default colour until the tree changes.
							vhdlScope?.ColorCache.Add(lineCharOfs, color);
						}
					}
				}
				#endregion

				_lastToken = token;
                tokenInfo.Color = (TokenColor)color.Value;
                tokenInfo.Type = type;
                tokenInfo.Trigger = trigger;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Determines the best candidate from a list of symbols for the given token
        /// </summary>
        /// <param name="list"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        VhdlSymbolBase ResolveConflicts(VhdlSymbolList list, string token)
        {
            if (list.Count == 0)
                return null;
            if (list.Count == 1)
                return list.First();

            int equality = int.MaxValue;
            VhdlSymbolBase ret = null;
            list.ForEach(x =>
            {
                int tempEq = Utils.CalculateEquality(token, x.Name.Value);
                if (tempEq < equality)
                {
                    equality = tempEq;
                    ret = x;
                }
            });
            return ret ?? list.First();
        }
    }
}
