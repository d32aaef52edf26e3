/*
 * Base authoring scope that links a parse request to the shared scope tree and turns the tree's
 * results into editor feedback. A subclass supplies SetRequest, data-tip formatting and goto
 * lookup. The constructor stores the request through SetRequest and then attaches a new
 * AuthoringSink. GetCurrentTree finds the parsed tree for the request's file, and
 * ApplyHiddenRegions and ApplyErrors push outlining regions and error entries from that tree into
 * a sink. Hidden-region trimming and recoloring do nothing while the source is null, so SetSource
 * should be called before they are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using Dravotro.Core.Language;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Scope;

namespace Dravotro.Core.Types {
    public abstract class V3sAuthoringScope : AuthoringScope {
        #region Fields

        private const int HiddenRegionClientID = 0;

        protected ParseRequest _request;
        protected V3sSource _source;

        #endregion

        public V3sAuthoringScope() { }

        /// <summary>
        /// SetRequest runs before the sink is created, so a subclass sees the request without its
        /// new sink. The sink takes the request's reason, caret line and column, and the
        /// MaxErrorMessages cap.
        /// </summary>
        public V3sAuthoringScope(ParseRequest request) {
            SetRequest(request);
            request.Sink = new AuthoringSink(request.Reason, request.Line, request.Col, V3sCore.Settings.General.MaxErrorMessages);
        }

        #region Abstract Methods

        public abstract void SetRequest(ParseRequest request);

        #endregion

        #region Methods

        /// <summary>
        /// Succeeds only when all of these hold: a request is set, its reason is one of the given
        /// reasons, the manager has a file scope for the request's file name, and that scope's tree
        /// is a TTree. Otherwise tree is null and the result is false.
        /// </summary>
        protected bool GetCurrentTree<TTree>(out TTree tree, params ParseReason[] reasons) where TTree : class, IV3sScopeTree {
            tree = default;
            if (_request != null && reasons.Contains(_request.Reason) && V3sCore.ScopeTreeManager.TryGetFileScope(_request.FileName, out IV3sFileScope file_scope)) {
                tree = file_scope.Tree as TTree;
            }
            return tree != null;
        }

        /// <summary>
        /// Walks the scope tree depth first with an explicit stack and collects the hidden region
        /// of every scope below the root; the root's own region is never read. Nothing happens
        /// unless the sink asks for hidden regions and a tree is given.
        /// </summary>
        public void ApplyHiddenRegions(IV3sScopeTree tree, AuthoringSink sink) {
            if (sink?.HiddenRegions == true && tree != null) {
                List<NewHiddenRegion> hiddenRegions = new List<NewHiddenRegion>();
                Stack<IV3sCodeScope> scope_stack = new Stack<IV3sCodeScope>();
                if (tree.Root != null) {
                    scope_stack.Push(tree.Root);
                    while (scope_stack.Count > 0) {
                        IV3sCodeScope scope = scope_stack.Pop();
                        foreach (IV3sCodeScope childScope in scope.Children) {
                            scope_stack.Push(childScope);
                            NewHiddenRegion? hiddenRegion = childScope.HiddenRegion;
                            if (hiddenRegion != null) {
                                NewHiddenRegion value = hiddenRegion.Value;
                                // For an if-statement scope whose hidden text ends in the letter
                                // e, the region's end column is pulled back by one. With no source
                                // set, the text counts as empty and nothing is trimmed.
                                if (childScope.Type == ScopeType.IfStatement && (_source?.GetText(hiddenRegion.Value.tsHiddenText) ?? "").EndsWith("e")) {
                                    value.tsHiddenText.iEndIndex--;
                                }
                                hiddenRegions.Add(value);
                            }
                        }
                    }
                }
                // ProcessHiddenRegions is set whenever any region was collected, even if every one
                // of them is single-line. Single-line regions are then dropped, so only regions
                // spanning two or more lines reach the sink.
                if (hiddenRegions.Count > 0) {
                    sink.ProcessHiddenRegions = true;
                    hiddenRegions.Where(it => it.tsHiddenText.iStartLine != it.tsHiddenText.iEndLine).ForEach(m => {
                        sink.AddHiddenRegion(m.tsHiddenText, m.pszBanner);
                    });
                }
            }
        }

        /// <summary>
        /// Reports errors only for a Check parse with notifications enabled. Syntax errors go
        /// first, capped at MaxErrorMessages. General errors follow, with the budget left after the
        /// syntax count. Naming errors come last, with what remains after both counts. Example: a
        /// cap of 10 with 3 syntax and 4 general errors leaves 3 slots for naming errors.
        /// </summary>
        public void ApplyErrors(AuthoringSink sink) {
            IV3sScopeTree tree;
            if (!GetCurrentTree(out tree, new[] { ParseReason.Check }) || !V3sCore.Settings.Vhdl.NotificationsEnabled) {
                return;
            }
            if (sink != null && V3sCore.Settings.Vhdl.NotificationsEnabled) {
                int numErrors = 0;
                NotificationOptionProperty notificationState = NotificationOptionProperty.All;
                if (notificationState != NotificationOptionProperty.None) {
                    numErrors = Math.Min(V3sCore.Settings.General.MaxErrorMessages, tree.SyntaxErrors.Count);
                    foreach (SinkError err in tree.SyntaxErrors) {
                        if (err != null) {
                            sink.AddError(err.Path, err.Text, err.Span, err.MsgSeverity, TaskCategory.BuildCompile);
                            numErrors--;
                            if (numErrors <= 0) {
                                break;
                            }
                        }
                    }
                }
                numErrors = V3sCore.Settings.General.MaxErrorMessages - tree.SyntaxErrors.Count;
                if (notificationState == NotificationOptionProperty.All || notificationState == NotificationOptionProperty.ErrorsOnly) {
                    foreach (SinkError err in tree.Errors) {
                        if (notificationState == NotificationOptionProperty.All || (notificationState == NotificationOptionProperty.ErrorsOnly && err.MsgSeverity >= Severity.Error)) {
                            sink.AddError(err.Path, err.Text, err.Span, err.MsgSeverity, TaskCategory.BuildCompile);
                            numErrors--;
                            if (numErrors <= 0) {
                                break;
                            }
                        }
                    }
                }
                bool doNaming = true;
                numErrors = V3sCore.Settings.General.MaxErrorMessages - tree.SyntaxErrors.Count - tree.Errors.Count;
                if (doNaming && numErrors > 0) {
                    foreach (SinkError err in tree.NamingErrors) {
                        sink.AddError(err.Path, err.Text, err.Span, err.MsgSeverity, TaskCategory.BuildCompile);
                        numErrors--;
                        if (numErrors <= 0) {
                            return;
                        }
                    }
                }
            }
        }

        public void RecolorizeCurrentFile() {
            _source?.Recolorize(-1, -1);
        }

        #endregion

        #region AuthoringScope Members

        /// <summary>
        /// Builds a zero-width span at the hover point and returns the subclass's formatted data
        /// tip as plain text.
        /// </summary>
        public override string GetDataTipText(int line, int col, out TextSpan span) {
            TextSpan selection = new TextSpan {
                iStartLine = line,
                iEndLine = line,
                iStartIndex = col,
                iEndIndex = col
            };
            return V3sGetDataTipText(selection, out span).GetText(FormatterOutputMode.Plain);
        }

        /// <summary>
        /// One match navigates straight to its file and location, several matches are listed in the
        /// Find Symbols tool window, and no match does nothing. The returned string is always null
        /// and the span stays empty.
        /// </summary>
        public override string Goto(VSConstants.VSStd97CmdID cmd, IVsTextView textView, int line, int col, out TextSpan span) {
            span = new TextSpan();
            VhdlSymbolList symbols = V3sGoto(cmd, line, col);
            if (symbols.Count == 1) {
                DteHelper.GotoLocation(symbols[0].Scope.ScopeTree.FileScope.FullPath, symbols[0].Location, false);
            }
            else if (symbols.Count > 1) {
                // Orders matches by full path, then by source location within the same path.
                symbols.Sort((a, b) => {
                    int result = a.FullPath.CompareTo(b.FullPath);
                    if (result == 0) {
                        result = SourceLocationComparer.StaticCompare(a.Location, b.Location);
                    }
                    return result;
                });
                V3sCore.ToolWindows.FindSymbols.ClearList();
                V3sCore.ToolWindows.FindSymbols.AddItems(symbols, true);
                V3sCore.ToolWindows.FindSymbols.SetSummaryText("Ambiguous definitions found. Please select from the list.", System.Windows.MessageBoxImage.Warning);
                V3sCore.ToolWindows.FindSymbols.Show();
            }
            return null;
        }

        #endregion

        #region Methods

        public void SetSource(V3sSource source) {
            _source = source;
        }
        public abstract V3sFormatter V3sGetDataTipText(TextSpan selection, out TextSpan span);
        public abstract VhdlSymbolList V3sGoto(VSConstants.VSStd97CmdID cmd, int line, int col);

        #endregion
    }
}
