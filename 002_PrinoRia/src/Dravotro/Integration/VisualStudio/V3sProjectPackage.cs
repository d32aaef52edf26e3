/*
 * Visual Studio package for the project type. It registers the project factory and options page,
 * listens for solution events through an advise cookie, and hooks DTE document, window and
 * shutdown events plus global keyboard and mouse events. Opening a solution queues a parse of
 * every project file, waits for the dispatcher, and refreshes the hierarchy and library views.
 * Closing a project removes its files from the scope tree unless another project still holds them,
 * then clears those views. Window activation switches the hooks on and off, and they drive a
 * left-shift sequence that opens quick search, plus click handling in find results.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.Win32;
using OleInterop = Microsoft.VisualStudio.OLE.Interop;
using int32 = System.Int32;

using Dravotro.Common.MPF;
using PrinoRia.Debug;
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.ProjectPackage;
using PrinoRia.ProjectPackage.Preferences;
using PrinoRia.ProjectPackage.PropertyPages;


namespace Dravotro.Integration.VisualStudio {
	[PackageRegistration(UseManagedResourcesOnly = true)]
	[InstalledProductRegistration("PrinoRia", "VHDL, Verilog, SystemVerilog for Visual Studio", "2.4.1", LanguageIndependentName = "PrinoRia")]
	[ProvideObject(typeof(PropertyPageGeneral))]
	[ProvideOptionPage(typeof(V3sOptionPage), "V3S Settings", "General", 0, 0, true)]
	[ProvideProjectFactory(typeof(V3sProjectFactory), "PrinoRia", "V3S Project Files (*.v3sproj);*.v3sproj", "v3sproj", "v3sproj", @".\NullPath", LanguageVsTemplate = "V3S Project")]
	[Guid("B8FCB987-F76B-409B-ACA3-070D0DAC939F")]

	public class V3sProjectPackage : MpfProjectPackage, IVsSolutionEvents {
		public override string ProductUserContext {
			get { return null; }
		}
		private uint _handleCookie;
		private IVsSolution _solution;

		//events
		private Dravotro.Common.TimedEventChecker _eventCheckerKeyDown = new Dravotro.Common.TimedEventChecker(400, 3);
		private Dravotro.Common.TimedEventChecker _eventCheckerMouseUp = new Dravotro.Common.TimedEventChecker(600, 2);

		// event handlers
		private WindowEvents _windowEvents;
		private DTEEvents _dteEvents;
		private DocumentEvents _docEvents;
		/// <summary>
		/// The package depends on the language package: if V3sCore.Package is not yet set, it only
		/// logs an error and continues.
		/// </summary>
		public V3sProjectPackage()
			: base() {
			V3sCore.Log.WriteDebug("ExecutionOrder: V3sProjectPackage.V3sProjectPackage()");
			if (V3sCore.Package == null) {
				V3sCore.Log.WriteError("V3sLanguagePackage not yet loaded!"); //this is dependent on language package, so if it wasn't loaded there is an error
			}
		}

		/// <summary>
		/// Registers the project factory and joins the solution, document, window and shutdown
		/// events and the keyboard and mouse hooks to their handlers below.
		/// </summary>
		protected override void Initialize() {
			base.Initialize();
			RegisterProjectFactory(new V3sProjectFactory(this));
			AdviseSolutionEvents();
			if (GetService(typeof(SDTE)) is DTE dte) {
				// The DTE event objects are kept in fields, since EnvDTE event sources held only
				// locally can be garbage collected and silently stop raising events.
				_docEvents = dte.Events.DocumentEvents;
				_docEvents.DocumentSaved += _docEvents_DocumentSaved;
				_dteEvents = dte.Events.DTEEvents;
				_dteEvents.OnBeginShutdown += DTEEvents_OnBeginShutdown;
				_windowEvents = dte.Events.WindowEvents;
				_windowEvents.WindowActivated += WindowEvents_WindowActivated;
			}
			// These handlers fire only while the hooks are installed, which
			// WindowEvents_WindowActivated switches by focus.
			V3sCore.KeyboardEvents.KeyDown += KeyboardEvents_KeyDown;
			V3sCore.KeyboardEvents.KeyUp += KeyboardEvents_KeyUp;
			V3sCore.MouseEvents.LeftButtonUp += MouseEvents_LeftButtonUp;
		}

		/// <summary>
		/// The options page of the given type, for the tool windows.
		/// </summary>
		public new DialogPage GetDialogPage(Type dialogPageType) => base.GetDialogPage(dialogPageType);

		protected override void Dispose(bool disposing) {
			UnadviseSolutionEvents();
			base.Dispose(disposing);
		}

		private void AdviseSolutionEvents() {
			// Unadvising first keeps a repeated call from leaving an earlier subscription and
			// cookie behind.
			UnadviseSolutionEvents();

			_solution = GetService(typeof(SVsSolution)) as IVsSolution;
			if (_solution != null) {
				_solution.AdviseSolutionEvents(this, out _handleCookie);
			}
		}

		private void UnadviseSolutionEvents() {
			if (_solution != null) {
				// The cookie is reset to VSCOOKIE_NIL after unadvising, so a second call does
				// nothing.
				if (_handleCookie != VSConstants.VSCOOKIE_NIL) {
					_solution.UnadviseSolutionEvents(_handleCookie);
					_handleCookie = VSConstants.VSCOOKIE_NIL;
				}
				_solution = null;
			}
		}

		private void ParseProject(Project prj) {
			foreach (var file in prj.GetAllProjectFiles()) {
				// ProjectItem.FileNames is indexed from 1, so index 1 is the item's first full
				// path. Parses are only queued here; WaitAllFinished is called before the views
				// refresh so they are rebuilt after the queued work.
				V3sCore.Lang.ParseFileAsync(file.FileNames[1]);
			}
			V3sDispatcher.WaitAllFinished();
			V3sCore.ToolWindows.HierarchyView.Update(true);
			V3sCore.ToolWindows.LibraryView.Update(true);
		}

		private void RemoveFile(ProjectItem item) {
			int foundCount = 0;
			for (int i = 1; i <= V3sCore.VsDTE.Solution.Projects.Count; i++) {
				foreach (var file in V3sCore.VsDTE.Solution.Projects.Item(i).GetAllProjectFiles()) {
					// Counts matches of the same path across every project, including the one
					// being closed. A second match means another project still holds the file, so
					// it stays in the scope tree. For a file in projects A and B, closing A finds
					// two matches and returns; a file only in A finds one and is removed, as is a
					// file found nowhere.
					if (file.FileNames[1] == item.FileNames[1]) {
						foundCount++;
						if (foundCount == 2) {
							return;
						}
					}
				}
			}
			V3sCore.ScopeTreeManager.RemoveFile(item.FileNames[1]);
		}

		private void CloseProject(Project prj) {
			if (prj == null) {
				return;
			}
			//solution events include modelsim generated files??
			foreach (var file in prj.GetAllProjectFiles()) {
				// Library file nodes are skipped, so their files stay in the scope tree.
				if (!(file.Object is Common.MPF.VhdlLibraryFileNode)) {
					RemoveFile(file);
				}
			}
			// Both views are cleared entirely, not only of this project's files.
			V3sCore.ToolWindows.HierarchyView.Clear();
			V3sCore.ToolWindows.LibraryView.Clear();
		}

		private void ParseProjects() {
			Projects projects = V3sCore.VsDTE.Solution.Projects;
			for (int i = 1; i <= projects.Count; i++) {
				ParseProject(projects.Item(i));
			}
		}

		private Project GetProjectFromHierarchy(IVsHierarchy hier) {
			try {
				// Any failure, including a root object that is not a Project, lands in the catch
				// and gives null; a project with no file name also returns null.
				hier.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ExtObject, out object obj);
				Project p = obj as Project;
				if (p.FileName.IsNullOrEmpty()) {
					return null;
				}
				return p;
			} catch {
			}
			return null;
		}

		#region Event listeners

		#region Solution events
		int IVsSolutionEvents.OnAfterCloseSolution(object pUnkReserved) {
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy) {
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded) {
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnAfterOpenSolution(object pUnkReserved, int fNewSolution) {
			// Forces the language package to load first; parsing runs only if its language
			// services then report loaded, and a null package skips it.
			V3sCore.Package?.ForceLoad();
			if (V3sCore.Package?.LanguageServicesLoaded ?? false) {
				ParseProjects();
			}
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved) {
			var prj = GetProjectFromHierarchy(pHierarchy);
			if (prj is object) {
				CloseProject(prj);
			}
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Each project goes through CloseProject in turn, so the views are cleared once per
		/// project.
		/// </summary>
		int IVsSolutionEvents.OnBeforeCloseSolution(object pUnkReserved) {
			//solution events include modelsim generated files??
			for (int i = 1; i <= V3sCore.VsDTE.Solution.Projects.Count; i++) {
				CloseProject(V3sCore.VsDTE.Solution.Projects.Item(i));
			}
			return VSConstants.S_OK;
		}
		int IVsSolutionEvents.OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy) {
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel) {
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnQueryCloseSolution(object pUnkReserved, ref int pfCancel) {
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel) {
			return VSConstants.S_OK;
		}
		#endregion Solution events

		/// <summary>
		/// A left-button release counts only while a DTE window has focus; once the checker reports
		/// an occurrence, it is reset and the find-results location is opened.
		/// </summary>
		private void MouseEvents_LeftButtonUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			//handle single clicks for search results etc...
			if (DteHelper.WindowHasFocus() && _eventCheckerMouseUp.EventOccurred()) {
				_eventCheckerMouseUp.Reset();
				V3sLanguagePackage.GotoLocationInFindResults();
			}
		}

		private void KeyboardEvents_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {

			if (DteHelper.WindowHasFocus()) {
				// Left-shift presses are counted only at counts 0 and 2; any other key, or a press
				// at another count, resets the checker. KeyboardEvents_KeyUp records the release
				// in between only at count 1, and QuickSearch opens when EventOccurred reports
				// true for a press.
				if (_eventCheckerKeyDown.EventCount == 0 || _eventCheckerKeyDown.EventCount == 2) {
					if (e.KeyCode.MatchesAnyOf(System.Windows.Forms.Keys.LShiftKey)) {
						if (_eventCheckerKeyDown.EventOccurred()) {
							V3sCore.ToolWindows.QuickSearch.Show();
						}
					} else {
						_eventCheckerKeyDown.Reset();
					}
				} else {
					_eventCheckerKeyDown.Reset();
				}
			}
		}

		private void KeyboardEvents_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
			if (DteHelper.WindowHasFocus()) {
				if (V3sCore.VsDTE is object) {
					Array arr = V3sCore.VsDTE.ActiveSolutionProjects as Array;
					if (arr is object) {
						// Releases are tracked only when an active solution project has this
						// package's project factory kind; otherwise the checker is left as it is.
						if (arr.Any((Project p) => { return Guid.Parse(p.Kind) == V3sGuids.GuidV3sProjectFactory; })) {
							if (e.KeyCode == System.Windows.Forms.Keys.LShiftKey && _eventCheckerKeyDown.EventCount == 1) {
								_eventCheckerKeyDown.EventOccurred();
							} else {
								_eventCheckerKeyDown.Reset();
							}
						}
					}
				}
			}
		}

		private void DTEEvents_OnBeginShutdown() {
			// Closes the shared logger when the IDE begins shutting down.
			V3sLogger.Singleton.Close();
		}
		private void WindowEvents_WindowActivated(EnvDTE.Window GotFocus, EnvDTE.Window LostFocus) {
			EnvDTE.Window findResultsWin1 = V3sCore.VsDTE2.Windows.Item("{0F887920-C2B6-11D2-9375-0080C747D9A0}");
			EnvDTE.Window findResultsWin2 = V3sCore.VsDTE2.Windows.Item("{0F887921-C2B6-11D2-9375-0080C747D9A0}");
			// Unhooking on focus loss is checked before hooking on focus gain, so moving focus
			// between the two windows fetched above ends with the mouse hook installed.
			if (LostFocus == findResultsWin1 || LostFocus == findResultsWin2) {
				V3sCore.MouseEvents.UnHook();
			}
			if (GotFocus == findResultsWin1 || GotFocus == findResultsWin2) {
				V3sCore.MouseEvents.Hook();
			}
			// The keyboard hook stays installed only while the IDE main window has focus.
			if (LostFocus == V3sCore.VsDTE2.MainWindow) {
				V3sCore.KeyboardEvents.UnHook();
			}
			if (GotFocus == V3sCore.VsDTE2.MainWindow) {
				V3sCore.KeyboardEvents.Hook();
			}


		}
		private void _docEvents_DocumentSaved(Document Document) {
			// Any saved document refreshes both views, whatever its type.
			V3sCore.ToolWindows.HierarchyView.Update(true);
			V3sCore.ToolWindows.LibraryView.Update(true);
		}
		#endregion
	}


}
