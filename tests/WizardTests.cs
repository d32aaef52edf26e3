/*
 * Drives the new-project wizard end to end on the shared host and checks what it reports and
 * writes. Each test calls Verbs.RunWizard through Run, then checks the summary text, the $items$
 * text and the list of template files the run added. Some tests then open the written project with
 * Open and check libraries, parse results, tasks or the Solution Explorer tree, and close the
 * solution in a finally block. The xUnit "Host" collection gives every test the same HostFixture,
 * and tests in one collection do not run in parallel.
 */
using System.IO;
using System.Linq;
using Microsoft.VisualStudio;
using Dravotro.Common;
using PrinoRia.ProjectPackage;
using V3sHost;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The new-project wizard as the template runs it: RunStarted, the steps of its window, the
    /// creators it joins, $items$ and the template files it lets through.
    /// </summary>
    [Collection("Host")]
    public class WizardTests
    {
        /// <summary>
        /// Fixture shared by the whole collection; every wizard run, dialog check and solution open
        /// goes through its Host.
        /// </summary>
        private readonly HostFixture _f;
        public WizardTests(HostFixture f) { _f = f; }

        /// <summary>
        /// Expected Content Include paths are joined with the platform separator, so "rtl" + S +
        /// "b.v" matches what the wizard writes on any OS.
        /// </summary>
        private static readonly string S = Path.DirectorySeparatorChar.ToString();

        /// <summary>
        /// The project name is always "Proj" here; kind picks the template, file is the project to
        /// import (null for plain templates), and import is the mode ("auto", "link" or "copy" in
        /// these tests).
        /// </summary>
        private Verbs.WizardRun Run(string dest, string kind, string file = null, string import = "auto")
            => Verbs.RunWizard(_f.Host, dest, "Proj", kind, file, import);

        /// <summary>
        /// Opens the project file the wizard wrote; the library files it writes anew are taken by
        /// the file poll here, as in ProjectTests.
        /// </summary>
        private V3sProjectNode Open(Verbs.WizardRun run)
        {
            // Opening the solution alone is not enough: the poll runs on the UI thread so the
            // library files written by the wizard are picked up before any checks.
            _f.Host.OpenSolution(run.ProjectFile);
            _f.Host.Ui.Invoke(FileWatcher.PollForChanges);
            // Single throws unless the solution holds exactly one project, so a wizard that wrote
            // two projects fails here.
            return (V3sProjectNode)_f.Host.Solution.Projects.Single();
        }

        [Fact]
        public void EmptyProjectHasNoFilesAndAddsNoTemplateFile()
        {
            // Files() with no entries is used as a fresh root; "Proj" under it is the destination
            // folder.
            var run = Run(Path.Combine(HostFixture.Files(), "Proj"), "empty");
            Assert.Contains("Empty Project", run.Summary);
            // An empty project still writes the TopLevelEntity element, but with no value and no
            // Content items.
            Assert.Contains("<TopLevelEntity></TopLevelEntity>", run.Items);
            Assert.DoesNotContain("<Content", run.Items);
            Assert.Empty(run.Added);
        }

        [Fact]
        public void HelloWorldProjectAddsHelloVhdWithItsTopLevelEntity()
        {
            var run = Run(Path.Combine(HostFixture.Files(), "Proj"), "hello");
            Assert.Contains("hello.vhd (work)", run.Summary);
            Assert.Contains("<TopLevelEntity>hello_world</TopLevelEntity>", run.Items);
            Assert.Contains("<Content Include=\"hello.vhd\">", run.Items);
            // Assert.Equal on arrays compares order, so hello.vhd must be the only added file.
            Assert.Equal(new[] { "hello.vhd" }, run.Added);
        }

        [Fact]
        public void SampleProjectOpensWithItsFiveFilesInTheirLibrariesParsedAndTopLevelEntityTop()
        {
            var dest = Path.Combine(HostFixture.Files(), "Proj");
            var run = Run(dest, "sample");
            Assert.Contains("clocking_lib.vhd (clocking_lib)", run.Summary);
            // Order matters here too: the five files must be added in exactly this sequence.
            Assert.Equal(new[] { "clocking_lib.vhd", "spi_lib.vhd", "spi.vhd", "top.vhd", "uart.v" }, run.Added);
            var project = Open(run);
            try
            {
                Assert.Equal("top", project.GetProjectProperty("TopLevelEntity"));
                // Each tuple pairs a file with the library it must land in; only the two *_lib
                // files leave work.
                foreach (var (file, library) in new[] { ("clocking_lib.vhd", "clocking_lib"), ("spi_lib.vhd", "spi_lib"), ("spi.vhd", "work"), ("top.vhd", "work"), ("uart.v", "work") })
                {
                    // The file name is the failure message, so a missing handler names the file
                    // that was not registered.
                    Assert.True(V3sCore.ScopeTreeManager.TryGetFile(Path.Combine(dest, file), out var handler), file);
                    Assert.Equal(library, handler.Library);
                    Assert.Empty(handler.FileScope.Tree.SyntaxErrors);
                }
                // Open, top is checked: what it uses from the other four files' libraries resolves.
                var top = _f.Host.Ide.Open(Path.Combine(dest, "top.vhd"));
                _f.Host.Ide.Settle();
                // No task-list entry may point at top.vhd once Settle returns, meaning its uses of
                // clocking_lib and spi_lib resolved.
                Assert.DoesNotContain(_f.Host.TaskList.Tasks, t => t.Document == top.Path);
                _f.Host.Ide.Close(top);
            }
            finally
            {
                // Closing in finally keeps a failed assertion from leaving the project open for
                // the next test on the shared host.
                _f.Host.CloseSolution();
            }
        }

        [Fact]
        public void QuartusImportReadsTheRevisionsFilesLibrariesAndTopLevelEntity()
        {
            // Files builds these relative paths with their contents under a new root and returns
            // it. The .qsf names a VHDL file under ext, a Verilog file reached through ../Proj and
            // so inside the destination, and an SDC file.
            var dir = HostFixture.Files(
                ("ext/top.qpf", "PROJECT_REVISION = \"top\"\n"),
                ("ext/top.qsf", "# settings\nset_global_assignment -name FAMILY \"Cyclone IV E\"\n"
                              + "set_global_assignment -name TOP_LEVEL_ENTITY blinky\n"
                              + "set_global_assignment -name VHDL_FILE src/a.vhd -library mylib\n"
                              + "set_global_assignment -name VERILOG_FILE ../Proj/rtl/b.v\n"
                              + "set_global_assignment -name SDC_FILE top.sdc\n"),
                ("ext/src/a.vhd", "entity a is end;"),
                ("Proj/rtl/b.v", "module b; endmodule"));
            var qpf = Path.Combine(dir, "ext", "top.qpf");

            var auto = Run(Path.Combine(dir, "Proj"), "quartus", qpf, "auto");
            Assert.Contains("<TopLevelEntity>blinky</TopLevelEntity>", auto.Items);
            // b.v counts as inside because its path resolves into Proj even though it is written
            // relative to ext.
            Assert.Contains("Files (1 inside, 2 outside the project folder)", auto.Summary);
            // The items also carry an entry typed ProjectFile.
            Assert.Contains("<ContentTypeProperty>ProjectFile</ContentTypeProperty>", auto.Items);
            Assert.Contains("<LibraryName>mylib</LibraryName>", auto.Items);
            // An inside file keeps its path relative to the project folder.
            Assert.Contains("<Content Include=\"rtl" + S + "b.v\">", auto.Items);
            Assert.Contains("<ContentTypeProperty>Verilog</ContentTypeProperty>", auto.Items);
            // The SDC file is dropped from the summary.
            Assert.DoesNotContain("top.sdc", auto.Summary);
            // Automatic links the folders of the files outside the project folder.
            Assert.Contains("ext\\\" />", auto.Items);
            Assert.Contains("src\\\" />", auto.Items);
            Assert.DoesNotContain(dir + "\\\" />", auto.Items);

            // Link mode keeps the libraries from the .qsf but writes no LinkedFolder entries at
            // all.
            var link = Run(Path.Combine(dir, "Proj"), "quartus", qpf, "link");
            Assert.Contains("<LibraryName>mylib</LibraryName>", link.Items);
            Assert.DoesNotContain("LinkedFolder", link.Items);
        }

        [Fact]
        public void AutomaticImportOpensWithTheLinkedFoldersFromTheCommonPathDown()
        {
            var dir = HostFixture.Files(
                ("ext/prj/top.qpf", "PROJECT_REVISION = \"top\"\n"),
                ("ext/prj/top.qsf", "set_global_assignment -name VHDL_FILE rtl/pkg/a.vhd\nset_global_assignment -name VERILOG_FILE ../ip/b.v\n"),
                ("ext/prj/rtl/pkg/a.vhd", "entity a is end;"),
                ("ext/ip/b.v", "module b; endmodule"));
            // a.vhd sits under ext/prj/rtl/pkg and b.v under ext/ip, so their deepest common
            // folder is ext, and the tree is linked from there down.
            var project = Open(Run(Path.Combine(dir, "Proj"), "quartus", Path.Combine(dir, "ext", "prj", "top.qpf")));
            try
            {
                var explorer = new SolutionExplorer(_f.Host, project);
                // Root children are compared in order by caption: the Libraries node comes first,
                // then the single linked folder ext.
                Assert.Equal(new[] { "Libraries", "ext" }, explorer.Children(VSConstants.VSITEMID_ROOT).Select(explorer.Caption));
                Assert.NotEqual(VSConstants.VSITEMID_NIL, explorer.Find("ext/prj/rtl/pkg/a.vhd"));
                Assert.NotEqual(VSConstants.VSITEMID_NIL, explorer.Find("ext/ip/b.v"));
            }
            finally
            {
                _f.Host.CloseSolution();
            }

            // Folders whose names only begin alike, ip1 and ip2, are linked from ext, not from a folder ip.
            dir = HostFixture.Files(
                ("ext/ip1/top.qpf", "PROJECT_REVISION = \"top\"\n"),
                ("ext/ip1/top.qsf", "set_global_assignment -name VHDL_FILE ../ip2/a.vhd\n"),
                ("ext/ip2/a.vhd", "entity a is end;"));
            // The common path is taken by whole folder names, not by characters: "ip1" and "ip2"
            // share "ip" as text, but their common folder is ext.
            var items = Run(Path.Combine(dir, "Proj"), "quartus", Path.Combine(dir, "ext", "ip1", "top.qpf")).Items;
            Assert.Contains("ext\\\" />", items);
            Assert.DoesNotContain("ip\\\" />", items);
        }

        [Fact]
        public void IseImportReadsFilesLibrariesAndTopLevelEntityInsideTheProjectFolder()
        {
            // The .xise sits in the destination folder itself, so every listed file is inside the
            // project folder. The library comes from the nested library element.
            var dir = HostFixture.Files(
                ("top.xise", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n"
                           + "<project xmlns=\"http://www.xilinx.com/XMLSchema\" xmlns:xil_pn=\"http://www.xilinx.com/XMLSchema\">\n"
                           + "  <files>\n"
                           + "    <file xil_pn:name=\"src/a.vhd\" xil_pn:type=\"FILE_VHDL\"><library xil_pn:name=\"mylib\"/></file>\n"
                           + "    <file xil_pn:name=\"b.v\" xil_pn:type=\"FILE_VERILOG\"/>\n"
                           + "    <file xil_pn:name=\"top.ucf\" xil_pn:type=\"FILE_UCF\"/>\n"
                           + "  </files>\n"
                           + "  <properties><property xil_pn:name=\"Implementation Top\" xil_pn:value=\"Architecture|top|rtl\"/></properties>\n"
                           + "</project>\n"),
                ("src/a.vhd", "entity a is end;"),
                ("b.v", "module b; endmodule"));

            // Copy mode with dest equal to the folder holding the .xise.
            var run = Run(dir, "ise", Path.Combine(dir, "top.xise"), "copy");
            // The top-level entity is the middle field of "Architecture|top|rtl".
            Assert.Contains("<TopLevelEntity>top</TopLevelEntity>", run.Items);
            Assert.Contains("Files (3 inside, 0 outside the project folder)", run.Summary);
            Assert.Contains("<Content Include=\"src" + S + "a.vhd\">", run.Items);
            Assert.Contains("<LibraryName>mylib</LibraryName>", run.Items);
            Assert.Contains("<Content Include=\"b.v\">", run.Items);
            // The UCF file is left out of the summary.
            Assert.DoesNotContain("top.ucf", run.Summary);
        }

        [Fact]
        public void VivadoImportResolvesFolderVariablesOfDesignAndSimulationSources()
        {
            // Per the file layout, $PPRDIR stands for the viv folder and $PSRCDIR for
            // viv/top.srcs. Both the design and simulation file sets are read, and the XDC file is
            // not.
            var dir = HostFixture.Files(
                ("viv/top.xpr", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n"
                              + "<Project Version=\"7\"><FileSets>\n"
                              + "  <FileSet Name=\"sources_1\" Type=\"DesignSrcs\" RelSrcDir=\"$PSRCDIR/sources_1\">\n"
                              + "    <File Path=\"$PPRDIR/rtl/a.vhd\"><FileInfo><Attr Name=\"Library\" Val=\"mylib\"/></FileInfo></File>\n"
                              + "    <File Path=\"$PSRCDIR/sources_1/new/b.v\"/>\n"
                              + "    <File Path=\"$PSRCDIR/sources_1/new/top.xdc\"/>\n"
                              + "    <Config><Option Name=\"TopModule\" Val=\"top\"/></Config>\n"
                              + "  </FileSet>\n"
                              + "  <FileSet Name=\"sim_1\" Type=\"SimulationSrcs\" RelSrcDir=\"$PSRCDIR/sim_1\">\n"
                              + "    <File Path=\"$PSRCDIR/sim_1/new/tb.vhd\"/>\n"
                              + "  </FileSet>\n"
                              + "</FileSets></Project>\n"),
                ("viv/rtl/a.vhd", "entity a is end;"),
                ("viv/top.srcs/sources_1/new/b.v", "module b; endmodule"),
                ("viv/top.srcs/sim_1/new/tb.vhd", "entity tb is end;"));

            var run = Run(Path.Combine(dir, "Proj"), "vivado", Path.Combine(dir, "viv", "top.xpr"), "link");
            Assert.Contains("<TopLevelEntity>top</TopLevelEntity>", run.Items);
            // With the destination outside viv and link mode, nothing counts as inside.
            Assert.Contains("Files (0 inside, 4 outside the project folder)", run.Summary);
            Assert.Contains("rtl\\a.vhd (mylib)", run.Summary);
            Assert.Contains("top.srcs\\sources_1\\new\\b.v\"", run.Items);
            Assert.Contains("top.srcs\\sim_1\\new\\tb.vhd\"", run.Items);
            Assert.DoesNotContain("top.xdc", run.Summary);
            // No folder variable may survive unresolved in the written items.
            Assert.DoesNotContain("$P", run.Items);
        }

        [Fact]
        public void BadProjectFilesAndAnEmptyNameBackOut()
        {
            // bad.xise stops mid-document, so it cannot be parsed; norev.qpf parses as text but
            // has no PROJECT_REVISION line.
            var dir = HostFixture.Files(("bad.xise", "<project><files>"), ("norev.qpf", "# no revision\n"));
            var dest = Path.Combine(dir, "Proj");

            // A path to a file that was never created backs out with the missing-file message.
            var missing = Run(dest, "quartus", Path.Combine(dir, "none.qpf"));
            Assert.True(missing.BackedOut);
            // Shown.Last() is the most recent dialog text.
            Assert.Equal("Project Creation Error: The specified file does not exist.", _f.Host.Dialogs.Shown.Last());

            var unreadable = Run(dest, "ise", Path.Combine(dir, "bad.xise"));
            Assert.True(unreadable.BackedOut);
            // StartsWith because the message goes on past this prefix.
            Assert.StartsWith("Project Creation Error: The project file could not be read.", _f.Host.Dialogs.Shown.Last());

            var norevision = Run(dest, "quartus", Path.Combine(dir, "norev.qpf"));
            Assert.True(norevision.BackedOut);
            Assert.Contains("Could not find PROJECT_REVISION", _f.Host.Dialogs.Shown.Last());

            // Pages that refuse their input show the summary in error mode: Finish stays disabled.
            var noFile = Run(dest, "quartus", "");
            Assert.True(noFile.BackedOut);
            Assert.False(noFile.FinishEnabled);
            Assert.Contains("No project file has been specified.", noFile.Summary);

            // RunWizard is called directly because Run always passes the name "Proj".
            var noName = Verbs.RunWizard(_f.Host, dest, "", "hello", null, "auto");
            Assert.True(noName.BackedOut);
            Assert.False(noName.FinishEnabled);
            Assert.Contains("The specified project name is invalid.", noName.Summary);
        }
    }
}
