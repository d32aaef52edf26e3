/*
 * Adds Verilog support to the Visual Studio managed package language-service framework by
 * overriding the factory hooks of V3sLanguageService with Verilog parser, scanners, colorizer,
 * source, view filter, authoring scope, naming checker and error handler. Initialize runs once per
 * instance, registering this service and a shared fast line scanner in V3sCore.Lang.Verilog,
 * creating library files, loading the color table from the static Preferences and notifying the
 * package. Preferences must already be non-null when Initialize reaches LoadColortable, and
 * GetLanguagePreferences is where it is created. InternalParse handles each parse request: it
 * builds symbols from the parse tree, attaches syntax errors and an authoring scope to the scope
 * tree, hands that tree to the scope tree manager and then triggers recolorization.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using Dravotro.Common.MPF;
using static Dravotro.Common.Utils;
using Dravotro.Core.Scope;
using Dravotro.Common.Licensing;
using Dravotro.Core.Types;
using Dravotro.Integration.VisualStudio;
using PrinoRia.LanguagePackage;
using PrinoRia.LanguagePackage.Verilog;
using PrinoRia.LanguagePackage.Verilog.Features;
using PrinoRia.LanguagePackage.Verilog.Parser;
using PrinoRia.ProjectPackage;

namespace PrinoRia
{
    /// <summary>
    /// GetLanguagePreferences passes this type's GUID to V3sPreferences, so changing it changes the
    /// key the preferences are created with.
    /// </summary>
    [Guid("FA903D53-BE61-4124-BE3B-7E9B61F1A3AA")]
	public class VerilogLanguageService : V3sLanguageService
    {
        #region Properties 

        /// <summary>
        /// Static, so every instance shares one preferences object; GetLanguagePreferences creates
        /// it lazily and Initialize reads it.
        /// </summary>
        public static V3sPreferences Preferences { get; set; }
        public override HdlLanguageType HdlLang => HdlLanguageType.Verilog;
        #endregion Properties 
        #region Constructor 

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        public VerilogLanguageService(V3sLanguagePackage package) : base(package, "PrinoRia (Verilog)")
        {
            V3sCore.Log.WriteDebug("ExecutionOrder: VerilogLanguageService.VerilogLanguageService()");
        }
        #endregion Constructor 

        #region Author support 

        public override void Initialize()
        {
            V3sCore.Log.WriteDebug("ExecutionOrder: VerilogLanguageService.Initialize()");
            // _initialized is set only after the last step, so if any step throws, the next call
            // repeats the whole sequence.
            if(_initialized)
                return;

            base.Initialize();

            V3sCore.Lang.Verilog.LangService        = this;
            // GetFastScanner returns this shared instance, so it yields null until Initialize has
            // run.
            V3sCore.Lang.Verilog.Scanner            = new V3sFastLineScanner(new VerilogLexer());
            
            VerilogLibraryFileNode.CreateLibraryFiles();

            Preferences.LoadColortable();
            V3sCore.Package.OnLanguageServiceLoaded(Name);
            _initialized = true;
        }

        protected override LicenseFeatures GetLanguageFeature()
        {
            return LicenseFeatures.VerilogSupport;
        }
        #endregion Author support 
        #region Author Implementation 

        public override bool IsCorrectContent(DravotroFileHandler file)
        {
            // A file whose content type property is missing or names another language returns
            // false.
            return file.GetProperty(V3sNodeProperties.ContentTypeProperty.Name) == ContentTypeProperty.Verilog.Name;
        }

        protected override void ParseLibraryFiles()
        {
            // Only Verilog entries of the shared library file list reach the base
            // ParseLibraryFiles overload.
            ParseLibraryFiles(VerilogLibraryFileNode.LibraryFiles.Where(x => x.Language == HdlLanguageType.Verilog));
        }
        public override V3sFastLineScanner GetFastScanner()
        {
            return V3sCore.Lang.Verilog.Scanner;
        }
        protected override ILangParser CreateNewParser(string source, string filename) => new VerilogParser(source, filename);
        protected override V3sNavigationBar CreateNewNavigationBar() => new VerilogNavigationBar(this);
        /// <summary>
        /// A null request gets the parameterless authoring scope, so callers without a request
        /// still receive a scope.
        /// </summary>
        protected override V3sAuthoringScope CreateNewAuthoringScope(ParseRequest req) => req == null ? new VerilogAuthoringScope() : new VerilogAuthoringScope(req);
        public override IScanner GetScanner(IVsTextLines buffer) => new VerilogLineScanner(buffer);
        protected override V3sSource CreateNewSource(IVsTextLines buffer) => new VerilogSource(this, buffer, GetColorizer(buffer));
        protected override V3sSource CreateNewSource(Source src) => new VerilogSource(src);
        public override ViewFilter CreateViewFilter(CodeWindowManager mgr, IVsTextView newView)
        {
            return new VerilogViewFilter(mgr, newView);
        }

        public override string GetFormatFilterList()
        {
            return V3sConstants.FileExtensions.DialogStringVerilog;
        }
        public override ExpansionProvider CreateExpansionProvider(Source src)
        {
            // Verilog sources get no expansion provider from this service.
            return null;
        }

        protected override V3sColorizer CreateNewColorizer(IVsTextLines buffer) => new VerilogColorizer(this, buffer, GetScanner(buffer));

        /// <summary>
        /// No tuple matcher is created for Verilog.
        /// </summary>
        protected override V3sTupleMatcher CreateNewTupleFinder(ParseRequest req, IV3sScopeTree tree, V3sSource source) => null;
        protected override V3sNamingChecker CreateNewNamingChecker() => new VerilogNamingChecker(V3sCore.Settings.Verilog.Naming);
        /// <summary>
        /// The as-cast yields null when the tree is not a VerilogScopeTree.
        /// </summary>
        protected override DravotroErrorHandler CreateErrorHandler(string filename, IV3sScopeTree scopeTree) => new VerilogErrorHandler(filename, scopeTree as VerilogScopeTree);
        public override CommentInfo GetCommentFormat()
        {
            return new CommentInfo()
            {
                LineStart = "//",
                BlockStart = "/*",
                BlockEnd = "*/",
                UseLineComments = true
            };
        }
        public override LanguagePreferences GetLanguagePreferences()
        {
            System.Diagnostics.Debug.Assert(_languagePackage != null);
            // Lazy creation: the first caller builds the shared object and later calls return that
            // same instance.
            if(Preferences == null)
                Preferences = new V3sPreferences(_languagePackage, typeof(VerilogLanguageService).GUID, "PrinoRia (Verilog)");

            return Preferences;
        }
        protected override bool InternalParse(ParseRequest request, ILangParser parser, DravotroFileHandler item, V3sSource source)
        {
            // Returns false without touching the item when there is no parse tree or the parser is
            // not the Verilog one, so the cast below cannot fail.
            if (!parser.HasParseTree || !(parser is VerilogParser))
                return false;

            var watch = new Watch();
            watch.Start();
            VerilogTreeParser verilogTreeParser = (parser as VerilogParser).GetTreeParser();
            verilogTreeParser.Process();
            // The elapsed milliseconds are stored as text, e.g. a stop value of 12 becomes "12
            // ms", which DebugOutput reads back.
            item.SetProperty(V3sNodeProperties.SymbolTime, watch.Stop(Watch.TimeUnit.ms) + " ms");

            var errorHandler = CreateErrorHandler(request.FileName, verilogTreeParser.ScopeTree);
            // Syntax errors go onto the scope tree before the authoring scope is attached, using
            // the item's notification level.
            errorHandler.AssignSyntaxErrorsToScopeTree(parser.GetSyntaxErrors(), item.NotificationLevelProp);

            verilogTreeParser.ScopeTree.AuthoringScope = CreateNewAuthoringScope(request);

            // Hidden regions are applied only when the parse had no syntax errors.
            if (!parser.HasSyntaxErrors)
            {
                verilogTreeParser.ScopeTree.AuthoringScope.ApplyHiddenRegions(verilogTreeParser.ScopeTree, request.Sink);
            }

            // item is replaced by the handler UpdateFile returns, and DebugOutput receives that
            // returned handler.
            item = V3sCore.ScopeTreeManager.UpdateFile(HdlLang, item.FullPath, item.Library, verilogTreeParser.ScopeTree);

            //Colorize while keyboard input
            V3sCore.Lang.RecolorizeAllOpenFiles();
            // With a V3sSource behind the last active view, recoloring is scheduled on it;
            // otherwise the new authoring scope recolors the current file.
            var src = GetSource(LastActiveTextView) as V3sSource;
            if (src != null)
                ScheduleRecolorize(src);
            else
            {
                verilogTreeParser.ScopeTree.AuthoringScope.RecolorizeCurrentFile();
            }

            DebugOutput(request, verilogTreeParser, item);
            return true;
        }
        private static void DebugOutput(ParseRequest req, VerilogTreeParser analyzedTree, DravotroFileHandler item)
        {
            // Debug output is skipped entirely unless debugging is enabled.
            if (!V3sCore.DebugEnabled)
                return;
            if (analyzedTree?.FlattenedTreeRoot != null)
            {
                int nodeCount = analyzedTree.FlattenedTreeRoot.GetWalker().Count;
                // With a symbol time of "12 ms" and 340 nodes, the text reads "Parser: <parsing
                // time>; Symbols: 12 ms; Nodes: 340".
                string dbgStr = "Parser: " + item.GetProperty(V3sNodeProperties.ParsingTime) + "; Symbols: " + item.GetProperty(V3sNodeProperties.SymbolTime) + "; Nodes: " + nodeCount + "\n";
                // When _debugForm is set, nothing goes to the log.
                if (_debugForm != null)
                    return;
                V3sCore.Log.WritePlain(req.FileName + ": " + dbgStr);
            }
        }
        #endregion Author Implementation 
    }
}
