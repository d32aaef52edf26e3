// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Dravotro.Common.MPF.Automation;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// A file of the project; its Url is the full path of the item's Include.
    /// </summary>
    [ComVisible(true)]
    public class FileNode : HierarchyNode
    {
        public FileNode(ProjectNode root, ProjectElement element)
            : base(root, element)
        {
        }

        /// <summary>
        /// A file outside the project folder is marked as a link in its item.
        /// </summary>
        public FileNode(ProjectNode root, ProjectElement element, bool isLink)
            : base(root, element)
        {
            if (isLink)
            {
                element.SetMetadata(ProjectFileConstants.Link, "true", false);
            }
        }

        /// <summary>
        /// A file that is shown but not written to the project file; the caller sets its Include.
        /// </summary>
        public FileNode(ProjectNode root)
            : base(root, new ProjectElement(root, null, true))
        {
        }

        public override string Url => ItemNode.GetFullPathForElement();

        public override string Caption => Path.GetFileName(Url);

        public override Guid ItemTypeGuid => VSConstants.GUID_ItemType_PhysicalFile;

        public override int ImageIndex => (int)ImageName.File;

        public override string GetEditLabel()
        {
            return Caption;
        }

        /// <summary>
        /// Renames the file on disk and in the project file.
        /// </summary>
        public override int SetEditLabel(string label)
        {
            if (string.IsNullOrEmpty(label) || label == Caption)
            {
                return VSConstants.S_OK;
            }
            string oldPath = Url;
            string newPath = Path.Combine(Path.GetDirectoryName(oldPath), label);
            if (File.Exists(newPath))
            {
                return VSConstants.E_FAIL;
            }
            if (File.Exists(oldPath))
            {
                File.Move(oldPath, newPath);
            }
            // Only the name at the end of the Include changes; its folder part stays as written.
            string include = ItemNode.GetMetadata(ProjectFileConstants.Include);
            ItemNode.SetMetadata(ProjectFileConstants.Include, include.Substring(0, include.LastIndexOfAny(new[] { '\\', '/' }) + 1) + label, false);
            ReDraw(UIHierarchyElement.Caption);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Redraws the node. When its folder was renamed on disk, the file follows it: the Include
        /// becomes its path in the folder, relative to the project folder as new items are written.
        /// </summary>
        public override void Update(bool updateParents)
        {
            string moved = Parent is FolderNode && Path.IsPathRooted(Parent.Url) ? Path.Combine(Parent.Url, Caption) : null;
            if (moved != null && !File.Exists(Url) && File.Exists(moved))
            {
                ItemNode.SetMetadata(ProjectFileConstants.Include, ProjectNode.GetRelativePath(ProjectMgr.ProjectFolder, moved), false);
            }
            base.Update(updateParents);
        }

        /// <summary>
        /// Files of this project have no custom tool, so there is nothing to generate.
        /// </summary>
        public virtual void RunGenerator()
        {
        }

        protected override NodeProperties CreatePropertiesObject()
        {
            return new FileNodeProperties(this);
        }

        protected override object CreateAutomationObject()
        {
            return new OAFileItem(ProjectMgr.GetAutomationObject() as OAProject, this);
        }

        protected override bool CanDeleteItem(__VSDELETEITEMOPERATION deleteOperation)
        {
            return true;
        }

        protected override void DeleteFromStorage(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Opens the file in its editor.
        /// </summary>
        protected override int DoDefaultAction()
        {
            return ProjectMgr.OpenItem(ID, VSConstants.LOGVIEWID_Primary);
        }
    }
}
