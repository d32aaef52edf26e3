// Stand-in for the IDE's document handling: it opens documents through the package's editor
// factory and language services, keeps the active document, and drives idle time, colouring
// and the Error List as the IDE does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace V3sHost
{
    /// <summary>
    /// A window of the automation model: the main window, a tool window, or a document's window.
    /// </summary>
    public class DteWindow
    {
        public DteWindow(string kind, string caption, Func<object> selection = null) { Kind = kind; ObjectKind = kind; Caption = caption; SelectionSource = selection; }
        public Func<object> SelectionSource { get; set; }
        public Window Automation => StandIn.For<Window>(this);
        public string Kind { get; }
        public string ObjectKind { get; }
        public string Caption { get; }
        public IntPtr HWnd => IntPtr.Zero;
        public int Left => 0;
        public int Top => 0;
        public int Width => 1024;
        public int Height => 768;
        public object Selection => SelectionSource?.Invoke();
        public Document Document { get; set; }
        public void Activate() { }
    }

    /// <summary>
    /// An open document: its buffer, code window and view, language service and window.
    /// </summary>
    public class HostDocument
    {
        private readonly Ide _ide;

        public HostDocument(Ide ide, string path, CodeWindow codeWindow, LanguageService languageService)
        {
            _ide = ide;
            Path = path;
            CodeWindow = codeWindow;
            LanguageService = languageService;
            Window = new DteWindow("{" + VSConstants.GUID_TextEditorFactory + "}", System.IO.Path.GetFileName(path), () => Selection);
            Window.Document = Automation;
        }

        public string Path { get; }
        public CodeWindow CodeWindow { get; }
        public TextBuffer Buffer => CodeWindow.Buffer;
        public TextView View => CodeWindow.View;
        public LanguageService LanguageService { get; }
        public DteWindow Window { get; }
        public IVsCodeWindowManager Manager;
        public Document Automation => StandIn.For<Document>(this);
        public TextSelection Selection => StandIn.For<TextSelection>(new DteTextSelection(View));
        public string FullName => Path;
        public string Name => System.IO.Path.GetFileName(Path);
        public bool Saved => Buffer.UndoSteps.Count == 0;
        public object Object(string modelKind) => StandIn.For<TextDocument>(this);

        public void Save() => File.WriteAllText(Path, Buffer.Text);
        public vsSaveStatus Save(string fileName) { Save(); return vsSaveStatus.vsSaveSucceeded; }
        public void Close(vsSaveChanges save) => _ide.Close(this);
        public void Activate() => _ide.Activate(this);
    }

    /// <summary>
    /// The selection of a document's view, in the automation model's one-based lines and columns.
    /// </summary>
    public class DteTextSelection
    {
        private readonly TextView _view;
        public DteTextSelection(TextView view) { _view = view; }

        public void MoveToLineAndOffset(int line, int offset, bool extend)
        {
            _view.GetSelection(out int anchorLine, out int anchorCol, out _, out _);
            if (extend)
                _view.SetSelection(anchorLine, anchorCol, line - 1, offset - 1);
            else
                _view.SetCaretPos(line - 1, offset - 1);
        }

        public void SelectLine()
        {
            _view.GetCaretPos(out int line, out _);
            _view.SetSelection(line, 0, line + 1, 0);
        }

        public int CurrentLine { get { _view.GetCaretPos(out int line, out _); return line + 1; } }
        public int CurrentColumn { get { _view.GetCaretPos(out _, out int col); return col + 1; } }
        public bool IsEmpty { get { _view.GetSelectedText(out string text); return text.Length == 0; } }
        public vsSelectionMode Mode { get; set; } = vsSelectionMode.vsSelectionModeStream;

        public string Text
        {
            get { _view.GetSelectedText(out string text); return text; }
            set
            {
                var span = new TextSpan[1];
                _view.GetSelectionSpan(span);
                _view.Buffer.Replace(span[0].iStartLine, span[0].iStartIndex, span[0].iEndLine, span[0].iEndIndex, value);
            }
        }

        public VirtualPoint AnchorPoint { get { _view.GetSelection(out int line, out int col, out _, out _); return StandIn.For<VirtualPoint>(new DteTextPoint(_view, line, col)); } }
        public VirtualPoint ActivePoint { get { _view.GetCaretPos(out int line, out int col); return StandIn.For<VirtualPoint>(new DteTextPoint(_view, line, col)); } }

        /// <summary>
        /// Moves the caret to the character offset (from 1), extending the selection or not.
        /// </summary>
        public void MoveToAbsoluteOffset(int offset, bool extend)
        {
            _view.Buffer.GetLineIndexOfPosition(offset - 1, out int line, out int col);
            _view.GetSelection(out int anchorLine, out int anchorCol, out _, out _);
            _view.SetSelection(extend ? anchorLine : line, extend ? anchorCol : col, line, col);
        }

        public void SwapAnchor()
        {
            _view.GetSelection(out int anchorLine, out int anchorCol, out int line, out int col);
            _view.SetSelection(line, col, anchorLine, anchorCol);
        }

        public void Insert(string text, int flags) => Text = text;
        public void Delete(int count) => Text = "";
    }

    /// <summary>
    /// A point in a view's text (VirtualPoint and the EditPoint made from it): its character
    /// offset from 1, a line break counting as one character.
    /// </summary>
    public class DteTextPoint
    {
        private readonly TextView _view;
        private readonly int _line, _col;
        public DteTextPoint(TextView view, int line, int col) { _view = view; _line = line; _col = col; }
        public int AbsoluteCharOffset { get { _view.Buffer.GetPositionOfLineIndex(_line, _col, out int position); return position + 1; } }
        public EditPoint CreateEditPoint() => StandIn.For<EditPoint>(new DteTextPoint(_view, _line, _col));
    }

    public class Ide
    {
        private readonly VsHost _host;
        private readonly List<HostDocument> _documents = new List<HostDocument>();
        private readonly Dictionary<string, DteWindow> _toolWindows = new Dictionary<string, DteWindow>();

        public Ide(VsHost host)
        {
            _host = host;
            Dte = new Dte(this);
            Dte.UndoContextTarget.Buffers = () => _documents.Select(d => d.Buffer).ToList();
        }

        public Dte Dte { get; }
        public DteWindow MainWindow { get; } = new DteWindow("MainWindow", "Microsoft Visual Studio");
        public HostDocument ActiveDocument { get; private set; }
        public IReadOnlyList<HostDocument> Documents => _documents;

        public DteWindow ToolWindow(string kind)
        {
            kind = kind ?? "";
            return _toolWindows.TryGetValue(kind, out var w) ? w : _toolWindows[kind] = new DteWindow(kind, kind);
        }

        /// <summary>
        /// The tool window the user put the focus in, until a document gets it again.
        /// </summary>
        public DteWindow ActiveToolWindow { get; set; }

        public HostDocument Find(string path)
        {
            return path == null ? null : _documents.FirstOrDefault(d => string.Equals(System.IO.Path.GetFullPath(d.Path), System.IO.Path.GetFullPath(path), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Opens a document as the IDE does: the editor factory registered for HDL files makes its
        /// buffer and code window, the buffer loads the file, and the language service of the
        /// buffer adds its view filter. The document becomes the active one.
        /// </summary>
        public HostDocument Open(string path)
        {
            path = System.IO.Path.GetFullPath(path);
            var doc = Find(path);
            if (doc != null)
            {
                Activate(doc);
                return doc;
            }
            return _host.Ui.Invoke(() =>
            {
                Dte.EventsTarget.DocumentEventsTarget.RaiseOpening(path);
                var factory = _host.Registrations.EditorFactories.Values.Single();
                ErrorHandler.ThrowOnFailure(factory.CreateEditorInstance(VSConstants.CEF_OPENFILE, path, null, null, 0, IntPtr.Zero,
                    out IntPtr docView, out IntPtr docData, out _, out _, out _));
                var codeWindow = (CodeWindow)StandIn.TargetOf(Marshal.GetObjectForIUnknown(docView));
                codeWindow.Buffer.LoadDocData(path);

                Guid serviceId = codeWindow.Buffer.LanguageService, unknown = VSConstants.IID_IUnknown;
                ErrorHandler.ThrowOnFailure(((IOleServiceProvider)_host.LanguagePackage).QueryService(ref serviceId, ref unknown, out IntPtr service));
                var languageService = (LanguageService)Marshal.GetObjectForIUnknown(service);

                doc = new HostDocument(this, path, codeWindow, languageService);
                ErrorHandler.ThrowOnFailure(((IVsLanguageInfo)languageService).GetCodeWindowManager(codeWindow.Window, out doc.Manager));
                doc.Manager.AddAdornments();
                _documents.Add(doc);
                Activate(doc);
                Dte.EventsTarget.DocumentEventsTarget.RaiseOpened(doc.Automation);
                return doc;
            });
        }

        /// <summary>
        /// Makes the document the active one: its view gets the focus.
        /// </summary>
        public void Activate(HostDocument doc)
        {
            _host.Ui.Invoke(() =>
            {
                var previous = ActiveToolWindow ?? ActiveDocument?.Window;
                ActiveDocument = doc;
                ActiveToolWindow = null;
                foreach (var sink in doc.View.Get(typeof(IVsTextViewEvents)).Of<IVsTextViewEvents>())
                    sink.OnSetFocus(doc.View.View);
                Dte.EventsTarget.WindowEventsTarget.RaiseActivated(doc.Window.Automation, previous?.Automation ?? MainWindow.Automation);
            });
        }

        /// <summary>
        /// Closes the document: the IDE announces it, then the code window manager and the view
        /// are closed.
        /// </summary>
        public void Close(HostDocument doc)
        {
            _host.Ui.Invoke(() =>
            {
                Dte.EventsTarget.DocumentEventsTarget.RaiseClosing(doc.Automation);
                foreach (var sink in doc.View.Get(typeof(IVsTextViewEvents)).Of<IVsTextViewEvents>())
                    sink.OnKillFocus(doc.View.View);
                doc.Manager.RemoveAdornments();
                _documents.Remove(doc);
                if (ActiveDocument == doc)
                    ActiveDocument = _documents.LastOrDefault();
            });
        }

        public void OpenSolution(string path) => _host.OpenSolution(path);

        /// <summary>
        /// The running document table: an open document is found by its path; the cookie is its
        /// place in the list of open documents.
        /// </summary>
        public int FindAndLockDocument(uint dwRDTLockType, string pszMkDocument, out IVsHierarchy ppHier, out uint pitemid, out IntPtr ppunkDocData, out uint pdwCookie)
        {
            var doc = Find(pszMkDocument);
            ppHier = null;
            pitemid = VSConstants.VSITEMID_NIL;
            ppunkDocData = doc == null ? IntPtr.Zero : Marshal.GetIUnknownForObject(doc.Buffer.Lines);
            pdwCookie = doc == null ? 0 : (uint)_documents.IndexOf(doc) + 1;
            return doc == null ? VSConstants.S_FALSE : VSConstants.S_OK;
        }

        /// <summary>
        /// Gives the package idle time, as the IDE's component manager does when the user pauses.
        /// </summary>
        public void Idle(int times = 1)
        {
            for (int i = 0; i < times; i++)
                _host.Ui.Invoke(() => _host.Registrations.Idle());
        }

        /// <summary>
        /// Lets the IDE idle until no language service parses any more, so that the parses the
        /// package started have reported back.
        /// </summary>
        public void Settle(int timeoutMs = 20000)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            int quiet = 0;
            bool Parsing() => _host.Ui.Invoke(() => PrinoRia.V3sLanguageService.CurrentlyParsing || _documents.Any(d => d.LanguageService.IsParsing));
            while (watch.ElapsedMilliseconds < timeoutMs && quiet < 5)
            {
                // No idle while a parse runs: the idle's caret check asks for brace matching, and
                // that request replaces a parse request the parse thread has not taken yet.
                if (!Parsing())
                    Idle();
                System.Threading.Thread.Sleep(20);
                // A parse is also pending while the active source of a language service is changed
                // and not yet parsed: the service starts it at idle once CodeSenseDelay has passed.
                bool busy = Parsing() || _host.Ui.Invoke(() => _documents.Select(d => d.LanguageService).Distinct()
                    .Any(ls => ls.IsActive && ls.GetSource(ls.LastActiveTextView) is Source s && s.IsDirty && !s.IsCompletorActive));
                quiet = busy ? 0 : quiet + 1;
            }
        }

        /// <summary>
        /// The display name of a colourable item of the document's language service.
        /// </summary>
        public string ColourName(HostDocument doc, uint index)
        {
            // The colorizer's attributes carry flags above the colour item index.
            index &= 0x00FFFFFF;
            if (index == 0)
                return "Text";
            return _host.Ui.Invoke(() =>
            {
                ((IVsProvideColorableItems)doc.LanguageService).GetColorableItem((int)index, out IVsColorableItem item);
                item.GetDisplayName(out string name);
                return name;
            });
        }

        /// <summary>
        /// The colour of every character, line by line, as the editor asks the colorizer for them,
        /// carrying each line's end state to the next line.
        /// </summary>
        public List<uint[]> Colorize(HostDocument doc)
        {
            return _host.Ui.Invoke(() =>
            {
                ErrorHandler.ThrowOnFailure(((IVsLanguageInfo)doc.LanguageService).GetColorizer(doc.Buffer.Lines, out IVsColorizer colorizer));
                colorizer.GetStartState(out int state);
                var result = new List<uint[]>();
                doc.Buffer.GetLineCount(out int count);
                for (int line = 0; line < count; line++)
                {
                    doc.Buffer.GetLengthOfLine(line, out int length);
                    doc.Buffer.GetLineText(line, 0, line, length, out string text);
                    var attrs = new uint[length + 1];
                    IntPtr ptr = Marshal.StringToHGlobalUni(text);
                    try
                    {
                        state = colorizer.ColorizeLine(line, length, ptr, state, attrs);
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(ptr);
                    }
                    result.Add(attrs.Take(length).ToArray());
                }
                return result;
            });
        }
    }
}
