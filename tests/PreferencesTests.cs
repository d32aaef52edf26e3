/*
 * Drives the preferences dialog through the shared host and checks what each user action leaves
 * behind: the in-memory settings in V3sCore, the stored settings the host keeps, the font and
 * colour items and the messages Host.Dialogs recorded. Tests that change settings run inside
 * KeepingSettings. It saves the settings to a temporary file first and loads them back afterwards,
 * so later tests in the serial collection start from the same state. The licence and
 * product-information tests swap V3sCore.License and a registry value themselves and put them back
 * in finally blocks. A file choice or dialog answer is given to Host.Dialogs before the form
 * opens, because the form asks for it only while it runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dravotro.Common;
using Dravotro.Common.Licensing;
using PrinoRia.ProjectPackage.Preferences;
using V3sHost;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Joins the "Host" collection, so this class shares the one HostFixture, and therefore one
    /// loaded package and its static core, with every other test class in that collection.
    /// </summary>
    [Collection("Host")]
    public class PreferencesTests
    {
        /// <summary>
        /// Key of the VHDL comments item in the host's font and colour storage; the tests set bold
        /// on the Comments list entry and read this key back.
        /// </summary>
        private const string Comments = "V3s - [Vhdl] Comments";
        private readonly HostFixture _f;
        private VsHost Host => _f.Host;

        public PreferencesTests(HostFixture f) { _f = f; }

        /// <summary>
        /// The user's changes on a page of each kind: a check's severity, the keyword case, a
        /// template, a naming rule, a colour and a general option.
        /// </summary>
        private static void ChangeEachKindOfPage(FormPreferences form)
        {
            Verbs.SelectPage(form, "vhdl.checks");
            // Grid cells are addressed as grid[row label]=value; the OK test later reads this
            // change back as CodeCheckSeverity.Info.
            Verbs.Set(form, "gridChecks[Symbol Not Read]=Info");
            Verbs.SelectPage(form, "vhdl.formatting");
            Verbs.Set(form, "cboKeywordStyle=All Upper Case");
            Verbs.SelectPage(form, "templates");
            // The template is chosen in the list before its text is set, because the text box
            // edits the selected template; the OK test expects the Entity template to hold the new
            // text.
            Verbs.Set(form, "lstTemplates=VHDL: Entity Snippet");
            Verbs.Set(form, "txtTemplate=entity $name$ is end;");
            Verbs.SelectPage(form, "vhdl.naming");
            Verbs.Set(form, "gridRules[Signal]=s_*");
            Verbs.SelectPage(form, "vhdl.coloring");
            // chkBold acts on the item selected in lstItems, so the Comments item is selected
            // first.
            Verbs.Set(form, "lstItems=Comments");
            Verbs.Set(form, "chkBold=True");
            Verbs.SelectPage(form, "basics");
            Verbs.Set(form, "chkSmartPasting=False");
        }

        /// <summary>
        /// Runs the test, then puts back the settings, naming rules and colours it found.
        /// </summary>
        private void KeepingSettings(Action test)
        {
            // The snapshot is taken before the test runs, so the finally block can restore it even
            // when an assertion inside the test throws.
            string saved = Path.GetTempFileName();
            Host.Ui.Invoke(() => V3sCore.Settings.SaveToFile(saved));
            // The tab sizes are the editor's; loading the settings applies the stored ones to it.
            var tabs = Host.Ui.Invoke(() => (PrinoRia.VhdlLanguageService.Preferences.TabSize, PrinoRia.VerilogLanguageService.Preferences.TabSize));
            try
            {
                test();
            }
            finally
            {
                Host.Ui.Invoke(() =>
                {
                    // Reloads the snapshot on the main thread, where the package's settings are
                    // used.
                    V3sCore.Settings.LoadFromFile(saved, true, false, true, true);
                    // The naming rules are reloaded after the file, so SymbolAffixes is rebuilt
                    // from the restored settings rather than keeping a rule a test set.
                    V3sCore.Settings.Vhdl.Naming.ReloadSettings();
                    // The tab sizes are set after the load, so the saved editor values win over
                    // whatever the load applied.
                    PrinoRia.VhdlLanguageService.Preferences.TabSize = tabs.Item1;
                    PrinoRia.VerilogLanguageService.Preferences.TabSize = tabs.Item2;
                });
                // The temporary file is deleted in the finally block, so it goes even when the
                // test fails.
                File.Delete(saved);
            }
        }

        /// <summary>
        /// Gives a colourable item's stored colour as the text DescribeColour makes, for example
        /// "008000 on auto, bold", so colours can be compared as strings.
        /// </summary>
        private string ColourOf(string item) => Verbs.DescribeColour(Host.FontsAndColors.Items[item]);

        [Fact]
        public void OkSavesEachKindOfPageAndReappliesTheColours()
        {
            KeepingSettings(() =>
            {
                // The preset gives the colour table a known starting point, so the expected colour
                // descriptions below do not depend on earlier tests.
                Host.Ui.Invoke(() => PrinoRia.VhdlLanguageService.Preferences.SetColortable(OptionsColoring.NormalColorPreset));
                // A kind the preset leaves to the editor keeps its automatic foreground.
                Assert.Equal("auto on auto", ColourOf("V3s - [Vhdl] Identifiers"));
                // OpenPreferences hands the open form to the callback; pressing btnOK inside it
                // closes the dialog and keeps the changes.
                Verbs.OpenPreferences(Host, form =>
                {
                    ChangeEachKindOfPage(form);
                    Verbs.Set(form, "btnOK");
                });

                // The stored settings are read after OK, so each check below compares the live
                // value with what was written to the store.
                var stored = Verbs.StoredSettings(Host);
                Assert.Equal(CodeCheckSeverity.Info, V3sCore.Settings.Vhdl.GetCheckSeverity(CodeCheckType.SymbolNotRead));
                Assert.Contains("{\"Key\":\"SymbolNotRead\",\"Value\":\"Info\"}", stored["VhdlCodeChecks"]);
                Assert.Equal("UpperCase", stored["VhdlFormattingKeyword"]);
                Assert.Equal("entity $name$ is end;", V3sCore.Settings.General.GetTemplate(TemplateTypes.Entity));
                Assert.Contains("entity $name$ is end;", stored["Templates"]);
                Assert.Equal("s_*", V3sCore.Settings.Vhdl.Naming.SymbolAffixes["Signal"].Value);
                // Compares the rules with the "VhdlNamingRules: " line of the store text;
                // Substring(17) drops that prefix, 15 letters plus a colon and a space.
                Assert.Equal(V3sCore.Settings.GetStoreAsString().Split('\n').First(l => l.StartsWith("VhdlNamingRules: ")).Substring(17).Trim(), stored["VhdlNamingRules"]);
                Assert.Equal("False", stored["SmartPasting"]);
                // Bold comes from chkBold; the rest of the description is what the preset gave
                // Comments.
                Assert.Equal("008000 on auto, bold", ColourOf(Comments));
            });
        }

        [Fact]
        public void CancelUndoesTheChangesThroughTheUndoPoint()
        {
            KeepingSettings(() =>
            {
                // Snapshots of the stored settings, the settings text, every colour and one naming
                // rule are taken before the form opens, so Cancel can be checked against each of
                // them.
                var stored = Verbs.StoredSettings(Host);
                string settings = V3sCore.Settings.GetStoreAsString();
                var colours = Host.FontsAndColors.Items.ToDictionary(x => x.Key, x => Verbs.DescribeColour(x.Value));
                string rule = V3sCore.Settings.Vhdl.Naming.SymbolAffixes["Signal"].Value;
                var captions = new List<string>();
                Verbs.OpenPreferences(Host, form =>
                {
                    // Every page is visited before anything changes, so each one must build its
                    // controls on its first showing.
                    foreach (var page in new[] { "basics", "templates", "vhdl.checks", "vhdl.formatting", "vhdl.naming", "vhdl.coloring", "verilog.checks", "verilog.formatting", "verilog.naming", "verilog.coloring", "license" })
                    {
                        Verbs.SelectPage(form, page);
                        // Records the caption with the number of control lines DescribePage gives,
                        // for example "Basics: 5"; the count is cut off again at the last colon
                        // when the captions are compared.
                        captions.Add(form.Controls.Find("lblCaption", true)[0].Text + ": " + Verbs.DescribePage(form).Count());
                    }
                    ChangeEachKindOfPage(form);
                    // The change has already reached V3sCore while the form is still open, so
                    // Cancel must undo a live change, not only drop pending edits.
                    Assert.Equal(CodeCheckSeverity.Info, V3sCore.Settings.Vhdl.GetCheckSeverity(CodeCheckType.SymbolNotRead));
                    Verbs.Set(form, "btnCancel");
                });

                Assert.Equal(new[] { "Basics", "Templates", "Vhdl | Code Checks", "Vhdl | Code Formatting", "Vhdl | Naming", "Vhdl | Code Coloring",
                    "SystemVerilog | Code Checks", "SystemVerilog | Code Formatting", "SystemVerilog | Naming", "SystemVerilog | Code Coloring", "License" },
                    captions.Select(c => c.Substring(0, c.LastIndexOf(':'))));
                // No page may describe zero controls.
                Assert.DoesNotContain(captions, c => c.EndsWith(": 0"));

                // After Cancel the settings text, the store, the naming rule and all colours must
                // equal the snapshots taken before the form opened.
                Assert.Equal(settings, V3sCore.Settings.GetStoreAsString());
                Assert.Equal(stored, Verbs.StoredSettings(Host));
                Assert.Equal(rule, V3sCore.Settings.Vhdl.Naming.SymbolAffixes["Signal"].Value);
                Assert.Equal(colours, Host.FontsAndColors.Items.ToDictionary(x => x.Key, x => Verbs.DescribeColour(x.Value)));
            });
        }

        [Fact]
        public void ExportAndImportCarryTheSettingsNamingRulesAndColours()
        {
            // Files with no arguments only makes up the folder path, since folders are created per
            // file, so the folder is created here.
            string dir = HostFixture.Files();
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "exported.json");
            KeepingSettings(() =>
            {
                Host.Ui.Invoke(() => PrinoRia.VhdlLanguageService.Preferences.SetColortable(OptionsColoring.NormalColorPreset));
                Verbs.OpenPreferences(Host, form =>
                {
                    ChangeEachKindOfPage(form);
                    Verbs.Set(form, "btnOK");
                });
                // Gives the save dialog of btnExport the path to write to.
                Host.Dialogs.ChooseFile(file);
                Verbs.OpenPreferences(Host, form =>
                {
                    Verbs.Set(form, "btnExport");
                    // The export writes the file at once; Cancel afterwards does not remove it.
                    Verbs.Set(form, "btnCancel");
                });
                string json = File.ReadAllText(file);
                // The exported file carries the naming rules under their settings key and the
                // colour table beside them.
                Assert.Contains("\"Key\":\"VhdlNamingRules\"", json);
                Assert.Contains("\"ColorTable\":[", json);

                // Other changes, then the file brings the exported ones back.
                Verbs.OpenPreferences(Host, form =>
                {
                    Verbs.SelectPage(form, "vhdl.checks");
                    Verbs.Set(form, "gridChecks[Symbol Not Read]=Warning");
                    Verbs.SelectPage(form, "vhdl.naming");
                    Verbs.Set(form, "gridRules[Signal]=x_*");
                    Verbs.SelectPage(form, "vhdl.coloring");
                    Verbs.Set(form, "lstItems=Comments");
                    Verbs.Set(form, "chkBold=False");
                    Verbs.Set(form, "btnOK");
                });
                // Confirms the second round of changes took effect, so the import below has
                // something to overwrite.
                Assert.Equal("x_*", V3sCore.Settings.Vhdl.Naming.SymbolAffixes["Signal"].Value);
                Host.Dialogs.ChooseFile(file);
                Verbs.OpenPreferences(Host, form =>
                {
                    Verbs.Set(form, "btnImport");
                    Verbs.SelectPage(form, "vhdl.checks");
                    // The grid shows the imported severity as soon as the import ends, before the
                    // dialog closes.
                    Assert.Contains("gridChecks: Symbol Not Read | Info", Verbs.DescribePage(form));
                    // The checks below hold after Cancel, so an import is applied and stored when
                    // it is made, not held until OK.
                    Verbs.Set(form, "btnCancel");
                });

                Assert.Equal(CodeCheckSeverity.Info, V3sCore.Settings.Vhdl.GetCheckSeverity(CodeCheckType.SymbolNotRead));
                Assert.Equal("s_*", V3sCore.Settings.Vhdl.Naming.SymbolAffixes["Signal"].Value);
                Assert.Equal("UpperCase", Verbs.StoredSettings(Host)["VhdlFormattingKeyword"]);
                Assert.Equal("008000 on auto, bold", ColourOf(Comments));
            });
        }

        /// <summary>
        /// Runs the start program as the next run of the IDE: a new process with the same settings
        /// file and registry. Returns what it prints.
        /// </summary>
        private static string NextRun(params string[] args)
        {
            // This run's registry values are written out, as when it ends.
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software").CreateSubKey(V3sConstants.Registry["FolderName"]).Flush();
            // Runs the host's own assembly under mono with the given verb and arguments, with its
            // standard output captured.
            var start = new System.Diagnostics.ProcessStartInfo("mono", "\"" + typeof(VsHost).Assembly.Location + "\" " + string.Join(" ", args)) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var run = System.Diagnostics.Process.Start(start))
            {
                // Output is read to its end before WaitForExit, so a full pipe cannot stall the
                // child process.
                string output = run.StandardOutput.ReadToEnd();
                run.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void TabSizeTabsAndColoursAreKeptForTheNextRun()
        {
            KeepingSettings(() =>
            {
                Host.Ui.Invoke(() =>
                {
                    PrinoRia.VhdlLanguageService.Preferences.SetColortable(OptionsColoring.NormalColorPreset);
                    // Set on V3sCore.Settings directly, not through the form, to show that values
                    // changed outside the dialog are kept too.
                    V3sCore.Settings.Vhdl.TabSize = 3;
                    V3sCore.Settings.Verilog.InsertTabs = true;
                });
                Verbs.OpenPreferences(Host, form =>
                {
                    Verbs.SelectPage(form, "vhdl.coloring");
                    Verbs.Set(form, "lstItems=Comments");
                    Verbs.Set(form, "chkBold=True");
                    Verbs.Set(form, "btnOK");
                });

                // The "settings" verb prints each named setting as "name: value" on its own line;
                // the next run reads the same settings file.
                Assert.Contains("Vhdl.TabSize: 3\nVerilog.InsertTabs: True\n", NextRun("settings", "Vhdl.TabSize", "Verilog.InsertTabs"));
                // The "preferences" verb opens the page, applies the selections, cancels, and
                // prints the page's controls indented by two spaces.
                Assert.Contains("  chkBold: True\n", NextRun("preferences", "vhdl.coloring", "lstItems=Comments", "cancel"));
                // An automatic foreground is read as black, not as the item's background.
                Host.FontsAndColors.SetItem("V3s - [Vhdl] Identifiers", new[] { new Microsoft.VisualStudio.Shell.Interop.ColorableItemInfo { bForegroundValid = 1, crForeground = FontAndColorStorage.Automatic, bBackgroundValid = 1, crBackground = 0x00FFFF } });
                // pnlForeColor is printed as hex with alpha first; the item's background is set to
                // a different colour so the two cannot be mistaken for each other.
                Assert.Contains("  pnlForeColor: ff000000\n", NextRun("preferences", "vhdl.coloring", "lstItems=Identifiers", "cancel"));
            });
        }

        [Fact]
        public void ImportRefusesAFileThatIsNotValid()
        {
            // One file is cut off before its closing brace and does not parse; the other parses
            // but is refused as well.
            string dir = HostFixture.Files(("broken.json", "{\"Settings\": 5"), ("other.json", "{\"ColorTable\": []}"));
            var stored = Verbs.StoredSettings(Host);
            // Two files for the two btnImport clicks below, used in this order.
            Host.Dialogs.ChooseFile(Path.Combine(dir, "broken.json"), Path.Combine(dir, "other.json"));
            Verbs.OpenPreferences(Host, form =>
            {
                Verbs.Set(form, "btnImport");
                Verbs.Set(form, "btnImport");
                // OK after two refused imports must still leave the store as it was.
                Verbs.Set(form, "btnOK");
            });

            Assert.Contains("Import V3S Settings: The file '" + Path.Combine(dir, "broken.json") + "' is not a valid V3S settings file. Nothing was imported.", Host.Dialogs.Shown);
            Assert.Contains("Import V3S Settings: The file '" + Path.Combine(dir, "other.json") + "' is not a valid V3S settings file. Nothing was imported.", Host.Dialogs.Shown);
            Assert.Equal(stored, Verbs.StoredSettings(Host));
        }

        /// <summary>
        /// A licence file with data but no valid signature, as no key made it.
        /// </summary>
        private static string UnsignedLicence(LicenseType type, int days)
        {
            // Writes the licence data as XML with an expiry the given number of days from now in
            // sortable form, then the signature separator and line, and returns the full path of
            // the file.
            return HostFixture.Files(("unsigned.lic",
                "<?xml version=\"1.0\"?>\n<LicenseInfo xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\n" +
                "  <ExpirationDate>" + DateTime.Now.AddDays(days).ToString("s") + "</ExpirationDate>\n  <Type>" + type + "</Type>\n" +
                "  <DateIssued>2024-01-01T00:00:00</DateIssued>\n  <SerialNumber>P0000001</SerialNumber>\n  <Features>All</Features>\n</LicenseInfo>\n" +
                "--- SIGNATURE ---\n" + Convert.ToBase64String(new byte[128]) + "\n")) + Path.DirectorySeparatorChar + "unsigned.lic";
        }

        [Fact]
        public void LicencePageShowsTheLicenceInForceAndRefusesAnUnsignedFile()
        {
            // The licence in force when the test starts; the form must show it and must still hold
            // it at the end.
            var trial = V3sCore.License;
            string file = UnsignedLicence(LicenseType.Professional, 400);
            string path = V3sCore.Settings.License.FilePath;
            List<string> shown = null, refused = null;
            Host.Dialogs.ChooseFile(file);
            Verbs.OpenPreferences(Host, form =>
            {
                Verbs.SelectPage(form, "license");
                shown = Verbs.DescribePage(form).ToList();
                // Browse takes the chosen unsigned file and Apply tries it, so the page is
                // described again after the refusal.
                Verbs.Set(form, "btnBrowse");
                Verbs.Set(form, "btnApply");
                refused = Verbs.DescribePage(form).ToList();
                Verbs.Set(form, "btnOK");
            });

            Assert.Contains("lblType: IncludedTrial", shown);
            Assert.Contains("lblSerial: " + trial.Data.SerialNumber, shown);
            // The licence in force expires 30 days after it began, as the countdown in the
            // expected text shows.
            Assert.Contains("lblExpires: " + trial.Data.ExpirationDate.ToShortDateString() + " (30 days left)", shown);
            Assert.Contains("lblFeatures: VHDL, Verilog/SystemVerilog", shown);
            Assert.Contains("lblStatus: Valid", shown);
            // The expected text holds a backslash followed by n, not a line break, so the
            // description of the message box writes its breaks in escaped form.
            Assert.Contains("txtMessages: The license file '" + file + "' was not accepted:\\nThe license's signature is invalid.", refused);
            Assert.Contains("lblType: IncludedTrial", refused);
            // Same, not Equal: the refused file must leave the very licence object in place.
            Assert.Same(trial, V3sCore.License);
            Assert.Equal(path, V3sCore.Settings.License.FilePath);
            // The stored licence path must also be unchanged, not only the in-memory one.
            Assert.Equal(path, Verbs.StoredSettings(Host)["LicenseFilePath"]);
        }

        /// <summary>
        /// Opens the file and gives the IDE idle time until its first parse is done: the source
        /// has begun one, and the language service parses no more.
        /// </summary>
        private HostDocument OpenAndParse(string path)
        {
            // Opens the file through the host IDE and returns it once its first parse is done.
            var doc = Host.Ide.Open(path);
            var watch = System.Diagnostics.Stopwatch.StartNew();
            // The parser state is read on the main thread; the loop gives up after 20 seconds and
            // returns the document anyway, leaving any failure to the caller's assertions.
            while (!Host.Ui.Invoke(() => doc.LanguageService.GetSource(doc.Buffer.Lines).CompletedFirstParse && !doc.LanguageService.IsParsing) && watch.ElapsedMilliseconds < 20000)
            {
                // Idle time lets the language service start and finish its parse; the 20 ms sleep
                // keeps the loop from spinning.
                Host.Ide.Idle();
                Thread.Sleep(20);
            }
            return doc;
        }

        [Fact]
        public void AnUnlicensedFeaturePromptsOnceAndOpensTheLicencePage()
        {
            var trial = V3sCore.License;
            string dir = HostFixture.Files(("a.vhd", "entity a is\nend entity a;\n"), ("b.vhd", "entity b is\nend entity b;\n"), ("c.vhd", "entity c is\nend entity c;\n"));
            string page = null, status = null;
            // Answers Yes to the licensing prompt, so the package opens the preferences form; the
            // handler records its status and caption, then cancels.
            Host.Dialogs.Answer(DialogResult.Yes);
            Host.Dialogs.Handle<FormPreferences>(form =>
            {
                status = Verbs.DescribePage(form).First(l => l.StartsWith("lblStatus:"));
                page = form.Controls.Find("lblCaption", true)[0].Text;
                form.DialogResult = DialogResult.Cancel;
            });
            var docs = new List<HostDocument>();
            try
            {
                // A parse under a valid licence arms the prompt.
                docs.Add(OpenAndParse(Path.Combine(dir, "a.vhd")));
                // A licence from a file that does not exist replaces the valid one, so the later
                // parses run without a licence.
                V3sCore.License = new License(LicenseOrigin.ExternalFile, Path.Combine(dir, "missing.lic"));
                // Only prompts shown after the licence swap are counted.
                int before = Host.Dialogs.Shown.Count;
                docs.Add(OpenAndParse(Path.Combine(dir, "b.vhd")));
                docs.Add(OpenAndParse(Path.Combine(dir, "c.vhd")));

                var prompts = Host.Dialogs.Shown.Skip(before).Where(s => s.StartsWith("Licensing Error: ")).ToList();
                // Two unlicensed parses, b and c, give exactly one prompt.
                Assert.Equal(new[] { "Licensing Error: The license does not support this feature (No license found. Please provide a valid license.).\nWould you like to open the licensing options now?" }, prompts);
                Assert.Equal("License", page);
                Assert.Equal("lblStatus: Not valid", status);
            }
            finally
            {
                V3sCore.License = trial;
                // Every document opened is closed, even when an assertion fails.
                docs.ForEach(Host.Ide.Close);
            }
        }

        /// <summary>
        /// Rows: the trial with an older installed version, an educational licence, a professional
        /// licence 10 days from expiry, and a professional licence far from expiry with the
        /// installed version already at the one written back, which must show nothing.
        /// </summary>
        [Theory]
        [InlineData(null, 0, "2.4.0", "countdown 8 s, release notes True")]
        [InlineData(LicenseType.Educational, 400, "2.4.1", "countdown 4 s, release notes False")]
        [InlineData(LicenseType.Professional, 10, "2.4.1", "countdown 0 s, release notes False")]
        [InlineData(LicenseType.Professional, 400, "2.4.1", null)]
        public void ProductInformationShowsForUnpaidExpiringOrNewVersion(LicenseType? type, int days, string installed, string expected)
        {
            var trial = V3sCore.License;
            string old = Utils.GetRegistryValue("InstalledVersion");
            string dir = HostFixture.Files(("a.vhd", "entity a is\nend entity a;\n"));
            var logged = new List<string>();
            EventHandler<PrinoRia.Debug.V3sLogEventArgs> log = (s, e) => { lock (logged) logged.Add(e.Message); };
            HostDocument doc = null;
            try
            {
                if (type != null)
                    V3sCore.License = new License(LicenseOrigin.ExternalFile, UnsignedLicence(type.Value, days));
                Utils.SetRegistryValue("InstalledVersion", installed);
                // A new session of the IDE: the window is considered once per session.
                typeof(PrinoRia.V3sLanguageService).GetField("_showProductInformationMsg", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
                // The handler and the reader lock the same list, so the poll never reads it while
                // a message is being added.
                V3sCore.Log.Logger += log;
                doc = OpenAndParse(Path.Combine(dir, "a.vhd"));
                var watch = System.Diagnostics.Stopwatch.StartNew();
                Func<string> window = () => { lock (logged) return logged.FirstOrDefault(m => m.StartsWith("Product information")); };
                // Waits 1 second when no window is expected and up to 10 seconds when one is; the
                // short wait is how long its absence is given.
                while (window() == null && watch.ElapsedMilliseconds < (expected == null ? 1000 : 10000))
                    Thread.Sleep(20);

                // The log line names the countdown and whether release notes are shown, and
                // reports that the window was not shown for lack of WPF.
                Assert.Equal(expected == null ? null : "Product information (" + expected + ") not shown: no WPF", window());
                // The installed version is rewritten only when the window was considered shown;
                // otherwise it must stay as set.
                Assert.Equal(expected == null ? installed : "2.4.1", Utils.GetRegistryValue("InstalledVersion"));
            }
            finally
            {
                V3sCore.Log.Logger -= log;
                V3sCore.License = trial;
                // The installed version from before the test is put back, whatever happened.
                Utils.SetRegistryValue("InstalledVersion", old);
                if (doc != null)
                    Host.Ide.Close(doc);
            }
        }

        [Fact]
        public void ProductInformationAddressNamesTheLicenceActionAndVersion()
        {
            var trial = V3sCore.License;
            // The trial's address carries its serial number, the trial action and its days left.
            Assert.Equal("http://www.hdl-tools.example/_splash.php?reference=" + trial.Data.SerialNumber + "&action=trial&info=30&version=2.4.1", WebHelper.GetSplashUrl(trial.ExpiresInDays));
            Assert.Equal("http://www.hdl-tools.example/_release_notes.php?version=2.4.1", WebHelper.GetUpdatedUrl());
            try
            {
                V3sCore.License = new License(LicenseOrigin.ExternalFile, UnsignedLicence(LicenseType.Professional, 10));
                Assert.Equal("http://www.hdl-tools.example/_splash.php?reference=P0000001&action=renew&info=" + V3sCore.License.ExpiresInDays + "&version=2.4.1", WebHelper.GetSplashUrl(V3sCore.License.ExpiresInDays));
                // int.MinValue gives an address with no action and no days.
                Assert.Equal("http://www.hdl-tools.example/_splash.php?reference=P0000001&version=2.4.1", WebHelper.GetSplashUrl(int.MinValue));
                V3sCore.License = null;
                // With no licence at all the action is nolicense.
                Assert.Equal("http://www.hdl-tools.example/_splash.php?reference=_00000000&action=nolicense&version=2.4.1", WebHelper.GetSplashUrl(int.MinValue));
            }
            finally
            {
                V3sCore.License = trial;
            }
        }
    }
}
