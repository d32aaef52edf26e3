/*
 * Provides the shared core of the HDL language services in the Visual Studio package framework. It
 * turns editor parse requests into file parses, error checks and naming checks, and hands each
 * file's authoring scope back to the editor. ParseSource is the main entry point and runs one
 * request at a time. Each parse, whether synchronous or queued on V3sDispatcher, goes through
 * ParsingInit to claim the file and ParsingExecute to run it. Subclasses provide the parser,
 * colorizer, sources and checkers through abstract factory members. The instances share static
 * state (a parse job counter, one-time message flags, a timer). Work is handed from other threads
 * to the UI thread through a queue that OnIdle empties.
 */
namespace PrinoRia
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Interop;
    using System.Windows.Media;
    using EnvDTE;
    using EnvDTE80;
    using Dravotro.Common;
    using Dravotro.Common.Licensing;
    using Dravotro.Common.MPF;
    using static Dravotro.Common.Utils;
    using Dravotro.Core;
    using Dravotro.Core.Scope;
    using Dravotro.Core.Types;
    using Dravotro.Integration.VisualStudio;
    using PrinoRia.Debug;
    using PrinoRia.ProjectPackage;
    using PrinoRia.LanguagePackage.VHDL;
    using ANTLR = Antlr4.Runtime;

    /// <summary>
    /// Abstract base for a language service. A subclass fills in the abstract factory members, and
    /// this class calls them at fixed points in the parse, colorize and brace-matching flows.
    /// </summary>
    public abstract class V3sLanguageService : Microsoft.VisualStudio.Package.LanguageService
    {
        #region [Attributes]

        //-------------------------------------------------------------------------------------------
        private static bool _showLicenseInvalidMsg = true;
        /// <summary>
        /// Static and cleared on the first ParseSource call, so the product information check runs
        /// once per process across all language services.
        /// </summary>
        private static bool _showProductInformationMsg = true;
        /// <summary>
        /// Set by the first StartTimeMeasurement and not cleared by StopTimeMeasurement, so the
        /// stopwatch is reset only once.
        /// </summary>
        private static bool _timeMeasurementStarted = false;
        private static readonly Stopwatch _timeMeasurementWatch = new Stopwatch();
        /// <summary>
        /// Created only in DEBUG builds by CreateDebugForm. Because the field is static, all
        /// services share a single window.
        /// </summary>
        protected static PrinoRia.Debug.FormDebugWindow _debugForm;
        /// <summary>
        /// Counts active parse jobs across all instances. Async jobs add one when accepted and
        /// InternalParseCallback removes it when the dispatcher reports the end. Sync parses wrap
        /// the count around the whole call. Read only through Interlocked.
        /// </summary>
        private static long _parsingJobCount = 0;

        /// <summary>
        /// Package that owns this service. Its InitializePkg is called before any field is set in
        /// the constructor.
        /// </summary>
        protected readonly V3sLanguagePackage _languagePackage;

        /// <summary>
        /// Kept in a field for the service's lifetime so the opening and closing handlers added in
        /// the constructor stay attached to this event object.
        /// </summary>
        private DocumentEvents _docEvents;
        private System.Windows.Forms.ImageList _imageList;

        /// <summary>
        /// Actions added from any thread by the Schedule methods. OnIdle runs them in the order
        /// they were added.
        /// </summary>
        private ConcurrentQueue<Action> _mainThreadQueue = new ConcurrentQueue<Action>();

        /// <summary>
        /// One colorizer per text buffer, created on first request in GetColorizer and dropped in
        /// DisposeBuffer.
        /// </summary>
        private readonly Dictionary<Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer, V3sColorizer> _colorizers
            = new Dictionary<Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer, V3sColorizer>();

        /// <summary>
        /// One navigation bar per text view, reused by later CreateDropDownHelper calls for the
        /// same view.
        /// </summary>
        private readonly Dictionary<Microsoft.VisualStudio.TextManager.Interop.IVsTextView, Microsoft.VisualStudio.Package.TypeAndMemberDropdownBars> _navigationBars
           = new Dictionary<Microsoft.VisualStudio.TextManager.Interop.IVsTextView, Microsoft.VisualStudio.Package.TypeAndMemberDropdownBars>();

        /// <summary>
        /// Single-count semaphore that makes ParseSource calls from different threads run one after
        /// another.
        /// </summary>
        private Semaphore _semaphore = new Semaphore(1, 1);
        /// <summary>
        /// Guards the look-up and BeginParse steps in ParsingInit, so two threads cannot both
        /// accept a parse of the same file.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Sources built from disk for files that have no editor source yet, keyed by path. The
        /// GetSource overloads remove an entry once a real source for that file is found.
        /// </summary>
        private Dictionary<string, V3sSource> _temporarySources = new Dictionary<string, V3sSource>();

        protected bool _initialized = false;
        /// <summary>
        /// Makes ParseLibraryFiles run at most once per instance.
        /// </summary>
        protected bool _librariesParsed = false;


        //-------------------------------------------------------------------------------------------
        #region [Abstract only]
        //-------------------------------------------------------------------------------------------

        public abstract HdlLanguageType HdlLang { get; }
        
        #region [Microsoft.VisualStudio.Package.LanguageService]

        public abstract override string GetFormatFilterList();
        public abstract override Microsoft.VisualStudio.Package.ViewFilter CreateViewFilter(Microsoft.VisualStudio.Package.CodeWindowManager mgr,
                                                                                             Microsoft.VisualStudio.TextManager.Interop.IVsTextView newView);

        public abstract override Microsoft.VisualStudio.Package.IScanner GetScanner(Microsoft.VisualStudio.TextManager.Interop.IVsTextLines buffer);

        #endregion

        /// <summary>
        /// Used by ParsingInit and OnDocumentOpening to decide whether a file's content belongs to
        /// this language before any work is done on it.
        /// </summary>
        public abstract bool IsCorrectContent(DravotroFileHandler file);
        public abstract V3sFastLineScanner GetFastScanner();

        /// <summary>
        /// Called at the start of ParsingExecute with the request's text. The resulting parser is
        /// passed on to InternalParse.
        /// </summary>
        protected abstract ILangParser CreateNewParser(string source, string filename);

        protected abstract V3sNavigationBar CreateNewNavigationBar();
        protected abstract V3sAuthoringScope CreateNewAuthoringScope(Microsoft.VisualStudio.Package.ParseRequest req);
        protected abstract V3sColorizer CreateNewColorizer(Microsoft.VisualStudio.TextManager.Interop.IVsTextLines buffer);
        protected abstract V3sSource CreateNewSource(Microsoft.VisualStudio.TextManager.Interop.IVsTextLines buffer);
        protected abstract V3sSource CreateNewSource(Microsoft.VisualStudio.Package.Source src);
        protected abstract V3sNamingChecker CreateNewNamingChecker();
        protected abstract void ParseLibraryFiles();
        /// <summary>
        /// Used only for Check requests in ParseSource, to collect semantic errors from the file's
        /// flat tree and attach them to the scope tree.
        /// </summary>
        protected abstract DravotroErrorHandler CreateErrorHandler(string filename, IV3sScopeTree scopeTree);
        /// <summary>
        /// HighlightBraces uses the number of tuples this matcher returns to choose between a pair,
        /// a triple or a multiple match.
        /// </summary>
        protected abstract V3sTupleMatcher CreateNewTupleFinder(Microsoft.VisualStudio.Package.ParseRequest req, IV3sScopeTree tree, V3sSource source);

        /// <summary>
        /// Runs the language-specific parse inside ParsingExecute, after the statistics and change
        /// count have been updated. It runs while the handler is marked as parsing.
        /// </summary>
        protected abstract bool InternalParse(Microsoft.VisualStudio.Package.ParseRequest req, ILangParser parser, DravotroFileHandler item, V3sSource source);

        public abstract Microsoft.VisualStudio.Package.CommentInfo GetCommentFormat();

        /// <summary>
        /// LicenseValidHandler checks this feature against the license before every parse request.
        /// </summary>
        protected abstract Dravotro.Common.Licensing.LicenseFeatures GetLanguageFeature();
        
        //-------------------------------------------------------------------------------------------
        #endregion

        public static void StartTimeMeasurement()
        {
            // Only the first call resets and starts the stopwatch. Later calls do nothing, so the
            // measured time runs from the earliest start.
            if (!_timeMeasurementStarted)
            {
                _timeMeasurementStarted = true;
                _timeMeasurementWatch.Reset();
                _timeMeasurementWatch.Start();
            }
        }

        /// <summary>
        /// Stops the stopwatch and returns the elapsed whole milliseconds, or 0 if timing was never
        /// started. The started flag stays set, so a later start does not restart the stopwatch.
        /// </summary>
        public static int StopTimeMeasurement()
        {
            if (_timeMeasurementStarted)
            {
                _timeMeasurementWatch.Stop();
                return (int)_timeMeasurementWatch.ElapsedMilliseconds;
            }

            return 0;
        }

        #endregion
        //-------------------------------------------------------------------------------------------

        #region [Properties]

        public bool ForceParse { get; set; }
        /// <summary>
        /// Get-only override set once in the constructor. ParseSource also uses it as the key for
        /// this language's naming options.
        /// </summary>
        public override string Name { get; }

        /// <summary>
        /// Cast with "as", so it is null when the preferences object is of another type.
        /// CreateDropDownHelper and HighlightBraces read it without checking for null.
        /// </summary>
        protected V3sPreferences V3sPreferences { get { return GetLanguagePreferences() as V3sPreferences; } }

        /// <summary>
        /// Static switch for every language service. When it is set, ParsingInit turns down every
        /// parse.
        /// </summary>
        public static bool DisableParsing { get; set; }
        /// <summary>
        /// True while any instance has a job counted in _parsingJobCount, because the counter is
        /// static.
        /// </summary>
        public static bool CurrentlyParsing { get { return Interlocked.Read(ref _parsingJobCount) > 0; } }
        /// <summary>
        /// Read by OnDocumentOpening, which skips its reformat condition while a rename is running.
        /// </summary>
        public static bool CurrentlyRenaming { get; set; } = false;

        #endregion
        //-------------------------------------------------------------------------------------------

        #region Construction

        public V3sLanguageService(V3sLanguagePackage package, string name)
        {
            // The package is initialized first, then the service subscribes to the static
            // ExecutionFinished event. Every instance therefore hears every finished dispatcher
            // job, and InternalParseCallback filters them by owner.
            V3sCore.Log.WriteDebug("ExecutionOrder: V3sLanguageService.V3sLanguageService()");

            package.InitializePkg();

            this.ForceParse = false;
            this.Name = name;
            _languagePackage = package;
            V3sDispatcher.ExecutionFinished += InternalParseCallback;

            // DTE may be unavailable. In that case no document handlers are attached and the
            // opening and closing hooks never run.
            _docEvents = V3sCore.VsDTE?.Events.DocumentEvents;
            if (_docEvents != null)
            {
                _docEvents.DocumentOpening += OnDocumentOpening;
                _docEvents.DocumentClosing += OnDocumentClosing;
            }

            // Marked Conditional("DEBUG"), so this call is removed from non-DEBUG builds.
            CreateDebugForm();
        }

        /// <summary>
        /// Runs only for one exact target version. It resets the shared color table to the normal
        /// preset and tells the user that custom colors must be set again.
        /// </summary>
        public static void OnInstalledVersionChanged(V3sVersion oldVersion, V3sVersion newVersion)
        {
            if (newVersion.Equals(new V3sVersion("2.0.0")))
            {
                VhdlLanguageService.Preferences.SetColortable(PrinoRia.ProjectPackage.Preferences.OptionsColoring.NormalColorPreset);
                ShellHelper.ShowMessageBox("Code Coloring", "Your Color-Settings have been reset to default, because they are not compatible any more with V2.0.0. In case you have been working with custom color-settings, you need to redefine them (V3S | Preferences... | <Vhdl or SystemVerilog> | Code Coloring).",
                                           MessageBoxIcon.Exclamation, MessageBoxButtons.OK);
            }
        }


        #endregion

        //-------------------------------------------------------------------------------------------

        #region Document Events

        private void OnDocumentClosing(Document Document)
        {
            // Only unsaved documents known to the scope tree manager are handled. Their source is
            // closed and the handler is asked to reparse, so the tree stops reflecting the
            // discarded edits.
            DravotroFileHandler item;

            // Only reset document if the user really wants to close it
            if ((Document != null) && !Document.Saved && V3sCore.ScopeTreeManager.TryGetFile(Document.FullName, out item))
            {
                V3sSource src = GetSource(Document.FullName) as V3sSource;
                this.OnCloseSource(src);

                item.Reparse(true);
            }
        }

        /// <summary>
        /// Returns early for a known file whose content does not belong to this language, so
        /// another language service can handle it.
        /// </summary>
        private void OnDocumentOpening(string path, bool readOnly)
        {
            DravotroFileHandler item = null;
            string projectFileContent = null;

            if (V3sCore.ScopeTreeManager.TryGetFile(path, out item))
            {
                if (!this.IsCorrectContent(item))
                {
                    return;
                }
            }

            if (!string.IsNullOrEmpty(projectFileContent) && (projectFileContent.ToLower() == "true") && item != null && !CurrentlyRenaming)
            {
                ReformatFile(path);
            }
        }
        #endregion
        //-------------------------------------------------------------------------------------------

        #region Events

        public override void OnCaretMoved(Microsoft.VisualStudio.Package.CodeWindowManager mgr, Microsoft.VisualStudio.TextManager.Interop.IVsTextView textView, int line, int col)
        {
            // After the base handling, builds a one-character delimiter token ending at the caret
            // so brace matching runs on the character to its left. For example, a caret at column
            // 5 gives a token spanning columns 4 to 5.
            base.OnCaretMoved(mgr, textView, line, col);
            V3sSource source = this.GetSource(textView) as V3sSource;

            source.MatchBraces(textView, line, col, new Microsoft.VisualStudio.Package.TokenInfo(col - 1, col, Microsoft.VisualStudio.Package.TokenType.Delimiter)
            {
                Trigger = Microsoft.VisualStudio.Package.TokenTriggers.MatchBraces
            });
        }

        public override void OnActiveViewChanged(Microsoft.VisualStudio.TextManager.Interop.IVsTextView textView)
        {
            base.OnActiveViewChanged(textView);
        }

        public override void OnIdle(bool periodic)
        {
            // Base idle handling runs first. Then the whole queue is emptied, including actions
            // added while it is being emptied, so UI updates from parser threads run here.
            base.OnIdle(periodic);

            Action action;
            while (_mainThreadQueue.TryDequeue(out action))
            {
                action();
            }
        }

        /// <summary>
        /// Deliberately empty. Parse results reach the editor only through the scope and sink that
        /// ParseSource fills in.
        /// </summary>
        public override void OnParseComplete(Microsoft.VisualStudio.Package.ParseRequest req)
        {
        }
        #endregion
        //-------------------------------------------------------------------------------------------

        #region Base methods

        public override System.Windows.Forms.ImageList GetImageList()
        {
            // Builds a new list on every call. AddStrip cuts the bitmap into 16-pixel-wide images,
            // so a 320-pixel strip gives 20 glyphs. Magenta pixels are drawn as transparent.
            _imageList = new System.Windows.Forms.ImageList();
            _imageList.ImageSize = new System.Drawing.Size(16, 16);
            _imageList.TransparentColor = System.Drawing.Color.Magenta;
            Bitmap bmp = Utils.GetResourceFile<Bitmap>("v3s_glyphs16x16");
            _imageList.Images.AddStrip(bmp);

            return _imageList;
        }

        /// <summary>
        /// Order matters: the one-time product info check, then the license check, then the
        /// one-time Verilog prompt, and only then the serialized parse. A request without a license
        /// never parses.
        /// </summary>
        public override Microsoft.VisualStudio.Package.AuthoringScope ParseSource(Microsoft.VisualStudio.Package.ParseRequest req)
        {
            V3sCore.Log.WriteDebug("ParseSource: " + req.FileName + "[" + req.Reason.ToString() + "]");

            this.ProductInformationHandler();

            // With no valid license the editor gets a fresh scope built without a request, so it
            // shows nothing for this file.
            if (!this.LicenseValidHandler())
                return CreateNewAuthoringScope(null);


            // Check if this is the first time someone is using Verilog. If so, ask
            // the user if experimental Verilog support should be enabled
            if (HdlLang == HdlLanguageType.Verilog && !V3sCore.Settings.General.EnableSystemVerilog && Utils.GetRegistryValue("VerilogSupportMsgShown") != "2.4.1")
            {
                // The registry marker is written before the answer is acted on, so the question is
                // asked once whether the user says yes or no.
                DialogResult result = ShellHelper.ShowMessageBox("Verilog Support", "You can enable/disable experimental Verilog support in the main menu 'V3S | Enable Verilog/SystemVerilog (Experimental)'.\nDo you want to enable it now?\nThis message will not be shown again.",
                               MessageBoxIcon.Information, MessageBoxButtons.YesNo);
                Utils.SetRegistryValue("VerilogSupportMsgShown", "2.4.1");
                if (result == DialogResult.Yes)
                {
                    V3sCore.Settings.General.EnableSystemVerilog = true;
                    V3sCore.Settings.SaveToStore();
                }

            }

            // Avoid that multiple threads are using the Semaphore at the same time.
            _semaphore.WaitOne();
            // WaitOne is outside the try, so the Release in finally runs only after the semaphore
            // was actually acquired.
            try
            {
                bool success = false;
                // Only Check runs a parse and HighlightBraces matches braces. Every other reason
                // leaves success false, which forces a new authoring scope below whenever the file
                // has a tree.
                switch (req.Reason)
                {
                    case Microsoft.VisualStudio.Package.ParseReason.Check:
                        success = this.ParseFileSync(req);
                        break;
                    case Microsoft.VisualStudio.Package.ParseReason.HighlightBraces:
                        this.HighlightBraces(req);
                        success = true;
                        break;
                    case Microsoft.VisualStudio.Package.ParseReason.CompleteWord:
                        break;
                    case Microsoft.VisualStudio.Package.ParseReason.DisplayMemberList:
                        break;
                    case Microsoft.VisualStudio.Package.ParseReason.QuickInfo:
                        break;
                    case Microsoft.VisualStudio.Package.ParseReason.MethodTip:
                        break;
                    case Microsoft.VisualStudio.Package.ParseReason.Autos:
                        break;
                    case Microsoft.VisualStudio.Package.ParseReason.CodeSpan:
                        break;
                    case Microsoft.VisualStudio.Package.ParseReason.Goto:
                        break;
                }

                // If the file is unknown or has no file scope yet, nothing below runs and the
                // request's existing Scope is returned.
                V3sCore.ScopeTreeManager.TryGetFile(req.FileName, out DravotroFileHandler item);
                if (item?.FileScope != null)
                {
                    if (req.Reason == Microsoft.VisualStudio.Package.ParseReason.Check)
                    {
                        // The naming time is first set to 0.00 ms so the property still has a
                        // value when naming checks are skipped. The same watch is restarted for
                        // the naming pass.
                        Watch watch = new Watch();
                        DravotroErrorHandler errorHandler = CreateErrorHandler(req.FileName, item.FileScope.Tree);
                        errorHandler.CheckForErrors(item.FileScope.Tree?.FlatTreeRoot);
                        errorHandler.AssignSemanticErrorsToScopeTree(item.NotificationLevelProp);
                        item.SetProperty(V3sNodeProperties.CheckingTime, watch.Stop(Watch.TimeUnit.ms) + " ms");
                        item.SetProperty(V3sNodeProperties.NameCheckingTime, "0.00 ms");

                        // Naming checks run only when they are enabled for this language and for
                        // this file.
                        if (V3sCore.Settings.GetLanguageOptions(Name).Naming.NamingChecksEnabled && item.NamingCheckProp)
                        {
                            watch.Start();
                            V3sNamingChecker checker = this.CreateNewNamingChecker();
                            checker.CheckFile(item.FileScope);
                            checker.AssignErrorsToScopeTree(item.FileScope.Tree, item.NotificationLevelProp);
                            item.SetProperty(V3sNodeProperties.NameCheckingTime, watch.Stop(Watch.TimeUnit.ms) + " ms");
                        }

                        // Ensure we have valid source for our Lines (in case it uses a Source different
                        // from the one that created it (e.g. Navigate-To)
                        if (this.GetSource(req.View) == null)
                        {
                            // Register our source with the temporary one.
                            this.GetSource(req.FileName);
                        }
                    }
                    // The cached authoring scope is kept after a successful check or brace match.
                    // It is rebuilt, and hidden regions are applied again, only when it is missing
                    // or the operation did not succeed.
                    if (item.FileScope.Tree != null)
                    {
                        if (item.FileScope.Tree.AuthoringScope == null || !success)
                        {
                            item.FileScope.Tree.AuthoringScope = this.CreateNewAuthoringScope(req);
                            item.FileScope.Tree.AuthoringScope.ApplyHiddenRegions(item.FileScope.Tree, req.Sink);
                        }
                    }
                    // The current request is attached and errors are pushed to this request's sink
                    // every time, even when the scope is reused.
                    item.FileScope.Tree?.AuthoringScope.SetRequest(req);
                    item.FileScope.Tree?.AuthoringScope.ApplyErrors(req.Sink);
                    req.Scope = item.FileScope.Tree?.AuthoringScope;
                }


                // Returns the scope set just above. Execution still passes through finally, so the
                // semaphore is released first.
                return req.Scope;
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Reuses the source already bound to the buffer or creates a new one. It then tags the
        /// buffer with this service's GUID and sets LastParseTime to 0.
        /// </summary>
        public override Microsoft.VisualStudio.Package.Source CreateSource(Microsoft.VisualStudio.TextManager.Interop.IVsTextLines buffer)
        {
            V3sSource src = this.GetSource(buffer) as V3sSource;
            if (src == null)
            {
                src = this.CreateNewSource(buffer);
            }
            Guid languageIdGuid = GetLanguageServiceGuid();

            buffer.SetLanguageServiceID(ref languageIdGuid);
            src.LastParseTime = 0;

            lock (this.GetSources())
            {
                return src;
            }
        }

        /// <summary>
        /// An index past the end of the color table returns the identifier color as a fallback
        /// together with E_INVALIDARG. For example, with 30 entries, index 30 takes this path.
        /// </summary>
        public override int GetColorableItem(int index, out Microsoft.VisualStudio.TextManager.Interop.IVsColorableItem item)
        {
            if (index < V3sCore.Settings.ColorTable.Count)
            {
                item = V3sCore.Settings.ColorTable[index].ToColorableItem();
            }
            else
            {
                item = V3sCore.Settings.ColorTable[V3sTokenColor.VhdlIdentifier.Value].ToColorableItem();
                return Microsoft.VisualStudio.VSConstants.E_INVALIDARG;
            }

            return Microsoft.VisualStudio.VSConstants.S_OK;
        }

        public override int GetItemCount(out int count)
        {
            // The count comes from VhdlLanguageService's preferences no matter which subclass is
            // asked.
            count = VhdlLanguageService.Preferences.ColorTable.Count;

            return Microsoft.VisualStudio.VSConstants.S_OK;
        }

        /// <summary>
        /// Creates at most one colorizer per buffer and returns the cached one on later calls until
        /// DisposeBuffer removes it.
        /// </summary>
        public override Microsoft.VisualStudio.Package.Colorizer GetColorizer(Microsoft.VisualStudio.TextManager.Interop.IVsTextLines buffer)
        {
            V3sColorizer colorizer;
            if (!_colorizers.TryGetValue(buffer, out colorizer))
            {
                colorizer = this.CreateNewColorizer(buffer);
                _colorizers.Add(buffer, colorizer);
            }

            return colorizer;
        }

        public override Microsoft.VisualStudio.Package.TypeAndMemberDropdownBars CreateDropDownHelper(Microsoft.VisualStudio.TextManager.Interop.IVsTextView forView)
        {
            // Returning null tells the editor to show no navigation bar for this view.
            if (!V3sPreferences.ShowNavigationBar)
                return null;

            Microsoft.VisualStudio.Package.TypeAndMemberDropdownBars navigationBar;
            if (_navigationBars.TryGetValue(forView, out navigationBar))
            {
                return navigationBar;
            }
            navigationBar = this.CreateNewNavigationBar();
            _navigationBars.Add(forView, navigationBar);
            return navigationBar;
        }
        #endregion
        //-------------------------------------------------------------------------------------------

        #region Utility Methods
        protected void ParseLibraryFiles(IEnumerable<V3sLibraryFileNode.LibFileNodeInfo> files)
        {
            // The flag is set before the loop, so a second call, even during the first, does
            // nothing. Each file is registered with its library name and then queued for async
            // parsing.
            if (!_librariesParsed)
            {
                _librariesParsed = true;
                // Parse Library Files
                foreach (var item in files)
                {
                    DravotroFileHandler libFile = V3sCore.ScopeTreeManager.UpdateFile(this.HdlLang, item.FullPath, item.Library);
                    // Library files are parsed asynchronously with no user callback;
                    // InternalParseCallback still runs for these jobs.
                    this.ParseFileAsync(item.FullPath, null);
                }
            }
        }

        /// <summary>
        /// Defers recoloring to OnIdle so ColorState is used on the UI thread. A null source or
        /// ColorState makes the action do nothing.
        /// </summary>
        public void ScheduleRecolorize(V3sSource source, int startLine = 0, int endLine = -1)
        {
            _mainThreadQueue.Enqueue(() =>
            {
                source?.ColorState?.ReColorizeLines(startLine, endLine);
            });
        }

        /// <summary>
        /// Deferred to OnIdle like recoloring. A source with no method data is skipped.
        /// </summary>
        public void ScheduleDismissParameterHelp(VhdlSource source)
        {
            _mainThreadQueue.Enqueue(() =>
            {
                source?.GetMethodData()?.Dismiss();
            });
        }

        /// <summary>
        /// Tries to reformat the file with the given Path.
        /// Only works if the file contents are up to date (the file is open within the IDE, has no changes that have not yet been synchronized and so far has been successfully parsed)
        /// </summary>
        public void ReformatFile(string path)
        {
            // Reformats the whole document and marks the full span dirty. It then writes the text
            // to disk, and a failed write raises no exception to the caller.
            var source = GetOrCreateSource(path);
            if (source != null)
            {
                source.ReformatSpan(null, source.GetDocumentSpan());
                source.IsDirty = true;
                source.DirtySpan = source.GetDocumentSpan();

                try
                {
                    File.WriteAllText(path, source.GetText());
                }
                catch
                {
                }
            }
        }

        #region Source Handling

        /// <summary>
        /// Attempts to deliver the source associated with the given path. If that does not exist, it initializes a temporary source handle.
        /// </summary>
        private V3sSource CreateTemporarySource(string path)
        {
            // Returns the cached temporary source for the path if there is one, so repeated calls
            // share a single buffer per file.
            if (_temporarySources.ContainsKey(path))
            {
                return _temporarySources[path];
            }

            V3sSource newSrc = null;

            Guid ivsTextlinesGuid = typeof(Microsoft.VisualStudio.TextManager.Interop.IVsTextLines).GUID;
            Guid vsTextbufferClsid = typeof(Microsoft.VisualStudio.TextManager.Interop.VsTextBufferClass).GUID;
            Microsoft.VisualStudio.TextManager.Interop.IVsTextLines result = null;

            try
            {
                //create a new text buffer               
                // Mono: Package.CreateInstance wraps the buffer in a typed COM proxy that overflows the stack; the local registry's object is taken as it is.
                ((Microsoft.VisualStudio.Shell.Interop.ILocalRegistry)GetService(typeof(Microsoft.VisualStudio.Shell.Interop.SLocalRegistry))).CreateInstance(vsTextbufferClsid, null, ref ivsTextlinesGuid, (uint)Microsoft.VisualStudio.OLE.Interop.CLSCTX.CLSCTX_INPROC_SERVER, out IntPtr buffer);
                // Marshal.Release drops the reference returned by CreateInstance. The runtime
                // wrapper keeps its own reference to the buffer.
                result = Marshal.GetObjectForIUnknown(buffer) as Microsoft.VisualStudio.TextManager.Interop.IVsTextLines;
                Marshal.Release(buffer);

                // Site the buffer
                Microsoft.VisualStudio.OLE.Interop.IServiceProvider ole = (Microsoft.VisualStudio.OLE.Interop.IServiceProvider)GetService(typeof(Microsoft.VisualStudio.OLE.Interop.IServiceProvider));
                ((Microsoft.VisualStudio.OLE.Interop.IObjectWithSite)result).SetSite(ole);

                // The path is stored in the buffer's user data under the IVsUserData interface
                // GUID.
                Guid ivsUserDataGuid = typeof(Microsoft.VisualStudio.TextManager.Interop.IVsUserData).GUID;
                ((result as Microsoft.VisualStudio.TextManager.Interop.IVsUserData)).SetData(ref ivsUserDataGuid, path);

                // Load the file
                string text = File.ReadAllText(path);

                // The buffer is filled with the file's current disk text, not with any unsaved
                // editor content.
                result.InitializeContent(text, text.Length);

                newSrc = CreateNewSource(result);
            }
            catch
            {
                // If any step fails, a source is still built from whatever buffer exists at that
                // point, which may be null if creation failed.
                newSrc = CreateNewSource(result);
            }

            // Only non-null sources are cached. A failed attempt is retried on the next call.
            if (newSrc != null)
            {
                _temporarySources[path] = newSrc;
            }

            return newSrc;
        }

        /// <summary>
        /// Hides the base lookup. Whenever a real editor source is found, the temporary source for
        /// the same path is dropped. The other two overloads do the same by the source's file path.
        /// </summary>
        public new Microsoft.VisualStudio.Package.Source GetSource(string path)
        {
            var source = base.GetSource(path);
            if (source != null)
            {
                _temporarySources.Remove(path);
            }
            return source;
        }

        public new Microsoft.VisualStudio.Package.Source GetSource(Microsoft.VisualStudio.TextManager.Interop.IVsTextLines lines)
        {
            var source = base.GetSource(lines);
            if (source != null)
            {
                _temporarySources.Remove(source.GetFilePath());
            }
            return source;
        }

        public new Microsoft.VisualStudio.Package.Source GetSource(Microsoft.VisualStudio.TextManager.Interop.IVsTextView view)
        {
            var source = base.GetSource(view);
            if (source != null)
            {
                _temporarySources.Remove(source.GetFilePath());
            }
            return source;
        }

        /// <summary>
        /// Prefers the real editor source. It falls back to a cached or newly built disk-based
        /// temporary source, which can be null.
        /// </summary>
        public V3sSource GetOrCreateSource(string path)
        {
            var source = GetSource(path) as V3sSource;
            if (source == null)
            {
                return CreateTemporarySource(path);
            }
            return source;
        }

        #endregion

        private void HighlightBraces(Microsoft.VisualStudio.Package.ParseRequest req)
        {
            // Works only when brace matching is enabled and the file already has a file scope. The
            // tuple finder searches that file scope's tree.
            if (V3sPreferences.EnableMatchBraces && V3sCore.ScopeTreeManager.TryGetFileScope(req.FileName, out IV3sFileScope item))
            {
                var source = GetSource(req.FileName) as V3sSource;

                // The "is" pattern also skips a null finder. With 0 or 1 tuples nothing is marked
                // and FoundMatchingBrace is left unchanged.
                if (CreateNewTupleFinder(req, item.Tree, source) is V3sTupleMatcher tupleFinder)
                {
                    var tuples = tupleFinder.GetTuples();
                    if (tuples.Count == 2)
                    {
                        req.Sink.MatchPair(tuples[0], tuples[1], 5);
                        req.Sink.FoundMatchingBrace = true;
                    }
                    else if (tuples.Count == 3)
                    {
                        req.Sink.MatchTriple(tuples[0], tuples[1], tuples[2], 5);
                        req.Sink.FoundMatchingBrace = true;
                    }
                    else if (tuples.Count > 3)
                    {
                        req.Sink.MatchMultiple(tuples.ToArray(), 5);
                        req.Sink.FoundMatchingBrace = true;
                    }
                }
             }
        }

        /// <summary>
        /// Calls are compiled out unless DEBUG is defined. The static form is created and shown
        /// once per process.
        /// </summary>
        [Conditional("DEBUG")]
        private void CreateDebugForm()
        {
            if (_debugForm == null)
            {
                _debugForm = new FormDebugWindow();
                _debugForm.EnableSyntaxTree = true;
                _debugForm.EnableFileTrees = true;
                _debugForm.ShowWindow();
            }
        }

        private bool LicenseValidHandler()
        {
            // Check whether the license supports this feature
            if (!V3sCore.License.SupportsFeature(this.GetLanguageFeature()))
            {
                // The message appears once per run of failed checks. A later successful check sets
                // the flag again, so a license that fails again prompts again.
                if (_showLicenseInvalidMsg == true)
                {
                    _showLicenseInvalidMsg = false;
                    if (ShellHelper.ShowMessageBox("Licensing Error", "The license does not support this feature (" + V3sCore.License.ErrorMessageStr + ").\nWould you like to open the licensing options now?",
                        MessageBoxIcon.Stop, MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        try
                        {
                            Action a = () => new V3sCommandHandlerPreferences().OnInvoke(this, new SimpleStringEventArgs("license"));
                            // The preferences window is opened on the license page. If the calling
                            // thread is not the one the service marshals to, it goes through
                            // Invoke. Any error only writes a debug log entry.
                            if (this.InvokeRequired)
                            {
                                this.Invoke(a, null);
                            }
                            else
                            {
                                a();
                            }
                        }
                        catch
                        {
                            V3sCore.Log.WriteDebug("Error while spawning Preferences Window...");
                        }
                    }
                }
                // Returned on every unsupported call, including those that show no message.
                return false;
            }
            else
            {
                _showLicenseInvalidMsg = true;
            }

            return true;
        }

        

        #region New Methods for new Colorizer

        /// <summary>
        /// Nothing is recolored here. Under a lock on the source collection, RecolorizeRequest is
        /// set to true on each V3sSource, and other source types are skipped.
        /// </summary>
        public void RecolorizeAllOpenFiles()
        {
            var sources = this.GetSources();
            if (sources != null)
            {
                lock (sources)
                {
                    foreach (object entryObj in sources)
                    {
                        V3sSource src = entryObj as V3sSource;
                        if (src != null) src.RecolorizeRequest = true;
                    }
                }
            }
        }
        #endregion

        private V3sFileScope<VhdlScopeTree>.CodeStatistics EvaluateCodeStatistics(string text, Microsoft.VisualStudio.Package.CommentInfo comment)
        {
            V3sFileScope<VhdlScopeTree>.CodeStatistics statistics = new V3sFileScope<VhdlScopeTree>.CodeStatistics();
            bool blockCommentActive = false;

            using (StringReader sr = new StringReader(text))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    statistics.TotalLines++;
                    line = line.Trim(new char[] { ' ', '\t' });

                    // While inside a block comment every line, even an empty one, counts as a
                    // comment until a line contains the block end.
                    if (!blockCommentActive)
                    {
                        // Check empty line
                        if (line.Length == 0)
                        {
                            statistics.EmptyLines++;
                            continue;
                        }

                        // Check for line-based comments
                        if (line.StartsWith(comment.LineStart))
                        {
                            statistics.CommentLines++;
                            continue;
                        }

                        // Check for block-Start and Block-End
                        if (line.StartsWith(comment.BlockStart))
                        {
                            blockCommentActive = true;

                            // Note: Since a Block-End could appear within the same Line as the open, we do not continue here
                            // and jump further down...
                        }
                    }
                    // A block that opens and closes on the same line counts one comment line and
                    // clears the flag right away.
                    if (blockCommentActive)
                    {
                        statistics.CommentLines++;

                        if (line.Contains(comment.BlockEnd))
                        {
                            blockCommentActive = false;
                        }

                        continue;
                    }

                    // This line was no comment and contains code!
                    statistics.CodeLines++;
                }
                return statistics;
            }
        }

        /// <summary>
        /// Drops the buffer's colorizer. It also removes the file from the scope tree unless the
        /// path belongs to the solution, so loose files do not stay in the model after closing.
        /// </summary>
        public void DisposeBuffer(Microsoft.VisualStudio.TextManager.Interop.IVsTextLines buffer)
        {
            if (buffer != null)
            {
                string path = Microsoft.VisualStudio.Package.FilePathUtilities.GetFilePath(buffer);

                if (_colorizers.ContainsKey(buffer))
                {
                    _colorizers.Remove(buffer);
                }

                if (!DteHelper.IsPartOfSolution(path))
                {
                    V3sCore.ScopeTreeManager.RemoveFile(path);
                }
            }
        }

        /// <summary>
        /// Returns null when there is no active source, no path, or no parsed file scope for the
        /// path.
        /// </summary>
        public IV3sScopeTree GetScopeTreeOfActiveView()
        {
            var source = GetActiveSource();

            if (source != null)
            {
                string path = source.GetFilePath();
                if (!string.IsNullOrEmpty(path) && V3sCore.ScopeTreeManager.TryGetFileScope(path, out IV3sFileScope item))
                {
                    return item.Tree;
                }
            }

            return null;
        }

        public V3sSource GetActiveSource()
        {
            // Uses the last active view's buffer. The GetSource overload it calls also drops any
            // temporary source for that file.
            if (LastActiveTextView != null)
            {
                LastActiveTextView.GetBuffer(out Microsoft.VisualStudio.TextManager.Interop.IVsTextLines buffer);
                return GetSource(buffer) as V3sSource;
            }

            return null;
        }

        /// <summary>
        /// Determines when to show the info dialog
        /// </summary>
        private void ProductInformationHandler()
        {
            // Runs once per process. A splash window is shown for an unpaid license, fewer than 20
            // days to expiry, or a changed install marker. It is shown on a separate STA thread,
            // which WPF windows need.
            if (_showProductInformationMsg)
            {
                _showProductInformationMsg = false;
                if (V3sCore.License.Data.IsPaidLicense == false || V3sCore.License.ExpiresInDays < 20 ||
                    Utils.GetRegistryValue("InstalledVersion") != "2.4.1")
                {
                    System.Threading.Thread thrParams = new System.Threading.Thread(ShowFormDelegate);
                    thrParams.SetApartmentState(ApartmentState.STA);
                    thrParams.Start();
                }
            }
        }

        private void ShowFormDelegate()
        {
            // The license-type check runs last and wins, so an unpaid educational or student
            // license gets 4, not 8.
            int splashVariant = 0;
            bool isNewInstall = false;

            if (V3sCore.License.Data.IsPaidLicense == false)
            {
                splashVariant = 8;
            }

            if (V3sCore.License.Data.Type == LicenseType.Educational || V3sCore.License.Data.Type == LicenseType.Student)
            {
                splashVariant = 4;
            }

            // The marker is updated at once, so only the first run after an install or upgrade
            // passes isNewInstall as true.
            if (Utils.GetRegistryValue("InstalledVersion") != "2.4.1")
            {
                Utils.SetRegistryValue("InstalledVersion", "2.4.1");
                isNewInstall = true;
            }
            // Seam for the Mono stand-in of the IDE, which has no WPF to show the window with.
            try { ShowSplashScreen(splashVariant, isNewInstall); } catch (TypeLoadException) { V3sCore.Log.WriteInfo("Product information (countdown " + splashVariant + " s, release notes " + isNewInstall + ") not shown: no WPF"); }
        }

        private void ShowSplashScreen(int splashVariant, bool isNewInstall)
        {
            // The WindowInteropHelper makes the IDE main window the owner of the splash window.
            var form = new PrinoRia.ProjectPackage.SplashScreen(splashVariant, isNewInstall);
            WindowInteropHelper ownerHelper = new WindowInteropHelper(form)
            {
                Owner = ((_DTE)V3sCore.VsDTE).MainWindow.HWnd
            };
            form.Show();

            // Dispatcher.Run pumps this thread's messages until the window closes and
            // ExitAllFrames ends the loop, which lets the STA thread finish.
            form.Closed += (s, e) => System.Windows.Threading.Dispatcher.ExitAllFrames();
            System.Windows.Threading.Dispatcher.Run();
        }
        #endregion


        //-------------------------------------------------------------------------------------------

        #region Parsing code

        private bool ParseFileAsync(Microsoft.VisualStudio.Package.ParseRequest req, V3sDispatcher.Callback userCallback)
        {
            // The job counter goes up only after ParsingInit accepts the file.
            // InternalParseCallback brings it down when the dispatcher reports the job finished.
            // EndParse runs in ParsingExecute on the worker.
            DravotroFileHandler item;
            V3sSource source;
            if (this.ParsingInit(req.FileName, out item, out source))
            {
                Interlocked.Increment(ref _parsingJobCount);
                V3sDispatcher.ExecuteAsync(() => this.ParsingExecute(req, item, source), userCallback, new V3sDispatcher.UserData(req.FileName, this));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Public entry by path that queues on the dispatcher. It returns false if the file has no
        /// text or the parse was declined, not if the later parse fails.
        /// </summary>
        public bool ParseFileAsync(string file, V3sDispatcher.Callback callback)
        {
            return this.ParseFileInternal(file, false, callback);
        }

        /// <summary>
        /// Public entry by path that runs the parse on the calling thread and returns its result.
        /// </summary>
        public bool ParseFileSync(string file)
        {
            return this.ParseFileInternal(file, true, null);
        }

        private bool ParseFileSync(Microsoft.VisualStudio.Package.ParseRequest req)
        {
            try
            {
                // The counter is raised before ParsingInit and lowered in finally, so
                // CurrentlyParsing is true for the whole call even when the parse is declined.
                Interlocked.Increment(ref _parsingJobCount);
                V3sSource source;

                DravotroFileHandler item;
                if (this.ParsingInit(req.FileName, out item, out source))
                {
                    return this.ParsingExecute(req, item, source);
                }

                return false;
            }
            finally
            {
                Interlocked.Decrement(ref _parsingJobCount);
            }
        }

        /// <summary>
        /// Prefers the open source's text, so unsaved edits get parsed, and falls back to the disk
        /// contents. An empty path, an unreadable file or a missing file returns false. Requests
        /// carry reason Check and have no view or sink.
        /// </summary>
        private bool ParseFileInternal(string file, bool sync, V3sDispatcher.Callback callback)
        {
            if (string.IsNullOrEmpty(file))
                return false;

            V3sSource source = this.GetSource(file) as V3sSource;
            if (source != null)
            {
                Microsoft.VisualStudio.Package.ParseRequest req = new Microsoft.VisualStudio.Package.ParseRequest(0, 0, null, source.GetText(), file,
                                                                          Microsoft.VisualStudio.Package.ParseReason.Check, null, null, false);
                if (!sync)
                {
                    return this.ParseFileAsync(req, callback);
                }
                else
                {
                    return this.ParseFileSync(req);
                }
            }
            else if (File.Exists(file))
            {
                string text = "";
                try
                {
                    text = File.ReadAllText(file);
                }
                catch
                {
                    return false;
                }

                Microsoft.VisualStudio.Package.ParseRequest req = new Microsoft.VisualStudio.Package.ParseRequest(0, 0, null, text, file,
                                                                          Microsoft.VisualStudio.Package.ParseReason.Check, null, null, false);
                if (!sync)
                {
                    return this.ParseFileAsync(req, callback);
                }
                else
                {
                    return this.ParseFileSync(req);
                }
            }

            return false;
        }

        private bool ParsingInit(string filename, out DravotroFileHandler item, out V3sSource source)
        {
            source = null;
            item = null;

            // Global and Verilog switches are checked before taking the lock. When either applies,
            // item and source stay null.
            if (DisableParsing) return false;

            if (HdlLang == HdlLanguageType.Verilog && !V3sCore.Settings.General.EnableSystemVerilog) return false;

            // An unknown file is registered with an empty library name, so every accepted path
            // below has a handler.
            lock (_lock)
            {
                // Require access to the same item
                if (V3sCore.ScopeTreeManager.TryGetFile(filename, out DravotroFileHandler tmp))
                {
                    item = tmp;
                }
                else if (item == null)
                {
                    item = V3sCore.ScopeTreeManager.UpdateFile(this.HdlLang, filename, "");
                }

                source = GetSource(item.FullPath) as V3sSource;
                // Files with no editor source pass false, so only the handler's own state decides
                // whether a reparse is needed.
                bool needsSourceReparse = source?.NeedsReparse() ?? false;

                // Accepts only correct content, no parse already running, the full-parse option,
                // and a forced or needed reparse. BeginParse inside the lock makes a second
                // concurrent request see CurrentlyParsing and decline.
                if (IsCorrectContent(item) && !item.CurrentlyParsing && item.ParsingOptionProp == ParsingOptionProperty.FullParse
                    && (this.ForceParse || item.NeedsReparse(needsSourceReparse)))
                {
                    item.BeginParse();
                    V3sCore.Log.WriteDebug(string.Format("Parse ACCEPTED: File({0});", item));

                    return true;
                }

                V3sCore.Log.WriteDebug("Parse DECLINED: File(" + item.Filename + ") " + string.Format("ForceParse({0}) ", this.ForceParse) + string.Format("EnableParsing({0}) ", item.EnableParsing) +
                    string.Format("CurrentlyParsing({0}) ", item.CurrentlyParsing) + string.Format("NeedsReparse({0}) ", item.NeedsReparse(needsSourceReparse)) +
                    string.Format("IsCorrectContent({0})", this.IsCorrectContent(item)));
                return false;
            }
        }

        /// <summary>
        /// ParsingTime measures only parser construction. Any exception makes the method return
        /// false, and EndParse in finally always ends the parse that ParsingInit began.
        /// </summary>
        private bool ParsingExecute(Microsoft.VisualStudio.Package.ParseRequest req, DravotroFileHandler item, V3sSource source)
        {
            try
            {
                Watch watch = new Watch();

                ILangParser parser = this.CreateNewParser(req.Text, req.FileName);

                item.SetProperty(V3sNodeProperties.ParsingTime, watch.Stop(Watch.TimeUnit.ms) + " ms");
                item.SetProperty(V3sNodeProperties.LastParsed, DateTime.Now.ToString("yyyy-MM-dd HH:mm"));

                // Line statistics are skipped for library files, so only project files get the
                // four line-count properties.
                if (!item.IsDravotroLibraryFile)
                {
                    var stats = this.EvaluateCodeStatistics(req.Text, this.GetCommentFormat());
                    item.SetProperty(V3sNodeProperties.CodeLines, stats.CodeLines.ToString());
                    item.SetProperty(V3sNodeProperties.EmtyLines, stats.EmptyLines.ToString());
                    item.SetProperty(V3sNodeProperties.CommentLines, stats.CommentLines.ToString());
                    item.SetProperty(V3sNodeProperties.TotalLines, stats.TotalLines.ToString());
                }


                // Inform our Source to update it's Changes Count
                if (source != null) source.UpdateChangeCount();

                InternalParse(req, parser, item, source);

                return true;
            }
            catch
            {
            }
            finally
            {
                item.EndParse();
            }

            return false;
        }

        /// <summary>
        /// The event is static, so every service receives every finished job. Only jobs this
        /// instance queued lower the counter, which keeps each increment in ParseFileAsync matched
        /// by one decrement.
        /// </summary>
        private void InternalParseCallback(bool result, long id, V3sDispatcher.UserData userData)
        {
            if (userData.LanguageService == this)
            {
                Interlocked.Decrement(ref _parsingJobCount);
            }
        }

        //-------------------------------------------------------------------------------------------
        #endregion
        //-------------------------------------------------------------------------------------------

    }
}
