// Stand-in for the Visual Studio text editor: a text buffer that holds real text, and a view of
// it with a caret, a selection and a chain of command filters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;

namespace V3sHost
{
    /// <summary>
    /// A connection point: the sinks advised to one event interface.
    /// </summary>
    public class ConnectionPoint
    {
        public readonly Dictionary<uint, object> Sinks = new Dictionary<uint, object>();
        private uint _next = 1;
        public int Advise(object pUnkSink, out uint pdwCookie) { pdwCookie = _next++; Sinks[pdwCookie] = pUnkSink; return VSConstants.S_OK; }
        public int Unadvise(uint dwCookie) { Sinks.Remove(dwCookie); return VSConstants.S_OK; }
        public IEnumerable<T> Of<T>() where T : class => Sinks.Values.OfType<T>().ToList();
    }

    /// <summary>
    /// A connection point container with one connection point per event interface.
    /// </summary>
    public class ConnectionPoints
    {
        private readonly Dictionary<Guid, ConnectionPoint> _points = new Dictionary<Guid, ConnectionPoint>();
        public ConnectionPoint Get(Type events) => Get(events.GUID);
        private ConnectionPoint Get(Guid iid) => _points.TryGetValue(iid, out var p) ? p : _points[iid] = new ConnectionPoint();
        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP) { ppCP = StandIn.For<IConnectionPoint>(Get(riid)); }
    }

    /// <summary>
    /// The text buffer: the lines of a document, each with its line break. Edits are kept as undo
    /// steps; the edits inside an open compound action or DTE undo context are one step.
    /// </summary>
    public partial class TextBuffer : ConnectionPoints
    {
        private List<string> _lines = new List<string> { "" };
        private readonly Dictionary<Guid, object> _userData = new Dictionary<Guid, object>();
        private Guid _languageService;
        private int _compound;
        private bool _stepOpen;

        public readonly Stack<string> UndoSteps = new Stack<string>();
        public int RecolorizeRequests;
        public string FileName => _userData.TryGetValue(typeof(IVsUserData).GUID, out object name) ? name as string : null;
        public Guid LanguageService => _languageService;
        public IVsTextLines Lines => StandIn.For<IVsTextLines>(this, typeof(IVsTextBuffer), typeof(IVsUserData), typeof(IVsTextColorState),
            typeof(IObjectWithSite), typeof(IConnectionPointContainer), typeof(IVsCompoundAction), typeof(Microsoft.VisualStudio.Shell.Interop.IVsPersistDocData), typeof(IVsExpansion));

        public string Text
        {
            get => string.Concat(_lines);
            set => _lines = Split(value ?? "");
        }

        private static List<string> Split(string text)
        {
            var lines = new List<string>();
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\n')
                {
                    lines.Add(text.Substring(start, i + 1 - start));
                    start = i + 1;
                }
            }
            lines.Add(text.Substring(start));
            return lines;
        }

        private static string Content(string line) => line.TrimEnd('\r', '\n');

        private int Position(int line, int index) => _lines.Take(line).Sum(l => l.Length) + index;

        // IVsTextLines / IVsTextBuffer
        public int InitializeContent(string pszText, int iLength) { Text = pszText.Substring(0, Math.Min(iLength, pszText.Length)); return VSConstants.S_OK; }
        /// <summary>
        /// Locking does nothing in this stub, and the lock calls always return S_OK; the Visual
        /// Studio buffer keeps a lock count for them.
        /// </summary>
        public int LockBuffer() => VSConstants.S_OK;
        public int UnlockBuffer() => VSConstants.S_OK;
        public int LockBufferEx(uint dwFlags) => VSConstants.S_OK;
        public int UnlockBufferEx(uint dwFlags) => VSConstants.S_OK;
        /// <summary>
        /// The buffer is never read-only in this stub: GetStateFlags always gives 0 and
        /// SetStateFlags ignores its flags, whereas the Visual Studio buffer keeps and reports the
        /// read-only flags set on it.
        /// </summary>
        public int GetStateFlags(out uint pdwReadOnlyFlags) { pdwReadOnlyFlags = 0; return VSConstants.S_OK; }
        public int SetStateFlags(uint dwReadOnlyFlags) => VSConstants.S_OK;
        public string GetLine(int line) { GetLengthOfLine(line, out int length); GetLineText(line, 0, line, length, out string text); return text; }
        public int GetLineCount(out int piLineCount) { piLineCount = _lines.Count; return VSConstants.S_OK; }
        public int GetLengthOfLine(int iLine, out int piLength) { piLength = iLine < _lines.Count ? Content(_lines[iLine]).Length : 0; return VSConstants.S_OK; }
        public int GetSize(out int piLength) { piLength = Text.Length; return VSConstants.S_OK; }
        public int GetLastLineIndex(out int piLine, out int piIndex) { piLine = _lines.Count - 1; piIndex = Content(_lines[piLine]).Length; return VSConstants.S_OK; }
        public int GetPositionOfLine(int iLine, out int piPosition) { piPosition = Position(iLine, 0); return VSConstants.S_OK; }
        public int GetPositionOfLineIndex(int iLine, int iIndex, out int piPosition) { piPosition = Position(iLine, iIndex); return VSConstants.S_OK; }
        public int GetLanguageServiceID(out Guid pguidLangService) { pguidLangService = _languageService; return VSConstants.S_OK; }
        public int SetLanguageServiceID(ref Guid guidLangService) { _languageService = guidLangService; return VSConstants.S_OK; }
        /// <summary>
        /// The stub has no undo manager and answers E_NOTIMPL, unlike the Visual Studio buffer,
        /// which returns its own undo manager; undo here goes through UndoSteps instead.
        /// </summary>
        public int GetUndoManager(out IOleUndoManager ppUndoManager) { ppUndoManager = null; return VSConstants.E_NOTIMPL; }

        public int GetLineIndexOfPosition(int iPosition, out int piLine, out int piColumn)
        {
            piLine = 0;
            while (piLine < _lines.Count - 1 && iPosition >= _lines[piLine].Length)
            {
                iPosition -= _lines[piLine].Length;
                piLine++;
            }
            piColumn = iPosition;
            return VSConstants.S_OK;
        }

        public int GetLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, out string pbstrBuf)
        {
            int start = Position(iStartLine, iStartIndex), end = Position(iEndLine, iEndIndex);
            string text = Text;
            pbstrBuf = text.Substring(Math.Min(start, text.Length), Math.Max(0, Math.Min(end, text.Length) - Math.Min(start, text.Length)));
            return VSConstants.S_OK;
        }

        /// <summary>
        /// The new text is read as the IDE marshals it, with the platform's automatic encoding.
        /// </summary>
        public int ReplaceLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszText, int iNewLen, TextSpan[] pChangedSpan)
        {
            string newText = iNewLen > 0 && pszText != IntPtr.Zero ? Marshal.PtrToStringAuto(pszText, iNewLen) : "";
            Replace(iStartLine, iStartIndex, iEndLine, iEndIndex, newText, pChangedSpan);
            return VSConstants.S_OK;
        }

        public int ReplaceLinesEx(uint dwFlags, int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszText, int iNewLen, TextSpan[] pChangedSpan)
            => ReplaceLines(iStartLine, iStartIndex, iEndLine, iEndIndex, pszText, iNewLen, pChangedSpan);

        /// <summary>
        /// Any replace is allowed here, even on text the Visual Studio editor would refuse to
        /// change.
        /// </summary>
        public int CanReplaceLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, int iNewLen) => VSConstants.S_OK;

        /// <summary>
        /// Replaces a span with text and tells the advised sinks which lines changed.
        /// </summary>
        public void Replace(int startLine, int startIndex, int endLine, int endIndex, string newText, TextSpan[] changed = null)
        {
            string text = Text;
            if (_compound == 0 || !_stepOpen)
            {
                UndoSteps.Push(text);
                _stepOpen = _compound > 0;
            }
            int start = Position(startLine, startIndex), end = Position(endLine, endIndex);
            Text = text.Substring(0, start) + newText + text.Substring(Math.Min(end, text.Length));
            GetLineIndexOfPosition(start + newText.Length, out int newEndLine, out int newEndIndex);
            if (changed != null && changed.Length > 0)
                changed[0] = new TextSpan { iStartLine = startLine, iStartIndex = startIndex, iEndLine = newEndLine, iEndIndex = newEndIndex };
            var change = new[] { new TextLineChange { iStartLine = startLine, iStartIndex = startIndex, iOldEndLine = endLine, iOldEndIndex = endIndex, iNewEndLine = newEndLine, iNewEndIndex = newEndIndex } };
            foreach (var sink in Get(typeof(IVsTextLinesEvents)).Of<IVsTextLinesEvents>())
                sink.OnChangeLineText(change, 1);
        }

        /// <summary>
        /// Takes back the last undo step.
        /// </summary>
        public void Undo()
        {
            if (UndoSteps.Count > 0)
                Text = UndoSteps.Pop();
        }

        public void BeginStep() { _compound++; }
        public void EndStep() { if (--_compound <= 0) { _compound = 0; _stepOpen = false; } }

        // IVsCompoundAction
        public int OpenCompoundAction(string pszDescription) { BeginStep(); return VSConstants.S_OK; }
        public int CloseCompoundAction() { EndStep(); return VSConstants.S_OK; }
        public int AbortCompoundAction() { EndStep(); return VSConstants.S_OK; }
        public int FlushEditActions() => VSConstants.S_OK;

        // IVsUserData, IObjectWithSite, IConnectionPointContainer, IVsTextColorState, IVsPersistDocData
        public int GetData(ref Guid riidKey, out object pvtData) { return _userData.TryGetValue(riidKey, out pvtData) ? VSConstants.S_OK : VSConstants.E_FAIL; }
        public int SetData(ref Guid riidKey, object vtData) { _userData[riidKey] = vtData; return VSConstants.S_OK; }
        public void SetSite(object pUnkSite) { }
        public int CreateLineMarker(int iMarkerType, int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IVsTextMarkerClient pClient, IVsTextLineMarker[] ppMarker)
        {
            var marker = new LineMarker { Type = iMarkerType, Span = new TextSpan { iStartLine = iStartLine, iStartIndex = iStartIndex, iEndLine = iEndLine, iEndIndex = iEndIndex } };
            if (ppMarker != null)
                ppMarker[0] = StandIn.For<IVsTextLineMarker>(marker);
            return VSConstants.S_OK;
        }
        /// <summary>
        /// Recoloring is only counted in RecolorizeRequests; no colorizer runs, unlike the Visual
        /// Studio buffer.
        /// </summary>
        public int ReColorizeLines(int iTopLine, int iBottomLine) { RecolorizeRequests++; return VSConstants.S_OK; }
        /// <summary>
        /// Every line starts in color state 0, whatever the colorizer stored, unlike the Visual
        /// Studio buffer.
        /// </summary>
        public int GetColorStateAtStartOfLine(int iLine, out int piState) { piState = 0; return VSConstants.S_OK; }

        public int LoadDocData(string pszMkDocument)
        {
            Text = File.ReadAllText(pszMkDocument);
            Guid moniker = typeof(IVsUserData).GUID;
            return SetData(ref moniker, pszMkDocument);
        }

        public int GetGuidEditorType(out Guid pClassID) { pClassID = VSConstants.GUID_TextEditorFactory; return VSConstants.S_OK; }
        /// <summary>
        /// The buffer counts as dirty as long as any undo step is kept, not from the last save as
        /// in the Visual Studio editor; Undo back to the loaded text clears it.
        /// </summary>
        public int IsDocDataDirty(out int pfDirty) { pfDirty = UndoSteps.Count > 0 ? 1 : 0; return VSConstants.S_OK; }
        public int Close() => VSConstants.S_OK;
    }

    /// <summary>
    /// A marker on a span of the buffer, such as the squiggle of an Error List task.
    /// </summary>
    public class LineMarker
    {
        public int Type;
        public TextSpan Span;
        public bool Valid = true;
        /// <summary>
        /// The span is the one stored at creation or by ResetSpan and does not follow later edits,
        /// unlike a Visual Studio marker, which moves with the text around it.
        /// </summary>
        public int GetCurrentSpan(TextSpan[] pSpan) { pSpan[0] = Span; return Valid ? VSConstants.S_OK : VSConstants.E_FAIL; }
        public int ResetSpan(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex) { Span = new TextSpan { iStartLine = iStartLine, iStartIndex = iStartIndex, iEndLine = iEndLine, iEndIndex = iEndIndex }; return VSConstants.S_OK; }
        public int GetType(out int piMarkerType) { piMarkerType = Type; return VSConstants.S_OK; }
        public int Invalidate() { Valid = false; return VSConstants.S_OK; }
        public int UnadviseClient() => VSConstants.S_OK;
    }

    /// <summary>
    /// A view of a buffer: caret, selection, and the command filters that a typed or menu
    /// command passes through, the last one added first.
    /// </summary>
    public class TextView : ConnectionPoints
    {
        private readonly List<IOleCommandTarget> _filters = new List<IOleCommandTarget>();
        private int _anchorLine, _anchorCol, _line, _col;

        public TextBuffer Buffer { get; }
        public IVsTextView View => StandIn.For<IVsTextView>(this, typeof(IConnectionPointContainer), typeof(IVsCompoundAction));
        public IReadOnlyList<IOleCommandTarget> Filters => _filters;
        public TextSpan[] Highlighted;

        public TextView(TextBuffer buffer) { Buffer = buffer; }

        public int GetBuffer(out IVsTextLines ppBuffer) { ppBuffer = Buffer.Lines; return VSConstants.S_OK; }

        // IVsCompoundAction of the view: one undo step of its buffer.
        public int OpenCompoundAction(string pszDescription) => Buffer.OpenCompoundAction(pszDescription);
        public int CloseCompoundAction() => Buffer.CloseCompoundAction();
        public int AbortCompoundAction() => Buffer.AbortCompoundAction();
        public int FlushEditActions() => VSConstants.S_OK;

        public int GetCaretPos(out int piLine, out int piColumn) { piLine = _line; piColumn = _col; return VSConstants.S_OK; }
        public int SetCaretPos(int iLine, int iColumn) { _anchorLine = _line = iLine; _anchorCol = _col = iColumn; return VSConstants.S_OK; }

        public int GetSelection(out int piAnchorLine, out int piAnchorCol, out int piEndLine, out int piEndCol)
        {
            piAnchorLine = _anchorLine; piAnchorCol = _anchorCol; piEndLine = _line; piEndCol = _col;
            return VSConstants.S_OK;
        }

        public int SetSelection(int iAnchorLine, int iAnchorCol, int iEndLine, int iEndCol)
        {
            _anchorLine = iAnchorLine; _anchorCol = iAnchorCol; _line = iEndLine; _col = iEndCol;
            return VSConstants.S_OK;
        }

        public int GetSelectionSpan(TextSpan[] pSpan)
        {
            bool forward = _anchorLine < _line || _anchorLine == _line && _anchorCol <= _col;
            pSpan[0] = forward
                ? new TextSpan { iStartLine = _anchorLine, iStartIndex = _anchorCol, iEndLine = _line, iEndIndex = _col }
                : new TextSpan { iStartLine = _line, iStartIndex = _col, iEndLine = _anchorLine, iEndIndex = _anchorCol };
            return VSConstants.S_OK;
        }

        public int GetSelectedText(out string pbstrText)
        {
            var span = new TextSpan[1];
            GetSelectionSpan(span);
            return Buffer.GetLineText(span[0].iStartLine, span[0].iStartIndex, span[0].iEndLine, span[0].iEndIndex, out pbstrText);
        }

        public int ClearSelection(int fMoveToAnchor) { if (fMoveToAnchor != 0) { _line = _anchorLine; _col = _anchorCol; } else { _anchorLine = _line; _anchorCol = _col; } return VSConstants.S_OK; }
        /// <summary>
        /// Only stream selection exists: SetSelectionMode ignores its argument, where the Visual
        /// Studio view can also switch to box selection.
        /// </summary>
        public TextSelMode GetSelectionMode() => TextSelMode.SM_STREAM;
        public int SetSelectionMode(TextSelMode iSelMode) => VSConstants.S_OK;

        /// <summary>
        /// The filter is put in front; it is given the target that was in front before it.
        /// </summary>
        public int AddCommandFilter(IOleCommandTarget pNewCmdTarg, out IOleCommandTarget ppNextCmdTarg)
        {
            ppNextCmdTarg = _filters.LastOrDefault() ?? StandIn.For<IOleCommandTarget>(new EditorCommands(this));
            _filters.Add(pNewCmdTarg);
            return VSConstants.S_OK;
        }

        public int RemoveCommandFilter(IOleCommandTarget pCmdTarg) { _filters.Remove(pCmdTarg); return VSConstants.S_OK; }

        public int GetLineAndColumn(int iPos, out int piLine, out int piIndex) => Buffer.GetLineIndexOfPosition(iPos, out piLine, out piIndex);
        /// <summary>
        /// Virtual space is never reported here, unlike the Visual Studio view with virtual space
        /// on.
        /// </summary>
        public int GetNearestPosition(int iLine, int iCol, out int piPos, out int piVirtualSpaces) { piVirtualSpaces = 0; return Buffer.GetPositionOfLineIndex(iLine, iCol, out piPos); }
        /// <summary>
        /// The word (letters, digits, underscores) that holds the column or ends at it.
        /// </summary>
        public int GetWordExtent(int iLine, int iCol, uint dwFlags, TextSpan[] pSpan)
        {
            string text = Buffer.GetLine(iLine);
            int start = Math.Min(iCol, text.Length), end = start;
            while (start > 0 && (char.IsLetterOrDigit(text[start - 1]) || text[start - 1] == '_')) start--;
            while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_')) end++;
            pSpan[0] = new TextSpan { iStartLine = iLine, iStartIndex = start, iEndLine = iLine, iEndIndex = end };
            return VSConstants.S_OK;
        }
        public int ReplaceTextOnLine(int iLine, int iStartCol, int iCharsToReplace, string pszNewText, int iNewLen) { Buffer.Replace(iLine, iStartCol, iLine, iStartCol + iCharsToReplace, pszNewText.Substring(0, iNewLen)); return VSConstants.S_OK; }
        /// <summary>
        /// Scrolling, focus and caret placement for editing do nothing in this stub, unlike the
        /// Visual Studio view, which moves its window and caret for these calls.
        /// </summary>
        public int CenterLines(int iTopLine, int iCount) => VSConstants.S_OK;
        public int EnsureSpanVisible(TextSpan span) => VSConstants.S_OK;
        public int SetTopLine(int iBaseLine) => VSConstants.S_OK;
        public int SendExplicitFocus() => VSConstants.S_OK;
        public int UpdateCompletionStatus(IVsCompletionSet pCompSet, uint dwFlags) { CompletionSet = pCompSet; CompletionFlags = dwFlags; return VSConstants.S_OK; }
        public int UpdateTipWindow(IVsTipWindow pTipWindow, uint dwFlags) => VSConstants.S_OK;
        public int HighlightMatchingBrace(uint dwFlags, uint cSpans, TextSpan[] rgBaseSpans) { Highlighted = rgBaseSpans.Take((int)cSpans).ToArray(); return VSConstants.S_OK; }
        public int PositionCaretForEditing(int iLine, int cIndentLevels) => VSConstants.S_OK;
        /// <summary>
        /// The view has no window, so the handle is zero, unlike the Visual Studio view, which
        /// gives its window handle.
        /// </summary>
        public IntPtr GetWindowHandle() => IntPtr.Zero;
        public int GetLineHeight(out int piLineHeight) { piLineHeight = 16; return VSConstants.S_OK; }
        public int GetPointOfLineColumn(int iLine, int iCol, POINT[] ppt) { ppt[0] = new POINT { x = iCol * 8, y = iLine * 16 }; return VSConstants.S_OK; }
        public int GetScrollInfo(int iBar, out int piMinUnit, out int piMaxUnit, out int piVisibleUnits, out int piFirstVisibleUnit)
        {
            // The view always shows 40 lines from the top, whatever its size and scroll position.
            piMinUnit = 0; piFirstVisibleUnit = 0; piVisibleUnits = 40;
            Buffer.GetLineCount(out piMaxUnit);
            return VSConstants.S_OK;
        }
        public int CloseView() => VSConstants.S_OK;

        public IVsCompletionSet CompletionSet;
        public uint CompletionFlags;

        /// <summary>
        /// Sends a command through the filter chain, as the editor does for a key or menu command.
        /// </summary>
        public int Exec(Guid group, uint id, IntPtr input = default(IntPtr), IntPtr output = default(IntPtr))
        {
            var first = _filters.LastOrDefault();
            return first == null ? (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED : first.Exec(ref group, id, 0, input, output);
        }
    }

    /// <summary>
    /// The navigation bar of a code window: its client fills the combos, the bar keeps the
    /// selection of each.
    /// </summary>
    public class DropdownBar
    {
        public readonly IVsDropdownBarClient Client;
        public readonly int[] Selection;

        public DropdownBar(IVsDropdownBarClient client, int combos)
        {
            Client = client;
            Selection = Enumerable.Repeat(-1, combos).ToArray();
        }

        public int GetClient(out IVsDropdownBarClient ppClient) { ppClient = Client; return VSConstants.S_OK; }
        public int RefreshCombo(int iCombo, int iNewSelection) { Selection[iCombo] = iNewSelection; return VSConstants.S_OK; }
        public int SetCurrentSelection(int iCombo, int iNewSelection) => RefreshCombo(iCombo, iNewSelection);
        public int GetCurrentSelection(int iCombo, out int piCurSel) { piCurSel = Selection[iCombo]; return VSConstants.S_OK; }
    }

    /// <summary>
    /// The code window that holds a view of the buffer, and its navigation bar.
    /// </summary>
    public class CodeWindow
    {
        public TextBuffer Buffer { get; private set; }
        public TextView View { get; private set; }
        public DropdownBar Bar { get; private set; }
        public IVsCodeWindow Window => StandIn.For<IVsCodeWindow>(this, typeof(IVsDropdownBarManager));

        public int AddDropdownBar(int cCombos, IVsDropdownBarClient pClient)
        {
            Bar = new DropdownBar(pClient, cCombos);
            pClient.SetDropdownBar(StandIn.For<IVsDropdownBar>(Bar));
            return VSConstants.S_OK;
        }

        public int GetDropdownBar(out IVsDropdownBar ppDropdownBar) { ppDropdownBar = Bar == null ? null : StandIn.For<IVsDropdownBar>(Bar); return VSConstants.S_OK; }
        public int RemoveDropdownBar() { Bar = null; return VSConstants.S_OK; }

        public int SetBuffer(IVsTextLines pBuffer)
        {
            Buffer = (TextBuffer)StandIn.TargetOf(pBuffer);
            View = new TextView(Buffer);
            return VSConstants.S_OK;
        }

        public int GetBuffer(out IVsTextLines ppBuffer) { ppBuffer = Buffer.Lines; return VSConstants.S_OK; }
        public int GetPrimaryView(out IVsTextView ppView) { ppView = View.View; return VSConstants.S_OK; }
        public int GetSecondaryView(out IVsTextView ppView) { ppView = null; return VSConstants.S_FALSE; }
        public int GetLastActiveView(out IVsTextView ppView) => GetPrimaryView(out ppView);
        public int Close() => VSConstants.S_OK;
    }
}
