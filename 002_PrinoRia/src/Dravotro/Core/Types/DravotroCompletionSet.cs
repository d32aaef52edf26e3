/*
 * Customizes the Visual Studio completion list for VHDL editing. Init first decides from the
 * tokens before the caret whether completion makes sense, closes the list for box selections, and
 * copies the incoming declarations into a working list that GetCount reports. GetBestMatch narrows
 * that working list to entries containing the typed text and picks one by a match score,
 * preferring the choice that OnCommit remembers in a static field. OnCommitComplete and
 * OnAutoComplete raise a flag that Init checks after the base call, closing a list already
 * finished by a unique match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dravotro.Common;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.VHDL.Misc;
using Declarations = Microsoft.VisualStudio.Package.Declarations;
using IVsCompletionSet = Microsoft.VisualStudio.TextManager.Interop.IVsCompletionSet;
using IVsTextView = Microsoft.VisualStudio.TextManager.Interop.IVsTextView;
using Source = Microsoft.VisualStudio.Package.Source;
using TextSelMode = Microsoft.VisualStudio.TextManager.Interop.TextSelMode;
using VSConstants = Microsoft.VisualStudio.VSConstants;

namespace Dravotro.Core.Types
{
    public class DravotroCompletionSet : Microsoft.VisualStudio.Package.CompletionSet
    {
        private const uint NamesAndExtentChanged = 3;
        private const uint BestMatchUniqueFlags = 11;
        private const uint BestMatchSelectFlag = 1;

        /// <summary>
        /// Shared by all instances, so the last committed word is preferred in later completion
        /// sessions.
        /// </summary>
        private static V3sCiString _lastAutoCompleteChoice;
        private bool _finishedWithUnqiue;
        /// <summary>
        /// The working list shown to the user; GetBestMatch replaces it with the filtered entries.
        /// </summary>
        private VhdlDeclarations _new_decl;
        /// <summary>
        /// The full list passed to Init, which stays the source for every filtering pass.
        /// </summary>
        private VhdlDeclarations _orig_decl;
        private IVsTextView _view;

        public DravotroCompletionSet(ImageList imageList, Source source) : base(imageList, source)
        {
        }

        public override int GetCount()
        {
            // Reports the filtered working list, not the original declarations.
            return _new_decl.GetCount();
        }

        private bool IsCancelCondition(string triggerToken, IEnumerable<string> mustNotHave, List<V3sTokenInfo> tokens,
            int col)
        {
            // Tokens arrive nearest-to-caret first, so this finds the closest occurrence of the
            // trigger keyword before the caret.
            var idx = tokens.FindIndex(it => it.Text.Lower == triggerToken);

            if (idx >= 0)
            {
                // Only tokens between the keyword and the caret are checked, and any listed token
                // there allows completion. Example: for "signal cnt" the tokens are cnt, signal
                // and completion is cancelled; for "signal cnt :" the colon comes first, so
                // completion is allowed.
                for (var i = 0; i < idx; i++)
                {
                    if (mustNotHave.Contains(tokens[i].Text.Lower))
                    {
                        return false;
                    }
                }

                //wenn right after trigger token immer true

                return true;
            }

            return false;
        }

        private bool IsCodeCompletionNeeded(string currentLine, int col)
        {
            var tokenList = new VhdlTokenList(currentLine);
            // Only tokens starting before the caret column are kept, reversed so the nearest comes
            // first.
            var tokens = tokenList.Tokens
                .Where(it => it.StartIndex < col)
                .Reverse()
                .ToList();

            //Special cases, where we don't want CC
            if (IsCancelCondition("signal", new[] {";", ":=", ":"}, tokens, col))
            {
                return false;
            }

            if (IsCancelCondition("variable", new[] {";", ":=", ":"}, tokens, col))
            {
                return false;
            }

            if (IsCancelCondition("constant", new[] {";", ":=", ":"}, tokens, col))
            {
                return false;
            }

            if (IsCancelCondition("alias", new[] {";", ":=", ":"}, tokens, col))
            {
                return false;
            }

            // For type, component, entity and package the name is typed freely until "is"; for
            // architecture it runs until "of".
            if (IsCancelCondition("type", new[] {"is"}, tokens, col))
            {
                return false;
            }

            if (IsCancelCondition("component", new[] {"is"}, tokens, col))
            {
                return false;
            }

            if (IsCancelCondition("entity", new[] {"is"}, tokens, col))
            {
                return false;
            }

            if (IsCancelCondition("architecture", new[] {"of"}, tokens, col))
            {
                return false;
            }

            // Function and procedure names are typed freely until a parameter, return or body
            // keyword appears; the procedure list has no "return".
            if (IsCancelCondition("function", new[] {":", ":=", ";", "return", "is", "begin"}, tokens, col))
            {
                return false;
            }

            if (IsCancelCondition("procedure", new[] {":", ":=", ";", "is", "begin"}, tokens, col))
            {
                return false;
            }

            if (IsCancelCondition("library", new[] {";"}, tokens, col))
            {
                return false;
            }

            if (IsCancelCondition("package", new[] {"is"}, tokens, col))
            {
                return false;
            }

            // Either no keyword appeared, or every keyword found is already followed by a
            // terminating token.
            return true;
        }

        public override void Init(IVsTextView textView, Declarations declarations, bool completeWord)
        {
            textView.GetCaretPos(out var l, out var col);
            var line = textView.GetLine(l);

            // The keyword check runs only when the show-on-keypress setting is on.
            if (V3sCore.Settings.General.CodeCompletionShowOnKeypress && !IsCodeCompletionNeeded(line, col))
            {
                Close();
                return;
            }

            //intellisense itself doesn't deactivate itself, when there is any selection (multi_selection)
            if (textView.GetSelectionMode() == TextSelMode.SM_BOX)
            {
                textView.GetSelectedText(out var text);

                if (!string.IsNullOrEmpty(text))
                {
                    Close();
                    return;
                }
            }

            // The working list starts as a copy of all incoming declarations. The flag is reset
            // before base.Init because a commit or auto-complete during that call sets it.
            V3sCore.CodeCompletionActive = true;
            _finishedWithUnqiue = false;
            _orig_decl = declarations as VhdlDeclarations;
            _view = textView;
            _new_decl = new VhdlDeclarations();
            _new_decl.AddRange(_orig_decl.Declarations);
            base.Init(textView, declarations, completeWord);

            // A list that base.Init already completed through a unique entry is closed at once.
            if (_finishedWithUnqiue)
            {
                Close();
            }
        }

        public override void Dismiss()
        {
            base.Dismiss();
            // Clears the global flag set by Init.
            V3sCore.CodeCompletionActive = false;
        }

        public override int GetBestMatch(string textSoFar, int length, out int index, out uint flags)
        {
            index = -1;
            flags = 0;

            // Leading apostrophes are dropped; str keeps the typed case for scoring, while
            // textSoFar is lowered for matching.
            var str = textSoFar.TrimStart('\'');
            textSoFar = str.ToLowerFast();

            var filtered = _orig_decl.Declarations.Where(el => el.DisplayText.Lower.Contains(textSoFar));

            // If nothing contains the typed text, the previous list stays; otherwise the list is
            // replaced and the view redrawn only when the filtered set differs.
            if (filtered.Count() > 0)
            {
                if (!filtered.SequenceEqual(_new_decl.Declarations))
                {
                    _new_decl = new VhdlDeclarations();
                    _new_decl.AddRange(filtered);
                    Declarations = _new_decl;
                    _view.UpdateCompletionStatus(this, NamesAndExtentChanged);
                }
            }

            var count = 0;
            var pos = int.MaxValue;

            if (!string.IsNullOrEmpty(textSoFar))
            {
                // The score is the CalculateEquality result on the matched slice plus its offset,
                // and the lower score wins. Prefix matches always compete, while inner matches
                // count only while nothing is selected yet. Example: typing "clk" against sys_clk
                // (offset 4) and clk_en (offset 0) with equal equality gives clk_en the lower
                // score.
                foreach (var decl in _new_decl.Declarations)
                {
                    var index1 = decl.DisplayText.Lower.IndexOf(textSoFar);
                    var waga = int.MaxValue;

                    if (index1 >= 0)
                    {
                        waga = Utils.CalculateEquality(str, decl.DisplayText.Value.Substring(index1, str.Length));
                        waga += index1;
                    }

                    if (index1 > 0 && index == -1)
                    {
                        if (waga < pos)
                        {
                            index = count;
                            pos = waga;
                        }
                    }
                    else if (index1 == 0)
                    {
                        if (waga < pos)
                        {
                            index = count;
                            pos = waga;
                        }
                    }

                    count++;
                }
            }

            // The remembered choice overrides the score when it contains the typed text and either
            // nothing was selected or it starts with that text; if it is not in the working list,
            // the earlier index stays.
            if (!string.IsNullOrEmpty(_lastAutoCompleteChoice))
            {
                if (_lastAutoCompleteChoice.Lower.Contains(textSoFar))
                {
                    if (index == -1 || _lastAutoCompleteChoice.Lower.StartsWith(textSoFar))
                    {
                        count = 0;

                        foreach (var decl in _new_decl.Declarations)
                        {
                            if (decl.DisplayText.Lower == _lastAutoCompleteChoice.Lower)
                            {
                                index = count;
                                break;
                            }

                            count++;
                        }
                    }
                }
            }

            // A single entry selected at index 0 gets the unique-match flags, and any other
            // selection gets only the select flag; with no selection, flags stay 0.
            if (_new_decl.GetCount() == 1 && index == 0)
            {
                flags = BestMatchUniqueFlags;
            }
            else if (index >= 0)
            {
                flags = BestMatchSelectFlag;
            }

            return 0;
        }

        public override int OnCommit(string textSoFar, int index, int selected, ushort myCommitChar,
            out string completeWord)
        {
            var key = (char) myCommitChar;
            // The base commit runs first; the checks below may override its result and
            // completeWord.
            var toRet = base.OnCommit(textSoFar, index, selected, myCommitChar, out completeWord);

            if (textSoFar == completeWord)
            {
                // The typed text already equals the chosen word. If adding the commit character
                // gives exactly one entry that is that longer word, the commit is accepted.
                var fullWord = textSoFar + key;
                var nextDataTips = _new_decl.Declarations.Where(it => it.DisplayText.Value.Contains(fullWord));

                if (nextDataTips.Count() == 1 && nextDataTips.FirstOrDefault().DisplayText == fullWord)
                {
                    return VSConstants.S_OK;
                }

                // On an exact match, Enter returns S_FALSE and a non-identifier character returns
                // S_OK; identifier characters fall through.
                if ("\r\n".Contains(key))
                {
                    return VSConstants.S_FALSE;
                }

                if (!key.IsV3sIdentifierChar())
                {
                    return VSConstants.S_OK;
                }
            }

            // When the words differ only in case, Enter remembers the suggested word, while a
            // non-identifier character keeps the user's casing by replacing completeWord.
            if (textSoFar.ToLowerFast() == completeWord.ToLowerFast())
            {
                if ("\r\n".Contains(key))
                {
                    _lastAutoCompleteChoice = completeWord;

                    return VSConstants.S_OK;
                }

                if (!key.IsV3sIdentifierChar())
                {
                    completeWord = textSoFar;
                    return VSConstants.S_OK;
                }
            }

            // Only commits that end with S_OK here update the remembered choice.
            if (toRet == VSConstants.S_OK)
            {
                _lastAutoCompleteChoice = completeWord;
            }

            return toRet;
        }


        public override int OnCommitComplete()
        {
            // Read by Init once base.Init returns.
            _finishedWithUnqiue = true;
            return base.OnCommitComplete();
        }

        public override char OnAutoComplete()
        {
            // Also marks the session as finished for the check in Init.
            _finishedWithUnqiue = true;
            return base.OnAutoComplete();
        }
    }
}
