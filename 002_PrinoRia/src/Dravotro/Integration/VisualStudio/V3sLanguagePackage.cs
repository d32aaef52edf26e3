/*
 * Hosts VHDL and Verilog/SystemVerilog editing support as an asynchronously loaded package: the
 * attributes register editor, language services, file extensions, tool windows and snippets, and
 * InitializeAsync wires the runtime pieces on the main thread. Language services are created
 * lazily through service callbacks, and each callback calls ForceLoad so that requesting either
 * service also brings up the other. Once both services report back through
 * OnLanguageServiceLoaded, startup timing is recorded, the progress window closes and a
 * version-upgrade hook may run. A component registered with the OLE component manager feeds idle
 * time to every created service. In debug mode, first-chance exceptions raised inside the
 * product's own frames are formatted into a report, except for a list of known noise messages.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using Dravotro.Integration.VisualStudio;
using PrinoRia;
using PrinoRia.ProjectPackage;
using PrinoRia.ProjectPackage.Preferences;
using PrinoRia.ProjectPackage.ToolWindows;

namespace Dravotro.Integration.VisualStudio {
	//==============================================================================================
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("PrinoRia", "VHDL, Verilog, SystemVerilog for Visual Studio", "2.4.1", LanguageIndependentName = "PrinoRia")]
	[ProvideAutoLoad(UIContextGuids80.NoSolution, PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad(UIContextGuids80.SolutionExists, PackageAutoLoadFlags.BackgroundLoad)]

	[ProvideMenuResource("Menus.ctmenu", 1)] // resource menu version

	[ProvideService(typeof(VhdlLanguageService), ServiceName = "PrinoRia (VHDL)", IsAsyncQueryable = true)]
	[ProvideService(typeof(VerilogLanguageService), ServiceName = "PrinoRia (Verilog)", IsAsyncQueryable = true)]

	[ProvideLanguageService(typeof(VhdlLanguageService), "PrinoRia (VHDL)", 101,
			AutoOutlining = true,
			CodeSense = true, CodeSenseDelay = 300,
			DefaultToInsertSpaces = true,
			EnableCommenting = true,
			EnableAsyncCompletion = true,
			EnableFormatSelection = true,
			EnableLineNumbers = true,
			MatchBraces = true,
			MatchBracesAtCaret = true,
			MaxErrorMessages = 100,
			QuickInfo = true,
			RequestStockColors = false,
			ShowCompletion = true,
			ShowDropDownOptions = true,
			ShowMatchingBrace = true,
			ShowSmartIndent = true,
			SingleCodeWindowOnly = true)]

	[ProvideLanguageService(typeof(VerilogLanguageService), "PrinoRia (Verilog)", 102,
			AutoOutlining = true,
			CodeSense = true, CodeSenseDelay = 300,
			DefaultToInsertSpaces = true,
			EnableCommenting = true,
			EnableAsyncCompletion = true,
			EnableFormatSelection = true,
			EnableLineNumbers = true,
			MatchBraces = true,
			MatchBracesAtCaret = true,
			MaxErrorMessages = 100,
			QuickInfo = true,
			RequestStockColors = false,
			ShowCompletion = true,
			ShowDropDownOptions = true,
			ShowMatchingBrace = true,
			ShowSmartIndent = true,
			SingleCodeWindowOnly = true)]

	[ProvideLanguageExtension(typeof(VhdlLanguageService), ".vhdl")]
	[ProvideLanguageExtension(typeof(VhdlLanguageService), ".vhd")]
	[ProvideLanguageExtension(typeof(VhdlLanguageService), ".ent")]
	[ProvideLanguageExtension(typeof(VhdlLanguageService), ".arc")]
	[ProvideLanguageExtension(typeof(VhdlLanguageService), ".pkg")]
	[ProvideLanguageExtension(typeof(VhdlLanguageService), ".cfg")]

	[ProvideLanguageExtension(typeof(VerilogLanguageService), ".v")]
	[ProvideLanguageExtension(typeof(VerilogLanguageService), ".vh")]
	[ProvideLanguageExtension(typeof(VerilogLanguageService), ".sv")]
	[ProvideLanguageExtension(typeof(VerilogLanguageService), ".svh")]
	[ProvideLanguageExtension(typeof(VerilogLanguageService), ".verilog")]
	[ProvideLanguageExtension(typeof(VerilogLanguageService), ".ver")]
	[ProvideLanguageExtension(typeof(VerilogLanguageService), ".vlg")]

	[ProvideEditorFactory(typeof(V3sEditorFactory), 103, TrustLevel = __VSEDITORTRUSTLEVEL.ETL_AlwaysTrusted, CommonPhysicalViewAttributes = 3)]

	[ProvideEditorExtension(typeof(V3sEditorFactory), ".vhdl", 32, ProjectGuid = "B8FCB987-F76B-409B-ACA3-070D0DAC939F")]
	[ProvideEditorExtension(typeof(V3sEditorFactory), ".vhd", 32, ProjectGuid = "B8FCB987-F76B-409B-ACA3-070D0DAC939F")]
	[ProvideEditorExtension(typeof(V3sEditorFactory), ".ent", 32, ProjectGuid = "B8FCB987-F76B-409B-ACA3-070D0DAC939F")]
	[ProvideEditorExtension(typeof(V3sEditorFactory), ".arc", 32, ProjectGuid = "B8FCB987-F76B-409B-ACA3-070D0DAC939F")]
	[ProvideEditorExtension(typeof(V3sEditorFactory), ".pkg", 32, ProjectGuid = "B8FCB987-F76B-409B-ACA3-070D0DAC939F")]
	[ProvideEditorExtension(typeof(V3sEditorFactory), ".cfg", 32, ProjectGuid = "B8FCB987-F76B-409B-ACA3-070D0DAC939F")]
	[ProvideEditorExtension(typeof(V3sEditorFactory), ".v", 32, ProjectGuid = "B8FCB987-F76B-409B-ACA3-070D0DAC939F")]
	[ProvideEditorExtension(typeof(V3sEditorFactory), ".vh", 32, ProjectGuid = "B8FCB987-F76B-409B-ACA3-070D0DAC939F")]
	[ProvideEditorExtension(typeof(V3sEditorFactory), ".sv", 32, ProjectGuid = "B8FCB987-F76B-409B-ACA3-070D0DAC939F")]
	[ProvideEditorExtension(typeof(V3sEditorFactory), ".svh", 32, ProjectGuid = "B8FCB987-F76B-409B-ACA3-070D0DAC939F")]
	[ProvideEditorExtension(typeof(V3sEditorFactory), ".verilog", 32, ProjectGuid = "B8FCB987-F76B-409B-ACA3-070D0DAC939F")]
	[ProvideEditorExtension(typeof(V3sEditorFactory), ".ver", 32, ProjectGuid = "B8FCB987-F76B-409B-ACA3-070D0DAC939F")]
	[ProvideEditorExtension(typeof(V3sEditorFactory), ".vlg", 32, ProjectGuid = "B8FCB987-F76B-409B-ACA3-070D0DAC939F")]

	[ProvideToolWindow(typeof(V3sFindSymbolsToolwindow), Style = VsDockStyle.Tabbed, Orientation = ToolWindowOrientation.Bottom, MultiInstances = false, Transient = false)]
	[ProvideToolWindow(typeof(V3sHierarchyToolwindow), Style = VsDockStyle.Tabbed, Orientation = ToolWindowOrientation.Right, MultiInstances = false, Transient = false)]
	[ProvideToolWindow(typeof(V3sLibraryToolwindow), Style = VsDockStyle.Tabbed, Orientation = ToolWindowOrientation.Right, MultiInstances = false, Transient = false)]

	[ProvideLanguageCodeExpansion(typeof(VhdlLanguageService), "PrinoRia (VHDL)", 0, "VHDL",
					@"%APPDATA%\V3SLanguageExtension\VhdlSnippetIndex.xml", SearchPaths = @"%APPDATA%\V3SLanguageExtension\")]

	[ProvideLanguageCodeExpansion(typeof(VerilogLanguageService), "PrinoRia (Verilog)", 0, "Verilog",
					@"%APPDATA%\V3SLanguageExtension\VerilogSnippetIndex.xml", SearchPaths = @"%APPDATA%\V3SLanguageExtension\")]

	[Guid("d548970c-90e4-48db-b59b-6e9a958c6cd1")]
	public class V3sLanguagePackage : AsyncPackage, IOleComponent {
		// Priority command target registered in InitializeAsync; it sees shell commands before
		// their normal handlers and only acts on one command from the standard command set.
		private CmdTarget _cmdTarget = new CmdTarget();
		// Cookie from FRegisterComponent; zero means no idle component is registered, which
		// CreateIdleTimer uses to register only once and Dispose uses to decide whether to revoke.
		private uint _timerID;
		// Counts calls to OnLanguageServiceLoaded; the value 2 marks the point where both the VHDL
		// and the Verilog service have finished loading.
		private int _langServiceLoadedCnt;
		// Created services keyed by their display names "PrinoRia (VHDL)" and "PrinoRia
		// (Verilog)"; ForceLoad tests these keys, and FDoIdle forwards idle time to every value.
		private readonly Dictionary<string, V3sLanguageService> _langService = new Dictionary<string, V3sLanguageService>();
		// Set once the second service has reported loading; it is not reset afterwards.
		public bool LanguageServicesLoaded { get; private set; }
		// Set by FQueryTerminate when the shell asks to shut down, and cleared again by
		// InitializePkg.
		public bool TerminationRequest { get; private set; }
		private bool _initialized;
		// Cookie returned by RegisterPriorityCommandTarget; Dispose passes it back to unregister
		// _cmdTarget.
		private uint _pct_cookie;
		// Version string read from the registry at startup; it becomes the "from" version passed
		// to OnInstalledVersionChanged.
		private string _oldVersion = "";
		// True when the registry shows an earlier install whose color settings were already
		// initialized, so the upgrade hook runs after both services load.
		private bool _installedNewVersion;
		// Set before the VHDL service is first requested, so that the re-entrant ForceLoad
		// triggered by the service callback does not request it a second time; _lsInitVerilog does
		// the same for Verilog.
		private bool _lsInitVhdl;
		private bool _lsInitVerilog;

		// Pairs of (exception source substring, message substring); a first-chance exception is
		// skipped when both parts of any one pair occur in its Source and Message, e.g. a "System"
		// exception whose message contains "Unable to connect to the remote server".
		private readonly List<Tuple<string, string>> IGNORE = new List<Tuple<string, string>> {
			new Tuple<string, string>("mscorlib", "The specified path, file name, or both are too long. The fully qualified file name must be less than 260 characters, and the directory name must be less than 248 characters."),
			new Tuple<string, string>("System", "Unable to connect to the remote server"),
			new Tuple<string, string>("mscorlib", "An error occurred while sending the request."),
			new Tuple<string, string>("System", "The remote server returned an error: "),
			new Tuple<string, string>("System", "An attempt was made to access a socket in a way forbidden by its access permissions"),
			new Tuple<string, string>("mscorlib", "Could not find a part of the path "),
			new Tuple<string, string>("System", "The request was aborted: The request cache-only policy does not allow a network request and the response is not found in cache."),
			new Tuple<string, string>("System", "This operation cannot be performed on a completed asynchronous result object."),
			new Tuple<string, string>("System", "Cannot access a disposed object."),
			new Tuple<string, string>("System.Core", "Value cannot be null."),
			new Tuple<string, string>("Microsoft.VsHub.Client", "An exception occurred. See inner exception for more details."),
			new Tuple<string, string>("Microsoft.VsHub.Client", "Could not locate the hub named"),
			new Tuple<string, string>("Microsoft.VisualStudio.QualityTools.ExecutionCommon", "Unable to load DLL"),
			new Tuple<string, string>("Microsoft.VisualStudio.Utilities", "The Guid is empty"),
			new Tuple<string, string>("", "Could not find the key in the registry"),
			new Tuple<string, string>("System", "System error"),
			new Tuple<string, string>("System", "The request was aborted"),
			new Tuple<string, string>("mscorlib", "One or more errors occurred"),
			new Tuple<string, string>("mscorlib", "Remote call timed out"),
			new Tuple<string, string>("System.Net.Http", "Response status code does not indicate success"),
			new Tuple<string, string>("mscorlib", "A task was canceled"),
		};

		// Runs before InitializeAsync; it forces an English UI culture on the constructing thread
		// and publishes the instance through V3sCore.Package so other code can reach the package.
		public V3sLanguagePackage() {
			System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
			V3sCore.Log.WriteDebug($"ExecutionOrder: V3sLanguagePackage.V3sLanguagePackage()");
			V3sCore.Package = this;
		}

		#region PackageRegistration
		// The _initialized guard makes a second call a no-op. All work after the switch runs on
		// the UI thread, and base.InitializeAsync is awaited only after services, commands and
		// preferences are set up.
		protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress) {
			V3sCore.Log.WriteDebug($"ExecutionOrder: V3sLanguagePackage.InitializeAsync()");
			if(!_initialized) {
				_initialized = true;

				// When initialized asynchronously, the current thread may be a background thread at this point.
				// Do any initialization that requires the UI thread after switching to the UI thread.
				await JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);

				// The first-chance hook is only attached in debug mode; Dispose and QueryClose
				// detach it unconditionally, which is harmless when it was never attached.
				if(V3sCore.DebugEnabled) {
					AppDomain.CurrentDomain.FirstChanceException += CurrentDomain_FirstChanceException;
				}

				// The DTE object may already have been supplied elsewhere, so it is only fetched
				// when still null.
				if(V3sCore.VsDTE == null) {
					V3sCore.Log.WriteDebug($"Waiting for DTE-Service...");
					V3sCore.VsDTE = await GetServiceAsync(typeof(SDTE)) as DTE;
					V3sCore.Log.WriteDebug($"V3sCore.VsDTE: {(V3sCore.VsDTE == null ? "null" : "OK")}");
				}

				// Stored in a static helper so that code outside the package can reach the UI
				// shell service.
				ShellHelper.Shell = await GetServiceAsync(typeof(SVsUIShell)) as IVsUIShell;

				//----------------------------------------------------------------
				// (V3S) editor
				var editorFactory = new V3sEditorFactory(this);

				// Registered before the language services, so that files with the listed
				// extensions can be opened in this editor.
				RegisterEditorFactory(editorFactory);

				//----------------------------------------------------------------
				// (V3S) language services
				AddService(typeof(VhdlLanguageService), CreateVhdlServiceCallback, true);
				// The third argument promotes each service to the global service container, so a
				// request from anywhere in the shell runs the matching Create…Callback on first
				// use rather than at startup.
				AddService(typeof(VerilogLanguageService), CreateVerilogServiceCallback, true);

				//----------------------------------------------------------------
				(await GetServiceAsync(typeof(SVsRegisterPriorityCommandTarget)) as IVsRegisterPriorityCommandTarget)?.RegisterPriorityCommandTarget(0,
				 _cmdTarget, out _pct_cookie);

				// commands
				var mcs = (await GetServiceAsync(typeof(IMenuCommandService))) as OleMenuCommandService;
				// Without the menu command service no commands are added, and the rest of
				// initialization still continues.
				if(mcs != null) {
					// main menu (add)
					AddCommandToMenu(mcs, V3sGuids.GuidV3sMenuCommands, 0x100, new V3sCommandHandlerMainMenu());
					// Each call binds a handler object to a command id in one of the two command
					// groups; the ids must agree with the command table in the menu resource.
					AddCommandToMenu(mcs, V3sGuids.GuidV3sMenuCommands, 0x74, new V3sCommandHandlerHelp());
					AddCommandToMenu(mcs, V3sGuids.GuidV3sMenuCommands, 0x70, new V3sCommandHandlerPreferences());
					AddCommandToMenu(mcs, V3sGuids.GuidV3sMenuCommands, 0x73, new V3sCommandHandlerShowWindow(V3sCommandHandlerShowWindow.WindowType.QuickSearch));
					AddCommandToMenu(mcs, V3sGuids.GuidV3sMenuCommands, 0x92, new V3sCommandHandlerShowWindow(V3sCommandHandlerShowWindow.WindowType.Hierarchy));
					AddCommandToMenu(mcs, V3sGuids.GuidV3sMenuCommands, 0x91, new V3sCommandHandlerShowWindow(V3sCommandHandlerShowWindow.WindowType.Library));
					AddCommandToMenu(mcs, V3sGuids.GuidV3sMenuCommands, 0x90, new V3sCommandHandlerShowWindow(V3sCommandHandlerShowWindow.WindowType.FindSymbols));
					AddCommandToMenu(mcs, V3sGuids.GuidV3sMenuCommands, 0x75, new V3sCommandHandlerParseSV());
					// solution explorer (add)
					AddCommandToMenu(mcs, V3sGuids.GuidV3sCustomCommands, (int)CommandIds.AddVirtualFolder, new V3sCommandHandlerNewVirtualFolder());
					// These two use named ids from CommandIds while the rest use literal values;
					// all are looked up in the custom command group.
					AddCommandToMenu(mcs, V3sGuids.GuidV3sCustomCommands, (int)CommandIds.ImportFolderRecursive, new V3sCommandHandlerExistingFolder());
					AddCommandToMenu(mcs, V3sGuids.GuidV3sCustomCommands, 0x004, new V3sCommandHandlerTestbench());
					// Release-test and performance commands are only wired up in debug mode.
					if(V3sCore.DebugEnabled) {
						// debug build: release tests and performance comparison
						AddCommandToMenu(mcs, V3sGuids.GuidV3sMenuCommands, 0x71, new V3sCommandHandlerReleaseTests());
						AddCommandToMenu(mcs, V3sGuids.GuidV3sMenuCommands, 0x72, new V3sCommandHandlerPerformanceTest());
					}
				}

				// Example: registry holds "2.3.0" and ColorSettingsInitialized is "True", so
				// _installedNewVersion becomes true; on a first install the second value is not
				// "True" and nothing is flagged.
				_oldVersion = Utils.GetRegistryValue("InstalledVersion");
				if(_oldVersion != "2.4.1" && Utils.GetRegistryValue("ColorSettingsInitialized") == "True") {
					_installedNewVersion = true;
				}

				// Settings must exist before the preferences below are created and initialized.
				V3sCore.Settings = new V3sSettings();

				// preferences
				VhdlLanguageService.Preferences = new V3sPreferences(this, new Guid("D3001547-B161-44DF-8E48-E721F7DD8EEB"), "PrinoRia (VHDL)");
				// Each language gets its own preferences object with its own GUID and display
				// name, stored statically on the service type so it exists before any service
				// instance is created.
				VhdlLanguageService.Preferences.Init();

				VerilogLanguageService.Preferences = new V3sPreferences(this, new Guid("FA903D53-BE61-4124-BE3B-7E9B61F1A3AA"), "PrinoRia (Verilog)");
				VerilogLanguageService.Preferences.Init();

				// Awaited last, so the base package finishes initialization only after all custom
				// setup above.
				await base.InitializeAsync(cancellationToken, progress);
			}
		}

		// Undoes InitializeAsync in reverse: detaches the exception hook, unregisters the priority
		// command target by its cookie, then revokes the idle component if one was registered.
		protected override void Dispose(bool disposing) {
			AppDomain.CurrentDomain.FirstChanceException -= CurrentDomain_FirstChanceException;
			((IVsRegisterPriorityCommandTarget)V3sGetService(typeof(SVsRegisterPriorityCommandTarget))).UnregisterPriorityCommandTarget(_pct_cookie);

			if(_timerID != 0) {
				if(V3sGetService(typeof(SOleComponentManager)) is IOleComponentManager mgr) {
					mgr.FRevokeComponent(_timerID);
				}

				// Reset so that a later call does not revoke the same cookie again.
				_timerID = 0;
			}

			base.Dispose(disposing);
		}

		protected override int QueryClose(out bool canClose) {
			// Remove our LS from the package service
			RemoveService(typeof(VhdlLanguageService));
			RemoveService(typeof(VerilogLanguageService));

			AppDomain.CurrentDomain.FirstChanceException -= CurrentDomain_FirstChanceException;

			return base.QueryClose(out canClose);
		}
		#endregion

		// Clears the termination flag set by FQueryTerminate and then runs the package's
		// synchronous Initialize.
		public void InitializePkg() {
			TerminationRequest = false;
			Initialize();
		}

		// Blocks the caller until the service is obtained on the main thread; the result is null
		// when the service cannot be found or is not proffered.
		public object V3sGetService(Type service) {
			object srv = null;
			JoinableTaskFactory.Run(async () => {
				await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
				srv = await GetServiceAsync(service);
			});
			return srv;
		}

		// Called from both service callbacks. Example: the shell asks for the VHDL service, the
		// VHDL callback stores it and calls ForceLoad; the VHDL key exists, so the first block is
		// skipped and the stored service is initialized; Verilog is not stored yet, so the flag is
		// set and the Verilog service is requested, whose callback calls ForceLoad again.
		public void ForceLoad() {
			V3sCore.Log.WriteDebug($"ExecutionOrder: V3sLanguagePackage.ForceLoad()");
			if(V3sCore.Lang.Vhdl.LangService == null &&
					!_langService.ContainsKey("PrinoRia (VHDL)") &&
					!_lsInitVhdl)
			{
				_lsInitVhdl = true;
				V3sCore.Log.WriteDebug($"ExecutionOrder: V3sLanguagePackage.ForceLoad(Vhdl)");
				_ = V3sGetService(typeof(VhdlLanguageService));
			}

			// Initialize is only called while the language's LangService is still null.
			if(V3sCore.Lang.Vhdl.LangService == null && _langService.ContainsKey("PrinoRia (VHDL)")) {
				_langService["PrinoRia (VHDL)"]?.Initialize();
			}

			// Mirrors the VHDL branch; the flag is set before the request, because the request
			// runs the Verilog callback, which re-enters ForceLoad.
			if(V3sCore.Lang.Verilog.LangService == null && !_langService.ContainsKey("PrinoRia (Verilog)") && !_lsInitVerilog) {
				_lsInitVerilog = true;
				_ = V3sGetService(typeof(VerilogLanguageService));
			}

			if(V3sCore.Lang.Verilog.LangService == null && _langService.ContainsKey("PrinoRia (Verilog)")) {
				_langService["PrinoRia (Verilog)"]?.Initialize();
			}
		}

		// A null handler yields a command with no invoke, change or status callbacks.
		private OleMenuCommand AddCommandToMenu(OleMenuCommandService mcs, Guid guid, int id, ICommandHandler handler) {
			var cmdId = new CommandID(guid, id);
			OleMenuCommand menuItem = handler == null
				? new OleMenuCommand(null, null, null, cmdId)
				: new OleMenuCommand(handler.OnInvoke, handler.OnChange, handler.OnBeforeQuery, cmdId);
			mcs.AddCommand(menuItem);
			return menuItem;
		}

		// Creates the VHDL service only when the requested type matches; any other type yields
		// null. The service is stored in _langService before CreateIdleTimer and ForceLoad run, so
		// ForceLoad finds it under its key.
		private Task<object> CreateVhdlServiceCallback(IAsyncServiceContainer container, CancellationToken token, Type serviceType) {
			V3sCore.Log.WriteDebug($"ExecutionOrder: V3sLanguagePackage.VhdlCallback()");
			VhdlLanguageService service = null;
			if(serviceType == typeof(VhdlLanguageService)) {
				service = new VhdlLanguageService(this);
				service.SetSite(this);
				_langService["PrinoRia (VHDL)"] = service;
				CreateIdleTimer();
				ForceLoad();
				return Task.FromResult<object>(service);
			} else {
				return Task.FromResult<object>(null);
			}
		}

		// Both service callbacks call this; the _timerID check keeps the second call from
		// registering the package again.
		private void CreateIdleTimer() {
			// Register a Component for OnIdle calls
			if(V3sGetService(typeof(SOleComponentManager)) is IOleComponentManager mgr && _timerID == 0) {
				OLECRINFO[] crinfo = new OLECRINFO[1];
				crinfo[0].cbSize = (uint)Marshal.SizeOf(typeof(OLECRINFO));
				crinfo[0].grfcrf = (uint)_OLECRF.olecrfNeedIdleTime | (uint)_OLECRF.olecrfNeedPeriodicIdleTime;
				crinfo[0].grfcadvf = (uint)_OLECADVF.olecadvfModal | (uint)_OLECADVF.olecadvfRedrawOff | (uint)_OLECADVF.olecadvfWarningsOff;
				// Requests idle processing, including periodic idle calls at the 1000 ms interval
				// set here; FDoIdle is the entry point the component manager calls.
				crinfo[0].uIdleTimeInterval = 1000;
				mgr.FRegisterComponent(this, crinfo, out _timerID);
			}
		}

		// Same steps as CreateVhdlServiceCallback for the Verilog service type.
		private Task<object> CreateVerilogServiceCallback(IAsyncServiceContainer container, CancellationToken token, Type serviceType) {
			V3sCore.Log.WriteDebug($"ExecutionOrder: V3sLanguagePackage.VerilogCallback()");
			VerilogLanguageService service = null;
			if(typeof(VerilogLanguageService) == serviceType) {
				service = new VerilogLanguageService(this);
				service.SetSite(this);
				_langService["PrinoRia (Verilog)"] = service;
				CreateIdleTimer();
				ForceLoad();
				return Task.FromResult<object>(service);
			} else {
				return Task.FromResult<object>(null);
			}
		}

		// Each call counts one loaded service. Only the call that brings the count to 2 sets
		// LanguageServicesLoaded, records the load time, closes the progress window and, after an
		// upgrade, passes the old and new versions to OnInstalledVersionChanged.
		public void OnLanguageServiceLoaded(string name) {
			Interlocked.Increment(ref _langServiceLoadedCnt);
			if(_langServiceLoadedCnt == 2) {
				LanguageServicesLoaded = true;

				Utils.LoadTimeRegistryMS = V3sLanguageService.StopTimeMeasurement();

				Utils.ProgressWindow.Close();

				if(_installedNewVersion) {
					V3sLanguageService.OnInstalledVersionChanged(new V3sVersion(_oldVersion), new V3sVersion("2.4.1"));
				}
			}
		}

		#region IOleComponent Support
		// Forwards every idle call to each created service, telling it whether this is a periodic
		// call; returning 0 asks for no further idle time in this pass.
		int IOleComponent.FDoIdle(uint grfidlef) {
			bool isPeriodic = (grfidlef & (uint)_OLEIDLEF.oleidlefPeriodic) != 0;
			foreach(V3sLanguageService srv in _langService.Values) {
				srv.OnIdle(isPeriodic);
			}
			return 0;
		}

		// Returning 1 lets modal message loops continue.
		int IOleComponent.FContinueMessageLoop(uint uReason, IntPtr pvLoopData, MSG[] pMsgPeeked) {
			return 1;
		}

		// Returning 0 leaves every message untranslated, so it goes through normal processing.
		int IOleComponent.FPreTranslateMessage(MSG[] pMsg) {
			return 0;
		}

		// Marks the termination request, shuts down V3sCore, and returns 1 so the shell may
		// proceed with terminating.
		int IOleComponent.FQueryTerminate(int fPromptUser) {
			TerminationRequest = true;
			V3sCore.Terminate();
			return 1;
		}

		int IOleComponent.FReserved1(uint dwReserved, uint message, IntPtr wParam, IntPtr lParam) {
			return 1;
		}

		// The component has no window of its own.
		IntPtr IOleComponent.HwndGetWindow(uint dwWhich, uint dwReserved) {
			return IntPtr.Zero;
		}

		void IOleComponent.OnActivationChange(IOleComponent pic, int fSameComponent, OLECRINFO[] pcrinfo, int fHostIsActivating, OLECHOSTINFO[] pchostinfo, uint dwReserved) {
		}

		void IOleComponent.OnAppActivate(int fActive, uint dwOtherThreadID) {
		}

		void IOleComponent.OnEnterState(uint uStateID, int fEnter) {
		}

		void IOleComponent.OnLoseActivation() {
		}

		// The component manager's Terminate call disposes the package, which also revokes the idle
		// component.
		void IOleComponent.Terminate() {
			Dispose(true);
		}
		#endregion

		// Builds the stack with file information so frames can be counted and listed. Only runs
		// while attached in debug mode.
		private void CurrentDomain_FirstChanceException(object sender, FirstChanceExceptionEventArgs e) {
			string stack = new StackTrace(fNeedFileInfo: true).ToString();
			// Exceptions are reported only when the current stack holds more than one frame naming
			// the V3s or PrinoRia namespaces. All others are left to their own handlers.
			if(stack.Count("V3s.", true) + stack.Count("PrinoRia.", true) <= 1) {
				return;
			}
			// The null-conditional checks let a missing Source or Message count as no match
			// instead of throwing inside the handler.
			var queryIgnore = IGNORE.Any(it => e?.Exception?.Source?.Contains(it.Item1) == true &&
					e?.Exception?.Message?.Contains(it.Item2) == true);
			if(queryIgnore) {
				return;
			}

			// The report lists type, message, target method, source, the Data entries as "key =>
			// value; " pairs, the inner exception's message and the stack.
			string msg = $"CurrentDomain_FirstChanceException: ";
			msg += $"{Environment.NewLine}    Type:    {e.Exception.GetType().Name}";
			msg += $"{Environment.NewLine}    Message: {e.Exception.Message}";
			msg += $"{Environment.NewLine}    Target:  {(e.Exception.TargetSite == null ? "" : e.Exception.TargetSite.ToString())}";
			msg += $"{Environment.NewLine}    Source:  {e.Exception.Source}";

			string data = "";
			if(e.Exception.Data != null) {
				foreach(DictionaryEntry d in e.Exception.Data) {
					data += $"{d.Key} => {d.Value}; ";
				}
			}
			msg += $"{Environment.NewLine}    Data:    {data}";
			msg += $"{Environment.NewLine}    InnerMsg:{(e.Exception.InnerException == null ? "" : $"Msg({e.Exception.InnerException.Message}) Data({(e.Exception.InnerException.Data == null ? "" : e.Exception.InnerException.Data.ToString())})")}";
			msg += $"{Environment.NewLine}    Stack:{Environment.NewLine}";
			if(!string.IsNullOrEmpty(stack)) {
				// The stack is split at each " at " so each frame becomes one trimmed, indented
				// line; empty pieces left by the split are dropped.
				var lines = stack.Split(new[] { " at " }, StringSplitOptions.RemoveEmptyEntries);
				lines.ToList().ForEach(m => {
					var trimmed = m.Trim(new[] { ' ', '\t', '\r', '\n' });
					if(trimmed.Length > 0) {
						msg += $"      {trimmed}{Environment.NewLine}";
					}
				});
			}

			// The report is handed to the V3sException constructor; the created object is not kept
			// or thrown.
			new V3sException(msg, e.Exception);
		}

		// Exec reacts to one command from the standard command set by trying
		// GotoLocationInFindResults, but still returns OLECMDERR_E_NOTSUPPORTED so the command
		// also continues to its regular handlers.
		private class CmdTarget : IOleCommandTarget {
			int IOleCommandTarget.Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut) {
				if(pguidCmdGroup == Dravotro.Common.MPF.VsMenus.guidStandardCommandSet97 && nCmdID == 0x13F) {
					_ = GotoLocationInFindResults();
				}
				return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED;
			}

			/// <summary>
			/// Reports every command as unsupported, so this target never changes command state.
			/// </summary>
			int IOleCommandTarget.QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText) {
				return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED;
			}
		}

		// Only acts when one of the two Find Results windows is active; any exception is swallowed
		// and yields false.
		public static bool GotoLocationInFindResults() {
			try {
				var wndFindResults1 = V3sCore.VsDTE2.Windows.Item(EnvDTE.Constants.vsWindowKindFindResults1);
				var wndFindResults2 = V3sCore.VsDTE2.Windows.Item(EnvDTE.Constants.vsWindowKindFindResults2);
				if(wndFindResults1 == V3sCore.VsDTE2.ActiveWindow || wndFindResults2 == V3sCore.VsDTE2.ActiveWindow) {
					if(V3sCore.VsDTE2.ActiveWindow?.Selection is TextSelection selSource) {
						// find results line
						var ps = selSource.AnchorPoint.CreateEditPoint();
						var pe = selSource.ActivePoint.CreateEditPoint();
						selSource.SelectLine();
						string text = selSource.Text;
						// Restores the selection: moves to the old anchor, swaps anchor and active
						// end, then extends back to the old active offset.
						selSource.MoveToAbsoluteOffset(ps.AbsoluteCharOffset);
						selSource.SwapAnchor();
						selSource.MoveToAbsoluteOffset(pe.AbsoluteCharOffset, true);

						var mc = Regex.Match(text, @"^(.*)(\(\d+\):)(.*)$");
						if(mc.Groups.Count == 4) {
							var ch = new[] { '(', ')', ':' };
							string file = mc.Groups[1].Value.Trim();
							int line = int.Parse(mc.Groups[2].Value.Trim(ch));
							DteHelper.GotoLocation(file, line, 1, false);
							return true;
						}
					}
				}
			} catch { }
			// Reached when no Find Results window is active, the selection is not text, or an
			// exception occurred.
			return false;
		}
	}
}
