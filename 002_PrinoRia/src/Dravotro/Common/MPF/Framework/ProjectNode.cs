// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Build.Construction;
using Microsoft.Build.Execution;
using Microsoft.Build.Framework;
using Microsoft.Build.Logging;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Dravotro.Common.MPF.Automation;
using IDataObject = Microsoft.VisualStudio.OLE.Interop.IDataObject;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using MSBuild = Microsoft.Build.Evaluation;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// The root of a project: it loads the project file with MSBuild (its own ProjectCollection),
    /// builds the tree from the items, keeps the item ids, tells the shell's event sinks about
    /// changes, knows when the file needs saving, adds files (IVsProject), deletes and drops
    /// nodes, and builds the project with MSBuild.
    /// </summary>
    [ComVisible(true)]
    public abstract class ProjectNode : HierarchyNode, IVsProject, IVsHierarchyDeleteHandler, IVsHierarchyDropDataTarget, IPersistFileFormat, IVsGetCfgProvider
    {
        private string filename;
        private bool isDirty;
        private int cleanVersion;
        private Guid projectIdGuid;
        private ImageHandler imageHandler;
        private TokenProcessor fileTemplateProcessor;
        private object parentHierarchy;
        private object parentHierarchyItemId;
        private IVsOutputWindowPane buildOutput;
        private string buildConfiguration;
        private DropDataType dropDataType;
        private ConfigProvider configProvider;

        /// <summary>
        /// Set while the project loads. The framework checks no file out of source control, so
        /// nothing else reads it.
        /// </summary>
        protected bool disableQueryEdit;

        /// <summary>
        /// Set by Close.
        /// </summary>
        protected bool isClosed;

        /// <summary>
        /// Which events AddChild and the other changes raise; loading switches them off.
        /// </summary>
        protected EventTriggering eventTriggeringFlag = EventTriggering.TriggerAll;

        protected ProjectNode()
        {
            ProjectMgr = this;
            ItemNode = new ProjectElement(this, null, true);
            // Projects are made on the UI thread, so the helper that posts back to it is made here.
            _ = UIThread.Instance;
        }

        #region properties

        /// <summary>
        /// The project type guid under which the factory is registered.
        /// </summary>
        public abstract Guid ProjectGuid { get; }

        /// <summary>
        /// Name of the project type, shown as the type of the root node.
        /// </summary>
        public abstract string ProjectType { get; }

        /// <summary>
        /// The evaluated project file.
        /// </summary>
        public MSBuild.Project BuildProject { get; private set; }

        /// <summary>
        /// The MSBuild project collection of this project alone.
        /// </summary>
        protected MSBuild.ProjectCollection BuildEngine { get; private set; }

        public string ProjectFolder => Path.GetDirectoryName(filename);

        public override string Url => filename;

        public override string Caption => Path.GetFileNameWithoutExtension(filename);

        public override int SortPriority => 1;

        /// <summary>
        /// The nodes by item id; the root itself is not in it.
        /// </summary>
        public EventSinkCollection ItemIdMap { get; } = new EventSinkCollection();

        internal EventSinkCollection HierarchyEventSinks { get; } = new EventSinkCollection();

        /// <summary>
        /// The services of the shell.
        /// </summary>
        public ServiceProvider Site { get; private set; }

        internal IOleServiceProvider OleSite { get; private set; }

        public ImageHandler ImageHandler => imageHandler ?? (imageHandler = new ImageHandler());

        /// <summary>
        /// Replaces the tokens of item templates.
        /// </summary>
        public TokenProcessor FileTemplateProcessor => fileTemplateProcessor ?? (fileTemplateProcessor = new TokenProcessor());

        /// <summary>
        /// True when the project has no child nodes.
        /// </summary>
        public bool IsLeafNode => FirstChild == null;

        /// <summary>
        /// True when the project file changed since it was loaded or saved.
        /// </summary>
        public bool IsProjectFileDirty => isDirty || (BuildProject != null && BuildProject.Xml.Version != cleanVersion);

        private static bool IsMono => Type.GetType("Mono.Runtime") != null;

        #endregion

        #region loading and saving

        /// <summary>
        /// Loads the project file; for a new project (CPF_CLONEFILE) the template is copied to
        /// location\name first and the copy is saved after loading.
        /// </summary>
        public virtual void Load(string fileName, string location, string name, uint flags, ref Guid iidProject, out int canceled)
        {
            canceled = 0;
            bool newProject = (flags & (uint)__VSCREATEPROJFLAGS.CPF_CLONEFILE) != 0;
            string file = fileName;
            if (newProject)
            {
                file = Path.Combine(location, name + Path.GetExtension(fileName));
                File.Copy(fileName, file, true);
                File.SetAttributes(file, FileAttributes.Normal);
            }
            filename = Path.GetFullPath(file);

            BuildEngine = CreateBuildEngine();
            ProjectRootElement xml = ProjectRootElement.Open(filename, BuildEngine, true);
            // Under Mono the project file is read as a plain MSBuild file: imports of targets that
            // are not installed here are left out.
            MSBuild.ProjectLoadSettings settings = IsMono
                ? MSBuild.ProjectLoadSettings.IgnoreMissingImports | MSBuild.ProjectLoadSettings.IgnoreInvalidImports | MSBuild.ProjectLoadSettings.IgnoreEmptyImports
                : MSBuild.ProjectLoadSettings.Default;
            BuildProject = new MSBuild.Project(xml, null, null, BuildEngine, settings);

            if (!Guid.TryParse(GetProjectProperty(ProjectFileConstants.ProjectGuid), out projectIdGuid) || newProject)
            {
                projectIdGuid = Guid.NewGuid();
            }

            HierarchyNode references = CreateReferenceContainerNode();
            if (references != null)
            {
                AddChild(references);
            }
            InitializeProjectProperties();
            isClosed = false;
            Reload();

            if (newProject)
            {
                SetProjectProperty(ProjectFileConstants.ProjectGuid, projectIdGuid.ToString("B").ToUpperInvariant());
                Save(filename);
            }
        }

        /// <summary>
        /// Under Mono MSBuild cannot ask the Visual Studio setup API where its tools are; it is
        /// pointed at its own assembly instead.
        /// </summary>
        private static MSBuild.ProjectCollection CreateBuildEngine()
        {
            if (IsMono && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MSBUILD_EXE_PATH")))
            {
                Environment.SetEnvironmentVariable("MSBUILD_EXE_PATH", typeof(MSBuild.Project).Assembly.Location);
            }
            return new MSBuild.ProjectCollection();
        }

        /// <summary>
        /// Sets project properties once the file is open, before the items are read.
        /// </summary>
        protected virtual void InitializeProjectProperties()
        {
        }

        /// <summary>
        /// Builds the tree from the project file: folders, then Content items under their folders.
        /// </summary>
        protected virtual void Reload()
        {
            eventTriggeringFlag = EventTriggering.DoNotTriggerHierarchyEvents | EventTriggering.DoNotTriggerTrackerEvents;
            foreach (MSBuild.ProjectItem item in BuildProject.GetItems(FolderNode.ProjectFileItemName))
            {
                GetItemParentNode(item);
            }
            foreach (MSBuild.ProjectItem item in BuildProject.GetItems(ProjectFileConstants.Content))
            {
                GetItemParentNode(item).AddChild(CreateFileNode(new ProjectElement(this, item, false)));
            }
            eventTriggeringFlag = EventTriggering.TriggerAll;
            SetProjectFileDirty(false);
        }

        /// <summary>
        /// Marks the project file as changed, or as saved.
        /// </summary>
        public virtual void SetProjectFileDirty(bool value)
        {
            isDirty = value;
            if (!value && BuildProject != null)
            {
                cleanVersion = BuildProject.Xml.Version;
            }
        }

        /// <summary>
        /// Lets the nodes write what they keep, then saves the project file.
        /// </summary>
        protected virtual void Save(string fileToBeSaved)
        {
            OnSaveProject(fileToBeSaved);
            BuildProject.Save(fileToBeSaved);
            SetProjectFileDirty(false);
        }

        /// <summary>
        /// Unloads the project file; the node is unusable afterwards.
        /// </summary>
        public override int Close()
        {
            if (!isClosed)
            {
                isClosed = true;
                BuildEngine?.UnloadAllProjects();
                imageHandler?.Dispose();
                imageHandler = null;
            }
            return VSConstants.S_OK;
        }

        #endregion

        #region project properties

        public string GetProjectProperty(string propertyName)
        {
            return GetProjectProperty(propertyName, false);
        }

        /// <summary>
        /// Evaluated value of a project property, null if it is not defined. The framework keeps
        /// no copy of the properties, so resetCache has nothing to reset.
        /// </summary>
        public virtual string GetProjectProperty(string propertyName, bool resetCache)
        {
            return BuildProject.GetProperty(propertyName)?.EvaluatedValue;
        }

        /// <summary>
        /// Sets a project property in the project file if its value changes.
        /// </summary>
        public virtual void SetProjectProperty(string propertyName, string propertyValue)
        {
            if (BuildProject.GetProperty(propertyName)?.UnevaluatedValue != propertyValue)
            {
                BuildProject.SetProperty(propertyName, propertyValue);
                SetProjectFileDirty(true);
            }
        }

        /// <summary>
        /// Property pages shown for the project whatever the configuration.
        /// </summary>
        protected virtual Guid[] GetConfigurationIndependentPropertyPages()
        {
            return new Guid[0];
        }

        /// <summary>
        /// Property pages shown first in the project designer.
        /// </summary>
        protected virtual Guid[] GetPriorityProjectDesignerPages()
        {
            return new Guid[0];
        }

        #endregion

        #region nodes and items

        /// <summary>
        /// The node with the given item id; VSITEMID_ROOT is the project itself.
        /// </summary>
        public HierarchyNode NodeFromItemId(uint itemId)
        {
            return itemId == VSConstants.VSITEMID_ROOT ? this : ItemIdMap[itemId] as HierarchyNode;
        }

        protected virtual ReferenceContainerNode CreateReferenceContainerNode()
        {
            return new ReferenceContainerNode(this);
        }

        /// <summary>
        /// The References node of the project, if it has one.
        /// </summary>
        public ReferenceContainerNode GetReferenceContainer()
        {
            return GetAllChildren<ReferenceContainerNode>(false).FirstOrDefault();
        }

        public virtual FileNode CreateFileNode(ProjectElement item)
        {
            return new FileNode(this, item);
        }

        /// <summary>
        /// A node for a file that is added to the project file as a Content item.
        /// </summary>
        public FileNode CreateFileNode(string file)
        {
            return CreateFileNode(AddFileToMsBuild(file));
        }

        /// <summary>
        /// Adds a file as a Content item, its path taken relative to the project folder.
        /// </summary>
        public ProjectElement AddFileToMsBuild(string file)
        {
            return new ProjectElement(this, GetRelativePath(ProjectFolder, file), ProjectFileConstants.Content);
        }

        /// <summary>
        /// True if the project file has an item of that type whose Include is the given path.
        /// </summary>
        public bool BuildProjectContainsItem(string itemType, string include)
        {
            return BuildProject.GetItems(itemType).Any(item => IsSamePath(item.EvaluatedInclude, include));
        }

        /// <summary>
        /// The node an item belongs under: the folder node of the item's directory, made with its
        /// parents if needed, or the project for items in the project folder or outside it.
        /// </summary>
        public HierarchyNode GetItemParentNode(MSBuild.ProjectItem item)
        {
            string directory = Path.GetDirectoryName(ToSystemPath(item.EvaluatedInclude));
            if (string.IsNullOrEmpty(directory) || Path.IsPathRooted(directory) || directory.StartsWith("..", StringComparison.Ordinal))
            {
                return this;
            }
            return CreateFolderNodes(directory);
        }

        /// <summary>
        /// The folder node of a path relative to the project folder, with every folder node on the
        /// way; folders the project file does not list yet are added as Folder items.
        /// </summary>
        private HierarchyNode CreateFolderNodes(string relativePath)
        {
            HierarchyNode current = this;
            string path = string.Empty;
            foreach (string part in relativePath.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries))
            {
                path += part + "\\";
                HierarchyNode child = current.GetAllChildren<FolderNode>(false).FirstOrDefault(f => IsSamePath(f.Url, Path.Combine(ProjectFolder, ToSystemPath(path))));
                if (child == null)
                {
                    MSBuild.ProjectItem item = BuildProject.GetItems(FolderNode.ProjectFileItemName).FirstOrDefault(i => IsSamePath(i.EvaluatedInclude, path));
                    ProjectElement element = item != null ? new ProjectElement(this, item, false) : new ProjectElement(this, path, FolderNode.ProjectFileItemName);
                    child = new FolderNode(this, path, element);
                    current.AddChild(child);
                }
                current = child;
            }
            return current;
        }

        /// <summary>
        /// The folder on disk where files added to the node go.
        /// </summary>
        internal string GetDirectoryOf(HierarchyNode node)
        {
            if (node is FileNode)
            {
                return Path.GetDirectoryName(node.Url);
            }
            if (node is FolderNode && Path.IsPathRooted(node.Url) && Directory.Exists(node.Url))
            {
                return node.Url;
            }
            return ProjectFolder;
        }

        internal static string GetRelativePath(string folder, string path)
        {
            Uri folderUri = new Uri(folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
            string relative = Uri.UnescapeDataString(folderUri.MakeRelativeUri(new Uri(path)).ToString());
            return relative.Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// True when a child already has the name as its caption; case is ignored.
        /// </summary>
        public bool IsNameOccupiedByChild(string name)
        {
            for (HierarchyNode child = FirstChild; child != null; child = child.NextSibling)
            {
                if (string.Equals(child.Caption, name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies a template to the target, over a file there; the folder is made if needed.
        /// </summary>
        public virtual void AddFileFromTemplate(string source, string target, bool reformat)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(source, target, true);
        }

        protected override object CreateAutomationObject()
        {
            return new OAProject(this);
        }

        #endregion

        #region events

        /// <summary>
        /// Tells the shell that a child was added.
        /// </summary>
        public virtual void OnItemAdded(HierarchyNode parent, HierarchyNode child)
        {
            if ((eventTriggeringFlag & EventTriggering.DoNotTriggerHierarchyEvents) != 0)
            {
                return;
            }
            HierarchyNode previous = null;
            for (HierarchyNode n = parent.FirstChild; n != null && n != child; n = n.NextSibling)
            {
                previous = n;
            }
            foreach (IVsHierarchyEvents sink in HierarchyEventSinks)
            {
                sink.OnItemAdded(parent.ID, previous == null ? VSConstants.VSITEMID_NIL : previous.ID, child.ID);
            }
        }

        internal void RaiseItemDeleted(HierarchyNode node)
        {
            if ((eventTriggeringFlag & EventTriggering.DoNotTriggerHierarchyEvents) == 0)
            {
                foreach (IVsHierarchyEvents sink in HierarchyEventSinks)
                {
                    sink.OnItemDeleted(node.ID);
                }
            }
        }

        internal void RaisePropertyChanged(HierarchyNode node, int propId)
        {
            if ((eventTriggeringFlag & EventTriggering.DoNotTriggerHierarchyEvents) == 0)
            {
                foreach (IVsHierarchyEvents sink in HierarchyEventSinks)
                {
                    sink.OnPropertyChanged(node.ID, propId, 0);
                }
            }
        }

        #endregion

        #region properties for the shell

        public override int SetSite(IOleServiceProvider site)
        {
            OleSite = site;
            Site = site == null ? null : new ServiceProvider(site);
            return VSConstants.S_OK;
        }

        public override object GetProperty(int propId)
        {
            switch ((__VSHPROPID)propId)
            {
                case __VSHPROPID.VSHPROPID_TypeName:
                    return ProjectType;
                case __VSHPROPID.VSHPROPID_ProjectDir:
                    return ProjectFolder;
                case __VSHPROPID.VSHPROPID_ProjectName:
                    return Caption;
                case __VSHPROPID.VSHPROPID_ExpandByDefault:
                    return true;
                case __VSHPROPID.VSHPROPID_ParentHierarchy:
                    return parentHierarchy;
                case __VSHPROPID.VSHPROPID_ParentHierarchyItemid:
                    return parentHierarchyItemId;
                case __VSHPROPID.VSHPROPID_IconImgList:
                    return ImageHandler.ImageList.Handle;
            }
            switch ((__VSHPROPID2)propId)
            {
                case __VSHPROPID2.VSHPROPID_PropertyPagesCLSIDList:
                    return string.Join(";", GetConfigurationIndependentPropertyPages().Select(g => g.ToString("B")));
                case __VSHPROPID2.VSHPROPID_PriorityPropertyPagesCLSIDList:
                    return string.Join(";", GetPriorityProjectDesignerPages().Select(g => g.ToString("B")));
            }
            return base.GetProperty(propId);
        }

        protected override int SetProperty(int propid, object value)
        {
            switch ((__VSHPROPID)propid)
            {
                case __VSHPROPID.VSHPROPID_ParentHierarchy:
                    parentHierarchy = value;
                    return VSConstants.S_OK;
                case __VSHPROPID.VSHPROPID_ParentHierarchyItemid:
                    parentHierarchyItemId = value;
                    return VSConstants.S_OK;
            }
            return base.SetProperty(propid, value);
        }

        protected override int GetGuidProperty(int propid, out Guid guid)
        {
            switch ((__VSHPROPID)propid)
            {
                case __VSHPROPID.VSHPROPID_TypeGuid:
                    guid = ProjectGuid;
                    return VSConstants.S_OK;
                case __VSHPROPID.VSHPROPID_ProjectIDGuid:
                    guid = projectIdGuid;
                    return VSConstants.S_OK;
            }
            return base.GetGuidProperty(propid, out guid);
        }

        /// <summary>
        /// The solution gives the project its id; it is kept in the project file.
        /// </summary>
        protected override int SetGuidProperty(int propid, Guid guid)
        {
            if (propid == (int)__VSHPROPID.VSHPROPID_ProjectIDGuid)
            {
                projectIdGuid = guid;
                SetProjectProperty(ProjectFileConstants.ProjectGuid, guid.ToString("B").ToUpperInvariant());
                return VSConstants.S_OK;
            }
            return base.SetGuidProperty(propid, guid);
        }

        protected override int QueryStatusOnNode(Guid cmdGroup, uint cmd, IntPtr pCmdText, ref QueryStatusResult result)
        {
            if (cmdGroup == VsMenus.guidStandardCommandSet97
                && (cmd == (uint)VSConstants.VSStd97CmdID.AddNewItem || cmd == (uint)VSConstants.VSStd97CmdID.AddExistingItem))
            {
                result |= QueryStatusResult.SUPPORTED | QueryStatusResult.ENABLED;
                return VSConstants.S_OK;
            }
            return base.QueryStatusOnNode(cmdGroup, cmd, pCmdText, ref result);
        }

        #endregion

        #region build

        /// <summary>
        /// Builds the target in the background; the callback runs on the UI thread.
        /// </summary>
        internal virtual void BuildAsync(uint vsopts, string config, IVsOutputWindowPane output, string target, Action<MSBuildResult, string> uiThreadCallback)
        {
            buildOutput = output;
            PrepareBuild(config, false);
            DoMSBuildSubmission(BuildKind.Async, target, uiThreadCallback);
        }

        /// <summary>
        /// Builds the target and waits for the result.
        /// </summary>
        public virtual MSBuildResult Build(uint vsopts, string config, IVsOutputWindowPane output, string target)
        {
            buildOutput = output;
            PrepareBuild(config, false);
            return InvokeMsBuild(target);
        }

        /// <summary>
        /// Takes the configuration to build; a clean build needs nothing more, Clean being a
        /// target like any other.
        /// </summary>
        public virtual void PrepareBuild(string config, bool cleanBuild)
        {
            buildConfiguration = config;
        }

        protected virtual MSBuildResult InvokeMsBuild(string target)
        {
            return ToResult(DoMSBuildSubmission(BuildKind.Sync, target, null));
        }

        /// <summary>
        /// Runs the target on an instance of the project with MSBuild's build manager; the output
        /// goes to the output pane given to the build.
        /// </summary>
        protected virtual BuildSubmission DoMSBuildSubmission(BuildKind buildKind, string target, Action<MSBuildResult, string> uiThreadCallback)
        {
            BuildManager manager = BuildManager.DefaultBuildManager;
            var parameters = new BuildParameters(BuildEngine);
            IVsOutputWindowPane output = buildOutput;
            if (output != null)
            {
                parameters.Loggers = new ILogger[] { new ConsoleLogger(LoggerVerbosity.Normal, text => output.OutputStringThreadSafe(text), null, null) };
            }
            ProjectInstance instance = BuildProject.CreateProjectInstance();
            if (!string.IsNullOrEmpty(buildConfiguration))
            {
                instance.SetProperty("Configuration", buildConfiguration);
            }
            manager.BeginBuild(parameters);
            BuildSubmission submission = manager.PendBuildRequest(new BuildRequestData(instance, new[] { target }));
            if (buildKind == BuildKind.Async)
            {
                submission.ExecuteAsync(done =>
                {
                    manager.EndBuild();
                    MSBuildResult result = ToResult(done);
                    UIThread.Instance.Run(() => uiThreadCallback?.Invoke(result, target));
                }, null);
            }
            else
            {
                submission.Execute();
                manager.EndBuild();
                uiThreadCallback?.Invoke(ToResult(submission), target);
            }
            return submission;
        }

        private static MSBuildResult ToResult(BuildSubmission submission)
        {
            return submission.BuildResult?.OverallResult == BuildResultCode.Success ? MSBuildResult.Successful : MSBuildResult.Failed;
        }

        #endregion

        #region IVsGetCfgProvider

        /// <summary>
        /// The configurations the solution build manager builds the project in.
        /// </summary>
        public virtual int GetCfgProvider(out IVsCfgProvider ppCfgProvider)
        {
            ppCfgProvider = configProvider ?? (configProvider = new ConfigProvider(this));
            return VSConstants.S_OK;
        }

        #endregion

        #region IVsProject

        public virtual int IsDocumentInProject(string pszMkDocument, out int pfFound, VSDOCUMENTPRIORITY[] pdwPriority, out uint pitemid)
        {
            FileNode node = GetAllChildren<FileNode>().FirstOrDefault(f => IsSamePath(f.Url, pszMkDocument));
            pfFound = node == null ? 0 : 1;
            pitemid = node == null ? VSConstants.VSITEMID_NIL : node.ID;
            if (pdwPriority != null && pdwPriority.Length > 0)
            {
                pdwPriority[0] = node == null ? VSDOCUMENTPRIORITY.DP_Unsupported : VSDOCUMENTPRIORITY.DP_Standard;
            }
            return VSConstants.S_OK;
        }

        public virtual int GetMkDocument(uint itemid, out string pbstrMkDocument)
        {
            HierarchyNode node = NodeFromItemId(itemid);
            pbstrMkDocument = node?.GetMkDocument();
            return node == null ? VSConstants.E_INVALIDARG : VSConstants.S_OK;
        }

        public virtual int OpenItem(uint itemid, ref Guid rguidLogicalView, IntPtr punkDocDataExisting, out IVsWindowFrame ppWindowFrame)
        {
            return OpenItemInEditor(itemid, rguidLogicalView, punkDocDataExisting, out ppWindowFrame);
        }

        /// <summary>
        /// Opens a file of the project in its editor and shows it.
        /// </summary>
        internal int OpenItem(uint itemid, Guid logicalView)
        {
            int hr = OpenItemInEditor(itemid, logicalView, IntPtr.Zero, out IVsWindowFrame frame);
            return ErrorHandler.Succeeded(hr) && frame != null ? frame.Show() : hr;
        }

        private int OpenItemInEditor(uint itemid, Guid logicalView, IntPtr docData, out IVsWindowFrame frame)
        {
            frame = null;
            HierarchyNode node = NodeFromItemId(itemid);
            var openDocument = Site?.GetService(typeof(SVsUIShellOpenDocument)) as IVsUIShellOpenDocument;
            if (node == null || openDocument == null)
            {
                return VSConstants.E_FAIL;
            }
            return openDocument.OpenStandardEditor((uint)__VSOSEFLAGS.OSE_ChooseBestStdEditor, node.GetMkDocument(), ref logicalView, node.Caption, this, itemid, docData, OleSite, out frame);
        }

        public virtual int GetItemContext(uint itemid, out IOleServiceProvider ppSP)
        {
            ppSP = null;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Root + number + extension, the first name not taken in the node's folder.
        /// </summary>
        public virtual int GenerateUniqueItemName(uint itemidLoc, string pszExt, string pszSuggestedRoot, out string pbstrItemName)
        {
            string folder = GetDirectoryOf(NodeFromItemId(itemidLoc) ?? this);
            string root = string.IsNullOrEmpty(pszSuggestedRoot) ? "File" : pszSuggestedRoot;
            int counter = 1;
            do
            {
                pbstrItemName = root + counter++ + pszExt;
            }
            while (File.Exists(Path.Combine(folder, pbstrItemName)));
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Adds files under the node: a new file from a template (its target is made with
        /// AddFileFromTemplate and opened), or existing files, copied into the node's folder
        /// unless they are to be linked or already lie there.
        /// </summary>
        public virtual int AddItem(uint itemidLoc, VSADDITEMOPERATION dwAddItemOperation, string pszItemName, uint cFilesToOpen, string[] rgpszFilesToOpen, IntPtr hwndDlgOwner, VSADDRESULT[] pResult)
        {
            HierarchyNode parent = NodeFromItemId(itemidLoc) ?? this;
            if (parent is FileNode)
            {
                parent = parent.Parent;
            }
            string folder = GetDirectoryOf(parent);
            switch (dwAddItemOperation)
            {
                case VSADDITEMOPERATION.VSADDITEMOP_CLONEFILE:
                    string target = Path.Combine(folder, pszItemName);
                    // A file the project holds is refused; a file on disk is replaced only when the
                    // user agrees.
                    if (FindChild(target, false) != null)
                    {
                        ShellHelper.ShowMessageBox(SR.GetString(SR.FileAlreadyInProjectCaption, CultureInfo.CurrentUICulture), string.Format(SR.GetString(SR.FileAlreadyInProject, CultureInfo.CurrentUICulture), pszItemName), System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxButtons.OK);
                        return VSConstants.E_ABORT;
                    }
                    if (File.Exists(target) && ShellHelper.ShowMessageBox(SR.GetString(SR.FileAlreadyExistsCaption, CultureInfo.CurrentUICulture), string.Format(SR.GetString(SR.FileAlreadyExists, CultureInfo.CurrentUICulture), pszItemName), System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
                    {
                        return VSConstants.E_ABORT;
                    }
                    AddFileFromTemplate(rgpszFilesToOpen[0], target, true);
                    FileNode node = CreateFileNode(target);
                    parent.AddChild(node);
                    OpenItem(node.ID, VSConstants.LOGVIEWID_Primary);
                    break;
                case VSADDITEMOPERATION.VSADDITEMOP_OPENFILE:
                case VSADDITEMOPERATION.VSADDITEMOP_LINKTOFILE:
                    foreach (string file in rgpszFilesToOpen.Take((int)cFilesToOpen))
                    {
                        string path = file;
                        if (dwAddItemOperation == VSADDITEMOPERATION.VSADDITEMOP_OPENFILE && !IsSamePath(Path.GetDirectoryName(file), folder))
                        {
                            path = Path.Combine(folder, Path.GetFileName(file));
                            if (!File.Exists(path))
                            {
                                File.Copy(file, path);
                            }
                        }
                        if (FindChild(path, false) == null)
                        {
                            parent.AddChild(CreateFileNode(path));
                        }
                    }
                    break;
                default:
                    return VSConstants.E_NOTIMPL;
            }
            if (pResult != null && pResult.Length > 0)
            {
                pResult[0] = VSADDRESULT.ADDRESULT_Success;
            }
            return VSConstants.S_OK;
        }

        #endregion

        #region IVsHierarchyDeleteHandler

        public virtual int QueryDeleteItem(uint dwDelItemOp, uint itemid, out int pfCanDelete)
        {
            HierarchyNode node = NodeFromItemId(itemid);
            pfCanDelete = node != null && node.CanDelete((__VSDELETEITEMOPERATION)dwDelItemOp) ? 1 : 0;
            return VSConstants.S_OK;
        }

        public virtual int DeleteItem(uint dwDelItemOp, uint itemid)
        {
            HierarchyNode node = NodeFromItemId(itemid);
            if (node == null || !node.CanDelete((__VSDELETEITEMOPERATION)dwDelItemOp))
            {
                return VSConstants.E_FAIL;
            }
            node.Remove(dwDelItemOp == (uint)__VSDELETEITEMOPERATION.DELITEMOP_DeleteFromStorage);
            return VSConstants.S_OK;
        }

        #endregion

        #region IVsHierarchyDropDataTarget

        /// <summary>
        /// Accepts files dragged from Explorer as a copy.
        /// </summary>
        public virtual int DragEnter(IDataObject pDataObject, uint grfKeyState, uint itemid, ref uint pdwEffect)
        {
            DragDropHelper.GetDroppedFiles(NativeMethods.CF_HDROP, pDataObject, out dropDataType);
            pdwEffect = dropDataType == DropDataType.None ? NativeMethods.DROPEFFECT_NONE : NativeMethods.DROPEFFECT_COPY;
            return VSConstants.S_OK;
        }

        public virtual int DragOver(uint grfKeyState, uint itemid, ref uint pdwEffect)
        {
            pdwEffect = dropDataType == DropDataType.None ? NativeMethods.DROPEFFECT_NONE : NativeMethods.DROPEFFECT_COPY;
            return VSConstants.S_OK;
        }

        public virtual int DragLeave()
        {
            dropDataType = DropDataType.None;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Adds the dropped files (folders are left to the caller) under the target node.
        /// </summary>
        public virtual int Drop(IDataObject pDataObject, uint grfKeyState, uint itemid, ref uint pdwEffect)
        {
            string[] files = DragDropHelper.GetDroppedFiles(NativeMethods.CF_HDROP, pDataObject, out DropDataType type);
            dropDataType = DropDataType.None;
            if (type == DropDataType.None)
            {
                pdwEffect = NativeMethods.DROPEFFECT_NONE;
                return VSConstants.S_OK;
            }
            string[] existing = files.Where(File.Exists).ToArray();
            pdwEffect = NativeMethods.DROPEFFECT_COPY;
            return AddItem(itemid, VSADDITEMOPERATION.VSADDITEMOP_OPENFILE, null, (uint)existing.Length, existing, IntPtr.Zero, null);
        }

        #endregion

        #region IPersistFileFormat

        public int GetClassID(out Guid pClassID)
        {
            pClassID = ProjectGuid;
            return VSConstants.S_OK;
        }

        public int IsDirty(out int pfIsDirty)
        {
            pfIsDirty = IsProjectFileDirty ? 1 : 0;
            return VSConstants.S_OK;
        }

        public int InitNew(uint nFormatIndex)
        {
            return VSConstants.S_OK;
        }

        int IPersistFileFormat.Load(string pszFilename, uint grfMode, int fReadOnly)
        {
            return VSConstants.E_NOTIMPL;
        }

        /// <summary>
        /// Saves to the given file, or to the project file when none is given; with fRemember the
        /// project takes the new name.
        /// </summary>
        public int Save(string pszFilename, int fRemember, uint nFormatIndex)
        {
            string target = string.IsNullOrEmpty(pszFilename) ? filename : pszFilename;
            Save(target);
            if (fRemember != 0)
            {
                filename = Path.GetFullPath(target);
            }
            return VSConstants.S_OK;
        }

        public int SaveCompleted(string pszFilename)
        {
            return VSConstants.S_OK;
        }

        public int GetCurFile(out string ppszFilename, out uint pnFormatIndex)
        {
            ppszFilename = filename;
            pnFormatIndex = 0;
            return VSConstants.S_OK;
        }

        public int GetFormatList(out string ppszFormatList)
        {
            ppszFormatList = ProjectType + " (*" + Path.GetExtension(filename) + ")\n*" + Path.GetExtension(filename) + "\n";
            return VSConstants.S_OK;
        }

        #endregion
    }
}
