/*
 * Presents a VHDL/Verilog project as a Visual Studio hierarchy and rebuilds that tree from the
 * MSBuild items on every reload. Content items go under virtual folders, linked folders or plain
 * folders, chosen by their metadata, and a Libraries folder holds the library files. All parsing
 * is held back until the tree exists and then runs file by file. The folder-exists cache is
 * cleared when a reload starts, and the two progress counters are shared between Reload and
 * ParseCallback. Custom commands and folder drops both lead into AutoImportFolder, ImportFolder
 * and AddFolders, which add folder items and nodes and, on request, every HDL file below the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ionic.Zip;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Execution;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Dravotro.Common;
using Dravotro.Common.MPF;
using Dravotro.Common.MPF.Automation;
using static Dravotro.Common.Utils;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using Dravotro.Integration;
using Dravotro.Integration.VisualStudio;
using PrinoRia.ProjectPackage.PropertyPages;
using Process = System.Diagnostics.Process;
using IDataObject = Microsoft.VisualStudio.OLE.Interop.IDataObject;
using Microsoft.Build.Framework;
using PrinoRia.ProjectPackage.Preferences;
using Microsoft.VisualStudio;

namespace PrinoRia.ProjectPackage
{
    public class V3sProjectNode : ProjectNode
    {
		/// <summary>
		/// Value returned as ProjectGuid; it is the GUID the package passes in.
		/// </summary>
		private readonly Guid _factoryGuid;
		/// <summary>
		/// Position of this project's icon in the shared image list, fixed in the constructor.
		/// </summary>
		private readonly int _imageIndex;
		private readonly ProjectFactory _projectFactory;
		private V3sProjectPackage _package;

		/// <summary>
		/// Progress counters: Reload resets the parsed count and sets the total to the number of
		/// Content items, and ParseCallback increments the parsed count.
		/// </summary>
		private int _filesParsed;
		private int _fileCount;

		public override int ImageIndex
		{
			get
			{
				return _imageIndex;
			}
		}

		public override Guid ProjectGuid
		{
			get
			{
				return this._factoryGuid;
			}
		}

		public override string ProjectType
		{
			get
			{
				return "V3sProject";
			}
		}

		/// <summary>
		/// True after Reload finds that the stored ProjectFolder differs from the current one;
		/// ResolvePath then checks that a RelativePath folder exists before it uses it.
		/// </summary>
		public bool HasBeenMoved
		{
			get;
			private set;
		}

		/// <summary>
		/// Keys are the exact path strings, so paths that differ only in case or in a trailing
		/// separator are looked up and cached separately.
		/// </summary>
		private Dictionary<string, bool> _folderExistsCache = new Dictionary<string, bool>();


		/// <summary>
		/// The index is read before the icon is added, so it points at the new image; with 5 images
		/// already present, it becomes 5.
		/// </summary>
		public V3sProjectNode(V3sProjectPackage p_package, Guid p_guid, ProjectFactory projectFactory)
		{
			_package = p_package;
			_factoryGuid = p_guid;
			_projectFactory = projectFactory;
			_imageIndex = ImageHandler.ImageList.Images.Count;
			ImageHandler.ImageList.Images.Add(V3sResources.icon_project);
		}


   #region Overrides

		/// <summary>
		/// Only file nodes are queued for an asynchronous parse of their Url once the base has
		/// attached the child; folders are just added.
		/// </summary>
		public override void OnItemAdded(HierarchyNode parent, HierarchyNode child)
		{
			base.OnItemAdded(parent, child);

			//Parse file when it was added to the project. Otherwise it is parsed
			//automatically when it's opened.
			var fileNode = child as FileNode;
			if (fileNode != null)
			{
				//Its properties give the file its library, as an imported file gets it
				var props = fileNode.NodeProperties;
				V3sCore.Lang.ParseFileAsync(fileNode.Url);
			}
		}

       /// <summary>
       /// Nothing is built: after the error box the callback gets Failed at once, so the caller
       /// sees a finished, failed build.
       /// </summary>
       internal override void BuildAsync(uint vsopts, string config, IVsOutputWindowPane output, string target, Action<MSBuildResult, string> uiThreadCallback)
       {
	       ShellHelper.ShowMessageBox("Error", "Starting the build process from within V3S is not supported. Please use your 3rd party tool directly for building your HDL project.", MessageBoxIcon.Error, MessageBoxButtons.OK);
	       uiThreadCallback(MSBuildResult.Failed, target);
		}

       public override void PrepareBuild(string config, bool cleanBuild)
       {
	       base.PrepareBuild(config, cleanBuild);
       }

       protected override MSBuildResult InvokeMsBuild(string target)
       {
	       return base.InvokeMsBuild(target);
       }

       protected override BuildSubmission DoMSBuildSubmission(BuildKind buildKind, string target, Action<MSBuildResult, string> uiThreadCallback)
       {
	       return base.DoMSBuildSubmission(buildKind, target, uiThreadCallback);
       }

       public override MSBuildResult Build(uint vsopts, string config, IVsOutputWindowPane output, string target)
		{
			return base.Build(vsopts, config, output, target);
		}

		/// <summary>
		/// Returning null leaves the project without a References node; library files appear under
		/// the Libraries folder built by AddProjectReferences.
		/// </summary>
		protected override ReferenceContainerNode CreateReferenceContainerNode()
		{
			return null;
		}

		/// <summary>
		/// The three custom commands are enabled as long as ProjectType returns the constant this
		/// class defines. They become invisible only if a subclass returns a different type. Every
		/// other command goes to the base.
		/// </summary>
		protected override int QueryStatusOnNode(Guid cmdGroup, uint cmd, IntPtr pCmdText, ref QueryStatusResult result)
		{
			if (cmdGroup == V3sGuids.GuidV3sCustomCommands)
			{
				switch (cmd)
				{
					case (uint) CommandIds.AddVirtualFolder:
						if (ProjectType == "V3sProject")
						{
							result = QueryStatusResult.SUPPORTED | QueryStatusResult.ENABLED;
						}
						else
						{
							result = QueryStatusResult.SUPPORTED | QueryStatusResult.INVISIBLE;
						}
						return VSConstants.S_OK;

					case (uint)CommandIds.IncludeInModelSim:
						if (ProjectType == "V3sProject")
						{
							result = QueryStatusResult.SUPPORTED | QueryStatusResult.ENABLED;
						}
						else
						{
							result = QueryStatusResult.SUPPORTED | QueryStatusResult.INVISIBLE;
						}
						return VSConstants.S_OK;

					case (uint)CommandIds.ImportFolderRecursive:
						if (ProjectType == "V3sProject")
						{
							result = QueryStatusResult.SUPPORTED | QueryStatusResult.ENABLED;
						}
						else
						{
							result = QueryStatusResult.SUPPORTED | QueryStatusResult.INVISIBLE;
						}
						return VSConstants.S_OK;

				}
			}

			return base.QueryStatusOnNode(cmdGroup, cmd, pCmdText, ref result);
		}

		protected override int ExecCommandOnNode(Guid cmdGroup, uint cmd, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
		{
			if (cmdGroup == V3sGuids.GuidV3sCustomCommands)
			{
				switch (cmd)
				{
					case (uint) CommandIds.AddVirtualFolder:
						// Picks the first unused default name: if VirtualFolder1 and
						// VirtualFolder2 exist, the loop stops at VirtualFolder3.
						int counter = 0;
						string name;
						do
						{
							counter++;
							name = "VirtualFolder" + counter;
						} while (IsNameOccupiedByChild(name));

						ProjectElement element;
						// A leaf node that already has a build item shares that item. Otherwise a
						// new item of the virtual-folder type is created, with the chosen name as
						// its Include.
						if (IsLeafNode && ItemNode != null && (ItemNode as ProjectElement).Item != null)
						{
							element = new ProjectElement(this.ProjectMgr, (ItemNode as ProjectElement).Item, false);	
						}
						else
						{
							element = new ProjectElement(this.ProjectMgr, name, VirtualFolderNode.ProjectFileItemName);
						}
						VirtualFolderNode node = new VirtualFolderNode(this.ProjectMgr, element, name);
						this.AddChild(node);
						node.Update(false);
						// Marks the project file dirty so that the new item is written on the next
						// save.
						this.ProjectMgr.SetProjectFileDirty(true);
						return VSConstants.S_OK;

					// The folder dialog opens at the project folder, and cancelling it returns
					// E_ABORT. IncludeInModelSim has no case here and falls through to the base.
					case (uint)CommandIds.ImportFolderRecursive:
						string folder;
						if(ShellHelper.ShowSelectFolderDialog(this.ProjectFolder, out folder))
						{
							this.AutoImportFolder(this, folder);
							return VSConstants.S_OK;
						}
						return VSConstants.E_ABORT;
				}
			}

			return base.ExecCommandOnNode(cmdGroup, cmd, nCmdexecopt, pvaIn, pvaOut);
		}


		/// <summary>
		/// The target's directory comes from Path.GetDirectoryName of its Url. A dropped folder
		/// outside that directory is rejected unless the target is the project root. A folder
		/// inside the project folder is added as plain folders, and any other folder as linked
		/// folders. Answering No still adds the folder chain, just without its files.
		/// </summary>
		public void AutoImportFolder(HierarchyNode parent, string path)
		{
			bool addAsLink = true;

			DialogResult answer = DialogResult.No;
			if (parent != this && !FileSysHelper.IsSubfolderOf(path, Path.GetDirectoryName(parent.Url)))
			{
				ShellHelper.ShowMessageBox("Folder Import", "The dropped folder is no subdirectory of the target node. This is not supported.\n" + "\n (" + path + ")", MessageBoxIcon.Error, MessageBoxButtons.OK);
				return;
			}

			if (FileSysHelper.IsSubfolderOf(path, this.ProjectFolder))
			{
				addAsLink = false;
			}
			answer = ShellHelper.ShowMessageBox("Folder Import", "Do you want to automatically import all VHDL/Verilog sub-elements and the associated folder-structure?" + "\n\n(" + path + ")", MessageBoxIcon.Question, MessageBoxButtons.YesNo);
			
			ImportFolder(parent, path, addAsLink, answer == DialogResult.Yes);
		}


		/// <summary>
		/// This function is called when the project file is loaded
		/// </summary>
		protected override void Reload()
		{
			Watch w = new Watch();

			try
			{
				// Edit queries and hierarchy/tracker events stay off while nodes are rebuilt; the
				// finally block turns them back on.
				disableQueryEdit = true;
				isClosed = false;
				eventTriggeringFlag = EventTriggering.DoNotTriggerHierarchyEvents | EventTriggering.DoNotTriggerTrackerEvents;

				V3sCore.Log.WriteDebug("Reload: Adding Project References");
				// Parsing is suspended here so that nodes created during the loop do not trigger
				// parses; the finally block parses every file once the tree is complete.
				V3sLanguageService.DisableParsing = true;
				w.Start();
				//Add Library References
				AddProjectReferences();

				V3sCore.Log.WriteDebug("Reload: Project Location Changed?");
				//Test if project-folder has changed
				var oldFolder = GetProjectProperty("ProjectFolder");
				var newFolder = Path.GetDirectoryName(Url);
				SetProjectProperty("ProjectFolder", newFolder);
				HasBeenMoved = false;
				DialogResult r = DialogResult.No;
				if (oldFolder != null && oldFolder != newFolder)
				{
					HasBeenMoved = true;
					// The review prompt appears only if the conversion log already has entries at
					// this point. A Yes answer saves the log after the item loop and opens it.
					if (V3sCore.ConversionLog.HasEntries)
					{
						r = ShellHelper.ShowMessageBox("Project Location Changed", "The project location has changed. V3S tries to find all project files at the new location. " + "Do you want to review the results afterwards?", MessageBoxIcon.Warning, MessageBoxButtons.YesNo);
					}
				}


				//Iterate Project Items
				V3sCore.Log.WriteDebug("Reload: Assemble all Items...");
				var allItems = BuildProject.AllEvaluatedItems;
				// Linked-folder items are keyed by their lowercased unevaluated Include, so
				// LinkedFolder metadata matches them case-insensitively. Two items that differ
				// only in case make ToDictionary throw, which skips the item loop and goes
				// straight to the catch and finally blocks.
				var folderDic = allItems
					.Where(it => it.ItemType == LinkedFolderNode.ProjectFileItemName)
					.ToDictionary(it => it.UnevaluatedInclude.ToLower());

				_fileCount = allItems.Where(m => m.ItemType == "Content").Count();
				_filesParsed = 0;

				V3sCore.ConversionLog.Clear();

				Utils.ProgressWindow.Show("Parsing Files...", 1000);
				
				ClearFolderCache();
				// Items are handled in evaluation order. A Content item is placed by its
				// virtual-folder metadata first, then by its linked-folder metadata, and otherwise
				// under the parent that its own path implies.
				foreach (ProjectItem item in allItems)
				{
					V3sCore.Log.WriteDebug("Reload: Iterating Item '" + item.EvaluatedInclude + "'");
					if (item.ItemType == "Content")
					{
						//Add file to its parent folder
						FileNode node = CreateFileNode(new ProjectElement(this, item, false));
						string virtualPath = item.GetMetadata(VirtualFolderNode.ProjectFileItemName)?.UnevaluatedValue;
						string linkedPath = item.GetMetadata(LinkedFolderNode.ProjectFileItemName)?.UnevaluatedValue;
						if (!string.IsNullOrEmpty(virtualPath))
						{
							AddVirtualFolders(virtualPath, this, item).AddChild(node);
						}
						else if (!string.IsNullOrEmpty(linkedPath))
						{
							ProjectItem i;
							// The linked path is swapped for the resolved path of the matching
							// linked-folder item, so a moved project can find the folder through
							// its RelativePath.
							if (folderDic.TryGetValue(linkedPath.ToLower(), out i))
							{
								linkedPath = ResolvePath(i, HasBeenMoved);
							}
							AddFolders(linkedPath, true, this).AddChild(node);
						}
						else
						{
							GetItemParentNode(item).AddChild(node);
						}
					}
					else if (item.ItemType == VirtualFolderNode.ProjectFileItemName)
					{
						AddVirtualFolders(item.EvaluatedInclude, this, item);
					}
					else if (item.ItemType == "Folder")
					{
						// Only the folder node chain is wanted here; the returned parent is
						// ignored.
						GetItemParentNode(item);
					}
					else if (item.ItemType == LinkedFolderNode.ProjectFileItemName)
					{
						ProjectItem i;
						string path = item.EvaluatedInclude;
						if (folderDic.TryGetValue(item.EvaluatedInclude.ToLower(), out i))
						{
							path = ResolvePath(i, HasBeenMoved);
						}
						AddFolders(path, true, this);
					}
				}
				V3sCore.Log.WriteDebug("Reload: Done Iterating...");
				if (r == DialogResult.Yes)
				{
					var s = Path.Combine(V3sConstants.RoamingFolder, "ProjectConversionLog.txt");
					V3sCore.ConversionLog.SaveToFile(s);
					Process.Start(s);
				}
			}
			catch (Exception ex)
			{
				new V3sException(ex.Message, ex);
			}
			finally
			{
				try
				{
					V3sLanguageService.DisableParsing = false;

					//Parse all added files (we couldn't do that earlier, because the parent node does not exist in ScopeTree)
					GetAllChildren<FileNode>().ForEach(x =>
					{
						// The file's ContentTypeProperty chooses the language service. A file of
						// any other type is not parsed but still advances the progress count.
						string fileType = x.GetProperty("ContentTypeProperty");
						if (fileType == ContentTypeProperty.Vhdl.Name)
						{
							V3sCore.Lang.Vhdl.LangService?.ParseFileSync(x.Url);
						}
						else if (fileType == ContentTypeProperty.Verilog.Name)
						{
							V3sCore.Lang.Verilog.LangService?.ParseFileSync(x.Url);
						}

						ParseCallback(true, 0, new V3sDispatcher.UserData());
					});
					// Waits for queued work to finish before clearing the dirty flag, so that
					// loading alone does not leave the project marked modified.
					V3sDispatcher.WaitAllFinished();
					SetProjectFileDirty(false);
					eventTriggeringFlag = EventTriggering.TriggerAll;
					disableQueryEdit = false;
					Utils.ProgressWindow.Close();
					V3sCore.Log.WriteDebug("Reloading Project took " + w.Stop(Watch.TimeUnit.ms).ToString());
				}
				catch (Exception ex)
				{
					new V3sException(ex.Message, ex);
				}
			}
			PrintProjectHierarchy(this, 0);
		}

		/// <summary>
		/// Each call counts one file. The percentage uses integer division, so 3 of 8 files shows
		/// 100*3/8 = 37. With no Content items, or once the count passes the total, the bar just
		/// shows 100 without numbers.
		/// </summary>
		private void ParseCallback(bool result, long id, V3sDispatcher.UserData userData)
		{
			_filesParsed++;
			if (_fileCount != 0 && _filesParsed <= _fileCount)
			{
				Utils.ProgressWindow.SetProgress("Parsing Files... (" + _filesParsed + "/" + _fileCount + ")", 100 * _filesParsed / _fileCount);
				return;
			}
			Utils.ProgressWindow.SetProgress("Parsing Files... ", 100);
		}

		private void PrintProjectHierarchy(HierarchyNode el, int level)
		{
			for(var c = el.FirstChild; c != null; c = c.NextSibling)
			{
				PrintProjectHierarchy(c, level + 1);
			}
		}
		
		/// <summary>
		/// Rewrites the source in place with the current template when the file contains either of
		/// the old marker words. It then fills in $entity$ and, if asked, reformats the target.
		/// </summary>
		public override void AddFileFromTemplate(string source, string target, bool reformat)
		{
			//Modify Source-file, if it is based upon an old file template (version < 2.3)
			var file = File.ReadAllText(source);
			if (file.Contains("newLibFile"))
			{
				file = V3sCore.Settings.General.GetTemplate(TemplateTypes.NewLibraryFile);
			}
			else if (file.Contains("newCodeFile"))
			{
				file = V3sCore.Settings.General.GetTemplate(TemplateTypes.NewCodeFile);
			}
			File.WriteAllText(source, file);

			//Determine the Entity-Name
			string entityName = Path.GetFileNameWithoutExtension(target);
			// A name that is not a plain identifier becomes a VHDL extended identifier: "my-file"
			// turns into \my-file\, and "1adder" is wrapped the same way because it starts with a
			// digit.
			if (!Regex.IsMatch(entityName, "^[A-Za-z_]+[A-Za-z0-9_]*$"))
			{
				entityName = '\\' + entityName + '\\';
			}

			//Replace Tokens
			FileTemplateProcessor.AddReplace("$entity$", entityName);
			FileTemplateProcessor.UntokenFile(source, target);
			// Clears the replacement table so that this entity name does not carry over into the
			// next template processed.
			FileTemplateProcessor.Reset();

			//Reformat
			if (reformat)
			{
				// Reformatting happens only if a language service is registered for the target's
				// extension.
				var ls = V3sCore.Lang.GetLanguageServiceByExtension(target);
				ls?.ReformatFile(target);
			}
		}

		/// <summary>
		/// The general property page is the only page, and the designer reuses the same list.
		/// </summary>
		protected override Guid[] GetConfigurationIndependentPropertyPages()
		{
			return new Guid[]
			{
				typeof (PropertyPageGeneral).GUID
			};
		}

		protected override Guid[] GetPriorityProjectDesignerPages()
		{
			return GetConfigurationIndependentPropertyPages();
		}

		protected override void InitializeProjectProperties()
		{
			string prjType = "unknown";
			// The check uses the exact type, so a factory derived from V3sProjectFactory still
			// produces "unknown".
			if (this._projectFactory.GetType() == typeof(V3sProjectFactory))
			{
				prjType = "V3S Project";
			}
			SetProjectProperty("V3S-Project-Type", prjType);
			base.InitializeProjectProperties();
		}

		/// <summary>
		/// Forwards the save notification to each node that GetAllChildren returns; the base
		/// implementation is not called.
		/// </summary>
		public override void OnSaveProject(string filename)
		{
			foreach (HierarchyNode node in GetAllChildren<HierarchyNode>())
			{
				node.OnSaveProject(filename);
			}
		}

		/// <summary>
		/// The updateParents argument is ignored: each node is updated with false.
		/// </summary>
		public override void Update(bool updateParents)
		{
			foreach (HierarchyNode node in GetAllChildren<HierarchyNode>())
			{
				node.Update(false);
			}
		}
   #endregion

		/// <summary>
		/// Builds the folder chain first and marks the project dirty, then optionally imports all
		/// VHDL files followed by all Verilog files found recursively. With zero files the loops
		/// never run, so the percentage is never computed.
		/// </summary>
		public void ImportFolder(HierarchyNode parent, string folder, bool addAsLink, bool importSubElements)
		{
			HierarchyNode linkedNode = AddFolders(folder, addAsLink, parent);
			ProjectMgr.SetProjectFileDirty(true);

			if (importSubElements)
			{
				//Get all vhdl files
				var vhdFiles = FileSysHelper.GetVhdlFiles(folder, true);
				var vlgFiles = FileSysHelper.GetVerilogFiles(folder, true);
				int count = vhdFiles.Count + vlgFiles.Count;
				int i = 0;

				Utils.ProgressWindow.Show("Importing folder recursively (File " + i + "/" + count + ")", 500);

				//Iterate through all files, add the missing folders to the project
				foreach (string file in vhdFiles)
				{
					i++;
					Utils.ProgressWindow.SetProgress("Importing folder recursively (File " + i + "/" + count + ")", 100 * i / count);

					//Create FileNode
					ImportFileInLinkedFolder(file, folder, addAsLink, ContentTypeProperty.Vhdl, linkedNode);
				}
				foreach (string file in vlgFiles)
				{
					i++;
					Utils.ProgressWindow.SetProgress("Importing folder recursively (File " + i + "/" + count + ")", 100 * i / count);

					//Create FileNode
					ImportFileInLinkedFolder(file, folder, addAsLink, ContentTypeProperty.Verilog, linkedNode);
				}
				Utils.ProgressWindow.Close();
			}
		}

		/// <summary>
		/// Registers every intermediate folder between the root folder and the file's directory as
		/// a folder or linked-folder item, skipping any already present. It then creates the nodes
		/// and adds the file unless the directory node already holds it.
		/// </summary>
		private void ImportFileInLinkedFolder(string file, string rootFolder, bool addFoldersAsLink, ContentTypeProperty type, HierarchyNode root)
		{
			var directory = Path.GetDirectoryName(file);
			var fileFolderItemName = addFoldersAsLink ? LinkedFolderNode.ProjectFileItemName : FolderNode.ProjectFileItemName;

			//Add all parent linked folders to the project file
			var rootFolders = FileSysHelper.GetAllIntermediateSubfolderPaths(directory, rootFolder, true);
			foreach (var subFolder in rootFolders)
			{
				if(!string.IsNullOrEmpty(subFolder) && !BuildProjectContainsItem(fileFolderItemName, subFolder))
				{
					BuildProject.AddItem(fileFolderItemName, subFolder);
				}
			}
			// Re-evaluation makes the items just added visible to BuildProject.GetItems inside
			// AddFolders, so they are matched there rather than created a second time.
			BuildProject.ReevaluateIfNecessary();


			//Create all folder-nodes (root should exist if it's a link)
			HierarchyNode dirNode = AddFolders(directory, addFoldersAsLink, root);

			//Check if the file already exists
			var fileNode = dirNode.FindDirectChild(file);

			//If it exists, don't do anything
			if (fileNode != null)
			{
				return;
			}

			//Otherwise insert it to the project file and create a new node
			var node = this.CreateFileNode(file);

			//Insert file to parent node
			dirNode.AddChild(node);
			
			var props = node.NodeProperties as FileNodeProperties;
			props.ContentType = type;

			// Copies the directory node's Include into the file's folder metadata, which Reload
			// later uses to put the file back under that folder.
			node.ItemNode.SetMetadata(fileFolderItemName, dirNode.ItemNode.GetMetadata(ProjectFileConstants.Include), false);
		}

		public void ClearFolderCache()
		{
			_folderExistsCache.Clear();
		}

		private bool CheckFolderCache(string path)
		{
			// new item creation process only cares if a folder exists at the given path. So for performance reasons
			// we store all found path results here and don't query the system drive more than once per path.
			if (!_folderExistsCache.ContainsKey(path))
			{
				_folderExistsCache[path] = Directory.Exists(path);
			}
			return _folderExistsCache[path];
		}

		/// <summary>
		/// With ProjectFolder C:\p and RelativePath ..\lib, this returns C:\lib when checkPath is
		/// false or that folder exists. If it is missing, RelativePath is recomputed from the
		/// Include and the Include is returned. Without RelativePath, the Include is returned.
		/// </summary>
		private string ResolvePath(ProjectItem it, bool checkPath)
		{
			string relative = it.GetMetadata("RelativePath")?.EvaluatedValue;
			if (string.IsNullOrEmpty(relative) == false)
			{
				var rel = FileSysHelper.CombineToAbsolutePath(this.ProjectFolder, relative);
				if (!checkPath || CheckFolderCache(rel))
				{
					return rel;
				}
				var a = FileSysHelper.GetRelativePath(it.EvaluatedInclude, this.ProjectFolder);
				it.SetMetadataValue("RelativePath", a);
			}
			return it.EvaluatedInclude;
		}

		/// <summary>
		/// Returns the deepest node for path below root, or root itself for an empty path.
		/// Intermediate paths are matched to existing items of the chosen type, ignoring case and
		/// outer separators, and matching stops at the first path with no item. Matched items are
		/// then popped from the stack: existing child nodes are reused and missing ones are
		/// created.
		/// </summary>
		private HierarchyNode AddFolders(string path, bool addFoldersAsLink, HierarchyNode root)
		{
			if (string.IsNullOrEmpty(path))
			{
				return root;
			}
			string rootPath = "";
			// Only a folder root contributes its Url; the project root and any other node type
			// give an empty root path.
			if(root is V3sProjectNode)
			{
				rootPath = "";
			}
			else if (root is FolderNode)
			{
				rootPath = root.Url;
			}

			List<string> list = FileSysHelper.GetAllIntermediateSubfolderPaths(path, rootPath, false);
			var itemName = addFoldersAsLink ? LinkedFolderNode.ProjectFileItemName : FolderNode.ProjectFileItemName;
			Stack<ProjectElement> stack = new Stack<ProjectElement>();
			list.Reverse();

			//Iterate All Items
			var allItems = BuildProject.GetItems(itemName);
			foreach (var intermediatePath in list)
			{
				bool found = false;
				foreach (ProjectItem item in allItems)
				{
					// Mono: the native separator is trimmed as well.
					if (ResolvePath(item, this.HasBeenMoved).Trim(new char[]
					{
						'\\', Path.DirectorySeparatorChar
					}).ToLower() == intermediatePath.Trim(new char[]
					{
						'\\', Path.DirectorySeparatorChar
					}).ToLower())
					{
						stack.Push(new ProjectElement(this, item, false));
						found = true;
						break;
					}
				}
				if (!found)
				{
					break;
				}
			}

			//Check all Elements in LinkedPath if they exist (not necessarily linked, can also be attached to root)
			//Use an existing node, otherwise import it
			HierarchyNode current = root;
			while (stack.Count > 0)
			{
				ProjectElement element = stack.Pop();
				FolderNode child = current.FindDirectChild(ResolvePath(element.Item, HasBeenMoved)) as FolderNode;
				if (child != null)
				{
					current = child;
				}
				else
				{
					FolderNode folderNode;
					if (addFoldersAsLink)
					{
						folderNode = new LinkedFolderNode(this, element, ResolvePath(element.Item, HasBeenMoved));
					}
					else
					{
						folderNode = new FolderNode(this, element.Item.EvaluatedInclude, element);
					}
					current.AddChild(folderNode);
					//Update writes the Include as Url, the path its files keep as LinkedFolder (a linked parent's AddChild does so too)
					folderNode.Update(false);
					current = folderNode;
				}
			}

			//A path that is the root's own folder needs no new node
			if (current == root && FileSysHelper.FormatPath(path).ToLower() != FileSysHelper.FormatPath(rootPath).ToLower())
			{
				FolderNode folderNode;

				ProjectElement element = new ProjectElement(this.ProjectMgr, path, itemName);

				if (addFoldersAsLink)
				{
					folderNode = new LinkedFolderNode(this, element, path);
				}
				else
				{
					folderNode = new FolderNode(this, path, element);
				}
				root.AddChild(folderNode);
				folderNode.Update(false);
				current = folderNode;
			}
			return current;
		}

		/// <summary>
		/// Splits on both slash kinds and drops empty parts, so "A/B\C" yields A, B, C while
		/// currentPath grows to "A\", "A\B\", "A\B\C\". Existing virtual folder children are reused
		/// and missing levels are created. The deepest level is returned.
		/// </summary>
		private HierarchyNode AddVirtualFolders(string path, HierarchyNode root, ProjectItem item)
		{
			if (string.IsNullOrEmpty(path))
			{
				return root;
			}
			string[] array = path.Split(new char[]
			{
				'/',
				'\\'
			}, StringSplitOptions.RemoveEmptyEntries);

			string currentPath = "";
			HierarchyNode current = root;

			for (int i = 0; i < array.Length; i++)
			{
				currentPath += array[i] + "\\";
				//Check if it already exists
				var it = current.FindDirectChild(array[i]);
				if (it is VirtualFolderNode)
				{
					current = it;
					continue;
				}

				ProjectElement element = null;
				// When the item is itself a virtual folder, its element backs every new level.
				// Otherwise a virtual-folder item whose Include equals currentPath is reused, and
				// if none exists a new one named after the segment is made.
				if (item.ItemType == VirtualFolderNode.ProjectFileItemName)
				{
					element = new ProjectElement(this, item, false);
				}
				else
				{
					foreach (ProjectItem it_ in BuildProject.AllEvaluatedItems)
					{
						// Mono: VirtualFolderNode.Url writes the Include with the native separator.
						if (it_.ItemType == VirtualFolderNode.ProjectFileItemName && it_.EvaluatedInclude.Replace(Path.DirectorySeparatorChar, '\\') == currentPath)
						{
							element = new ProjectElement(this, it_, false);
							break;
						}
					}
					if (element == null)
					{
						element = new ProjectElement(this, array[i], VirtualFolderNode.ProjectFileItemName);
					}
				}

				VirtualFolderNode child = new VirtualFolderNode(this, element, array[i]);
				current.AddChild(child);
				current = child;
			}
			return current;
		}


		// Check if a Node with the given name and type exists.
		private bool ChildExists(HierarchyNode parent, string name, Guid typeGuid, out HierarchyNode node)
		{
			// Matches only when the type GUID is the same; the out node may still be set when the
			// result is false.
			node = parent.FindChild(name);
			if (node != null && node.ItemTypeGuid == typeGuid)
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Creates the Libraries folder once, then adds a node for each known library file. A file
		/// missing from the scope tree is registered in it. After the nodes are added, the library
		/// files are created. Any exception is only logged, so libraries not yet added stay
		/// missing.
		/// </summary>
		private void AddProjectReferences()
		{
			try
			{
				HierarchyNode libraryNode;
				//1) Add the special virtual folder node 'Libraries' to the project root.
				if (!ChildExists(this, "Libraries", VirtualFolderNode.TypeGuid, out libraryNode))
				{
					libraryNode = new LibrariesFolderNode(this, new ProjectElement(ProjectMgr, (ProjectItem)null, true), "Libraries");
					this.AddChild(libraryNode);
				}

				//2) Add all library files
				foreach (var info in VhdlLibraryFileNode.LibraryFiles)
				{
					//2.1) The reference node add to the library folder node
					VhdlLibraryFileNode node = new VhdlLibraryFileNode(this, info.FullPath, info.Library);
					DravotroFileHandler handle;
					V3sCore.ScopeTreeManager.TryGetFile(info.FullPath, out handle);
					if (handle == null)
					{
						handle = V3sCore.ScopeTreeManager.UpdateFile(HdlLanguageType.Vhdl, info.FullPath, info.Library, null);
					}

					// Reparse is switched off for the ContentType assignment and switched back on
					// right after it.
					if (node.NodeProperties != null)
					{
						(node.NodeProperties as VhdlLibraryFileNodeProperties).EnableReparse = false;
						(node.NodeProperties as VhdlLibraryFileNodeProperties).ContentType = ContentTypeProperty.Vhdl;
						(node.NodeProperties as VhdlLibraryFileNodeProperties).EnableReparse = true;
					}
					
					libraryNode.AddChild(node);
				}

				//3) Create all library files
				VhdlLibraryFileNode.CreateLibraryFiles(VhdlLibraryFileNode.LibraryFiles);
			}
			catch (Exception ex)
			{
				V3sCore.Log.WriteError(ex.Message + Environment.NewLine + ex.StackTrace);
			}
		}

		public override int DragEnter(IDataObject pDataObject, uint grfKeyState, uint itemid, ref uint pdwEffect)
		{
			return base.DragEnter(pDataObject, grfKeyState, itemid, ref pdwEffect);
		}

		public override int DragLeave()
		{
			return base.DragLeave();
		}

		/// <summary>
		/// If the item id cannot be looked up, the target stays null and the base decides. Virtual,
		/// library, linked-folder and file targets are refused with E_ABORT.
		/// </summary>
		public override int DragOver(uint grfKeyState, uint itemid, ref uint pdwEffect)
		{
			HierarchyNode target = null;
			try
			{
				target = (HierarchyNode)this.ProjectMgr.ItemIdMap[itemid];
			}
			catch { }

			if (target != null)
			{
				if (target is VirtualFolderNode || target is LibrariesFolderNode || target is LinkedFolderNode || target is VhdlLibraryFileNode || target is FileNode)
				{
					return VSConstants.E_ABORT;
				}
			}
			return base.DragOver(grfKeyState, itemid, ref pdwEffect);
		}

		/// <summary>
		/// Drops on the Libraries folder or a library file fail. Each dropped folder is imported
		/// under the target, or under the project root when the id lookup fails. base.Drop still
		/// runs afterwards with the same data object.
		/// </summary>
		public override int Drop(IDataObject pDataObject, uint grfKeyState, uint itemid, ref uint pdwEffect)
		{
			HierarchyNode t = null;
			try
			{
				t = (HierarchyNode)this.ProjectMgr.ItemIdMap[itemid];
			}
			catch { }

			if (t != null)
			{
				if (t is LibrariesFolderNode || t is VhdlLibraryFileNode)
				{
					return VSConstants.E_FAIL;
				}
			}

			DropDataType type;
			string[] files = DragDropHelper.GetDroppedFiles(NativeMethods.CF_HDROP, pDataObject, out type);
			foreach (var file in files)
			{
				if (FileSysHelper.IsFolder(file))
				{
					AutoImportFolder(t == null ? (HierarchyNode)this : t, file);
				}
			}

			return base.Drop(pDataObject, grfKeyState, itemid, ref pdwEffect);
		}
	}
}
