/*
 * Adds VHDL support to the Visual Studio managed package language-service framework by overriding
 * the factory hooks of V3sLanguageService with VHDL parser, scanners, colorizer, source, view
 * filter, tuple matcher, naming checker, error handler and snippet provider. Initialize registers
 * this service and a shared fast scanner in V3sCore.Lang.Vhdl, creates library and snippet files,
 * loads the color table from the static Preferences, notifies the package and finally parses the
 * library files. InternalParse builds symbols from each parse tree, copies the detected keyword
 * style to the source, attaches errors and an authoring scope to the scope tree, stores that tree
 * in the scope tree manager and triggers recolorization. CreateExpansionFunction resolves snippet
 * function names to objects, several of which read the active view's scope tree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using EnvDTE;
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
using PrinoRia.LanguagePackage.VHDL;
using PrinoRia.LanguagePackage.VHDL.Features;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.LanguagePackage.VHDL.Parser;
using PrinoRia.ProjectPackage;

namespace PrinoRia
{
    /// <summary>
    /// GetLanguagePreferences passes this type's GUID to V3sPreferences, so changing it changes the
    /// key the preferences are created with.
    /// </summary>
    [Guid("D3001547-B161-44DF-8E48-E721F7DD8EEB")]
	public class VhdlLanguageService : V3sLanguageService
    {
        #region Consts 

        /// <summary>
        /// readonly fixes only the reference; the shared list's contents can still be changed by
        /// any caller.
        /// </summary>
        public static readonly List<V3sCiString> DefaultLibraries = new List<V3sCiString> { (V3sCiString)"work", (V3sCiString)"IEEE", (V3sCiString)"STD" };
        #endregion Consts 

        #region Properties 

        /// <summary>
        /// Static and shared by all instances; GetLanguagePreferences creates it, and Initialize
        /// needs it non-null when calling LoadColortable.
        /// </summary>
        public static V3sPreferences Preferences { get; set; }
        public override HdlLanguageType HdlLang => HdlLanguageType.Vhdl;
        #endregion Properties 

        #region Constructor 

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        public VhdlLanguageService(V3sLanguagePackage package) : base(package, "PrinoRia (VHDL)")
        {
            V3sCore.Log.WriteDebug("ExecutionOrder: VhdlLanguageService.VhdlLanguageService()");
        }
        #endregion Constructor 

        #region Author support 

        public override void Initialize()
        {
            V3sCore.Log.WriteDebug("ExecutionOrder: VhdlLanguageService.Initialize()");
            // The flag is set right after base.Initialize, so a second call returns early even if
            // a later step threw during the first call.
            if (_initialized)
            {
                V3sCore.Log.WriteDebug("ExecutionOrder: VhdlLanguageService.Initialize() was already executed before");
                return;
            }

            base.Initialize();
            _initialized = true;
            
            V3sCore.Lang.Vhdl.LangService           = this;
            // GetFastScanner returns this shared instance, so it yields null until Initialize has
            // run.
            V3sCore.Lang.Vhdl.Scanner               = new V3sFastLineScanner(new VhdlLexer());

            // Library files are created before the ParseLibraryFiles call at the end, which reads
            // VhdlLibraryFileNode.LibraryFiles.
            V3sLibraryFileNode.CreateLibraryFiles(VhdlLibraryFileNode.LibraryFiles);

            // Snippet files are created under the given index name from
            // VhdlSnippetProvider.SnippetFiles.
            V3sSnippets.CreateSnippetFiles("VhdlSnippetIndex.xml", VhdlSnippetProvider.SnippetFiles);

            Preferences.LoadColortable();
            V3sCore.Package.OnLanguageServiceLoaded(Name);
            // Parsing runs last, once the scanner, library files and preferences are in place.
            ParseLibraryFiles();
        }

        protected override LicenseFeatures GetLanguageFeature()
        {
            return LicenseFeatures.VdhlSupport;
        }
        #endregion Author support 

        #region Author Implementation 

        public override bool IsCorrectContent(DravotroFileHandler file)
        {
            // A file whose content type property is missing or names another language returns
            // false.
            return file.GetProperty(V3sNodeProperties.ContentTypeProperty.Name) == ContentTypeProperty.Vhdl.Name;
        }
        protected override void ParseLibraryFiles()
        {
            // Only VHDL entries of the library file list reach the base ParseLibraryFiles
            // overload.
            ParseLibraryFiles(VhdlLibraryFileNode.LibraryFiles.Where(x => x.Language == HdlLanguageType.Vhdl));
        }
        public override V3sFastLineScanner GetFastScanner()
        {
            return V3sCore.Lang.Vhdl.Scanner;
        }
        protected override V3sNavigationBar CreateNewNavigationBar() => new VhdlNavigationBar(this);
        /// <summary>
        /// A null request gets the parameterless authoring scope.
        /// </summary>
        protected override V3sAuthoringScope CreateNewAuthoringScope(ParseRequest req) => req == null ? new VhdlAuthoringScope() : new VhdlAuthoringScope(req);
        public override IScanner GetScanner(IVsTextLines buffer) => new VhdlLineScanner(buffer);
        protected override ILangParser CreateNewParser(string source, string filename) => new VhdlParser(source, filename);
        protected override V3sSource CreateNewSource(IVsTextLines buffer) => new VhdlSource(this, buffer, GetColorizer(buffer));
        protected override V3sSource CreateNewSource(Source src) => new VhdlSource(src);
        public override ViewFilter CreateViewFilter(CodeWindowManager mgr, IVsTextView newView)
        {
            return new VhdlViewFilter(mgr, newView);
        }
        public override string GetFormatFilterList()
        {
            return V3sConstants.FileExtensions.DialogStringVhdl;
        }
        public override ExpansionProvider CreateExpansionProvider(Source src)
        {
            // Every source gets its own snippet provider, whose named functions are resolved
            // through CreateExpansionFunction.
            return new VhdlSnippetProvider(src);
        }

        protected override V3sColorizer CreateNewColorizer(IVsTextLines buffer) => new VhdlColorizer(this, buffer, GetScanner(buffer));
        protected override V3sNamingChecker CreateNewNamingChecker() => new VhdlNamingChecker(V3sCore.Settings.Vhdl.Naming);

        /// <summary>
        /// The matcher starts at the request's line and column with ";" as its terminator; the
        /// as-cast yields null for a tree that is not a VhdlScopeTree.
        /// </summary>
        protected override V3sTupleMatcher CreateNewTupleFinder(ParseRequest req, IV3sScopeTree tree, V3sSource source) => 
            new VhdlTupleMatcher(req.Line, req.Col, source, tree as VhdlScopeTree, ";");

        protected override DravotroErrorHandler CreateErrorHandler(string filename, IV3sScopeTree scopeTree) => new VhdlErrorHandler(filename, scopeTree as VhdlScopeTree);
        public override CommentInfo GetCommentFormat()
        {
            return new CommentInfo
            {
                LineStart = "--",
                BlockStart = "/*",
                BlockEnd = "*/",
                UseLineComments = true
            };
        }
        public override LanguagePreferences GetLanguagePreferences()
        {
            System.Diagnostics.Debug.Assert(_languagePackage != null);
            if (Preferences == null)
                Preferences = new V3sPreferences(_languagePackage, typeof(VhdlLanguageService).GUID, "PrinoRia (VHDL)");

            return Preferences;
        }

        protected override bool InternalParse(ParseRequest request, ILangParser parser, DravotroFileHandler item, V3sSource source)
        {
            // Returns false without changing the item when there is no parse tree or the parser is
            // not the VHDL one, so the cast below cannot fail.
            if (!parser.HasParseTree || !(parser is VhdlParser))
                return false;

            var watch = new Watch();
            watch.Start();
            VhdlTreeParser vhdlTreeParser = (parser as VhdlParser).GetTreeParser();
            vhdlTreeParser.Process();
            // Stores elapsed milliseconds as text, e.g. 12 becomes "12 ms".
            item.SetProperty(V3sNodeProperties.SymbolTime, watch.Stop(Watch.TimeUnit.ms) + " ms");

            // The source may be null; then the detected keyword style is not copied anywhere.
            if (source != null)
            {
                source.AutoKeywordStyle = vhdlTreeParser.KeywordStyle;
            }
            var errorHandler = CreateErrorHandler(request.FileName, vhdlTreeParser.ScopeTree);
            // Syntax errors are attached to the scope tree before the authoring scope, using the
            // item's notification level.
            errorHandler.AssignSyntaxErrorsToScopeTree(parser.GetSyntaxErrors(), item.NotificationLevelProp);

            vhdlTreeParser.ScopeTree.AuthoringScope = CreateNewAuthoringScope(request);

            // Hidden regions are applied only for error-free parses.
            if (!parser.HasSyntaxErrors)
            {
                vhdlTreeParser.ScopeTree.AuthoringScope.ApplyHiddenRegions(vhdlTreeParser.ScopeTree, request.Sink);
            }

            // item becomes the handler returned by UpdateFile, which DebugOutput then reads.
            item = V3sCore.ScopeTreeManager.UpdateFile(HdlLang, item.FullPath, item.Library, vhdlTreeParser.ScopeTree);

            //Colorize while keyboard input
            V3sCore.Lang.RecolorizeAllOpenFiles();
            // With a V3sSource behind the last active view, recoloring is scheduled; otherwise the
            // authoring scope recolors the current file.
            var src = GetSource(LastActiveTextView) as V3sSource;
            if (src != null)
                ScheduleRecolorize(src);
            else
            {
                vhdlTreeParser.ScopeTree.AuthoringScope.RecolorizeCurrentFile();
            }

            DebugOutput(request, vhdlTreeParser, item);
            return true;
        }
        private static void DebugOutput(ParseRequest req, VhdlTreeParser analyzedTree, DravotroFileHandler item)
        {
            // Skipped unless debugging is enabled.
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
        /// <summary>
        /// Maps a snippet function name to a new function object bound to the provider; a name with
        /// no matching case leaves function null, and null is returned.
        /// </summary>
        public override ExpansionFunction CreateExpansionFunction(ExpansionProvider provider, string functionName)
        {
            ExpansionFunction function = null;
            switch (functionName)
            {
                case "GetEntityList":
                    function = new SnippetFuncEntityList(provider);
                    break;
                case "GetEndLabel":
                    function = new SnippetFuncEndLabel(provider);
                    break;
                case "GetClocks":
                    // These candidate names, together with the active view's scope tree, are
                    // handed to SnippetFuncNamedSignals; the as-cast gives null when that tree is
                    // not a VhdlScopeTree.
                    List<string> clockCandidats = new List<string>(new[] { "clk", "clock", "sck", "mhz", "pll", "khz", "ghz" });
                    VhdlScopeTree scopeTree = GetScopeTreeOfActiveView() as VhdlScopeTree;
                    function = new SnippetFuncNamedSignals(provider, clockCandidats, scopeTree);
                    break;
                case "GetResets":
                    // Same function type as GetClocks, fed with reset-style candidate names
                    // instead.
                    List<string> resetCandidats = new List<string>(new[] { "rst", "reset", "res", "clr", "clear" });
                    function = new SnippetFuncNamedSignals(provider, resetCandidats, GetScopeTreeOfActiveView() as VhdlScopeTree);
                    break;
                case "GetTypeList":
                    function = new SnippetFuncTypeList(provider, GetScopeTreeOfActiveView() as VhdlScopeTree);
                    break;
                case "GetComponentBody":
                    function = new SnippetFuncComponentBody(provider);
                    break;
                case "GetName":
                    function = new SnippetFuncName(provider);
                    break;
                case "GetInstanceBody":
                    function = new SnippetFuncInstanceBody(provider, GetScopeTreeOfActiveView() as VhdlScopeTree);
                    break;
                case "GetInstanceList":
                    function = new SnippetFuncInstanceList(provider, GetScopeTreeOfActiveView() as VhdlScopeTree);
                    break;
                case "GetPackages":
                    function = new SnippetFuncPackageList(provider);
                    break;
                case "GetCaseBody":
                    function = new SnippetFuncCaseBody(provider, GetScopeTreeOfActiveView() as VhdlScopeTree);
                    break;
                case "GetEnumVars":
                    function = new SnippetFuncEnumVars(provider, GetScopeTreeOfActiveView() as VhdlScopeTree);
                    break;
                case "GetFileName":
                    // The scope tree is dereferenced directly here, so this case needs an active
                    // view with a scope tree; a file scope named "counter.vhd" yields "counter".
                    function = new SnippetFuncFilename(provider, Path.GetFileNameWithoutExtension(GetScopeTreeOfActiveView().FileScope.Filename));
                    break;
                case "GetSeverity":
                    function = new SnippetFuncSeverity(provider);
                    break;
                case "GetBaseTypes":
                    function = new SnippetFuncBaseTypes(provider);
                    break;
                case "GetBaseTypeDefault":
                    function = new SnippetFuncBaseTypeDefault(provider);
                    break;
                case "GetCapitalized":
                    function = new SnippetFuncCapitalizedString(provider);
                    break;
            }
            // null when functionName matched none of the cases.
            return function;
        }
    }
}
