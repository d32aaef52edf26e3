/*
 * Represents a project-tree folder that points at a directory on disk. Its location is kept in the
 * project item both as the include and as RelativePath metadata relative to the project folder.
 * Url resolves that location from the stored relative path, or, for a folder nested under another
 * linked folder, from the parent's Url plus this folder's name. Renaming moves the directory,
 * SetNewUrl stores the new path, and Update pushes it to child nodes and to each child file's
 * LinkedFolder metadata. The node also sets which commands it shows, creates numbered subfolders,
 * and imports a chosen subfolder through the project node.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using VSLangProj;
using Microsoft.VisualStudio;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;

namespace Dravotro.Common.MPF
{
    public class LinkedFolderNode : FolderNode
    {
        /// <summary>
        /// Item type name of linked folder items in the project file. It is also the metadata key
        /// under which child items record their folder's Url.
        /// </summary>
        public static readonly string ProjectFileItemName = "LinkedFolder";

        /// <summary>
        /// Absolute folder path with trailing separators removed. Url falls back to it only when no
        /// RelativePath metadata is stored.
        /// </summary>
        private string _url = "";

        public LinkedFolderNode(ProjectNode root, ProjectElement element, string name)
            : base(root, name, element)
        {
            // The given name is taken as the folder path itself.
            _url = name.TrimEnd(Path.DirectorySeparatorChar);
            // RelativeUrl is computed from Url, which at this point still falls back to _url
            // unless the element already carries RelativePath. If the directory does not exist, no
            // RelativePath is written.
            if (Directory.Exists(_url))
            {
                if (!string.IsNullOrEmpty(RelativeUrl))
                {
                    element.SetMetadata("RelativePath", RelativeUrl, false);
                }
            }
        }

        /// <summary>
        /// The caption is the last segment of _url, not of Url.
        /// </summary>
        public override string Caption => (new DirectoryInfo(_url)).Name;

        /// <summary>
        /// The url to the folder the item is associated with.
        /// </summary>
        public override string Url
        {
            get
            {
                var res = "";
                // A stored relative path wins over _url and is combined with
                // ProjectMgr.ProjectFolder into an absolute path.
                var parsedRelPath = ItemNode.GetMetadata("RelativePath");
                if (!string.IsNullOrEmpty(parsedRelPath))
                {
                    res = FileSysHelper.CombineToAbsolutePath(ProjectMgr.ProjectFolder, parsedRelPath);
                }
                else
                {
                    res = _url;
                }

                res = FileSysHelper.FormatPath(res);

                // Under another linked folder, the path is rebuilt from the parent's Url with
                // Caption and a separator appended. A renamed parent therefore changes the Url of
                // every nested folder: a parent Url of C:\hdl\ and Caption rtl give C:\hdl\rtl\.
                if (Parent != null && Parent is LinkedFolderNode)
                {
                    var parentUrl = Parent.Url;
                    res = parentUrl + Caption + Path.DirectorySeparatorChar;
                }
                return res;
            }
        }

        /// <summary>
        /// Url made relative to the project folder; this is the form stored as RelativePath.
        /// </summary>
        public string RelativeUrl => FileSysHelper.GetRelativePath(Url, ProjectMgr.ProjectFolder);

        public override int SortPriority => 550;

        public override Guid ItemTypeGuid => TypeGuid;

        /// <summary>
        /// Returning null refuses in-place rename when the parent is exactly a V3sProjectNode, so
        /// only folders under another node offer their Caption for editing.
        /// </summary>
        public override string GetEditLabel()
        {
            if (Parent != null && (Parent.GetType() == typeof(PrinoRia.ProjectPackage.V3sProjectNode)))
            {
                return null;
            }
            return Caption;
        }

        /// <summary>
        /// Renames by moving the directory to label inside its current parent directory, then
        /// records the new location through SetNewUrl.
        /// </summary>
        public override int SetEditLabel(string label)
        {
            var d = new DirectoryInfo(Url);

            // A label that FileInfo rejects, or a folder with no parent directory, leaves
            // everything unchanged and still reports S_OK.
            try
            {
                var f = new FileInfo(label);
                if (d == null || d.Parent == null) return VSConstants.S_OK;
            }
            catch
            {
                return VSConstants.S_OK;
            }

            try
            {
                // Url C:\hdl\rtl with label core moves the folder to C:\hdl\core.
                string full = Path.Combine(d.Parent.FullName, label);
                Directory.Move(Url, full);
                SetNewUrl(full);

                return VSConstants.S_OK;
            }
            catch (IOException)
            {
                // IOException covers a directory that is held open; the user is told and E_ABORT
                // is returned. Any other exception shows its message instead.
                ShellHelper.ShowMessageBox("Error", "Cannot rename folder '" + Url + "'. Access is denied. Try closing all open files. Also close all open explorer windows.", MessageBoxIcon.Error, MessageBoxButtons.OK);
                return VSConstants.E_ABORT;
            }
            catch (Exception ex)
            {
                ShellHelper.ShowMessageBox("Error", "Cannot rename folder '" + Url + "'. Error: " + ex.Message, MessageBoxIcon.Error, MessageBoxButtons.OK);
                return VSConstants.E_ABORT;
            }
        }

        /// <summary>
        /// Calls Update(false) on the child nodes so their stored paths and metadata follow this
        /// folder's new Url.
        /// </summary>
        private void UpdateAllChildren()
        {
            foreach (var childNode in GetAllChildren<HierarchyNode>(true))
            {
                childNode.Update(false);
            }
        }

        /// <summary>
        /// Refuses, with a message box, a directory that does not exist. Otherwise it stores the
        /// trimmed path and a fresh RelativePath, then refreshes itself, its children, the caption
        /// and the properties view.
        /// </summary>
        public void SetNewUrl(string url)
        {
            if (!new DirectoryInfo(url).Exists)
            {
                ShellHelper.ShowMessageBox("Error", "The entered folder name does not exist!", MessageBoxIcon.Error, MessageBoxButtons.OK);
                return;
            }
            _url = url.TrimEnd('/', '\\');
            // Url reads a stored relative path first, so it follows the new folder too.
            ItemNode.SetMetadata("RelativePath", FileSysHelper.GetRelativePath(FileSysHelper.FormatPath(_url), ProjectMgr.ProjectFolder), false);
            // Update(false) runs first so the include holds the new Url before the children
            // recompute their paths. The final Update(true) also updates the parents.
            Update(false);
            UpdateAllChildren();
            ReDraw(UIHierarchyElement.Caption);
            UpdatePropertiesView(__VSHPROPID.VSHPROPID_Caption);
            Update(true);
        }

        public override void Update(bool updateParents)
        {
            // The include always takes the resolved absolute Url.
            ItemNode.Item.UnevaluatedInclude = Url;
            // The stored paths of a nested folder and of the files in it follow a renamed parent.
            if (Parent is LinkedFolderNode && !string.IsNullOrEmpty(ItemNode.GetMetadata("RelativePath")))
                ItemNode.SetMetadata("RelativePath", RelativeUrl, false);
            // Each child FileNode gets this folder's Url under the LinkedFolder key, the same key
            // AddChild writes for non-folder children.
            GetAllChildren<FileNode>(false).ForEach(file => file.ItemNode.SetMetadata(ProjectFileItemName, Url, false));
            base.Update(updateParents);
        }

        public override object GetIconHandle(bool open)
        {
            // One icon pair is used when the parent item is itself a LinkedFolder item and another
            // otherwise; open or closed chooses within the pair.
            if (Parent?.ItemNode?.Item?.ItemType == LinkedFolderNode.ProjectFileItemName)
            {
                return ProjectMgr.ImageHandler.GetIconHandle(open ? 8 : 7);
            }
            return ProjectMgr.ImageHandler.GetIconHandle(open ? 56 : 55);
        }

        /// <summary>
        /// Enables only the listed standard commands and custom command 3, and hides every other
        /// command instead of deferring to the base class.
        /// </summary>
        protected override int QueryStatusOnNode(Guid cmdGroup, uint cmd, IntPtr pCmdText, ref QueryStatusResult result)
        {
            if (cmdGroup == VsMenus.guidStandardCommandSet97)
            {
                switch ((VSConstants.VSStd97CmdID)cmd)
                {
                    case VSConstants.VSStd97CmdID.Delete:
                    case VSConstants.VSStd97CmdID.Rename:
                    case VSConstants.VSStd97CmdID.Remove:
                    case VSConstants.VSStd97CmdID.AddNewItem:
                    case VSConstants.VSStd97CmdID.AddExistingItem:
                    case VSConstants.VSStd97CmdID.NewFolder:
                        result |= QueryStatusResult.SUPPORTED | QueryStatusResult.ENABLED;
                        return VSConstants.S_OK;
                }
            }
            else if (cmdGroup == VsMenus.guidStandardCommandSet2K)
            {
                switch ((VSConstants.VSStd2KCmdID)cmd)
                {
                    case (VSConstants.VSStd2KCmdID.DELETE):
                    case (VSConstants.VSStd2KCmdID)1110:
                        result |= QueryStatusResult.SUPPORTED | QueryStatusResult.ENABLED;
                        return VSConstants.S_OK;
                }
            }
            else if (cmdGroup == Dravotro.Common.V3sGuids.GuidV3sCustomCommands)
            {
                if (cmd == (uint)0x00000003)
                {
                    result |= QueryStatusResult.SUPPORTED | QueryStatusResult.ENABLED;
                    return VSConstants.S_OK;
                }
                
            }
            // Any command not matched above is made invisible.
            result = QueryStatusResult.INVISIBLE;
            return VSConstants.S_OK;
        }

        protected override int ExecCommandOnNode(Guid cmdGroup, uint cmd, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            if (cmdGroup == VsMenus.guidStandardCommandSet97)
            {
                // Command 0x96 in the standard set is accepted and does nothing.
                if (cmd == (uint)0x96)
                    return VSConstants.S_OK;
                // Command 0xf5 creates the first free NewFolderN under Url: with NewFolder1 and
                // NewFolder2 on disk, the loop stops at NewFolder3.
                if (cmd == (uint)0xf5)
                {
                    string path;
                    int dircount = 0;
                    string dirname;
                    do
                    {
                        dircount++;
                        dirname = "NewFolder" + dircount;
                        path = Path.Combine(Url, dirname);
                    } while (Directory.Exists(path));
                    // The node is built before the directory exists, so its constructor writes no
                    // RelativePath, and as a child of this folder its Url is rebuilt from this
                    // Url. AddChild also calls Update on it.
                    var folderNode = new LinkedFolderNode(ProjectMgr, new ProjectElement(ProjectMgr, path, LinkedFolderNode.ProjectFileItemName), path);
                    Directory.CreateDirectory(path);
                    AddChild(folderNode);
                    folderNode.Update(false);
                    // Marks the project file dirty so the new folder item is saved with the
                    // project.
                    ProjectMgr.SetProjectFileDirty(true);
                    return VSConstants.S_OK;
                }
            }
            else if (cmdGroup == Dravotro.Common.V3sGuids.GuidV3sCustomCommands)
            {
                // Custom command 3 asks for a folder, accepts only a real subfolder of Url, and
                // asks whether to import HDL files and folder structure automatically. It then
                // hands the folder to ImportFolder on the project node.
                if (cmd == (uint)0x00000003)
                {
                    if (ShellHelper.ShowSelectFolderDialog(Url, out var newFolder))
                    {
                        if (!FileSysHelper.IsRealSubfolderOf(newFolder, Url))
                        {
                            ShellHelper.ShowMessageBox("Error", "The specified directory is not a subfolder of the selected solution folder. You can only add subdirectories of the selected folder.", MessageBoxIcon.Error, MessageBoxButtons.OK);
                            return VSConstants.E_ABORT;
                        }
                        else
                        {
                            var importAutomatically = DialogResult.No;
                            importAutomatically = ShellHelper.ShowMessageBox("Folder Import", "Do you want to automatically import all VHDL/Verilog subelements and the associated folder-structure?", MessageBoxIcon.Question, MessageBoxButtons.YesNo);

                            // When the project node is not a V3sProjectNode, nothing is imported,
                            // yet S_OK is returned.
                            var v3sPrNode = ProjectMgr as PrinoRia.ProjectPackage.V3sProjectNode;
                            if(v3sPrNode != null) v3sPrNode.ImportFolder(this , newFolder, true, importAutomatically == DialogResult.Yes);
                        }

                        return VSConstants.S_OK;
                    }
                    else
                    {
                        // A cancelled folder dialog returns E_ABORT.
                        return VSConstants.E_ABORT;
                    }
                }
            }
            return base.ExecCommandOnNode(cmdGroup, cmd, nCmdexecopt, pvaIn, pvaOut);
        }

        /// <summary>
        /// Hides FolderNode's TypeGuid; ItemTypeGuid returns this value, so linked folders report
        /// their own item type.
        /// </summary>
        public new static Guid TypeGuid => new Guid("14630570-D8F4-4B68-8E4C-5F52EA886968");

        public override object GetProperty(int propId)
        {
            return base.GetProperty(propId);
        }

        /// <summary>
        /// Returning null means this node adds nothing to clipboard data.
        /// </summary>
        protected internal override StringBuilder PrepareSelectedNodesForClipBoard()
        {
            return null;
        }

        /// <summary>
        /// Nested linked folders get the sub-folder properties object; folders under any other
        /// parent get the linked folder one.
        /// </summary>
        protected override NodeProperties CreatePropertiesObject()
        {
            if (Parent != null && Parent is LinkedFolderNode)
            {
                return new LinkedSubFolderNodeProperties(this);
            }
            return new LinkedFolderNodeProperties(this);
        }

        /// <summary>
        /// After the base add, a linked subfolder recomputes its paths through Update. Any other
        /// child is stamped with this folder's Url under the LinkedFolder metadata key.
        /// </summary>
        public override void AddChild(HierarchyNode node)
        {
            base.AddChild(node);
            if (node is LinkedFolderNode)
            {
                (node as LinkedFolderNode).Update(false);
            }
            else
            { 
                node.ItemNode.SetMetadata(ProjectFileItemName, Url, false);
            }
        }

        public override void Remove(bool removeFromStorage)
        {
            base.Remove(removeFromStorage);
        }
    }
}
