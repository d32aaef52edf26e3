// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Dravotro.Common.MPF.Automation;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// A folder of the project; its Url is the folder's path, taken from the project folder when it
    /// is relative, with a separator at the end.
    /// </summary>
    [ComVisible(true)]
    public class FolderNode : HierarchyNode
    {
        /// <summary>
        /// Item type of plain folders in the project file.
        /// </summary>
        public static readonly string ProjectFileItemName = ProjectFileConstants.Folder;

        private readonly string relativePath;

        public FolderNode(ProjectNode root, string relativePath, ProjectElement element)
            : base(root, element)
        {
            this.relativePath = relativePath;
        }

        public static Guid TypeGuid => VSConstants.GUID_ItemType_PhysicalFolder;

        /// <summary>
        /// Name shown instead of the folder's own name; nodes that are no folder on disk set it.
        /// </summary>
        public string VirtualFolderName { get; set; }

        public override string Url
        {
            get
            {
                string path = HierarchyNode.ToSystemPath(relativePath).TrimEnd(Path.DirectorySeparatorChar);
                return Path.Combine(ProjectMgr.ProjectFolder, path) + Path.DirectorySeparatorChar;
            }
        }

        public override string Caption
        {
            get
            {
                if (!string.IsNullOrEmpty(VirtualFolderName))
                {
                    return VirtualFolderName;
                }
                return Path.GetFileName(HierarchyNode.ToSystemPath(relativePath).TrimEnd(Path.DirectorySeparatorChar));
            }
        }

        public override Guid ItemTypeGuid => TypeGuid;

        public override int SortPriority => 500;

        public override int ImageIndex => (int)ImageName.Folder;

        public override string GetEditLabel()
        {
            return Caption;
        }

        public override object GetIconHandle(bool open)
        {
            return ProjectMgr.ImageHandler.GetIconHandle(open ? (int)ImageName.OpenFolder : (int)ImageName.Folder);
        }

        protected override NodeProperties CreatePropertiesObject()
        {
            return new FolderNodeProperties(this);
        }

        protected override object CreateAutomationObject()
        {
            return new OAFolderItem(ProjectMgr.GetAutomationObject() as OAProject, this);
        }

        protected override bool CanDeleteItem(__VSDELETEITEMOPERATION deleteOperation)
        {
            return true;
        }

        /// <summary>
        /// The folder is deleted only when nothing is left in it after its files went.
        /// </summary>
        protected override void DeleteFromStorage(string path)
        {
            if (Directory.Exists(path) && !Directory.EnumerateFileSystemEntries(path).Any())
            {
                Directory.Delete(path);
            }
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
    }
}
