// Stand-in for Visual Studio's solution (IVsSolution): it opens a .sln or a single project file,
// makes each project through the project factory registered for its type, tells the advised sinks
// about opening and closing, and shows the projects to the automation model. Also the shell's
// document opening for projects (IVsUIShellOpenDocument) and the Add Item dialog
// (IVsAddProjectItemDlg), answered with the choices the caller queued.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;

namespace V3sHost
{
    public class HostSolution
    {
        private readonly VsHost _host;
        private readonly Dictionary<uint, IVsSolutionEvents> _sinks = new Dictionary<uint, IVsSolutionEvents>();
        private readonly HashSet<Guid> _sitedFactories = new HashSet<Guid>();
        private uint _nextCookie = 1;

        public HostSolution(VsHost host) { _host = host; }

        /// <summary>
        /// The open projects, in the order they were opened.
        /// </summary>
        public List<IVsHierarchy> Projects { get; } = new List<IVsHierarchy>();

        public string FileName { get; private set; }

        /// <summary>
        /// What the sinks threw: the shell calls them through COM, where an exception becomes a
        /// failed HRESULT and the shell goes on with the next sink.
        /// </summary>
        public List<string> Failures { get; } = new List<string>();

        public int AdviseSolutionEvents(IVsSolutionEvents pSink, out uint pdwCookie)
        {
            pdwCookie = _nextCookie++;
            _sinks[pdwCookie] = pSink;
            return VSConstants.S_OK;
        }

        public int UnadviseSolutionEvents(uint dwCookie)
        {
            _sinks.Remove(dwCookie);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Opens a solution (.sln) or one project file as a solution of its own, closing the open
        /// one first. Each project is made by the factory of its type and announced; then the
        /// solution is.
        /// </summary>
        public void Open(string path)
        {
            path = Path.GetFullPath(path);
            if (FileName != null)
                Close();
            _host.Ui.Invoke(() =>
            {
                FileName = path;
                _host.Ide.Dte.SolutionTarget.FullName = path;
                var projects = Path.GetExtension(path).Equals(".sln", StringComparison.OrdinalIgnoreCase)
                    ? ReadSolution(path)
                    : new List<(Guid, string)> { (ProjectTypeOf(path), path) };
                foreach (var (type, file) in projects)
                {
                    var hierarchy = CreateProject(type, file);
                    Projects.Add(hierarchy);
                    ErrorHandler.ThrowOnFailure(hierarchy.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ExtObject, out object automation));
                    _host.Ide.Dte.SolutionTarget.ProjectList.Add((EnvDTE.Project)automation);
                    Raise(sink => sink.OnAfterOpenProject(hierarchy, 0));
                }
                Raise(sink => sink.OnAfterOpenSolution(null, 0));
            });
        }

        /// <summary>
        /// Closes the solution: the sinks hear of it, each project is announced and closed, and the
        /// automation model drops them.
        /// </summary>
        public void Close()
        {
            _host.Ui.Invoke(() =>
            {
                if (FileName == null)
                    return;
                Raise(sink => sink.OnBeforeCloseSolution(null));
                foreach (var hierarchy in Projects)
                {
                    Raise(sink => sink.OnBeforeCloseProject(hierarchy, 0));
                    hierarchy.Close();
                }
                Projects.Clear();
                _host.Ide.Dte.SolutionTarget.ProjectList.Clear();
                _host.Ide.Dte.SolutionTarget.FullName = "";
                FileName = null;
                Raise(sink => sink.OnAfterCloseSolution(null));
            });
        }

        /// <summary>
        /// Builds the solution as the solution build manager does: each project's configuration
        /// is started and its end awaited. True if every project built.
        /// </summary>
        public bool Build(int timeoutMs = 20000)
        {
            bool built = true;
            foreach (var hierarchy in Projects.ToList())
            {
                var status = new BuildStatus();
                _host.Ui.Invoke(() =>
                {
                    ErrorHandler.ThrowOnFailure(((IVsGetCfgProvider)hierarchy).GetCfgProvider(out IVsCfgProvider provider));
                    var configs = new IVsCfg[1];
                    ErrorHandler.ThrowOnFailure(provider.GetCfgs(1, configs, new uint[1], null));
                    ErrorHandler.ThrowOnFailure(((IVsProjectCfg)configs[0]).get_BuildableProjectCfg(out IVsBuildableProjectCfg buildable));
                    ErrorHandler.ThrowOnFailure(buildable.AdviseBuildStatusCallback(StandIn.For<IVsBuildStatusCallback>(status), out uint cookie));
                    ErrorHandler.ThrowOnFailure(buildable.StartBuild(null, 0));
                });
                var watch = System.Diagnostics.Stopwatch.StartNew();
                while (status.Success == null && watch.ElapsedMilliseconds < timeoutMs)
                    System.Threading.Thread.Sleep(20);
                built &= status.Success == true;
            }
            return built;
        }

        /// <summary>
        /// The project entries of a .sln: Project("{type}") = "name", "relative path", "{id}".
        /// Solution folders have no file and are skipped.
        /// </summary>
        private static List<(Guid, string)> ReadSolution(string path)
        {
            var dir = Path.GetDirectoryName(path);
            return Regex.Matches(File.ReadAllText(path), "^Project\\(\"(\\{[^}]+\\})\"\\)\\s*=\\s*\"[^\"]*\",\\s*\"([^\"]+)\"", RegexOptions.Multiline)
                .Cast<Match>()
                .Select(m => (Guid.Parse(m.Groups[1].Value), Path.GetFullPath(Path.Combine(dir, m.Groups[2].Value.Replace('\\', Path.DirectorySeparatorChar)))))
                .Where(p => File.Exists(p.Item2))
                .ToList();
        }

        /// <summary>
        /// The project type whose registration names the file's extension as its default.
        /// </summary>
        private static Guid ProjectTypeOf(string path)
        {
            var extension = Path.GetExtension(path).TrimStart('.');
            using (var projects = Registry.CurrentUser.OpenSubKey(PackageRegistration.Root + "\\Projects"))
            {
                foreach (var name in projects?.GetSubKeyNames() ?? new string[0])
                {
                    using (var key = projects.OpenSubKey(name))
                        if (string.Equals(key.GetValue("DefaultProjectExtension") as string, extension, StringComparison.OrdinalIgnoreCase))
                            return Guid.Parse(name);
                }
            }
            throw new InvalidOperationException("no project type is registered for " + path);
        }

        /// <summary>
        /// Has the factory of the type make the project. The shell sites a factory before its
        /// first use. Mono can't hand a managed object out as another COM interface than
        /// IUnknown, so IUnknown is asked for.
        /// </summary>
        private IVsHierarchy CreateProject(Guid type, string file)
        {
            if (!_host.Registrations.ProjectFactories.TryGetValue(type, out var factory))
                throw new InvalidOperationException("no project factory is registered for " + type.ToString("B"));
            if (_sitedFactories.Add(type))
                ErrorHandler.ThrowOnFailure(factory.SetSite(_host));
            Guid unknown = VSConstants.IID_IUnknown;
            ErrorHandler.ThrowOnFailure(factory.CreateProject(file, Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file), (uint)__VSCREATEPROJFLAGS.CPF_OPENFILE, ref unknown, out IntPtr project, out int canceled));
            if (canceled != 0)
                throw new OperationCanceledException("opening " + file + " was cancelled");
            try
            {
                return (IVsHierarchy)Marshal.GetObjectForIUnknown(project);
            }
            finally
            {
                Marshal.Release(project);
            }
        }

        private void Raise(Func<IVsSolutionEvents, int> call)
        {
            foreach (var sink in _sinks.Values.ToList())
            {
                try
                {
                    call(sink);
                }
                catch (Exception ex)
                {
                    Failures.Add(sink.GetType().Name + ": " + ex.GetBaseException().GetType().Name + ": " + ex.GetBaseException().Message);
                    _host.ActivityLog.LogEntry(0, "Solution", ex.ToString());
                }
            }
        }
    }

    /// <summary>
    /// The build manager's callback: the end of a project's build.
    /// </summary>
    public class BuildStatus
    {
        public bool? Success { get; private set; }
        public int BuildBegin(ref int pfContinue) { pfContinue = 1; return VSConstants.S_OK; }
        public int BuildEnd(int fSuccess) { Success = fSuccess != 0; return VSConstants.S_OK; }
    }

    /// <summary>
    /// The shell's document opening: a project opens its files in the IDE's editor.
    /// </summary>
    public class OpenDocument
    {
        private readonly Ide _ide;
        public OpenDocument(Ide ide) { _ide = ide; }

        public int OpenStandardEditor(uint grfOpenStandard, string pszMkDocument, ref Guid rguidLogicalView, string pszOwnerCaption, IVsUIHierarchy pHier, uint itemid, IntPtr punkDocDataExisting, Microsoft.VisualStudio.OLE.Interop.IServiceProvider pSP, out IVsWindowFrame ppWindowFrame)
        {
            ppWindowFrame = StandIn.For<IVsWindowFrame>(new WindowFrame(_ide, _ide.Open(pszMkDocument)));
            return VSConstants.S_OK;
        }
    }

    /// <summary>
    /// The frame of a document window.
    /// </summary>
    public class WindowFrame
    {
        private readonly Ide _ide;
        public WindowFrame(Ide ide, HostDocument document) { _ide = ide; Document = document; }
        public HostDocument Document { get; }
        public int Show() { _ide.Activate(Document); return VSConstants.S_OK; }
    }

    /// <summary>
    /// The Add New Item / Add Existing Item dialog: the user's choices are queued with Choose;
    /// the dialog hands each to the project's AddItem, as the shell does. Without a choice the
    /// user cancels.
    /// </summary>
    public class AddProjectItemDialog
    {
        private readonly Queue<(VSADDITEMOPERATION, string, string[])> _choices = new Queue<(VSADDITEMOPERATION, string, string[])>();

        /// <summary>
        /// The next dialog adds the files: a new item called name from the template file
        /// (VSADDITEMOP_CLONEFILE), or existing files (VSADDITEMOP_OPENFILE, VSADDITEMOP_LINKTOFILE).
        /// </summary>
        public void Choose(VSADDITEMOPERATION operation, string name, params string[] files) => _choices.Enqueue((operation, name, files));

        public int AddProjectItemDlg(uint itemidLoc, ref Guid rguidProjectType, IVsProject pProject, uint grfAddFlags, string lpszExpand, string lpszSelect, ref string pbstrLocation, ref string pbstrFilter, out int pfDontShowAgain)
        {
            pfDontShowAgain = 0;
            if (_choices.Count == 0)
                return VSConstants.OLE_E_PROMPTSAVECANCELLED;
            var (operation, name, files) = _choices.Dequeue();
            var result = new VSADDRESULT[1];
            return pProject.AddItem(itemidLoc, operation, name, (uint)files.Length, files, IntPtr.Zero, result);
        }
    }
}
