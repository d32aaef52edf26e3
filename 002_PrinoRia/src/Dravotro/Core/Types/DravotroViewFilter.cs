/*
 * Intercepts editor commands for a language's code window before and after the MPF ViewFilter
 * handles them. Each command in the two standard groups first hides the QuickInfo tool window,
 * unless an ignore list exempts it. The command then goes to the derived HandlePreExecInternal or
 * HandlePostExecInternal, and only if that declines does this class run its own handling. That
 * handling covers TAB snippet expansion, the snippet browser, rename, find references, smart paste
 * and smart indentation after Enter. QueryCommandStatus advertises the commands this path handles.
 * Hover and Alt-F1 QuickInfo are answered by parsing the current V3sSource.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using static Dravotro.Common.DteHelper;
using PrinoRia;
using PrinoRia.ProjectPackage;
using Clipboard = System.Windows.Clipboard;
using ProjectPackage = PrinoRia.ProjectPackage;


namespace Dravotro.Core.Types
{
    public abstract class DravotroViewFilter : ViewFilter
    {
        #region Props
        /// <summary>
        /// Null when the view's source is not a V3sSource; Dispose guards against that, but the
        /// other members use it directly.
        /// </summary>
        public V3sSource Source => base.Source as V3sSource;
        #endregion

        #region Virtuals

        /// <summary>
        ///     DravotroViewFilter HandlePreExec emulation of the Visual Studio commands defined in
        ///     Microsoft.VisualStudio.VSConstants.VSStd2KCmdID 
        /// </summary>
        /// <remarks>This is the Dravotro equivalent of DravotroViewFilter.HandlePreExec()</remarks>
        protected abstract bool HandlePreExecInternal(ref Guid guidCmdGroup, uint nCmdId);

        /// <summary>
        ///     DravotroViewFilter HandlePostExec emulation of the Visual Studio commands defined in
        ///     Microsoft.VisualStudio.VSConstants.VSStd2KCmdID
        /// </summary>
        /// <remarks>This is the Dravotro equivalent of DravotroViewFilter.HandlePostExec()</remarks>
        protected abstract bool HandlePostExecInternal(ref Guid guidCmdGroup, uint nCmdId);

        /// <summary>
        ///     Executes the Find All References command
        /// </summary>
        protected abstract bool HandleFindAllReferences();

        /// <summary>
        ///     Executes the Rename Symbol command
        /// </summary>
        protected abstract bool HandleRenameSymbol();
       #endregion


        #region Props & Data


        /// <summary>
        /// Set from the constructor; when InsertTabs is false, smart paste expands each tab into
        /// TabSize spaces.
        /// </summary>
        protected bool InsertTabs { get; private set; }

        protected int TabSize { get; private set; }

        /// <summary>
        /// Commands in these lists leave an open QuickInfo window up; every other command in the
        /// two groups hides it in HandlePreExec.
        /// </summary>
        private readonly List<VSConstants.VSStd2KCmdID> QUICKINFO_IGNORE_CMDS2K = new List<VSConstants.VSStd2KCmdID>
        {
            VSConstants.VSStd2KCmdID.AUTOCOMPLETE //! Intellisense Window popping up
        };

        private readonly List<VSConstants.VSStd97CmdID> QUICKINFO_IGNORE_CMDS = new List<VSConstants.VSStd97CmdID>
        {
            VSConstants.VSStd97CmdID.EditLabel // * F2, Rename, can't block with Std2K only
        };


        #endregion

        public DravotroViewFilter(CodeWindowManager mgr, IVsTextView view, bool insertTabs, int tabSize) : base(mgr, view)
        {
            InsertTabs = insertTabs;
            TabSize = tabSize;
        }

        public sealed override void Dispose()
        {
            try
            {
                // Releases the buffer from the language service before the base filter tears the
                // view down; an exception here is caught, so base.Dispose still runs.
                if (Source?.LanguageService != null)
                {
                    (Source.LanguageService as V3sLanguageService).DisposeBuffer(Source.GetTextLines());
                }
            }
            catch (Exception ex)
            {
                new V3sException(ex.Message, ex);
            }
            base.Dispose();
        }

        public override void OnSetFocus(IVsTextView view)
        {
            // Only a QuickInfo window owned by another view is hidden; the source is then
            // refreshed, and the base focus handling runs last.
            if (V3sCore.ToolWindows.QuickInfo.View != view)
            {
                V3sCore.ToolWindows.QuickInfo.Hide();
            }
            Source.Refresh(true, true);
            base.OnSetFocus(view);
        }

        public override void OnKillFocus(IVsTextView view)
        {
            base.OnKillFocus(view);
        }

        public override void ReformatDocument()
        {
            // The popup flag is raised only for the base call and reset afterwards, so formatting
            // triggered later, such as smart paste or snippets, does not inherit it.
            Source.ShowFormattingPopup =
                V3sCore.Settings.UserOptions.LocalFormatShowPopup.MatchesAnyOf(
                    ProjectPackage.Preferences.CodeFormatShowPopup.Always,
                    ProjectPackage.Preferences.CodeFormatShowPopup.FormatDocument);

            base.ReformatDocument();
            Source.ShowFormattingPopup = false;
        }

        public override void ReformatSelection()
        {
            Source.ShowFormattingPopup =
                V3sCore.Settings.UserOptions.LocalFormatShowPopup.MatchesAnyOf(
                    ProjectPackage.Preferences.CodeFormatShowPopup.Always,
                    ProjectPackage.Preferences.CodeFormatShowPopup.FormatSelection);

            base.ReformatSelection();
            Source.ShowFormattingPopup = false;
        }

        public override bool HandlePreExec(ref Guid guidCmdGroup, uint nCmdId, uint nCmdexecopt, IntPtr pvaIn,
            IntPtr pvaOut)
        {
            // Debug - Gets all executed commands
            TextView.GetCaretPos(out int line, out int col);
            if (V3sCore.DebugEnabled)
            {
                PrintCommands(guidCmdGroup, nCmdId);
            }

            //
            // Hide the QuickInfo Window
            //
            if ((guidCmdGroup == typeof(VSConstants.VSStd2KCmdID).GUID &&
                 !QUICKINFO_IGNORE_CMDS2K.Contains((VSConstants.VSStd2KCmdID) nCmdId))
                ||
                (guidCmdGroup == typeof(VSConstants.VSStd97CmdID).GUID &&
                 !QUICKINFO_IGNORE_CMDS.Contains((VSConstants.VSStd97CmdID) nCmdId)))
            {
                V3sCore.ToolWindows.QuickInfo.Hide();
            }

            //
            // Virtual Handler
            //
            if (HandlePreExecInternal(ref guidCmdGroup, nCmdId))
            {
                return true;
            }

            //
            // Handle Internal Commands
            //
            if (guidCmdGroup == typeof(VSConstants.VSStd2KCmdID).GUID)
            {
                string title = null;
                string[] shortcuts = null;

                switch ((VSConstants.VSStd2KCmdID) nCmdId)
                {
                    case VSConstants.VSStd2KCmdID.RETURN: // -- Indenting on Enter Key Press
                        // The source is notified first, then break rather than return lets the
                        // base filter still process RETURN.
                        Source.OnCommand(TextView, VSConstants.VSStd2KCmdID.RETURN, '\n');
                        break;


                    case VSConstants.VSStd2KCmdID.TAB: // -- Expanding a snippet on TAB key press
                        TextSpan[] matchSpan = new TextSpan[1];
                        string currLineFill = Source.GetLine(line);

                        // Moves col back to just after the last non-blank character before the
                        // caret: on "  foo   " with the caret at 8, indexes 7, 6 and 5 are blank
                        // and index 4 is 'o', so col becomes 5.
                        for (int i = col - 1; i >= 0; i--)
                        {
                            if (!char.IsWhiteSpace(currLineFill[i]))
                            {
                                col = i + 1;
                                break;
                            }
                        }

                        // col is still 0 here only when the caret was at column 0; blanks alone
                        // before the caret keep the original col and are stopped later by the
                        // empty-shortcut check.
                        if (col <= 0)
                        {
                            break;
                        }

                        int hr = TextView.GetWordExtent(line, col, 0, matchSpan);
                        // Clipping the extent to col keeps characters after the caret out of the
                        // shortcut text.
                        matchSpan[0].iEndIndex = Math.Min(matchSpan[0].iEndIndex, col);

                        // A non-empty editor selection also skips expansion and leaves TAB to the
                        // base filter.
                        if (hr != 0 || col < matchSpan[0].iEndIndex ||
                            !(((_DTE) V3sCore.VsDTE).ActiveDocument.Selection as TextSelection).IsEmpty)
                        {
                            break;
                        }

                        string shortcut = Source.GetText(matchSpan[0]).Trim();
                        if (string.IsNullOrEmpty(shortcut))
                        {
                            break;
                        }

                        ExpansionProvider expProvider = GetExpansionProvider();
                        string title2, path2;
                        // When no snippet matches, break hands TAB back to the base filter as an
                        // ordinary tab; on a match the snippet replaces the word and the command
                        // is consumed.
                        if (expProvider == null || expProvider.FindExpansionByShortcut(TextView, shortcut,
                            matchSpan[0],
                            false, out title2, out path2) != 0)
                        {
                            break;
                        }

                        expProvider.InsertNamedExpansion(TextView, title2, path2, matchSpan[0], false);
                        return true;


                    case VSConstants.VSStd2KCmdID.RENAME: // Rename Symbol
                        return HandleRenameSymbol();


                    case VSConstants.VSStd2KCmdID.SURROUNDWITH:
                    case VSConstants.VSStd2KCmdID.INSERTSNIPPET:
                        // Only SURROUNDWITH sets a title and a shortcut filter; INSERTSNIPPET
                        // shows the default title with no filter.
                        if (nCmdId == (uint) VSConstants.VSStd2KCmdID.SURROUNDWITH)
                        {
                            title = "DRAVOTRO Surrounding Snippets";
                            shortcuts = new[] {"SurroundsWith"};
                        }


                        ExpansionProvider expProvider2 = GetExpansionProvider();
                        expProvider2?.DisplayExpansionBrowser(TextView, title ?? "DRAVOTRO Expansion Snippets", shortcuts, false,
                            null, false);

                        // Reported as handled even when no expansion provider exists, so the base
                        // never sees these commands.
                        return true;
                }

                /// END OF CMDGROUP
            }
            else if (guidCmdGroup == typeof(VSConstants.VSStd97CmdID).GUID)
            {
                var cmdVal = (VSConstants.VSStd97CmdID) nCmdId;
                switch (cmdVal)
                {
                    case VSConstants.VSStd97CmdID.Rename: // Rename Symbol CMD
                        return HandleRenameSymbol();

                    case VSConstants.VSStd97CmdID.FindReferences: // Find All References CMD
                        return HandleFindAllReferences();

                    case VSConstants.VSStd97CmdID.Paste:
                        // Smart Paste, shift + ctrl + v
                        if (V3sCore.Settings.General.SmartPasting &&
                            Control.ModifierKeys.HasFlag(Keys.Shift) == false &&
                            Clipboard.ContainsText())
                        {
                            string pasteStr = Clipboard.GetText();
                            pasteStr = pasteStr.ToWindowsNewlines();

                            // Replace tabs with spaces if project settings don't permit tabs in code
                            if (!InsertTabs)
                            {
                                // With TabSize 4, for example, each tab becomes four spaces.
                                pasteStr = pasteStr.Replace("\t", "".PadRight(TabSize, ' '));
                            }

                            // Begin undo operation, wrap in try-catch
                            var undoOp = new UndoOperation();
                            try
                            {
                                undoOp.Open("DravotroSmartPastingUndo");

                                // If a selection is active, delete it before pasting.
                                // Otherwise the smart pasting algorithm will do weird things
                                var currSelection = ((_DTE) V3sCore.VsDTE).ActiveDocument.Selection as TextSelection;
                                if (currSelection != null && !currSelection.IsEmpty)
                                {
                                    // A box selection leaves the switch here, so once finally has
                                    // closed the undo operation, the base filter performs its
                                    // normal paste.
                                    if (currSelection.Mode == vsSelectionMode.vsSelectionModeBox)
                                    {
                                        break;
                                    }

                                    currSelection.Delete();
                                    // The DTE selection reports 1-based positions; subtracting 1
                                    // gives the 0-based line and column that Source uses for the
                                    // reformat below.
                                    line = currSelection.CurrentLine - 1;
                                    col = currSelection.CurrentColumn - 1;
                                    currSelection.Insert(pasteStr);
                                }
                                // Otherwise perform it at the current line and index
                                else
                                {
                                    Source.SetText(line, col, line, col, pasteStr);
                                }

                                // No need to reformat a single line of text, bail out if this is the case
                                if (!string.IsNullOrEmpty(pasteStr))
                                {
                                    // Counts the pieces split on '\n': "a\r\nb\r\nc" gives 3 and
                                    // reformats starting at the paste's first line, while a
                                    // single-line paste gives 1 and is left alone.
                                    int maxLine = pasteStr.Split('\n').Length;
                                    if (maxLine > 1)
                                    {
                                        Source.ShowFormattingPopup = false;
                                        Source.ReformatSpan(line, maxLine);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure is wrapped in V3sException, and finally still closes
                                // the undo operation.
                                throw new V3sException("DravotroViewFilter.HandlePreExec() failed! ", ex);
                            }
                            finally
                            {
                                undoOp.Close();
                            }

                            return true;
                        }
                        break;
                }


                /// END OF CMDGROUP
            }


            //
            // Execute base logic - ALWAYS
            //
            return base.HandlePreExec(ref guidCmdGroup, nCmdId, nCmdexecopt, pvaIn, pvaOut);
        }

        /// <summary>
        /// Conditional("DEBUG") removes every call from non-DEBUG builds, on top of the
        /// DebugEnabled check at the call site.
        /// </summary>
        [Conditional("DEBUG")]
        private static void PrintCommands(Guid guidCmdGroup, uint nCmdId)
        {
            if (guidCmdGroup == typeof(VSConstants.VSStd2KCmdID).GUID)
            {
                return;
            }
            if (guidCmdGroup == typeof(VSConstants.VSStd97CmdID).GUID)
            {
            }
        }

        public override void HandlePostExec(ref Guid guidCmdGroup, uint nCmdId, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut, bool bufferWasChanged)
        {
            // Grab the current line and index - Should be good to call it post exec, because NO COMMAND should be
            // modifying the current line and index except a character input
            TextView.GetCaretPos(out int line, out _);

            // As in HandlePreExec, a derived handler returning true also skips the base post-exec
            // handling.
            if (HandlePostExecInternal(ref guidCmdGroup, nCmdId))
            {
                return;
            }

            //
            // + Smart Indent (on Enter)
            //
            if (guidCmdGroup == typeof(VSConstants.VSStd2KCmdID).GUID && nCmdId == (uint)VSConstants.VSStd2KCmdID.RETURN && 
                V3sCore.Settings.General.SmartIndentation &&
                Control.ModifierKeys.HasFlag(Keys.Shift) == false)
            {
                // This runs after the command, so line is the caret's line after Enter, the new
                // line being indented; Shift+Enter opts out.
                Source.SetCorrectLineIndent(line);
            }

            //
            // Pass to base and exit
            //
            base.HandlePostExec(ref guidCmdGroup, nCmdId, nCmdexecopt, pvaIn, pvaOut, bufferWasChanged);
        }

        protected override int ExecCommand(ref Guid guidCmdGroup, uint nCmdId, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            // Any command routed here clears snippet mode; DravotroSnippetProvider.HandlePreExec
            // sets it again while a snippet session is active.
            V3sCore.SnippetsModeActive = false;
            return base.ExecCommand(ref guidCmdGroup, nCmdId, nCmdexecopt, pvaIn, pvaOut);
        }

        protected override int QueryCommandStatus(ref Guid cmdGroup, uint cmd)
        {
            const int notSupported = unchecked((int) Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED);
            const int enabledAndSupportedReturnValue = (int) (Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_SUPPORTED |
                                                               Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_ENABLED);
            // Commands reported enabled here are the ones HandlePreExec handles itself, so the IDE
            // routes them to this filter as available.
            if (cmdGroup == typeof(VSConstants.VSStd97CmdID).GUID)
            {
                var cmdValue = (VSConstants.VSStd97CmdID) cmd;
                switch (cmdValue)
                {
                    // Reported as not supported in this view, whatever the base filter would say.
                    case VSConstants.VSStd97CmdID.RunToCursor:

                        return notSupported; // standard vs behavior

                    case VSConstants.VSStd97CmdID.Rename:
                    case VSConstants.VSStd97CmdID.FindReferences: // rename and find references
                        return enabledAndSupportedReturnValue;

                    default:
                        break;
                }
            }
            else if (cmdGroup == typeof(VSConstants.VSStd2KCmdID).GUID)
            {
                VSConstants.VSStd2KCmdID cmdValue = (VSConstants.VSStd2KCmdID)cmd;
                switch (cmdValue)
                {
                        // List of commands verified to enable at this level
                    case VSConstants.VSStd2KCmdID.SURROUNDWITH: // Snippets
                    case VSConstants.VSStd2KCmdID.AUTOCOMPLETE: // Intellisense
                    case VSConstants.VSStd2KCmdID.INSERTSNIPPET: // Snippets
                    case VSConstants.VSStd2KCmdID.RENAME: // Rename Symbol
                        return enabledAndSupportedReturnValue;
                }
            }

            // Every other command keeps the base filter's status.
            return base.QueryCommandStatus(ref cmdGroup, cmd);
        }

        //
        // Intellisense Win Calls this function, which either pops up
        // a tip window or preloads a database, etc
        //
        public override int GetDataTipText(TextSpan[] aspan, out string textValue)
        {
            // The returned tip text is always empty; the tip appears in the QuickInfo tool window
            // instead, with its timer on.
            textValue = "";
            TextSpan dataTipSpan = aspan[0];
            CustomQuickInfo(dataTipSpan, true);
            return VSConstants.S_OK;
        }

        //
        // Alt-F1
        //
        public override void HandleQuickInfo()
        {
            TextView.GetCaretPos(out int currLine, out int currIndex);
            // A zero-width span at the caret; unlike the hover path, the window is shown without
            // the timer.
            TextSpan span = new TextSpan();

            span.iStartLine = currLine;
            span.iEndLine = currLine;
            span.iStartIndex = currIndex;
            span.iEndIndex = currIndex;

            CustomQuickInfo(span, false);
        }

        ///
        /// dravotro implementation of IVsTextView.HandleQuickInfo() - basically rewrote the base viewfilter logic
        /// the method was static with the exception of what View to pass into NotifyQuickInfoResult. Used
        /// dravotro quickinfo implementation as a foundation.
        ///
        private void CustomQuickInfo(TextSpan span, bool useTimer)
        {
            TextSpan nextSpan;
            // Parses at the span's start with reason QuickInfo; the sink's error cap comes from
            // the same MaxErrorMessages setting the error handler uses.
            ParseRequest req = new ParseRequest(span.iStartLine, span.iStartIndex
                , new TokenInfo(), "", Source.GetFilePath(), ParseReason.QuickInfo, TextView,
                new AuthoringSink(ParseReason.QuickInfo
                    , span.iStartLine, span.iStartIndex, V3sCore.Settings.General.MaxErrorMessages), true);

            // Any result other than a V3sAuthoringScope, null included, ends the request without
            // touching the window's text.
            if (!(Source.LanguageService.ParseSource(req) is V3sAuthoringScope scope))
            {
                return;
            }
        
            V3sCore.ToolWindows.QuickInfo.FormattedText =
                scope.V3sGetDataTipText(span, out nextSpan);
        
            // The window is shown only when the formatted text has content, so an empty tip leaves
            // any current window state alone.
            if (V3sCore.ToolWindows.QuickInfo.FormattedText.ContainsText)
            {
                // Seam for the Mono stand-in of the IDE, which has no WPF to show the window with.
                try { V3sCore.ToolWindows.QuickInfo.Show(TextView, nextSpan, useTimer); } catch (Exception ex) when (ex is TypeLoadException || ex is MissingMemberException) { }
            }
        }
    }
}
