// Stand-in for the IDE's automation model (EnvDTE): the members the package calls, over the
// documents, solution and windows of the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using EnvDTE80;

namespace V3sHost
{
    public class Dte
    {
        private readonly Ide _ide;

        public Dte(Ide ide)
        {
            _ide = ide;
            SolutionTarget = new DteSolution(ide);
        }

        public DTE2 Automation => StandIn.For<DTE2>(this, typeof(DTE), typeof(_DTE));

        /// <summary>
        /// Fixed here; the automation model reports the running host's version.
        /// </summary>
        public string Version => "17.0";
        public DteSolution SolutionTarget { get; }
        public Solution Solution => SolutionTarget.Automation;
        public DteEvents EventsTarget { get; } = new DteEvents();
        public Events Events => StandIn.For<Events>(EventsTarget);
        public DteUndoContext UndoContextTarget { get; } = new DteUndoContext();
        public UndoContext UndoContext => StandIn.For<UndoContext>(UndoContextTarget);
        public DteStatusBar StatusBarTarget { get; } = new DteStatusBar();
        public StatusBar StatusBar => StandIn.For<StatusBar>(StatusBarTarget);
        public ItemOperations ItemOperations => StandIn.For<ItemOperations>(this);
        public Documents Documents => StandIn.For<Documents>(this);
        public EnvDTE.Windows Windows => StandIn.For<EnvDTE.Windows>(this);
        public Window MainWindow => _ide.MainWindow.Automation;
        public Window ActiveWindow => (_ide.ActiveToolWindow ?? _ide.ActiveDocument?.Window)?.Automation ?? MainWindow;
        public Document ActiveDocument => _ide.ActiveDocument?.Automation;
        /// <summary>
        /// Only the first project is returned, not the projects selected in Solution Explorer.
        /// </summary>
        public object ActiveSolutionProjects => SolutionTarget.ProjectList.Take(1).ToArray();

        /// <summary>
        /// viewKind is ignored by both methods here, unlike the automation model, which opens or
        /// checks the given view.
        /// </summary>
        public Window OpenFile(string fileName, string viewKind) => _ide.Open(fileName).Window.Automation;
        public bool IsFileOpen(string fileName, string viewKind) => _ide.Find(fileName) != null;

        /// <summary>
        /// Documents.Item and Windows.Item: a document by its path, a tool window by its kind.
        /// </summary>
        public object Item(object index)
        {
            var doc = _ide.Find(index as string);
            if (doc != null)
                return doc.Automation;
            return _ide.ToolWindow(index as string).Automation;
        }

        public Properties get_Properties(string category, string page) => StandIn.For<Properties>(new DteFontsAndColors());
    }

    public class DteSolution
    {
        private readonly Ide _ide;
        public readonly List<Project> ProjectList = new List<Project>();

        public DteSolution(Ide ide) { _ide = ide; }

        public Solution Automation => StandIn.For<Solution>(this, typeof(_Solution));
        public string FullName { get; set; } = "";
        public Projects Projects => StandIn.For<Projects>(this);
        public int Count => ProjectList.Count;

        /// <summary>
        /// Projects.Item: one-based, as in the automation model.
        /// </summary>
        public Project Item(object index) => index is int i ? ProjectList[i - 1] : ProjectList.FirstOrDefault(p => p.Name == index as string);
        public IEnumerator GetEnumerator() => ProjectList.GetEnumerator();

        public void Open(string fileName) => _ide.OpenSolution(fileName);

        public ProjectItem FindProjectItem(string fileName)
        {
            foreach (var project in ProjectList)
            {
                var item = Find(project.ProjectItems, fileName);
                if (item != null)
                    return item;
            }
            return null;
        }

        private static ProjectItem Find(ProjectItems items, string fileName)
        {
            if (items == null)
                return null;
            for (int i = 1; i <= items.Count; i++)
            {
                var item = items.Item(i);
                if (item.FileCount > 0 && string.Equals(Path.GetFullPath(item.FileNames[1]), Path.GetFullPath(fileName), StringComparison.OrdinalIgnoreCase))
                    return item;
                var inner = Find(item.ProjectItems, fileName);
                if (inner != null)
                    return inner;
            }
            return null;
        }
    }

    public class DteEvents
    {
        public DteDocumentEvents DocumentEventsTarget { get; } = new DteDocumentEvents();
        public DteWindowEvents WindowEventsTarget { get; } = new DteWindowEvents();
        public DteDteEvents DTEEventsTarget { get; } = new DteDteEvents();
        /// <summary>
        /// The document and window arguments are ignored, so handlers get events for all documents
        /// and windows rather than only the one given.
        /// </summary>
        public DocumentEvents get_DocumentEvents(Document document) => StandIn.For<DocumentEvents>(DocumentEventsTarget);
        public WindowEvents get_WindowEvents(Window window) => StandIn.For<WindowEvents>(WindowEventsTarget);
        public DocumentEvents DocumentEvents => get_DocumentEvents(null);
        public WindowEvents WindowEvents => get_WindowEvents(null);
        public DTEEvents DTEEvents => StandIn.For<DTEEvents>(DTEEventsTarget);
    }

    public class DteDocumentEvents
    {
        public event _dispDocumentEvents_DocumentOpeningEventHandler DocumentOpening;
        public event _dispDocumentEvents_DocumentOpenedEventHandler DocumentOpened;
        public event _dispDocumentEvents_DocumentClosingEventHandler DocumentClosing;
        public event _dispDocumentEvents_DocumentSavedEventHandler DocumentSaved;

        public void RaiseOpening(string path) => DocumentOpening?.Invoke(path, false);
        public void RaiseOpened(Document doc) => DocumentOpened?.Invoke(doc);
        public void RaiseClosing(Document doc) => DocumentClosing?.Invoke(doc);
        public void RaiseSaved(Document doc) => DocumentSaved?.Invoke(doc);
    }

    public class DteWindowEvents
    {
        public event _dispWindowEvents_WindowActivatedEventHandler WindowActivated;
        public void RaiseActivated(Window gotFocus, Window lostFocus) => WindowActivated?.Invoke(gotFocus, lostFocus);
    }

    public class DteDteEvents
    {
        public event _dispDTEEvents_OnBeginShutdownEventHandler OnBeginShutdown;
        public void RaiseBeginShutdown() => OnBeginShutdown?.Invoke();
    }

    /// <summary>
    /// While open, the edits of every document are one undo step each.
    /// </summary>
    public class DteUndoContext
    {
        private readonly List<TextBuffer> _buffers = new List<TextBuffer>();
        public bool IsOpen { get; private set; }
        public Func<IEnumerable<TextBuffer>> Buffers = () => Enumerable.Empty<TextBuffer>();

        public void Open(string name, bool strict)
        {
            IsOpen = true;
            _buffers.AddRange(Buffers());
            _buffers.ForEach(b => b.BeginStep());
        }

        public void Close()
        {
            IsOpen = false;
            _buffers.ForEach(b => b.EndStep());
            _buffers.Clear();
        }

        /// <summary>
        /// Only closes, keeping the edits, whereas the automation model's SetAborted discards the
        /// changes made since Open.
        /// </summary>
        public void SetAborted() => Close();
    }

    public class DteStatusBar
    {
        public string Text { get; set; } = "";
        /// <summary>
        /// Does nothing here.
        /// </summary>
        public void Highlight(bool highlight) { }
        public void Clear() => Text = "";
    }

    /// <summary>
    /// The text editor's fonts and colours: plain text is black on white in Consolas.
    /// </summary>
    public class DteFontsAndColors
    {
        public Property Item(object index) => StandIn.For<Property>(new DteProperty(index as string));
    }

    public class DteProperty
    {
        private readonly string _name;
        public DteProperty(string name) { _name = name; }
        /// <summary>
        /// Only FontFamily has a value here; other properties give null.
        /// </summary>
        public object Value => _name == "FontFamily" ? "Consolas" : null;
        public object Object => StandIn.For<FontsAndColorsItems>(this);
        public ColorableItems Item(object index) => StandIn.For<ColorableItems>(new DteColorableItems());
    }

    public class DteColorableItems
    {
        public uint Foreground { get; set; } = 0x000000;
        public uint Background { get; set; } = 0xFFFFFF;
    }
}
