/*
 * Drives Create Testbench end to end on a host that loads a real project file. Each test writes
 * VHDL sources and a project file into a fresh folder and opens it. It double-clicks a file node
 * so that its document is active, registers a handler that fills the testbench dialog, and sends
 * the custom command on the node. Results are checked in the written testbench, its simulator
 * script, the project tree and the log lines collected while the command runs. Three tests wrap
 * their body in KeepSettings so that stored dialog settings are restored, and every test closes
 * documents and the solution in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Dravotro.Common;
using Dravotro.Common.MPF;
using PrinoRia.Debug;
using PrinoRia.ProjectPackage;
using PrinoRia.ProjectPackage.ToolWindows;
using V3sHost;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Create Testbench from Solution Explorer: the command on a file node shows the testbench
    /// dialog, and V3sCreateTestbench writes the testbench and its ModelSim script.
    /// </summary>
    [Collection("Host")]
    public class TestbenchTests
    {
        private readonly HostFixture _f;
        public TestbenchTests(HostFixture f) { _f = f; }

        /// <summary>
        /// Command id within V3sGuids.GuidV3sCustomCommands; CreateOn sends it to the chosen file
        /// node.
        /// </summary>
        private const uint CreateTestbenchCommand = 0x004;

        /// <summary>
        /// A project with an entity with generics (one without a default), a clock, a reset, an
        /// input and an output, in library mylib, using a package of another file, and that
        /// package's file.
        /// </summary>
        private static string WriteProject()
        {
            // HostFixture.Files returns the folder the listed files are written into, and their
            // relative paths give the layout: counter.vhd and consts.vhd land in proj/rtl beside
            // the project file written below. STEP has no default, which the first test expects to
            // become 0 in the testbench.
            var dir = HostFixture.Files(
                ("proj/rtl/counter.vhd", "library ieee;\nuse ieee.std_logic_1164.all;\nuse ieee.numeric_std.all;\nlibrary mylib;\nuse mylib.consts.all;\n\n"
                    + "entity counter is\n  generic (WIDTH : integer := 8; STEP : natural);\n"
                    + "  port (clk : in std_logic; rst : in std_logic; en : in std_logic; count : out unsigned(WIDTH - 1 downto 0));\nend entity counter;\n\n"
                    + "architecture rtl of counter is\nbegin\nend architecture rtl;\n"),
                ("proj/rtl/consts.vhd", "package consts is\n  constant MAX : integer := 10;\nend package consts;\n"));
            // Both Content items carry LibraryName mylib. That is why the dialog offers
            // mylib.counter and the script creates and maps library mylib.
            var file = Path.Combine(dir, "proj", "demo.v3sproj");
            File.WriteAllText(file, @"<?xml version=""1.0"" encoding=""utf-8""?>
<Project ToolsVersion=""4.0"" xmlns=""http://schemas.microsoft.com/developer/msbuild/2003"">
  <PropertyGroup>
    <V3S-Project-Name>Demo</V3S-Project-Name>
  </PropertyGroup>
  <ItemGroup>
    <Content Include=""rtl\counter.vhd""><LibraryName>mylib</LibraryName></Content>
    <Content Include=""rtl\consts.vhd""><LibraryName>mylib</LibraryName></Content>
  </ItemGroup>
  <ItemGroup>
    <Folder Include=""rtl\"" />
  </ItemGroup>
</Project>
");
            // Callers derive the rtl and sim folders from this project file path.
            return file;
        }

        /// <summary>
        /// Opens the project, double-clicks the file node (so its document is the active one) and
        /// sends the testbench command on it; the dialog goes to the handler. The log messages.
        /// </summary>
        private List<string> CreateOn(SolutionExplorer explorer, string node, Action<CreateTestbench> dialog)
        {
            // Lines are stored as "Priority: Message", the form the tests look for, e.g. "Info:
            // CreateTestbench(): User cancelled, existing files shall not be overwritten!".
            var log = new List<string>();
            EventHandler<V3sLogEventArgs> listener = (s, e) => log.Add(e.Priority + ": " + e.Message);
            // The listener is attached only for this one command. The finally detaches it even
            // when an assertion fails, so later tests neither add to this list nor see its
            // messages.
            V3sCore.Log.Logger += listener;
            try
            {
                uint id = explorer.Find(node);
                // Double-clicking first opens the file, making its document the active one before
                // the command runs; Settle follows each IDE step before the next one.
                Assert.Equal(VSConstants.S_OK, explorer.DoubleClick(id));
                _f.Host.Ide.Settle();
                // The handler is registered before the command because the dialog is shown while
                // the command runs.
                _f.Host.Dialogs.Handle(dialog);
                // S_OK is asserted even in the refused and cancelled cases below; those outcomes
                // show only in the log and on disk.
                Assert.Equal(VSConstants.S_OK, explorer.Command(id, V3sGuids.GuidV3sCustomCommands, CreateTestbenchCommand));
                _f.Host.Ide.Settle();
            }
            finally
            {
                V3sCore.Log.Logger -= listener;
            }
            return log;
        }

        private SolutionExplorer Open(string file)
        {
            // A file-watcher poll runs on the UI thread right after the load so that files changed
            // during opening are taken in now rather than on a later poll.
            _f.Host.OpenSolution(file);
            _f.Host.Ui.Invoke(FileWatcher.PollForChanges);
            _f.Host.Ide.Settle();
            // Single throws unless the solution holds exactly one project, which every project
            // written here does.
            return new SolutionExplorer(_f.Host, _f.Host.Solution.Projects.Single());
        }

        private void Close()
        {
            // The loop runs over a copy of the open documents, so it does not depend on Documents
            // staying unchanged while each one is closed.
            _f.Host.Ide.Documents.ToList().ForEach(_f.Host.Ide.Close);
            _f.Host.CloseSolution();
        }

        /// <summary>
        /// Accepts the dialog with an empty set of field values, so the test relies on the values
        /// the dialog itself offers.
        /// </summary>
        private static void Confirm(CreateTestbench form) => Verbs.FillTestbenchDialog(form, new Dictionary<string, string>());

        /// <summary>
        /// Runs the body and then puts back the settings the dialog stored.
        /// </summary>
        private void KeepSettings(Action body)
        {
            // The undo point is taken on the UI thread before the body. In finally the changes are
            // undone, the point is dropped and the settings are saved, so the store holds the
            // restored values even when the body throws.
            _f.Host.Ui.Invoke(() => V3sCore.Settings.CreateUndoPoint());
            try
            {
                body();
            }
            finally
            {
                _f.Host.Ui.Invoke(() =>
                {
                    V3sCore.Settings.UndoChanges();
                    V3sCore.Settings.DiscardUndoPoint();
                    V3sCore.Settings.SaveToStore();
                });
            }
        }

        /// <summary>
        /// The testbench with its indentation (levels of the VHDL tab size, which a settings import
        /// of another test may have changed) as four spaces a level.
        /// </summary>
        private string ReadTestbench(string path)
        {
            // The VHDL tab size is a shared setting, so leading spaces are converted to levels and
            // rebuilt as four spaces each. With tab 2, a line with 4 leading spaces becomes 8
            // spaces; a line with 3 spaces becomes 4, because of integer division. Carriage
            // returns are removed so that expected strings can use \n alone.
            int tab = _f.Host.Ui.Invoke(() => V3sCore.Settings.Vhdl.TabSize);
            return string.Join("\n", File.ReadAllText(path).Replace("\r", "").Split('\n').Select(line =>
            {
                var text = line.TrimStart(' ');
                return new string(' ', (line.Length - text.Length) / tab * 4) + text;
            }));
        }

        /// <summary>
        /// Searches the form's nested controls by name. Single throws unless exactly one control
        /// matches, and the cast throws if that control is of another type.
        /// </summary>
        private static T Control<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        [Fact]
        public void TheCommandOnAnEntitysFileWritesAFormattedTestbenchAndItsScriptIntoSimAndAddsItToTheProject()
        {
            var file = WriteProject();
            // sim is proj/rtl/sim, the folder under the entity's file; the script's "../" paths
            // are relative to it.
            var sim = Path.Combine(Path.GetDirectoryName(file), "rtl", "sim");
            var explorer = Open(file);
            try
            {
                string offered = null;
                CreateOn(explorer, "rtl/counter.vhd", form =>
                {
                    // Reads the entity, testbench name, clock and reset fields before confirming.
                    // The expected text shows the library-qualified entity, the name with _tb
                    // appended, and the ports clk and rst picked as clock and reset.
                    offered = string.Join(" ", new[] { "cboEntity", "txtName", "cboClock", "cboReset" }.Select(n => form.Controls.Find(n, true).Single().Text));
                    Confirm(form);
                });
                Assert.Equal("mylib.counter counter_tb clk rst", offered);

                var vhd = ReadTestbench(Path.Combine(sim, "counter_tb.vhd"));
                Assert.StartsWith("library ieee;\n    use ieee.std_logic_1164.all;\n    use ieee.numeric_std.all;\n", vhd);
                Assert.Contains("\nlibrary mylib;\n", vhd);
                Assert.Contains("\nentity counter_tb is\nend entity counter_tb;\n", vhd);
                // WIDTH keeps its default 8, and STEP, which has none, is given 0.
                Assert.Contains("\n    constant WIDTH: integer := 8;\n    constant STEP: natural := 0;\n", vhd);
                // After the clock and reset constants, each port becomes a signal of the same
                // type, in port order, including count with its WIDTH-based range.
                Assert.Contains("\n    constant CLK_PERIOD: time := 40 ns;\n    constant RST_HOLD_DURATION: time := 200 ns;\n"
                    + "    signal clk: std_logic;\n    signal rst: std_logic;\n    signal en: std_logic;\n    signal count: unsigned(WIDTH - 1 downto 0);\nbegin\n", vhd);
                Assert.Contains("\n    counter_inst: entity mylib.counter\n        generic map (\n            WIDTH => WIDTH,\n", vhd);
                Assert.Contains("            count => count\n        );\n", vhd);
                Assert.Contains("\n    clock_p: process is\n    begin\n        clk <= '0';\n        wait for CLK_PERIOD / 2;\n", vhd);
                // Reset is active high here: it is driven '1', held for RST_HOLD_DURATION, then
                // released on the next rising clock edge.
                Assert.Contains("\n    reset_p: process is\n    begin\n        rst <= '1';\n        wait for RST_HOLD_DURATION;\n        wait until rising_edge(clk);\n        rst <= '0';\n", vhd);
                Assert.Contains("\n    stimuli_p: process is\n    begin\n        wait;\n    end process;\nend architecture sim;", vhd);

                // The script compiles consts.vhd before counter.vhd, which uses it, and the
                // testbench last, with paths relative to sim; it maps mylib onto work. The wave
                // list adds the testbench signals and then /counter_inst.
                Assert.Equal("vlib work\nvlib mylib\nvmap mylib work\n\nvcom -2008 \"../consts.vhd\"\nvcom -2008 \"../counter.vhd\"\nvcom -2008 \"counter_tb.vhd\"\n\n"
                    + "vsim counter_tb\n\nadd wave *\nadd wave -divider\nadd wave /counter_inst/*\nadd wave -divider\n\nrun -all\n",
                    File.ReadAllText(Path.Combine(sim, "counter_tb.do")).Replace("\r", ""));

                // The new file must appear as a project node under rtl/sim and be known to the
                // scope tree.
                Assert.NotEqual(VSConstants.VSITEMID_NIL, explorer.Find("rtl/sim/counter_tb.vhd"));
                Assert.True(V3sCore.ScopeTreeManager.TryGetFile(Path.Combine(sim, "counter_tb.vhd"), out _));
                // A null file name saves to the project's own file. Its content then shows the
                // testbench item with library work.
                Assert.Equal(VSConstants.S_OK, _f.Host.Ui.Invoke(() => ((IPersistFileFormat)explorer.Project).Save(null, 1, 0)));
                Assert.Matches(@"<Content Include=""rtl[/\\]sim[/\\]counter_tb\.vhd"">\s*<LibraryName>work</LibraryName>", File.ReadAllText(file));
            }
            finally
            {
                Close();
            }
        }

        [Fact]
        public void AnExistingTestbenchIsOverwrittenOnlyWhenTheUserAgrees()
        {
            var file = WriteProject();
            // A file of the user's own is put where the testbench would go, so that the overwrite
            // question is asked.
            var tb = Path.Combine(Path.GetDirectoryName(file), "rtl", "sim", "counter_tb.vhd");
            Directory.CreateDirectory(Path.GetDirectoryName(tb));
            File.WriteAllText(tb, "-- mine\n");
            var explorer = Open(file);
            try
            {
                // The No answer is queued before the command. The question lists the testbench and
                // then its .do script; the user's file stays as it was and no script is written.
                _f.Host.Dialogs.Answer(DialogResult.No);
                var log = CreateOn(explorer, "rtl/counter.vhd", Confirm);
                Assert.Contains("Info: CreateTestbench(): User cancelled, existing files shall not be overwritten!", log);
                Assert.Contains("Overwrite Files?: Shall existing files be overwritten?\n" + tb + "\n" + Path.ChangeExtension(tb, ".do"), _f.Host.Dialogs.Shown);
                Assert.Equal("-- mine\n", File.ReadAllText(tb));
                Assert.False(File.Exists(Path.ChangeExtension(tb, ".do")));

                // Yes overwrites; made again, the testbench stays one node of the project.
                _f.Host.Dialogs.Answer(DialogResult.Yes);
                CreateOn(explorer, "rtl/counter.vhd", Confirm);
                Assert.Contains("entity counter_tb is", File.ReadAllText(tb));
                // After two overwriting runs, rtl/sim still has exactly one child node.
                _f.Host.Dialogs.Answer(DialogResult.Yes);
                CreateOn(explorer, "rtl/counter.vhd", Confirm);
                Assert.Single(explorer.Children(explorer.Find("rtl/sim")));
            }
            finally
            {
                Close();
            }
        }

        [Fact]
        public void AFileWithoutAnEntityIsRefused()
        {
            var file = WriteProject();
            var explorer = Open(file);
            try
            {
                KeepSettings(() =>
                {
                    // Starts at 0 so that -1 can only come from the dialog: the entity box has no
                    // selection for consts.vhd, which holds only a package.
                    int selected = 0;
                    var log = CreateOn(explorer, "rtl/consts.vhd", form =>
                    {
                        selected = Control<ComboBox>(form, "cboEntity").SelectedIndex;
                        Confirm(form);
                    });
                    Assert.Equal(-1, selected);
                    // Confirming anyway logs an error, and no sim folder is created.
                    Assert.Contains("Error: CreateTestbench(): Invalid arguments (entity or name are invalid).", log);
                    Assert.False(Directory.Exists(Path.Combine(Path.GetDirectoryName(file), "rtl", "sim")));
                });
            }
            finally
            {
                Close();
            }
        }

        [Fact]
        public void ADutsInstancesAreCompiledFirstAndTheirWavesAddedDownToTheWaveDepth()
        {
            // A chain in library work: top instantiates sub as u1, and sub instantiates leaf as
            // u2. The files sit beside the project, so the script goes to proj/sim.
            var dir = HostFixture.Files(
                ("proj/top.vhd", "entity top is\n  port (a : in bit);\nend entity top;\n\narchitecture rtl of top is\nbegin\n  u1: entity work.sub port map (a => a);\nend architecture rtl;\n"),
                ("proj/sub.vhd", "entity sub is\n  port (a : in bit);\nend entity sub;\n\narchitecture rtl of sub is\nbegin\n  u2: entity work.leaf;\nend architecture rtl;\n"),
                ("proj/leaf.vhd", "entity leaf is\nend entity leaf;\n\narchitecture rtl of leaf is\nbegin\nend architecture rtl;\n"));
            var file = Path.Combine(dir, "proj", "demo.v3sproj");
            File.WriteAllText(file, @"<?xml version=""1.0"" encoding=""utf-8""?>
<Project ToolsVersion=""4.0"" xmlns=""http://schemas.microsoft.com/developer/msbuild/2003"">
  <ItemGroup>
    <Content Include=""top.vhd"" />
    <Content Include=""sub.vhd"" />
    <Content Include=""leaf.vhd"" />
  </ItemGroup>
</Project>
");
            var explorer = Open(file);
            try
            {
                KeepSettings(() =>
                {
                    CreateOn(explorer, "top.vhd", form =>
                    {
                        // With wave depth 2, the script adds waves for the testbench, /top_inst
                        // and /top_inst/u1, but not for u2 inside u1. Compile order is leaf, sub,
                        // top and then the testbench, each unit before its user.
                        Control<NumericUpDown>(form, "nudWaveDepth").Value = 2;
                        Confirm(form);
                    });
                    Assert.Equal("vlib work\n\nvcom -2008 \"../leaf.vhd\"\nvcom -2008 \"../sub.vhd\"\nvcom -2008 \"../top.vhd\"\nvcom -2008 \"top_tb.vhd\"\n\nvsim top_tb\n\n"
                        + "add wave *\nadd wave -divider\nadd wave /top_inst/*\nadd wave -divider\nadd wave /top_inst/u1/*\nadd wave -divider\n\nrun -all\n",
                        File.ReadAllText(Path.Combine(dir, "proj", "sim", "top_tb.do")).Replace("\r", ""));
                });
            }
            finally
            {
                Close();
            }
        }

        [Fact]
        public void WithoutAClockAnActiveLowResetIsReleasedAfterItsHoldTimeAndATestbenchOutsideTheProjectHangsUnderTheProject()
        {
            var file = WriteProject();
            // Files with no entries yields an empty folder outside the project; it is used as the
            // testbench location.
            var outside = HostFixture.Files();
            var explorer = Open(file);
            try
            {
                KeepSettings(() =>
                {
                    CreateOn(explorer, "rtl/counter.vhd", form =>
                    {
                        Control<TextBox>(form, "txtLocation").Text = outside;
                        Control<CheckBox>(form, "chkResetActiveLow").Checked = true;
                        // An unreadable period becomes 0 ns.
                        Control<TextBox>(form, "txtResetPeriod").Text = "long";
                        // Setting clock to none removes the clock constant and process. The
                        // active-low reset is driven '0', held for 0 ns, driven '1' and then
                        // waits, with no clock edge to wait for.
                        Verbs.FillTestbenchDialog(form, new Dictionary<string, string> { ["clock"] = "none" });
                    });
                    var vhd = ReadTestbench(Path.Combine(outside, "counter_tb.vhd"));
                    Assert.DoesNotContain("CLK_PERIOD", vhd);
                    Assert.DoesNotContain("clock_p", vhd);
                    Assert.Contains("\n    constant RST_HOLD_DURATION: time := 0 ns;\n", vhd);
                    Assert.Contains("\n    reset_p: process is\n    begin\n        rst <= '0';\n        wait for RST_HOLD_DURATION;\n        rst <= '1';\n        wait;\n", vhd);
                    // Although written outside the project folder, the testbench becomes a node
                    // found at the project's root.
                    Assert.NotEqual(VSConstants.VSITEMID_NIL, explorer.Find("counter_tb.vhd"));
                });
            }
            finally
            {
                Close();
            }
        }
    }
}
