/*
 * Each test writes a fresh project tree to disk with WriteProject and opens it with Open. It then
 * drives Solution Explorer, the Add Item dialog, message boxes and the Properties window through
 * the shared host. Finally it checks the node tree, the parser's scope tree and, after Save, the
 * text of the project file. Tests that check what persists call Save, close, and reopen the same
 * file, so the second load sees only what was written. Every test ends with CloseSolution, mostly
 * in a finally block, so the shared host is left without an open solution for the next test.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Dravotro.Common;
using Dravotro.Common.MPF;
using Dravotro.Core.Types;
using PrinoRia.ProjectPackage;
using V3sHost;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The .v3sproj project system as the IDE drives it: the solution opens the project through
    /// the package's factory, Solution Explorer and the Properties window act on its nodes.
    /// </summary>
    [Collection("Host")]
    public class ProjectTests
    {
        /// <summary>
        /// The fixture xUnit injects for the "Host" collection; the same instance serves every test
        /// in that collection, so anything a test leaves open in it carries over.
        /// </summary>
        private readonly HostFixture _f;
        public ProjectTests(HostFixture f) { _f = f; }

        /// <summary>
        /// Used to build the exact Include text the saved project file is expected to hold for
        /// virtual folders, whose paths end in a separator, e.g. "Design" + S.
        /// </summary>
        private static readonly char S = Path.DirectorySeparatorChar;

        /// <summary>
        /// A project folder "proj" with a VHDL file at the top, one in a virtual folder, a Verilog
        /// file in a plain folder, and a linked folder "ext/ip" beside the project folder; written
        /// as if at movedFrom, if given.
        /// </summary>
        private static string WriteProject(string movedFrom = null)
        {
            // The returned directory is the root of the written tree: the project lives in
            // dir/proj and the linked folder in dir/ext/ip, one level above the project folder.
            var dir = HostFixture.Files(
                ("proj/top.vhd", "library ieee;\nuse ieee.std_logic_1164.all;\nentity top is\n  port (clk : in std_logic);\nend entity;\n"),
                ("proj/src/counter.vhd", "entity counter is\nend entity;\n"),
                ("proj/rtl/uart.v", "module uart(input clk);\nendmodule\n"),
                ("ext/ip/fifo.vhd", "entity fifo is\nend entity;\n"));
            // The absolute path recorded for the linked folder. With movedFrom set it points under
            // movedFrom rather than where the files were written, so only the RelativePath
            // "../ext/ip/" matches the real place.
            var ext = Path.Combine(movedFrom ?? dir, "ext", "ip");
            var file = Path.Combine(dir, "proj", "demo.v3sproj");
            // In the project file, top.vhd carries an explicit content type and library, and
            // counter.vhd lives in src on disk but shows under the virtual folder Design\RTL\.
            // uart.v has no metadata, and fifo.vhd lies outside the project, tied to the linked
            // folder. ProjectFolder is written only when movedFrom is given, and then names the
            // old project folder.
            File.WriteAllText(file, $@"<?xml version=""1.0"" encoding=""utf-8""?>
<Project ToolsVersion=""4.0"" xmlns=""http://schemas.microsoft.com/developer/msbuild/2003"">
  <PropertyGroup>
    <TopLevelEntity>top</TopLevelEntity>
    <V3S-Project-Name>Demo</V3S-Project-Name>{(movedFrom == null ? "" : "\n    <ProjectFolder>" + Path.Combine(movedFrom, "proj") + "</ProjectFolder>")}
  </PropertyGroup>
  <ItemGroup>
    <Content Include=""top.vhd""><ContentTypeProperty>Vhdl</ContentTypeProperty><LibraryName>work</LibraryName></Content>
    <Content Include=""src\counter.vhd""><VirtualFolder>Design\RTL\</VirtualFolder></Content>
    <Content Include=""rtl\uart.v"" />
    <Content Include=""..\ext\ip\fifo.vhd""><LinkedFolder>{ext}</LinkedFolder></Content>
  </ItemGroup>
  <ItemGroup>
    <LinkedFolder Include=""{ext}""><RelativePath>../ext/ip/</RelativePath></LinkedFolder>
    <VirtualFolder Include=""Design\RTL\"" />
    <Folder Include=""rtl\"" />
  </ItemGroup>
</Project>
");
            // Callers take this file's directory as the project folder.
            return file;
        }

        /// <summary>
        /// Accepts either a .sln or a .v3sproj path. Single() throws unless the loaded solution
        /// holds exactly one project.
        /// </summary>
        private (V3sProjectNode project, SolutionExplorer explorer) Open(string path)
        {
            _f.Host.OpenSolution(path);
            // Loading a project writes the library files anew. The package's file poll, every 5 s,
            // would find them changed in the middle of a later test, so the change is taken here.
            _f.Host.Ui.Invoke(FileWatcher.PollForChanges);
            // The cast holds only for a node created by the package's factory; any other project
            // type throws InvalidCastException.
            var project = (V3sProjectNode)_f.Host.Solution.Projects.Single();
            return (project, new SolutionExplorer(_f.Host, project));
        }

        /// <summary>
        /// True only when the scope tree knows the path and has built a FileScope for it, so a file
        /// that is registered but not yet parsed counts as false. The path must be in the form the
        /// scope tree keys on, which is why callers normalise paths containing "..".
        /// </summary>
        private static bool Parsed(string path) => V3sCore.ScopeTreeManager.TryGetFile(path, out var file) && file.FileScope != null;

        /// <summary>
        /// IPersistFileFormat.Save with a null file name saves to the project's current file; it
        /// runs on the UI thread like the other node calls.
        /// </summary>
        private void Save(ProjectNode project) => _f.Host.Ui.Invoke(() => ((IPersistFileFormat)project).Save(null, 1, 0));

        [Fact]
        public void OpeningAProjectShowsItsFoldersLibrariesAndFilesAndParsesThem()
        {
            var file = WriteProject();
            var dir = Path.GetDirectoryName(file);
            var (project, explorer) = Open(file);
            try
            {
                // Nothing in the project file lists a library; the Libraries node and its files
                // come from loading itself.
                Assert.NotEqual(VSConstants.VSITEMID_NIL, explorer.Find("Libraries/std_logic_1164.vhd"));
                Assert.Equal("IEEE", explorer.Properties(explorer.Find("Libraries/std_logic_1164.vhd")).rows.Single(r => r.name == "Library").value);
                Assert.NotEqual(VSConstants.VSITEMID_NIL, explorer.Find("Libraries/standard.vhd"));
                Assert.NotEqual(VSConstants.VSITEMID_NIL, explorer.Find("Design/RTL/counter.vhd"));
                Assert.NotEqual(VSConstants.VSITEMID_NIL, explorer.Find("rtl/uart.v"));
                Assert.NotEqual(VSConstants.VSITEMID_NIL, explorer.Find("ip/fifo.vhd"));
                // The expected root order is: Libraries, the plain folder, the linked folder
                // (shown by its last segment "ip"), the virtual folder, then files.
                Assert.Equal(new[] { "Libraries", "rtl", "ip", "Design", "top.vhd" }, explorer.Children(VSConstants.VSITEMID_ROOT).Select(explorer.Caption));
                // The fifo path goes through "..", so it is normalised before the lookup in
                // Parsed.
                foreach (var path in new[] { Path.Combine(dir, "top.vhd"), Path.Combine(dir, "src", "counter.vhd"), Path.Combine(dir, "..", "ext", "ip", "fifo.vhd") })
                    Assert.True(Parsed(Path.GetFullPath(path)), path);
                // uart.v has no content-type metadata in the project file, yet it must be classed
                // as Verilog and parsed.
                Assert.True(V3sCore.ScopeTreeManager.TryGetFile(Path.Combine(dir, "rtl", "uart.v"), out var uart) && uart.HdlLanguage == HdlLanguageType.Verilog && uart.FileScope != null);
                Assert.False(project.HasBeenMoved);
                // No ProjectFolder is stored here, yet the property reports the folder the project
                // was opened from.
                Assert.Equal(dir, project.GetProjectProperty("ProjectFolder"));
            }
            finally
            {
                // The solution is closed before the project file is rewritten on disk, so the
                // second Open loads the edited text.
                _f.Host.CloseSolution();
            }
            // A file's linked folder that has no item of its own is made, and the file goes into it.
            File.WriteAllLines(file, File.ReadAllLines(file).Where(l => !l.Contains("<LinkedFolder Include")));
            (project, explorer) = Open(file);
            try
            {
                // fifo.vhd still lands under "ip", now built from its LinkedFolder metadata alone.
                Assert.NotEqual(VSConstants.VSITEMID_NIL, explorer.Find("ip/fifo.vhd"));
            }
            finally
            {
                _f.Host.CloseSolution();
            }
        }

        [Fact]
        public void AMovedProjectIsDetectedAndFindsItsLinkedFolderAtTheNewPlace()
        {
            // The project file records paths under a temp folder the tree was never written to,
            // while the files sit at the real location.
            var file = WriteProject(movedFrom: Path.Combine(Path.GetTempPath(), "v3s-elsewhere"));
            var (project, explorer) = Open(file);
            try
            {
                // The recorded ProjectFolder differs from the folder the file was opened from, so
                // the project reports itself moved and the property takes the real folder.
                Assert.True(project.HasBeenMoved);
                Assert.Equal(Path.GetDirectoryName(file), project.GetProjectProperty("ProjectFolder"));
                var fifo = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", "ext", "ip", "fifo.vhd"));
                // NodeFromItemId runs on the UI thread. The node's Url must be the file's real
                // place, reached through the relative path, not the stale absolute one.
                Assert.Equal(fifo, _f.Host.Ui.Invoke(() => project.NodeFromItemId(explorer.Find("ip/fifo.vhd")).Url));
                Assert.True(Parsed(fifo));
            }
            finally
            {
                _f.Host.CloseSolution();
            }
        }

        [Fact]
        public void ClosingTheSolutionDropsTheProjectsFilesButNotTheLibraries()
        {
            var file = WriteProject();
            // A minimal solution whose project entry carries the package factory's GUID as its
            // project type, so the host loads demo.v3sproj through that factory.
            var sln = Path.Combine(Path.GetDirectoryName(file), "demo.sln");
            File.WriteAllText(sln, "Microsoft Visual Studio Solution File, Format Version 12.00\n"
                + "Project(\"{" + V3sGuids.GuidV3sProjectFactory + "}\") = \"demo\", \"demo.v3sproj\", \"{11111111-2222-3333-4444-555555555555}\"\nEndProject\n");
            var (project, _) = Open(sln);
            var top = Path.Combine(Path.GetDirectoryName(file), "top.vhd");
            // numeric_std sits among the shared library files under the roaming folder, not in the
            // project tree.
            var library = Path.Combine(V3sConstants.RoamingFolder, "numeric_std.vhd");
            Assert.Equal("demo", _f.Host.Ide.Dte.Automation.Solution.Projects.Item(1).Name);
            Assert.True(Parsed(top));
            _f.Host.CloseSolution();
            // Closing drops project files from the scope tree but keeps the library files, and no
            // project remains in automation.
            Assert.False(V3sCore.ScopeTreeManager.TryGetFile(top, out _));
            Assert.True(V3sCore.ScopeTreeManager.TryGetFile(library, out _));
            Assert.Equal(0, _f.Host.Ide.Dte.Automation.Solution.Projects.Count);
        }

        [Fact]
        public void AddedFilesAndFilesFromATemplateAreParsedAtOnce()
        {
            var file = WriteProject();
            var dir = Path.GetDirectoryName(file);
            // A separate tree holding an existing file to add and a template whose $entity$
            // markers are to be replaced.
            var outside = HostFixture.Files(("extra.vhd", "entity extra is\nend entity;\n"), ("NewFile.vhd", "entity $entity$ is\nend entity $entity$;\n"));
            var (project, explorer) = Open(file);
            try
            {
                // The dialog answer is set before the command is issued: open an existing file
                // from outside, which the command adds at the project root.
                _f.Host.AddItemDialog.Choose(VSADDITEMOPERATION.VSADDITEMOP_OPENFILE, null, Path.Combine(outside, "extra.vhd"));
                Assert.Equal(VSConstants.S_OK, explorer.Command(VSConstants.VSITEMID_ROOT, VSConstants.GUID_VSStandardCommandSet97, (uint)VSConstants.VSStd97CmdID.AddExistingItem));
                // Cloning the template as alu_core.vhd must replace $entity$ with the new file's
                // base name.
                _f.Host.AddItemDialog.Choose(VSADDITEMOPERATION.VSADDITEMOP_CLONEFILE, "alu_core.vhd", Path.Combine(outside, "NewFile.vhd"));
                Assert.Equal(VSConstants.S_OK, explorer.Command(VSConstants.VSITEMID_ROOT, VSConstants.GUID_VSStandardCommandSet97, (uint)VSConstants.VSStd97CmdID.AddNewItem));
                // "2nd-stage" is not a plain VHDL identifier because it starts with a digit and
                // holds a hyphen, so it must be written as the extended identifier \2nd-stage\.
                _f.Host.AddItemDialog.Choose(VSADDITEMOPERATION.VSADDITEMOP_CLONEFILE, "2nd-stage.vhd", Path.Combine(outside, "NewFile.vhd"));
                Assert.Equal(VSConstants.S_OK, explorer.Command(VSConstants.VSITEMID_ROOT, VSConstants.GUID_VSStandardCommandSet97, (uint)VSConstants.VSStd97CmdID.AddNewItem));
                // Lets queued IDE work finish before parse state and open documents are checked.
                _f.Host.Ide.Settle();

                Assert.True(Parsed(Path.Combine(dir, "extra.vhd")));
                // Files added without a library setting are put in "work".
                Assert.Equal("work", V3sCore.ScopeTreeManager.GetFile(Path.Combine(dir, "extra.vhd")).Library);
                var alu = Path.Combine(dir, "alu_core.vhd");
                Assert.Contains("entity alu_core is", File.ReadAllText(alu));
                Assert.True(Parsed(alu));
                Assert.Equal("work", V3sCore.ScopeTreeManager.GetFile(alu).Library);
                // The new file from the template is opened in an editor.
                Assert.NotNull(_f.Host.Ide.Find(alu));
                Assert.Contains("entity \\2nd-stage\\ is", File.ReadAllText(Path.Combine(dir, "2nd-stage.vhd")));
                Save(project);
                var saved = File.ReadAllText(file);
                Assert.Contains("Include=\"extra.vhd\"", saved);
                Assert.Contains("Include=\"alu_core.vhd\"", saved);
            }
            finally
            {
                // Documents opened by AddNewItem are closed before the solution.
                _f.Host.Ide.Documents.ToList().ForEach(_f.Host.Ide.Close);
                _f.Host.CloseSolution();
            }
        }

        [Fact]
        public void AddNewItemRefusesAFileOfTheProjectAndAsksBeforeReplacingOneOnDisk()
        {
            var file = WriteProject();
            var dir = Path.GetDirectoryName(file);
            // A file on disk in the project folder that the project does not list.
            File.WriteAllText(Path.Combine(dir, "spare.vhd"), "-- mine\n");
            var template = Path.Combine(HostFixture.Files(("NewFile.vhd", "entity $entity$ is\nend entity;\n")), "NewFile.vhd");
            var (project, explorer) = Open(file);
            try
            {
                // top.vhd is already a project item, so the add is refused with the "File Already
                // In Project" message and no answer is needed.
                _f.Host.AddItemDialog.Choose(VSADDITEMOPERATION.VSADDITEMOP_CLONEFILE, "top.vhd", template);
                Assert.NotEqual(VSConstants.S_OK, explorer.Command(VSConstants.VSITEMID_ROOT, VSConstants.GUID_VSStandardCommandSet97, (uint)VSConstants.VSStd97CmdID.AddNewItem));
                // Answers No to the overwrite question that the next add, of spare.vhd, raises;
                // the answer must be queued before the command.
                _f.Host.Dialogs.Answer(DialogResult.No);
                _f.Host.AddItemDialog.Choose(VSADDITEMOPERATION.VSADDITEMOP_CLONEFILE, "spare.vhd", template);
                Assert.NotEqual(VSConstants.S_OK, explorer.Command(VSConstants.VSITEMID_ROOT, VSConstants.GUID_VSStandardCommandSet97, (uint)VSConstants.VSStd97CmdID.AddNewItem));

                // Neither refused add touched the disk or the tree: both files keep their content,
                // and top.vhd stays the only .vhd at the root.
                Assert.Contains("entity top is", File.ReadAllText(Path.Combine(dir, "top.vhd")));
                Assert.Equal("-- mine\n", File.ReadAllText(Path.Combine(dir, "spare.vhd")));
                Assert.Equal(new[] { "top.vhd" }, explorer.Children(VSConstants.VSITEMID_ROOT).Select(explorer.Caption).Where(c => c.EndsWith(".vhd")));
                Assert.Contains(_f.Host.Dialogs.Shown, s => s.StartsWith("File Already In Project: "));
                Assert.Contains(_f.Host.Dialogs.Shown, s => s.StartsWith("File Already Exists: "));
            }
            finally
            {
                _f.Host.CloseSolution();
            }
        }

        [Fact]
        public void VirtualFoldersAreNotDoubledWhenTheProjectIsReopened()
        {
            var file = WriteProject();
            // Two open-save-close rounds: a parent folder entry that load adds and save writes
            // again would show up twice after the second round.
            for (int i = 0; i < 2; i++)
            {
                Save(Open(file).project);
                _f.Host.CloseSolution();
            }
            // The written file held only "Design\RTL\", so the single "Design" entry is produced
            // by saving, and must not be repeated.
            Assert.Equal(1, File.ReadAllLines(file).Count(l => l.Trim() == $"<VirtualFolder Include=\"Design{S}\" />"));
        }

        [Fact]
        public void RenamingAVirtualFolderTakesItsFilesAlongAfterReload()
        {
            var file = WriteProject();
            var (project, explorer) = Open(file);
            // Renaming the virtual folder must rewrite the VirtualFolder metadata of counter.vhd,
            // or the file returns under RTL after reload.
            Assert.Equal(VSConstants.S_OK, explorer.Rename(explorer.Find("Design/RTL"), "Core"));
            Save(project);
            _f.Host.CloseSolution();

            (project, explorer) = Open(file);
            try
            {
                Assert.NotEqual(VSConstants.VSITEMID_NIL, explorer.Find("Design/Core/counter.vhd"));
                Assert.Equal(VSConstants.VSITEMID_NIL, explorer.Find("Design/RTL"));
            }
            finally
            {
                _f.Host.CloseSolution();
            }
        }

        [Fact]
        public void VirtualFoldersAreAddedRenamedAndDeletedInTheProjectFile()
        {
            var file = WriteProject();
            var (project, explorer) = Open(file);
            // A new virtual folder gets the name VirtualFolder1 within its parent.
            Assert.Equal(VSConstants.S_OK, explorer.Command(VSConstants.VSITEMID_ROOT, V3sGuids.GuidV3sCustomCommands, (uint)CommandIds.AddVirtualFolder));
            Assert.Equal(VSConstants.S_OK, explorer.Rename(explorer.Find("VirtualFolder1"), "Sim"));
            Assert.Equal(VSConstants.S_OK, explorer.Command(explorer.Find("Sim"), V3sGuids.GuidV3sCustomCommands, (uint)CommandIds.AddVirtualFolder));
            Assert.Equal(VSConstants.S_OK, explorer.Rename(explorer.Find("Sim/VirtualFolder1"), "Waves"));
            // A second VirtualFolder1 at the root is made and then deleted, so no entry by that
            // name may remain in the saved file.
            Assert.Equal(VSConstants.S_OK, explorer.Command(VSConstants.VSITEMID_ROOT, V3sGuids.GuidV3sCustomCommands, (uint)CommandIds.AddVirtualFolder));
            Assert.Equal(VSConstants.S_OK, explorer.Delete(explorer.Find("VirtualFolder1")));
            Save(project);
            _f.Host.CloseSolution();

            var saved = File.ReadAllText(file);
            // The nested folder is saved as one Include path, with a trailing separator.
            Assert.Contains($"<VirtualFolder Include=\"Sim{S}Waves{S}\" />", saved);
            Assert.DoesNotContain("VirtualFolder1", saved);
            (project, explorer) = Open(file);
            try
            {
                Assert.NotEqual(VSConstants.VSITEMID_NIL, explorer.Find("Sim/Waves"));
                Assert.NotEqual(VSConstants.VSITEMID_NIL, explorer.Find("Design/RTL/counter.vhd"));
                Assert.Equal(VSConstants.VSITEMID_NIL, explorer.Find("VirtualFolder1"));
            }
            finally
            {
                _f.Host.CloseSolution();
            }
        }

        [Fact]
        public void TheLibrariesCanBeNeitherDeletedNorRenamedNorDroppedOnto()
        {
            var (project, explorer) = Open(WriteProject());
            try
            {
                // Both the Libraries folder and a file inside it must resist every change.
                foreach (var captions in new[] { "Libraries", "Libraries/numeric_std.vhd" })
                {
                    uint id = explorer.Find(captions);
                    // No status flags for Delete means the command is neither supported nor
                    // enabled on these nodes.
                    Assert.Equal(default(OLECMDF), explorer.Status(id, VSConstants.GUID_VSStandardCommandSet97, (uint)VSConstants.VSStd97CmdID.Delete));
                    Assert.NotEqual(VSConstants.S_OK, explorer.Delete(id));
                    Assert.NotEqual(VSConstants.S_OK, explorer.Rename(id, "renamed"));
                    Assert.NotEqual(VSConstants.S_OK, explorer.DragOver(id));
                    // After the refused operations the node is still found, under the same item
                    // id.
                    Assert.Equal(id, explorer.Find(captions));
                }
                // An ordinary folder accepts a drag, so the refusals above are specific to the
                // libraries.
                Assert.Equal(VSConstants.S_OK, explorer.DragOver(explorer.Find("rtl")));
            }
            finally
            {
                _f.Host.CloseSolution();
            }
        }

        [Fact]
        public void AnImportedLinkedFolderKeepsItsRenameAndNewFolderAfterReload()
        {
            var file = WriteProject();
            // The scope tree keeps the files at their old place after the rename, so the names are
            // the test's own.
            var lib = HostFixture.Files(("core/alu/alu.vhd", "entity imported_alu is\nend entity;\n"), ("core/regs.vhd", "entity imported_regs is\nend entity;\n"),
                ("io/gpio.v", "module imported_gpio;\nendmodule\n"), ("io/readme.txt", "notes\n"));
            var name = Path.GetFileName(lib);
            var (project, explorer) = Open(file);
            // The folder the folder picker returns, and the Yes for the question the import
            // raises, are both queued before the command.
            _f.Host.UIShell.Folders.Enqueue(lib);
            _f.Host.Dialogs.Answer(DialogResult.Yes);
            Assert.Equal(VSConstants.S_OK, explorer.Command(VSConstants.VSITEMID_ROOT, V3sGuids.GuidV3sCustomCommands, (uint)CommandIds.ImportFolderRecursive));
            _f.Host.Ide.Settle();
            Assert.True(Parsed(Path.Combine(lib, "core", "alu", "alu.vhd")));
            Assert.True(Parsed(Path.Combine(lib, "io", "gpio.v")));
            // Only the HDL file shows under io; readme.txt is left out of the import.
            Assert.Equal(new[] { "gpio.v" }, explorer.Children(explorer.Find(name + "/io")).Select(explorer.Caption));

            // Renaming or adding a folder inside an imported folder acts on disk too.
            Assert.Equal(VSConstants.S_OK, explorer.Rename(explorer.Find(name + "/core"), "kernel"));
            Assert.Equal(VSConstants.S_OK, explorer.Command(explorer.Find(name + "/io"), VSConstants.GUID_VSStandardCommandSet97, (uint)VSConstants.VSStd97CmdID.NewFolder));
            Assert.True(File.Exists(Path.Combine(lib, "kernel", "alu", "alu.vhd")));
            Assert.True(Directory.Exists(Path.Combine(lib, "io", "NewFolder1")));
            Save(project);
            _f.Host.CloseSolution();

            (project, explorer) = Open(file);
            try
            {
                // After reload, nodes are built from the renamed paths and the new folder; the old
                // "core" is gone.
                Assert.Equal(Path.Combine(lib, "kernel", "alu", "alu.vhd"), _f.Host.Ui.Invoke(() => project.NodeFromItemId(explorer.Find(name + "/kernel/alu/alu.vhd"))?.Url));
                Assert.NotEqual(VSConstants.VSITEMID_NIL, explorer.Find(name + "/kernel/regs.vhd"));
                Assert.NotEqual(VSConstants.VSITEMID_NIL, explorer.Find(name + "/io/NewFolder1"));
                Assert.Equal(VSConstants.VSITEMID_NIL, explorer.Find(name + "/core"));
                Assert.True(Parsed(Path.Combine(lib, "kernel", "regs.vhd")));
            }
            finally
            {
                _f.Host.CloseSolution();
            }
        }

        [Fact]
        public void AMovedProjectKeepsItsImportedAndLinkedFolders()
        {
            var file = WriteProject();
            // The root of the written tree, which holds both proj and ext.
            var root = Path.GetDirectoryName(Path.GetDirectoryName(file));
            Directory.CreateDirectory(Path.Combine(root, "vendor", "fifo"));
            File.WriteAllText(Path.Combine(root, "vendor", "fifo", "fifo_sync.vhd"), "entity fifo_sync is\nend entity;\n");
            var (project, explorer) = Open(file);
            // The vendor folder sits beside proj, so it is imported as a folder outside the
            // project folder, like "ip".
            _f.Host.UIShell.Folders.Enqueue(Path.Combine(root, "vendor"));
            _f.Host.Dialogs.Answer(DialogResult.Yes);
            Assert.Equal(VSConstants.S_OK, explorer.Command(VSConstants.VSITEMID_ROOT, V3sGuids.GuidV3sCustomCommands, (uint)CommandIds.ImportFolderRecursive));
            _f.Host.Ide.Settle();
            Save(project);
            _f.Host.CloseSolution();

            // The whole tree moves, so both outside folders keep their position relative to proj
            // while every recorded absolute path goes stale.
            Directory.Move(root, root + "-moved");
            (project, explorer) = Open(Path.Combine(root + "-moved", "proj", "demo.v3sproj"));
            try
            {
                Assert.True(project.HasBeenMoved);
                Assert.Equal(Path.Combine(root + "-moved", "vendor", "fifo", "fifo_sync.vhd"), _f.Host.Ui.Invoke(() => project.NodeFromItemId(explorer.Find("vendor/fifo/fifo_sync.vhd"))?.Url));
                Assert.Equal(Path.Combine(root + "-moved", "ext", "ip", "fifo.vhd"), _f.Host.Ui.Invoke(() => project.NodeFromItemId(explorer.Find("ip/fifo.vhd"))?.Url));
                // The imported vendor folder takes its place after the linked "ip" and before the
                // virtual folders.
                Assert.Equal(new[] { "Libraries", "rtl", "ip", "vendor", "Design", "top.vhd" }, explorer.Children(VSConstants.VSITEMID_ROOT).Select(explorer.Caption));
            }
            finally
            {
                _f.Host.CloseSolution();
            }
        }

        [Fact]
        public void FilePropertiesShowTheSettingsAndAChangeReparsesTheFile()
        {
            var file = WriteProject();
            var top = Path.Combine(Path.GetDirectoryName(file), "top.vhd");
            var (project, explorer) = Open(file);
            try
            {
                uint id = explorer.Find("top.vhd");
                var (title, rows) = explorer.Properties(id);
                Assert.Equal("File Properties", title);
                // Rows are (category, name, value, flag) tuples. The first three come from the
                // project file's metadata and the parser's settings.
                Assert.Contains(("VHDL Specific", "Content Type", "Vhdl", false), rows);
                Assert.Contains(("VHDL Specific", "Library", "work", false), rows);
                Assert.Contains(("VHDL Specific", "Parsing Options", "Full Parse", false), rows);
                // top.vhd was written with five newline-terminated lines.
                Assert.Contains(("Code Statistics", "Total Lines", "5", true), rows);
                Assert.Contains(rows, r => r.name == "Size" && r.value.EndsWith("kb"));
                // The parse time is taken so that a re-parse after the property change can be
                // detected.
                var parsedAt = V3sCore.ScopeTreeManager.GetFile(top).FileScope.ParseTime;

                // Changing Library updates both the file entry and its parsed scope, and triggers
                // a new parse.
                explorer.SetProperty(id, "Library", "corelib");
                Assert.Equal("corelib", V3sCore.ScopeTreeManager.GetFile(top).Library);
                Assert.Equal("corelib", V3sCore.ScopeTreeManager.GetFile(top).FileScope.Library);
                Assert.NotEqual(parsedAt, V3sCore.ScopeTreeManager.GetFile(top).FileScope.ParseTime);
                // Changing Content Type switches the file's language in the scope tree.
                explorer.SetProperty(id, "Content Type", "Verilog");
                Assert.Equal(HdlLanguageType.Verilog, V3sCore.ScopeTreeManager.GetFile(top).HdlLanguage);
                Save(project);
                // The library change is written to the project file as LibraryName on save.
                Assert.Contains("<LibraryName>corelib</LibraryName>", File.ReadAllText(file));
            }
            finally
            {
                _f.Host.CloseSolution();
            }
        }

        [Fact]
        public void ThePropertyPageShowsTheProjectsNameTypeAndFolder()
        {
            var file = WriteProject();
            var (project, explorer) = Open(file);
            try
            {
                // The project shows exactly one property page.
                var page = explorer.PropertyPages().Single();
                var info = new PROPPAGEINFO[1];
                page.GetPageInfo(info);
                Assert.Equal("General", info[0].pszTitle);
                // Collects the page's browsable properties by display name, as the Properties grid
                // would show them.
                var values = System.ComponentModel.TypeDescriptor.GetProperties(page).Cast<System.ComponentModel.PropertyDescriptor>()
                    .Where(p => p.IsBrowsable).ToDictionary(p => p.DisplayName, p => p.GetValue(page));
                // "Demo" comes from V3S-Project-Name, whereas automation reports the file name
                // "demo".
                Assert.Equal("Demo", values["Project Name"]);
                Assert.Equal("V3S Project", values["Project Type"]);
                Assert.Equal(Path.GetDirectoryName(file), values["Project Path"]);
            }
            finally
            {
                _f.Host.CloseSolution();
            }
        }

        [Fact]
        public void BuildIsRefusedWithTheProductsMessage()
        {
            Open(WriteProject());
            try
            {
                // Build returns false, and the refusal shows as a message dialog.
                Assert.False(_f.Host.Solution.Build());
                Assert.Contains(_f.Host.Dialogs.Shown, s => s.StartsWith("Error: Starting the build process from within V3S is not supported."));
            }
            finally
            {
                _f.Host.CloseSolution();
            }
        }

        [Fact]
        public void TheAutomationModelAnswersForTheProjectAndItsItems()
        {
            var file = WriteProject();
            var counter = Path.Combine(Path.GetDirectoryName(file), "src", "counter.vhd");
            var (project, _) = Open(file);
            try
            {
                // All automation calls run on the UI thread.
                _f.Host.Ui.Invoke(() =>
                {
                    var solution = _f.Host.Ide.Dte.Automation.Solution;
                    var dte = solution.Projects.Item(1);
                    Assert.Equal("demo", dte.Name);
                    Assert.Equal(file, dte.FullName);
                    // Kind is a GUID string, which must parse to the factory's GUID.
                    Assert.Equal(V3sGuids.GuidV3sProjectFactory, Guid.Parse(dte.Kind));
                    // The automation object wraps the very project node Open returned.
                    Assert.Same(project, dte.Object);
                    Assert.Equal("top", dte.Properties.Item("TopLevelEntity").Value);
                    // The item is found by its physical path under src, even though the tree shows
                    // it under a virtual folder.
                    var item = solution.FindProjectItem(counter);
                    Assert.Equal("counter.vhd", item.Name);
                    Assert.Equal(EnvDTE.Constants.vsProjectItemKindPhysicalFile, item.Kind);
                    Assert.Same(dte, item.ContainingProject);
                    Assert.IsType<FileNode>(item.Object);
                    // ProjectItems is indexed from 1, hence the range starting at 1 and running
                    // for Count items.
                    var design = Enumerable.Range(1, dte.ProjectItems.Count).Select(i => dte.ProjectItems.Item(i)).Single(i => i.Name == "Design");
                    // The virtual folder Design appears as a project item whose first child is
                    // RTL.
                    Assert.Equal("RTL", design.ProjectItems.Item(1).Name);
                });
            }
            finally
            {
                _f.Host.CloseSolution();
            }
        }
    }
}
