/*
 * Runs the release test suite inside Visual Studio and writes all results to one timestamped log
 * file in the roaming folder. Execute calls Init, which unpacks the embedded test project, opens
 * its solution and creates the shared writer. Init then calls PrepareProject to parse the project
 * files, apply fixed test settings and collect identifier tokens per file into a shared
 * dictionary. Each registered testcase then runs in registration order with the writer's prefix
 * set to its own, after which the completed count rises and TestcaseCompleted is raised. Finish
 * writes the total time, per-testcase times and identifier counts, then closes the writer.
 */
using EnvDTE;
using EnvDTE80;
using Ionic.Zip;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.ProjectPackage.Preferences;
using Document = EnvDTE.Document;
using TextDocument = EnvDTE.TextDocument;

namespace PrinoRia.Debug
{
    static class V3sReleaseTests
    {
        #region Internal

        /// <summary>
        /// Paths are fixed under the roaming folder; Init writes the zip and extracts it into
        /// TestProject on every run.
        /// </summary>
        private static string PRJ_FOLDER = Path.Combine(V3sConstants.RoamingFolder, "TestProject");
        private static string ZIP_FILE = Path.Combine(V3sConstants.RoamingFolder, "test_project.zip");
        /// <summary>
        /// Static initializer: the timestamp is taken once, when the class is first used, so every
        /// Execute in the same process writes to the same file name, and the writer truncates it.
        /// </summary>
        private static string OUT_FILE = Path.Combine(V3sConstants.RoamingFolder, "ReleaseTestsOut_" + Utils.DateToFilename(DateTime.Now) + ".txt");
        private static string REF_FILE = Path.Combine(V3sConstants.RoamingFolder, "ReleaseTestsRef.txt");

        /// <summary>
        /// Read once at type initialization; Init uses it to open the test solution.
        /// </summary>
        private static DTE2 DTE = V3sCore.VsDTE2;
        /// <summary>
        /// Filled by the static constructor; its order is the run order and the order of the timing
        /// lines in Finish.
        /// </summary>
        private static List<V3sTestcase> _testcases = new List<V3sTestcase>();
        /// <summary>
        /// Maps each file handler to its identifier tokens; PrepareProject rebuilds it and every
        /// testcase receives it.
        /// </summary>
        private static Dictionary<DravotroFileHandler, List<TestIdentifierInfo>> _identifiers = new Dictionary<DravotroFileHandler, List<TestIdentifierInfo>>();
        /// <summary>
        /// Null until Init and again after Finish; PrepareProject, every testcase and Finish write
        /// through it.
        /// </summary>
        private static V3sTestcaseWriter _writer = null;
        /// <summary>
        /// Measures the whole run from Init to Finish.
        /// </summary>
        private static Stopwatch _watch = new Stopwatch();

        /// <summary>
        /// Wraps a StreamWriter and flushes after every call, so the file holds all output written
        /// so far even if a later step throws.
        /// </summary>
        public class V3sTestcaseWriter
        {
            private TextWriter _writer;
            /// <summary>
            /// Only WriteLine(string) uses it: with Prefix "Scopes" a line becomes "Scopes: text",
            /// and with the default empty prefix ": text".
            /// </summary>
            public string Prefix { get; set; } = "";

            public V3sTestcaseWriter(string file)
            {
                // append is false, so an existing file is truncated.
                _writer = new StreamWriter(file, false);
            }
            /// <summary>
            /// Adds no prefix and no newline, so the text continues the current line.
            /// </summary>
            public void Write(string line)
            {
                _writer.Write(line);
                _writer.Flush();
            }
            public void WriteLine(string line)
            {
                _writer.WriteLine(Prefix + ": " + line);
                _writer.Flush();
            }

            public void WriteLine()
            {
                _writer.WriteLine();
                _writer.Flush();
            }

            public void Close()
            {
                _writer.Close();
            }
        }

        /// <summary>
        /// Registers fourteen testcases; the list order fixes the order in which Execute runs them.
        /// </summary>
        static V3sReleaseTests()
        {
            _testcases.Add(new TestcaseSyntax());
            _testcases.Add(new TestcaseErrors());
            _testcases.Add(new TestcaseCodeCompletion());
            _testcases.Add(new TestcaseQuickinfo());
            _testcases.Add(new TestcaseGoto());
            _testcases.Add(new TestcaseGetAllElements());
            _testcases.Add(new TestcaseGetFirstElement());
            _testcases.Add(new TestcaseHierarchyView());
            _testcases.Add(new TestcaseLibraryView());
            _testcases.Add(new TestcaseFindAllRefs());
            _testcases.Add(new TestcaseTupleMatcher());
            _testcases.Add(new TestcaseScopes());
            _testcases.Add(new TestcaseSymbols());
            _testcases.Add(new TestcaseFormatFile());
        }

        /// <summary>
        /// One identifier token found in a source file: its text, location, file path and file
        /// scope.
        /// </summary>
        public class TestIdentifierInfo
        {
            public string Name;
            public SourceLocation Location;
            public string FullPath;
            public IV3sFileScope Scope;
            /// <summary>
            /// Reads the language from Scope, so Scope must be set before Lang is used.
            /// </summary>
            public HdlLanguageType Lang => Scope.LanguageService;
        }

        /// <summary>
        /// Opens and parses every non-library file, applies fixed test settings, logs them, and
        /// then collects identifier tokens for every code file.
        /// </summary>
        private static void PrepareProject()
        {
            // Cleared so a later run does not keep tokens from an earlier one.
            _identifiers.Clear();
            var files = V3sCore.ScopeTreeManager.GetAllCodeFiles().Where(f => !f.IsDravotroLibraryFile).ToList();

            foreach (var file in files)
            {
                // Every non-library file is opened in an editor before any parsing starts.
                DteHelper.OpenFileInEditor(file.FullPath);
            }

            var watch = new Stopwatch();
            watch.Start();
            // ForceParse is on for both languages only during the parse loop below, and
            // SystemVerilog is turned off before any file is parsed.
            V3sCore.Lang.Vhdl.LangService.ForceParse = true;
            V3sCore.Lang.Verilog.LangService.ForceParse = true;
            V3sCore.Settings.General.EnableSystemVerilog = false;
            int fileCount = 0;

            foreach (var file in files)
            {
                // Each file is parsed from its text on disk with ParseReason.Check, through the
                // language service of its own file scope.
                var request = new Microsoft.VisualStudio.Package.ParseRequest(0, 0, new Microsoft.VisualStudio.Package.TokenInfo(), System.IO.File.ReadAllText(file.FullPath), file.FullPath,
                    Microsoft.VisualStudio.Package.ParseReason.Check, null, new Microsoft.VisualStudio.Package.AuthoringSink(Microsoft.VisualStudio.Package.ParseReason.Check, 0, 0, 500), true);
                file.FileScope.LanguageService.GetLs().ParseSource(request);
                fileCount++;
            }

            V3sCore.Lang.Vhdl.LangService.ForceParse = false;
            V3sCore.Lang.Verilog.LangService.ForceParse = false;

            // Settings are reset to defaults and then a fixed set is overridden, so the logged
            // settings do not depend on the user's preferences.
            V3sCore.Settings.LoadDefauls();
            V3sCore.Settings.Vhdl.OutputsReadable = false;
            V3sCore.Settings.General.MaxErrorMessages = 200;
            V3sCore.Settings.UserOptions.LocalFormatShowPopup = CodeFormatShowPopup.Never;
            V3sCore.Settings.Vhdl.Naming.NamingChecksEnabled = false;
            V3sCore.Settings.UserOptions.LibraryViewDetails = (int)LibraryViewDetail.All;
            V3sCore.Settings.UserOptions.LibraryViewShowStdLibs = false;

            // The elapsed time is read here, after the settings changes, and the prefix is still
            // empty, so the line reads e.g. ": *** Parsing 12 files took 340ms".
            _writer.WriteLine(STR_PREFIX + String.Format("Parsing {0} files took {1}ms", fileCount, watch.ElapsedMilliseconds));
            _writer.WriteLine(STR_HEADER);
            _writer.WriteLine();
            // Write adds no prefix, so the settings dump appears exactly as GetStoreAsString
            // returns it with its "***  " marker.
            _writer.Write(V3sCore.Settings.GetStoreAsString("***  "));
            _writer.WriteLine(STR_HEADER);
            _writer.WriteLine();

            System.Threading.Thread.Sleep(500); // wait for loading ...

            // Load all identifiers
            foreach (var file in V3sCore.ScopeTreeManager.GetAllCodeFiles().OrderBy(i => i.FullPath))
            {
                // This loop covers all code files, library files included, in full-path order; any
                // file that is not VHDL uses the Verilog scanner.
                var scanner = file.FileScope.LanguageService == HdlLanguageType.Vhdl ? V3sCore.Lang.Vhdl.Scanner : V3sCore.Lang.Verilog.Scanner;

                // The list is created on the first visit of a file, so the Add below always finds
                // its key.
                if (!_identifiers.ContainsKey(file))
                {
                    _identifiers[file] = new List<TestIdentifierInfo>();
                }

                var readtext = File.ReadAllText(file.FullPath);

                // Tokenizes the text as read from disk and keeps only tokens colored as
                // identifiers.
                scanner.Tokenize(readtext).Where(token => token.V3sColor.IsIdentifier).ForEach(token =>
                    {
                        _identifiers[file].Add(new TestIdentifierInfo() { Name = token.Text, FullPath = file.FullPath, Location = token.GetSourceLocation(), Scope = file.FileScope });
                    });
            }
        }

        /// <summary>
        /// Resets the run timer and count, unpacks the test project, opens its solution and creates
        /// the writer; the writer must exist before PrepareProject, which logs through it.
        /// </summary>
        private static void Init()
        {
            _watch.Reset();
            _watch.Start();
            CompletedTestcases = 0;

            // The embedded TestProject resource is written to the zip file, then every entry is
            // extracted over any existing files.
            File.WriteAllBytes(ZIP_FILE, Utils.GetResourceFile<byte[]>("TestProject"));
            using (var zip = ZipFile.Read(ZIP_FILE))
            {
                foreach (var entry in zip)
                {
                    entry.Extract(PRJ_FOLDER, ExtractExistingFileAction.OverwriteSilently);
                }
            }

            DTE.Solution.Open(PRJ_FOLDER + "\\ReleaseTest.sln");
            _writer = new V3sTestcaseWriter(OUT_FILE);

            _writer.WriteLine(STR_HEADER);
            _writer.WriteLine("*** Releasetests started on " + Now);
            _writer.WriteLine("*** RELEASE-BUILD");
            _writer.WriteLine(STR_HEADER);
            _writer.WriteLine();
            PrepareProject();
        }

        public const string STR_HEADER = "********************************************************************************************************";
        public const string STR_PREFIX = "*** ";

        /// <summary>
        /// Writes the total run time, one timing line per testcase, and for each file the number of
        /// identifier tokens found, then closes the writer and sets it to null.
        /// </summary>
        private static void Finish()
        {
            _writer.WriteLine();
            _writer.WriteLine(STR_HEADER);
            // The total has no unit appended; it is milliseconds from the run stopwatch.
            _writer.WriteLine("*** Releasetests stopped after " + _watch.ElapsedMilliseconds);
            _writer.WriteLine(STR_HEADER);
            foreach (var testcase in _testcases)
            {
                _writer.WriteLine(STR_PREFIX + string.Format("{0}: {1}ms", testcase.Name, testcase.ElapsedMs));
            }
            _writer.WriteLine(STR_HEADER);
            _writer.WriteLine();
            _writer.WriteLine(STR_HEADER);
            _writer.WriteLine("*** Summary");
            _writer.WriteLine(STR_HEADER);

            // Files appear in dictionary order, not sorted.
            foreach (var kvp in _identifiers)
            {
                _writer.WriteLine(STR_PREFIX + kvp.Key.FullPath + string.Format(" ({0} identifiers)", kvp.Value.Count));
            }
            _writer.WriteLine(STR_HEADER);

            _writer.Close();
            _writer = null;
        }
        #endregion

        /// <summary>
        /// Is fired after each completed testcase
        /// </summary>
        public static event EventHandler TestcaseCompleted;

        /// <summary>
        /// Number of testcases which will be execute
        /// </summary>
        public static int TotalTestcases => _testcases.Count;

        /// <summary>
        /// Nr of completed testcases
        /// </summary>
        public static int CompletedTestcases { get; private set; } = 0;

        /// <summary>
        /// Date-string of the current time
        /// </summary>
        public static string Now => DateTime.Now.ToString(@"yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

        /// <summary>
        /// Execute our V3s releasetests
        /// </summary>
        public static void Execute()
        {
            // Init must come first: it creates the writer and fills the identifier dictionary that
            // every testcase reads.
            Init();
            foreach (var testcase in _testcases)
            {
                // Each testcase's log lines carry its own prefix, e.g. "Scopes: ".
                _writer.Prefix = testcase.Prefix;
                testcase.Run(_identifiers, _writer);
                CompletedTestcases++;
                // Raised after each testcase with null sender and arguments; CompletedTestcases is
                // already updated when handlers run.
                TestcaseCompleted(null, null);
            }
            Finish();
        }
    }
}
