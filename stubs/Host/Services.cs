// Stand-in for the services of the Visual Studio shell that the package asks for: each class holds
// only the members the package calls, and StandIn answers the shell interface with it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Threading;

namespace V3sHost
{
    /// <summary>
    /// The shell's activity log: entries go to the host's log.
    /// </summary>
    public class ActivityLog
    {
        public readonly List<string> Entries = new List<string>();
        public int LogEntry(uint actType, string source, string description) { Entries.Add(source + ": " + description); return VSConstants.S_OK; }
        public int LogEntryGuid(uint actType, string source, string description, Guid guid) => LogEntry(actType, source, description);
        public int LogEntryHr(uint actType, string source, string description, int hr) => LogEntry(actType, source, description);
        public int LogEntryGuidHr(uint actType, string source, string description, Guid guid, int hr) => LogEntry(actType, source, description);
        public int LogEntryPath(uint actType, string source, string description, string path) => LogEntry(actType, source, description);
        public int LogEntryGuidPath(uint actType, string source, string description, Guid guid, string path) => LogEntry(actType, source, description);
        public int LogEntryHrPath(uint actType, string source, string description, int hr, string path) => LogEntry(actType, source, description);
        public int LogEntryGuidHrPath(uint actType, string source, string description, Guid guid, int hr, string path) => LogEntry(actType, source, description);
    }

    /// <summary>
    /// The task scheduler: hands out the JoinableTaskContext of the main thread.
    /// </summary>
    public class TaskSchedulerService
    {
        private readonly JoinableTaskContext _context;
        private readonly UiThread _ui;
        public TaskSchedulerService(JoinableTaskContext context, UiThread ui) { _context = context; _ui = ui; }
        public object GetAsyncTaskContext() => _context;
        public object GetTaskScheduler(uint context) => TaskScheduler.Default;

        /// <summary>
        /// A task whose body runs on the main thread once it is started, as the language
        /// services' main-thread work does.
        /// </summary>
        public IVsTask CreateTask(uint context, IVsTaskBody pTaskBody) => StandIn.For<IVsTask>(new VsTask(pTaskBody, _ui));
    }

    public class VsTask
    {
        private readonly IVsTaskBody _body;
        private readonly UiThread _ui;
        public VsTask(IVsTaskBody body, UiThread ui) { _body = body; _ui = ui; }
        public void Start() => _ui.Post(_ => _body.DoWork(StandIn.For<IVsTask>(this), 0, new IVsTask[0], out object _), null);
    }

    /// <summary>
    /// The shell: it is never a zombie and has no packages of its own to load.
    /// </summary>
    public class Shell
    {
        public int GetProperty(int propid, out object pvar)
        {
            if (propid == (int)__VSSPROPID6.VSSPROPID_ShutdownStarted)
            {
                pvar = false;
                return VSConstants.S_OK;
            }
            switch ((__VSSPROPID)propid)
            {
                case __VSSPROPID.VSSPROPID_Zombie: pvar = false; return VSConstants.S_OK;
                case __VSSPROPID.VSSPROPID_InstallDirectory: pvar = AppDomain.CurrentDomain.BaseDirectory; return VSConstants.S_OK;
            }
            pvar = null;
            return VSConstants.E_NOTIMPL;
        }
        public int AdviseShellPropertyChanges(IVsShellPropertyEvents pSink, out uint pdwCookie) { pdwCookie = 1; return VSConstants.S_OK; }
        public int UnadviseShellPropertyChanges(uint dwCookie) => VSConstants.S_OK;
        public int IsPackageLoaded(ref Guid guidPackage, out IVsPackage ppPackage) { ppPackage = null; return VSConstants.S_FALSE; }
    }

    /// <summary>
    /// Registrations the package makes with the shell, kept so that the host can look at them.
    /// </summary>
    public class Registrations
    {
        public readonly Dictionary<Guid, IVsEditorFactory> EditorFactories = new Dictionary<Guid, IVsEditorFactory>();
        public readonly List<IOleCommandTarget> PriorityCommandTargets = new List<IOleCommandTarget>();
        public readonly List<IOleComponent> Components = new List<IOleComponent>();
        public readonly Dictionary<Guid, IVsProjectFactory> ProjectFactories = new Dictionary<Guid, IVsProjectFactory>();

        public int RegisterEditor(ref Guid rguidEditor, IVsEditorFactory pVsPF, out uint pdwCookie) { EditorFactories[rguidEditor] = pVsPF; pdwCookie = (uint)EditorFactories.Count; return VSConstants.S_OK; }
        public int UnregisterEditor(uint dwCookie) => VSConstants.S_OK;
        public int RegisterPriorityCommandTarget(uint dwReserved, IOleCommandTarget pCmdTrgt, out uint pdwCookie) { PriorityCommandTargets.Add(pCmdTrgt); pdwCookie = (uint)PriorityCommandTargets.Count; return VSConstants.S_OK; }
        public int UnregisterPriorityCommandTarget(uint dwCookie) => VSConstants.S_OK;
        public int FRegisterComponent(IOleComponent piComponent, OLECRINFO[] pcrinfo, out uint pdwComponentID) { Components.Add(piComponent); pdwComponentID = (uint)Components.Count; return 1; }
        public int FRevokeComponent(uint dwComponentID) => 1;
        public int RegisterProjectType(ref Guid rguidProjType, IVsProjectFactory pVsPF, out uint pdwCookie) { ProjectFactories[rguidProjType] = pVsPF; pdwCookie = (uint)ProjectFactories.Count; return VSConstants.S_OK; }
        public int UnregisterProjectType(uint dwCookie) => VSConstants.S_OK;

        /// <summary>
        /// Lets every registered component do its idle work once, as the component manager does.
        /// </summary>
        public void Idle()
        {
            foreach (var c in Components.ToList())
                c.FDoIdle((uint)_OLEIDLEF.oleidlefPeriodic);
        }
    }
}

namespace V3sHost
{
    using Microsoft.VisualStudio.Package;

    /// <summary>
    /// Creates the editor's COM objects: text buffers and code windows. A method tip window can't
    /// be made here, as Mono can't cast a COM pointer to it, so none is handed out.
    /// </summary>
    public class LocalRegistry
    {
        public int GetLocalRegistryRoot(out string pbstrRoot) { pbstrRoot = PackageRegistration.Root; return VSConstants.S_OK; }
        public int GetLocalRegistryRootEx(uint dwRegType, out uint pdwRegRootHandle, out string pbstrRoot) { pdwRegRootHandle = 0x80000001; pbstrRoot = PackageRegistration.Root; return VSConstants.S_OK; }

        public int CreateInstance(Guid clsid, object punkOuterIUnknown, ref Guid riid, uint dwFlags, out IntPtr ppvObj)
        {
            object created = null;
            if (clsid == typeof(VsTextBufferClass).GUID)
                created = new TextBuffer().Lines;
            else if (clsid == typeof(VsCodeWindowClass).GUID)
                created = new CodeWindow().Window;
            ppvObj = created == null ? IntPtr.Zero : Marshal.GetIUnknownForObject(created);
            return created == null ? VSConstants.E_NOTIMPL : VSConstants.S_OK;
        }
    }

    /// <summary>
    /// The UI shell. The extension's message boxes are WinForms ones; MessageBoxes answers them
    /// from the main thread's modal loop with the answers queued by the caller, and records them.
    /// </summary>
    public class UIShell
    {
        public int GetDialogOwnerHwnd(out IntPtr phwnd) { phwnd = IntPtr.Zero; return VSConstants.S_OK; }
        public int EnableModeless(int fEnable) => VSConstants.S_OK;

        /// <summary>
        /// The folders the user picks in the next folder dialogs; without one the user cancels.
        /// </summary>
        public readonly Queue<string> Folders = new Queue<string>();

        public int GetDirectoryViaBrowseDlg(VSBROWSEINFOW[] pBrowse)
        {
            if (Folders.Count == 0)
                return VSConstants.OLE_E_PROMPTSAVECANCELLED;
            // Written as the package reads it back: Marshal.PtrToStringAuto, UTF-8 on Mono.
            var bytes = Marshal.SystemDefaultCharSize == 1 ? System.Text.Encoding.UTF8.GetBytes(Folders.Dequeue() + "\0") : System.Text.Encoding.Unicode.GetBytes(Folders.Dequeue() + "\0");
            Marshal.Copy(bytes, 0, pBrowse[0].pwzDirName, Math.Min(bytes.Length, (int)pBrowse[0].nMaxDirName));
            return VSConstants.S_OK;
        }
        public int SetWaitCursor() => VSConstants.S_OK;
        public int RefreshPropertyBrowser(int dispid) => VSConstants.S_OK;
        public int UpdateCommandUI(int fImmediateUpdate) => VSConstants.S_OK;
        public int CreateToolWindow(uint grfCTW, uint dwToolWindowId, object punkTool, ref Guid rclsidTool, ref Guid rguidPersistenceSlot, ref Guid rguidAutoActivate, Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp, string pszCaption, int[] pfDefaultPosition, out IVsWindowFrame ppWindowFrame)
        { ppWindowFrame = StandIn.For<IVsWindowFrame>(new ToolWindowFrame(punkTool, pszCaption), typeof(IVsWindowFrame2)); return VSConstants.S_OK; }
    }

    /// <summary>
    /// The text manager: default language preferences, each language's tab size and tabs or
    /// spaces kept in the settings store, and the sinks of its events.
    /// </summary>
    public partial class TextManager : ConnectionPoints
    {
        private readonly SettingsStore _store;

        public TextManager(SettingsStore store) { _store = store; }

        private static string Language(Guid language) => @"Text Editor\" + language.ToString("B");

        private uint Kept(Guid language, string name, uint value) => _store.GetString(Language(language), name, out string kept) == VSConstants.S_OK ? uint.Parse(kept) : value;

        private void Keep(Guid language, uint tabSize, uint insertTabs)
        {
            _store.SetString(Language(language), "TabSize", tabSize.ToString());
            _store.SetString(Language(language), "InsertTabs", insertTabs.ToString());
        }

        public int GetUserPreferences(VIEWPREFERENCES[] pViewPrefs, FRAMEPREFERENCES[] pFramePrefs, LANGPREFERENCES[] pLangPrefs, FONTCOLORPREFERENCES[] pColorPrefs)
        {
            if (pLangPrefs != null && pLangPrefs.Length > 0)
            {
                pLangPrefs[0].uTabSize = Kept(pLangPrefs[0].guidLang, "TabSize", 4);
                pLangPrefs[0].uIndentSize = 4;
                pLangPrefs[0].fInsertTabs = Kept(pLangPrefs[0].guidLang, "InsertTabs", 0);
                pLangPrefs[0].fDropdownBar = 1;
                pLangPrefs[0].fAutoListMembers = 1;
                pLangPrefs[0].fAutoListParams = 1;
                pLangPrefs[0].IndentStyle = vsIndentStyle.vsIndentStyleSmart;
            }
            return VSConstants.S_OK;
        }

        public int GetUserPreferences2(VIEWPREFERENCES2[] pViewPrefs, FRAMEPREFERENCES2[] pFramePrefs, LANGPREFERENCES2[] pLangPrefs, FONTCOLORPREFERENCES2[] pColorPrefs)
        {
            if (pLangPrefs != null && pLangPrefs.Length > 0)
            {
                pLangPrefs[0].uTabSize = Kept(pLangPrefs[0].guidLang, "TabSize", 4);
                pLangPrefs[0].uIndentSize = 4;
                pLangPrefs[0].fInsertTabs = Kept(pLangPrefs[0].guidLang, "InsertTabs", 0);
                pLangPrefs[0].fDropdownBar = 1;
                pLangPrefs[0].fAutoListMembers = 1;
                pLangPrefs[0].fAutoListParams = 1;
                pLangPrefs[0].IndentStyle = vsIndentStyle.vsIndentStyleSmart;
            }
            return VSConstants.S_OK;
        }

        public int SetUserPreferences(VIEWPREFERENCES[] pViewPrefs, FRAMEPREFERENCES[] pFramePrefs, LANGPREFERENCES[] pLangPrefs, FONTCOLORPREFERENCES[] pColorPrefs)
        {
            if (pLangPrefs != null && pLangPrefs.Length > 0)
                Keep(pLangPrefs[0].guidLang, pLangPrefs[0].uTabSize, pLangPrefs[0].fInsertTabs);
            return VSConstants.S_OK;
        }

        public int SetUserPreferences2(VIEWPREFERENCES2[] pViewPrefs, FRAMEPREFERENCES2[] pFramePrefs, LANGPREFERENCES2[] pLangPrefs, FONTCOLORPREFERENCES2[] pColorPrefs)
        {
            if (pLangPrefs != null && pLangPrefs.Length > 0)
                Keep(pLangPrefs[0].guidLang, pLangPrefs[0].uTabSize, pLangPrefs[0].fInsertTabs);
            return VSConstants.S_OK;
        }

        public int RegisterView(IVsTextView pView, IVsTextBuffer pBuffer) => VSConstants.S_OK;
        public int UnregisterView(IVsTextView pView) => VSConstants.S_OK;
    }

    /// <summary>
    /// The font and colour storage of the text editor: colour items by name, kept in the settings
    /// store. A colour is encoded as its RGB value, or 0x02000000 for "automatic".
    /// </summary>
    public class FontAndColorStorage
    {
        public const uint Automatic = 0x02000000;
        private const string Collection = "FontsAndColors";
        public readonly Dictionary<string, ColorableItemInfo> Items = new Dictionary<string, ColorableItemInfo>();
        private readonly SettingsStore _store;

        public FontAndColorStorage(SettingsStore store)
        {
            _store = store;
            foreach (var item in store.Properties(Collection))
            {
                var v = item.Value.Split(' ').Select(uint.Parse).ToArray();
                Items[item.Key] = new ColorableItemInfo { bFontFlagsValid = (int)v[0], dwFontFlags = v[1], bForegroundValid = (int)v[2], crForeground = v[3], bBackgroundValid = (int)v[4], crBackground = v[5] };
            }
        }

        public int OpenCategory(ref Guid rguidCategory, uint fFlags) => VSConstants.S_OK;
        public int CloseCategory() => VSConstants.S_OK;
        public int GetItem(string szName, ColorableItemInfo[] pInfo)
        {
            if (!Items.TryGetValue(szName, out var info))
                return VSConstants.E_FAIL;
            pInfo[0] = info;
            return VSConstants.S_OK;
        }
        public int SetItem(string szName, ColorableItemInfo[] pInfo)
        {
            var i = Items[szName] = pInfo[0];
            return _store.SetString(Collection, szName, string.Join(" ", i.bFontFlagsValid, i.dwFontFlags, i.bForegroundValid, i.crForeground, i.bBackgroundValid, i.crBackground));
        }

        public int EncodeAutomaticColor(out uint pcrResult) { pcrResult = Automatic; return VSConstants.S_OK; }
        public int GetColorType(uint crSource, out int pctType) { pctType = crSource == Automatic ? (int)__VSCOLORTYPE.CT_AUTOMATIC : (int)__VSCOLORTYPE.CT_RAW; return VSConstants.S_OK; }
        public int GetRGBOfEncodedColor(uint crSource, uint crAutomatic, ref Guid rguidCategory, out uint pcrResult) { pcrResult = crSource == Automatic ? crAutomatic : crSource; return VSConstants.S_OK; }
    }

    /// <summary>
    /// The task list and Error List: the providers the package registers.
    /// </summary>
    public class TaskList
    {
        public readonly List<IVsTaskProvider> Providers = new List<IVsTaskProvider>();
        public int RegisterTaskProvider(IVsTaskProvider pProvider, out uint pdwProviderCookie) { Providers.Add(pProvider); pdwProviderCookie = (uint)Providers.Count; return VSConstants.S_OK; }
        public int UnregisterTaskProvider(uint vsProviderCookie) => VSConstants.S_OK;
        public int RefreshTasks(uint vsProviderCookie) => VSConstants.S_OK;
        public int RefreshAllTasks() => VSConstants.S_OK;
        public int BringToFront() => VSConstants.S_OK;
        public int UpdateProviderInfo(uint dwProviderCookie) => VSConstants.S_OK;

        /// <summary>
        /// The tasks of all providers, as the Error List shows them.
        /// </summary>
        public IEnumerable<Microsoft.VisualStudio.Shell.TaskListItem> Tasks => Providers.Select(StandIn.TargetOf).OfType<Microsoft.VisualStudio.Shell.TaskProvider>().SelectMany(p => p.Tasks.Cast<Microsoft.VisualStudio.Shell.TaskListItem>());
    }
}
