// Stand-in for Visual Studio as the host of the package: it offers the shell's services, sites the
// package's two Package classes on its main thread and runs their initialisation, as the IDE does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Threading;
using Dravotro.Integration.VisualStudio;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace V3sHost
{
    public class VsHost : IOleServiceProvider, IServiceProvider, Microsoft.VisualStudio.Shell.Interop.COMAsyncServiceProvider.IAsyncServiceProvider, IAsyncServiceProvider2
    {
        private readonly Dictionary<Guid, object> _services = new Dictionary<Guid, object>();

        public UiThread Ui { get; }
        public JoinableTaskContext Context { get; private set; }
        public Registrations Registrations { get; } = new Registrations();
        public ActivityLog ActivityLog { get; } = new ActivityLog();
        public V3sLanguagePackage LanguagePackage { get; private set; }
        public V3sProjectPackage ProjectPackage { get; private set; }
        public Ide Ide { get; }
        public OleMenuCommandService MenuCommands { get; private set; }
        public FontAndColorStorage FontsAndColors { get; }
        public TaskList TaskList { get; } = new TaskList();
        public Dialogs Dialogs { get; } = new Dialogs();
        public Browser Browser { get; } = new Browser();
        public TextManager TextManager { get; }
        public UIShell UIShell { get; } = new UIShell();
        public HostSolution Solution { get; }
        public AddProjectItemDialog AddItemDialog { get; } = new AddProjectItemDialog();

        /// <summary>
        /// Starts the main thread and offers the shell's services. The settings are kept in
        /// settingsFile, so they persist between runs.
        /// </summary>
        public VsHost(string settingsFile)
        {
            Ui = new UiThread();
            Ui.Invoke(() => Context = new JoinableTaskContext(Ui.Thread, Ui));
            Ui.Invoke(Dialogs.Start);
            Add<SVsActivityLog, IVsActivityLog>(ActivityLog);
            Add<SVsTaskSchedulerService, IVsTaskSchedulerService>(new TaskSchedulerService(Context, Ui), typeof(IVsTaskSchedulerService2));
            Add<SVsShell, IVsShell>(new Shell());
            Add<SVsRegisterEditors, IVsRegisterEditors>(Registrations);
            Add<SVsRegisterPriorityCommandTarget, IVsRegisterPriorityCommandTarget>(Registrations);
            Add<Microsoft.VisualStudio.OLE.Interop.SOleComponentManager, Microsoft.VisualStudio.OLE.Interop.IOleComponentManager>(Registrations);
            Add<SVsRegisterProjectTypes, IVsRegisterProjectTypes>(Registrations);
            var settings = new SettingsManager(settingsFile);
            Add<SVsSettingsManager, IVsSettingsManager>(settings);
            // The text manager and the font and colour storage keep what they are given there, too.
            TextManager = new TextManager(settings.Store);
            FontsAndColors = new FontAndColorStorage(settings.Store);
            Add<SLocalRegistry, ILocalRegistry>(new LocalRegistry(), typeof(ILocalRegistry3), typeof(ILocalRegistry4));
            Add<SVsUIShell, IVsUIShell>(UIShell);
            Add<SVsTextManager, IVsTextManager>(TextManager, typeof(IVsTextManager2), typeof(Microsoft.VisualStudio.OLE.Interop.IConnectionPointContainer), typeof(IVsHiddenTextManager));
            Add<VsExpansionManagerClass, IVsExpansionManager>(TextManager.Expansions, typeof(Microsoft.VisualStudio.OLE.Interop.IConnectionPointContainer));
            Add<SVsFontAndColorStorage, IVsFontAndColorStorage>(FontsAndColors, typeof(IVsFontAndColorUtilities));
            Add<SVsTaskList, IVsTaskList>(TaskList);
            Add<SVsErrorList, IVsTaskList>(TaskList, typeof(IVsErrorList));
            Dravotro.Common.WebHelper.OpenInBrowser = Browser.Open;
            Ide = new Ide(this);
            Add<SVsRunningDocumentTable, IVsRunningDocumentTable>(Ide);
            _services[typeof(EnvDTE.DTE).GUID] = Ide.Dte.Automation;
            _services[typeof(SDTE).GUID] = Ide.Dte.Automation;
            Solution = new HostSolution(this);
            Add<SVsSolution, IVsSolution>(Solution);
            Add<SVsUIShellOpenDocument, IVsUIShellOpenDocument>(new OpenDocument(Ide));
            Add<SVsAddProjectItemDlg, IVsAddProjectItemDlg>(AddItemDialog);
            // The shell's global service provider exists before any package does.
            Ui.Invoke(() => ServiceProvider.CreateFromSetSite(this));
        }

        /// <summary>
        /// Offers a service: calls on its interfaces go to the target.
        /// </summary>
        public void Add<TService, TInterface>(object target, params Type[] more) where TInterface : class
        {
            _services[typeof(TService).GUID] = StandIn.For<TInterface>(target, more);
        }

        public object GetService(Type serviceType)
        {
            return _services.TryGetValue(serviceType.GUID, out object service) ? service : null;
        }

        public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            ppvObject = IntPtr.Zero;
            if (!_services.TryGetValue(guidService, out object service))
                return VSConstants.E_NOINTERFACE;
            ppvObject = Marshal.GetIUnknownForObject(service);
            return VSConstants.S_OK;
        }

        public IVsTask QueryServiceAsync(ref Guid guidService) => throw new NotImplementedException();

        public Task<object> GetServiceAsync(Type serviceType, bool swallowExceptions) => Task.FromResult(GetService(serviceType));

        public Task<object> GetServiceAsync(Type serviceType) => GetServiceAsync(serviceType, false);

        /// <summary>
        /// Opens a solution (.sln) or a project file: its projects are loaded through the project
        /// factories the package registered (Solution.cs).
        /// </summary>
        public void OpenSolution(string path) => Solution.Open(path);

        public void CloseSolution() => Solution.Close();

        /// <summary>
        /// Creates the language package and the project package, sites them and runs their
        /// initialisation on the main thread.
        /// </summary>
        public void LoadPackages()
        {
            PackageRegistration.Register(typeof(V3sLanguagePackage));
            PackageRegistration.Register(typeof(V3sProjectPackage));
            Ui.Invoke(() =>
            {
                LanguagePackage = new V3sLanguagePackage();
                Site(LanguagePackage);
                MenuCommands = ((IServiceProvider)LanguagePackage).GetService(typeof(System.ComponentModel.Design.IMenuCommandService)) as OleMenuCommandService;
                // Mono gives a type without a Guid attribute an empty GUID, and the package finds
                // its services by GUID, so its one such service, the menu commands, also answers
                // for the Package type. Once the commands are made, that entry answers with the
                // package, as the language services ask for it. The IDE's menu commands, which
                // the package would hand to this service, are therefore sent to MenuCommands.
                var services = (System.Collections.IDictionary)typeof(Package).GetField("_services", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LanguagePackage);
                services[typeof(System.ComponentModel.Design.IMenuCommandService)] = LanguagePackage;
                ProjectPackage = new V3sProjectPackage();
                Site(ProjectPackage);
            });
        }

        private void Site(Package package)
        {
            ((IVsPackage)package).SetSite(this);
            if (package is AsyncPackage asyncPackage)
            {
                // The IDE hands an async package its asynchronous service provider, then awaits its
                // initialisation.
                typeof(AsyncPackage).GetField("asyncProvider", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(asyncPackage, this);
                var initialize = typeof(AsyncPackage).GetMethod("InitializeAsync", BindingFlags.NonPublic | BindingFlags.Instance);
                asyncPackage.JoinableTaskFactory.Run(() => (Task)initialize.Invoke(asyncPackage, new object[] { CancellationToken.None, new Progress<ServiceProgressData>() }));
            }
        }
    }
}
