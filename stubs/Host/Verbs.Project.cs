// The verbs of the project system: each opens a .v3sproj as the IDE does (through the solution
// and the package's project factory), sends the project the calls of Solution Explorer, the
// Properties window or the automation model, and prints what comes back.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Dravotro.Common;
using Dravotro.Common.MPF;
using PrinoRia.ProjectPackage;

namespace V3sHost
{
    public static partial class Verbs
    {
        /// <summary>
        /// project FILE.v3sproj|FILE.sln: opens the solution, then prints the project tree as
        /// Solution Explorer reads it, each file's state in the scope tree, the project's
        /// properties and whether it was moved.
        /// </summary>
        public static void Project(VsHost host, string[] args)
        {
            var project = OpenProject(host, args[0]);
            PrintTree(host, project);
            PrintParsed(host, project);
            Console.WriteLine("moved: " + project.HasBeenMoved);
            foreach (var name in new[] { "V3S-Project-Name", "V3S-Project-Type", "ProjectFolder", "TopLevelEntity" })
                Console.WriteLine("property " + name + " = " + host.Ui.Invoke(() => project.GetProjectProperty(name)));
            PrintSolutionFailures(host);
        }

        /// <summary>
        /// Opens the solution and lets the parses it started finish; the first project.
        /// </summary>
        internal static V3sProjectNode OpenProject(VsHost host, string path)
        {
            host.OpenSolution(path);
            host.Ide.Settle();
            return (V3sProjectNode)host.Solution.Projects.First();
        }

        /// <summary>
        /// The tree as Solution Explorer walks it through IVsHierarchy: caption, node type, and
        /// the file or folder behind the node (the library of a library file).
        /// </summary>
        internal static void PrintTree(VsHost host, IVsHierarchy hierarchy, uint id = VSConstants.VSITEMID_ROOT, int level = 0)
        {
            host.Ui.Invoke(() =>
            {
                hierarchy.GetProperty(id, (int)__VSHPROPID.VSHPROPID_Caption, out object caption);
                hierarchy.GetCanonicalName(id, out string name);
                var node = ((ProjectNode)hierarchy).NodeFromItemId(id);
                Console.WriteLine(new string(' ', level * 2) + caption + "  <" + node.GetType().Name + ">  " + (node is V3sLibraryFileNode ? "library " + node.GetProperty("LibraryName") : name));
                if (node is V3sLibraryFileNode)
                    return;
                hierarchy.GetProperty(id, (int)__VSHPROPID.VSHPROPID_FirstChild, out object child);
                for (uint c = Convert.ToUInt32(child); c != VSConstants.VSITEMID_NIL;)
                {
                    PrintTree(host, hierarchy, c, level + 1);
                    hierarchy.GetProperty(c, (int)__VSHPROPID.VSHPROPID_NextSibling, out object next);
                    c = Convert.ToUInt32(next);
                }
            });
        }

        /// <summary>
        /// Each file of the project as the scope tree holds it: language, library, and whether it
        /// was parsed.
        /// </summary>
        internal static void PrintParsed(VsHost host, ProjectNode project)
        {
            foreach (var file in host.Ui.Invoke(() => project.GetAllChildren<FileNode>().Where(f => !(f is V3sLibraryFileNode)).ToList()))
            {
                V3sCore.ScopeTreeManager.TryGetFile(file.Url, out var handler);
                Console.WriteLine("file " + file.Url + ": " + (handler == null ? "not in the scope tree" : handler.HdlLanguage + ", library " + handler.Library + (handler.FileScope != null ? ", parsed" : ", not parsed")));
            }
        }

        /// <summary>
        /// solution FILE.v3sproj|FILE.sln: opens the solution and closes it again; prints which of
        /// the project's files the scope tree holds while it is open and after it closed.
        /// </summary>
        public static void Solution(VsHost host, string[] args)
        {
            var project = OpenProject(host, args[0]);
            var files = host.Ui.Invoke(() => project.GetAllChildren<FileNode>().Where(f => !(f is V3sLibraryFileNode) || f.Caption == "std_logic_1164.vhd").Select(f => f.Url).ToList());
            Console.WriteLine("open: " + string.Join(", ", files.Select(f => Path.GetFileName(f) + (V3sCore.ScopeTreeManager.TryGetFile(f, out _) ? " in the scope tree" : " not in it"))));
            host.CloseSolution();
            Console.WriteLine("closed: " + string.Join(", ", files.Select(f => Path.GetFileName(f) + (V3sCore.ScopeTreeManager.TryGetFile(f, out _) ? " in the scope tree" : " not in it"))));
            PrintSolutionFailures(host);
        }

        /// <summary>
        /// project-add FILE.v3sproj FILE...: Add Existing Item on the project node for each file;
        /// prints the tree, whether the files were parsed, and the saved project file.
        /// </summary>
        public static void ProjectAdd(VsHost host, string[] args)
        {
            var project = OpenProject(host, args[0]);
            var explorer = new SolutionExplorer(host, project);
            foreach (var arg in args.Skip(1))
            {
                host.AddItemDialog.Choose(VSADDITEMOPERATION.VSADDITEMOP_OPENFILE, null, Path.GetFullPath(arg));
                Console.WriteLine("add " + arg + ": " + HResult(explorer.Command(VSConstants.VSITEMID_ROOT, VSConstants.GUID_VSStandardCommandSet97, (uint)VSConstants.VSStd97CmdID.AddExistingItem)));
            }
            host.Ide.Settle();
            PrintTree(host, project);
            PrintParsed(host, project);
            Save(host, project);
        }

        /// <summary>
        /// project-new FILE.v3sproj NAME TEMPLATE: Add New Item on the project node with the item
        /// template file; prints the new file, whether it was parsed and opened, and the saved
        /// project file.
        /// </summary>
        public static void ProjectNew(VsHost host, string[] args)
        {
            var project = OpenProject(host, args[0]);
            var explorer = new SolutionExplorer(host, project);
            host.AddItemDialog.Choose(VSADDITEMOPERATION.VSADDITEMOP_CLONEFILE, args[1], Path.GetFullPath(args[2]));
            Console.WriteLine("add new " + args[1] + ": " + HResult(explorer.Command(VSConstants.VSITEMID_ROOT, VSConstants.GUID_VSStandardCommandSet97, (uint)VSConstants.VSStd97CmdID.AddNewItem)));
            host.Ide.Settle();
            var path = Path.Combine(project.ProjectFolder, args[1]);
            Console.WriteLine(File.ReadAllText(path).TrimEnd());
            Console.WriteLine("open in the editor: " + (host.Ide.Find(path) != null));
            PrintParsed(host, project);
            Save(host, project);
        }

        /// <summary>
        /// project-vfolder FILE.v3sproj OP...: virtual folder commands, in order: "add [FOLDER]"
        /// (New Virtual Folder on the project node, or New Folder on a virtual folder), "rename
        /// FOLDER NAME", "delete FOLDER"; FOLDER by captions, e.g. Design/RTL. Prints the tree and
        /// the saved project file.
        /// </summary>
        public static void ProjectVfolder(VsHost host, string[] args)
        {
            var project = OpenProject(host, args[0]);
            var explorer = new SolutionExplorer(host, project);
            for (int i = 1; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "add" when i + 1 < args.Length && args[i + 1] != "rename" && args[i + 1] != "delete" && args[i + 1] != "add":
                        Console.WriteLine("add in " + args[i + 1] + ": " + HResult(explorer.Command(explorer.Find(args[++i]), V3sGuids.GuidV3sCustomCommands, (uint)CommandIds.AddVirtualFolder)));
                        break;
                    case "add":
                        Console.WriteLine("add: " + HResult(explorer.Command(VSConstants.VSITEMID_ROOT, V3sGuids.GuidV3sCustomCommands, (uint)CommandIds.AddVirtualFolder)));
                        break;
                    case "rename":
                        Console.WriteLine("rename " + args[i + 1] + " to " + args[i + 2] + ": " + HResult(explorer.Rename(explorer.Find(args[i + 1]), args[i + 2])));
                        i += 2;
                        break;
                    case "delete":
                        Console.WriteLine("delete " + args[i + 1] + ": " + HResult(explorer.Delete(explorer.Find(args[++i]))));
                        break;
                }
            }
            PrintTree(host, project);
            Save(host, project);
        }

        /// <summary>
        /// project-libraries FILE.v3sproj: tries to delete, rename and drag onto the Libraries
        /// folder and one of its files; prints what the project answers.
        /// </summary>
        public static void ProjectLibraries(VsHost host, string[] args)
        {
            var project = OpenProject(host, args[0]);
            var explorer = new SolutionExplorer(host, project);
            foreach (var captions in new[] { "Libraries", "Libraries/std_logic_1164.vhd" })
            {
                uint id = explorer.Find(captions);
                Console.WriteLine(captions + ": delete command " + (explorer.Status(id, VSConstants.GUID_VSStandardCommandSet97, (uint)VSConstants.VSStd97CmdID.Delete) == 0 ? "not offered" : "offered")
                    + ", delete " + HResult(explorer.Delete(id)) + ", rename " + HResult(explorer.Rename(id, "renamed")) + ", drag onto it " + HResult(explorer.DragOver(id))
                    + "; still there: " + (explorer.Find(captions) == id));
            }
            Save(host, project);
        }

        /// <summary>
        /// project-import FILE.v3sproj FOLDER [OP...]: Import Folder Recursively on the project node
        /// with FOLDER picked and the import of its files answered yes; then "rename FOLDER NAME"
        /// (a linked subfolder, by captions) and "newfolder FOLDER" (New Folder in a linked folder).
        /// Prints the tree and the saved project file.
        /// </summary>
        public static void ProjectImport(VsHost host, string[] args)
        {
            var project = OpenProject(host, args[0]);
            var explorer = new SolutionExplorer(host, project);
            host.UIShell.Folders.Enqueue(Path.GetFullPath(args[1]));
            host.Dialogs.Answer(System.Windows.Forms.DialogResult.Yes);
            Console.WriteLine("import " + args[1] + ": " + HResult(explorer.Command(VSConstants.VSITEMID_ROOT, V3sGuids.GuidV3sCustomCommands, (uint)CommandIds.ImportFolderRecursive)));
            host.Ide.Settle();
            for (int i = 2; i < args.Length; i++)
            {
                if (args[i] == "rename")
                {
                    Console.WriteLine("rename " + args[i + 1] + " to " + args[i + 2] + ": " + HResult(explorer.Rename(explorer.Find(args[i + 1]), args[i + 2])));
                    i += 2;
                }
                else if (args[i] == "newfolder")
                {
                    Console.WriteLine("new folder in " + args[i + 1] + ": " + HResult(explorer.Command(explorer.Find(args[++i]), VSConstants.GUID_VSStandardCommandSet97, (uint)VSConstants.VSStd97CmdID.NewFolder)));
                }
            }
            host.Ide.Settle();
            PrintTree(host, project);
            PrintParsed(host, project);
            Save(host, project);
        }

        /// <summary>
        /// project-props FILE.v3sproj NODE [NAME=VALUE...]: the Properties window of the node (by
        /// captions); each NAME=VALUE sets a property by its display name, as the grid does. Prints
        /// the properties before and after, and the file's entry in the scope tree.
        /// </summary>
        public static void ProjectProps(VsHost host, string[] args)
        {
            var project = OpenProject(host, args[0]);
            var explorer = new SolutionExplorer(host, project);
            uint id = explorer.Find(args[1]);
            PrintProperties(explorer, id);
            foreach (var assignment in args.Skip(2))
            {
                var parts = assignment.Split(new[] { '=' }, 2);
                explorer.SetProperty(id, parts[0], parts[1]);
                Console.WriteLine("set " + parts[0] + " = " + parts[1]);
            }
            if (args.Length > 2)
            {
                host.Ide.Settle();
                PrintProperties(explorer, id);
            }
            PrintParsed(host, project);
            Save(host, project);
        }

        /// <summary>
        /// project-page FILE.v3sproj: the project's property pages, made from the classes the
        /// project names and the package registered, as the project designer shows them.
        /// </summary>
        public static void ProjectPage(VsHost host, string[] args)
        {
            var project = OpenProject(host, args[0]);
            foreach (var page in new SolutionExplorer(host, project).PropertyPages())
            {
                var info = new PROPPAGEINFO[1];
                page.GetPageInfo(info);
                Console.WriteLine("page " + info[0].pszTitle + ": " + string.Join(", ", TypeDescriptor.GetProperties(page).Cast<PropertyDescriptor>().Where(p => p.IsBrowsable)
                    .Select(p => p.DisplayName + " = " + p.GetValue(page) + (p.IsReadOnly ? " (read-only)" : ""))));
            }
        }

        /// <summary>
        /// project-build FILE.v3sproj: Build Solution; prints whether the project built (the
        /// message boxes shown come at the end).
        /// </summary>
        public static void ProjectBuild(VsHost host, string[] args)
        {
            OpenProject(host, args[0]);
            Console.WriteLine("build: " + (host.Solution.Build() ? "succeeded" : "failed"));
        }

        /// <summary>
        /// project-dte FILE.v3sproj: the project as the automation model shows it: its name, kind,
        /// object and properties, and its items, with the objects behind them.
        /// </summary>
        public static void ProjectDte(VsHost host, string[] args)
        {
            OpenProject(host, args[0]);
            host.Ui.Invoke(() =>
            {
                var solution = host.Ide.Dte.Automation.Solution;
                var dteProject = solution.Projects.Item(1);
                Console.WriteLine("project " + dteProject.Name + " " + dteProject.Kind + " " + dteProject.FullName + ", object " + dteProject.Object.GetType().Name
                    + ", TopLevelEntity = " + dteProject.Properties.Item("TopLevelEntity").Value);
                PrintItems(dteProject.ProjectItems, 1);
                foreach (var file in ((ProjectNode)dteProject.Object).GetAllChildren<FileNode>().Where(f => !(f is V3sLibraryFileNode)).Take(1))
                    Console.WriteLine("FindProjectItem(" + file.Url + "): " + solution.FindProjectItem(file.Url)?.Name + " in " + solution.FindProjectItem(file.Url)?.ContainingProject.Name);
            });
        }

        private static void PrintItems(EnvDTE.ProjectItems items, int level)
        {
            for (int i = 1; i <= items.Count; i++)
            {
                var item = items.Item(i);
                if (item.Object is V3sLibraryFileNode)
                    continue;
                Console.WriteLine(new string(' ', level * 2) + item.Name + " " + item.Kind + " " + item.FileNames[1] + ", object " + item.Object.GetType().Name);
                PrintItems(item.ProjectItems, level + 1);
            }
        }

        private static void PrintProperties(SolutionExplorer explorer, uint id)
        {
            var (title, rows) = explorer.Properties(id);
            Console.WriteLine("properties of " + explorer.Caption(id) + " (" + title + ")");
            foreach (var row in rows)
                Console.WriteLine("  [" + row.category + "] " + row.name + " = " + row.value + (row.readOnly ? " (read-only)" : ""));
        }

        /// <summary>
        /// Saves the project, as Save All does, and prints the project file.
        /// </summary>
        internal static void Save(VsHost host, ProjectNode project)
        {
            host.Ui.Invoke(() => ErrorHandler.ThrowOnFailure(((IPersistFileFormat)project).Save(null, 1, 0)));
            Console.WriteLine(File.ReadAllText(project.Url).TrimEnd());
        }

        internal static string HResult(int hr)
        {
            switch (hr)
            {
                case VSConstants.S_OK: return "S_OK";
                case VSConstants.E_ABORT: return "E_ABORT";
                case VSConstants.E_FAIL: return "E_FAIL";
                case VSConstants.E_NOTIMPL: return "E_NOTIMPL";
                case (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_DISABLED: return "not offered";
                default: return "0x" + hr.ToString("X8");
            }
        }

        internal static void PrintSolutionFailures(VsHost host)
        {
            foreach (var failure in host.Solution.Failures)
                Console.WriteLine("solution event failed: " + failure);
        }
    }
}
