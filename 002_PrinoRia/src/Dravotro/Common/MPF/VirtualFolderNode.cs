using System;
using System.Collections.Generic;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using System.Runtime.InteropServices;
using System.Text;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// A folder node that exists only in the project tree.
    /// </summary>
    public class VirtualFolderNode : FolderNode
    {
        /// <summary>
        /// Save metadata under this tag
        /// </summary>
        public static readonly string ProjectFileItemName = "VirtualFolder";

        private const uint NewFolderCmdId = 1;
        private const uint NewFileCmdId = 3;

        private const uint RenameCmdId = 150;
        private const uint AddExistingItemCmdId = 244;
        private const uint DeleteCmdId = 17;

        private const uint Std2KCommand1110 = 1110;
        private const uint Std2KDeleteCmdId = 6;

        /// <summary>
        /// A tree view control uses a virtual folder node to 
        /// group a subset of files/folders of a project together.
        /// It has no counterpart in the file system and it is
        /// only used for display purposes.
        /// </summary>
        /// <param name="root">Your project file node</param>
        /// <param name="element">A mechanism to support element loading and unloading to and from
        /// project file</param>
        /// <param name="name">The name of the virtual folder</param>
        public VirtualFolderNode(ProjectNode root, ProjectElement element, string name) : base(root, name, element)
        {
            // remove the leading backslashes if there is any.
            Caption = name.Trim('\\');
        }

        /// <summary>
        /// The path is this caption and the captions of all enclosing virtual folders, each
        /// followed by the platform separator. For example, folder "B" inside "A" inside a normal
        /// node gives "A\B\" on Windows.
        /// </summary>
        public override string Url => ParentNodeURLPrefix();

        /// <summary>
        /// The walk stops at the first ancestor that is not a VirtualFolderNode, so real folders
        /// and the project node add nothing to the path.
        /// </summary>
        private string ParentNodeURLPrefix()
        {
            string parentPrefix = Caption + System.IO.Path.DirectorySeparatorChar.ToString();
            HierarchyNode sibling = this.Parent;
            while (sibling != null)
            {
                VirtualFolderNode folder = sibling as VirtualFolderNode;
                if (folder == null)
                {
                    break;
                }
                else
                {
                    parentPrefix = folder.Caption + System.IO.Path.DirectorySeparatorChar.ToString()
                        + parentPrefix;
                }
                sibling = sibling.Parent;
            }
            return parentPrefix;
        }

        public string Caption
        {
            get
            {
                return this._caption;
            }
            // Update writes Url into the item's include, so the new caption is already in the
            // stored path when this setter returns.
            private set
            {
                this._caption = value;
                // keep MPF consistent
                VirtualFolderName = value;

                this.Update(false);
            }
        }

        public override int SortPriority
        {
            get
            {
                return 600;
            }
        }

        public override Guid ItemTypeGuid => new Guid("9D5C0FE0-3269-4BF1-BAF8-B92A3BFC84C1");

        public override string GetEditLabel()
        {
            return this.Caption;
        }

        /// <summary>
        /// Store editing label
        /// </summary>
        /// <param name="label">New name entered for the label.</param>
        /// <returns></returns>
        public override int SetEditLabel(string label)
        {
            // A rename changes this folder's Url and also the Url of every nested virtual folder,
            // since each one embeds this caption.
            this.Caption = label;
            this.Update(false);

            // Now update all child folders with their new url
            this.UpdateAllChildFolders();

            // redraw in UI.
            this.ReDraw(UIHierarchyElement.Caption);

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Child folders are not updated automatically when their parent changes,
        /// so update them manually.
        /// </summary>
        private void UpdateAllChildFolders()
        {
            // Each descendant virtual folder must rewrite its own include, or the project file
            // keeps the old parent name in its path.
            List<VirtualFolderNode> allVirtualFolders = this.GetAllChildren<VirtualFolderNode>(true);

            // Manually updates all child folders...
            foreach (var v in allVirtualFolders)
            {
                v.Update(false);
            }
        }

        /// <summary>
        /// Update the label when made a change
        /// </summary>
        /// <param name="updateParents"></param>
        public override void Update(bool updateParents)
        {
            // The include of the backing item is the virtual path. It must be set before
            // base.Update so the saved item matches the tree.
            ItemNode.Item.UnevaluatedInclude = this.Url;
            // The files in the folder keep its path as metadata (see AddChild), so they follow a rename.
            GetAllChildren<FileNode>(false).ForEach(file => file.ItemNode.SetMetadata(ProjectFileItemName, Url, false));
            base.Update(updateParents);
        }

        public override object GetIconHandle(bool open)
        {
            // force same icon as folder
            //
            // 52 visFolderClosed
            // 53 visFolderOpen
            return base.ProjectMgr.ImageHandler.GetIconHandle(open ? 53 : 52);
        }

        /// <summary>
        /// Exposes custom menu items that MPF is unaware of, such as New Folder.
        /// </summary>
        /// <param name="cmdGroup"></param>
        /// <param name="cmd"></param>
        /// <param name="pCmdText"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override int QueryStatusOnNode(Guid cmdGroup, uint cmd, IntPtr pCmdText, ref QueryStatusResult result)
        {
            // New Folder in the custom group, three standard-97 commands and two 2K commands are
            // enabled. Every other command is reported INVISIBLE rather than passed to the base
            // class.
            if (cmdGroup == V3sGuids.GuidV3sCustomCommands)
            {
                if (cmd == NewFolderCmdId)
                {
                    result = QueryStatusResult.SUPPORTED | QueryStatusResult.ENABLED;
                    return VSConstants.S_OK;
                }
            }
            else if (cmdGroup == VsMenus.guidStandardCommandSet97)
            {
                switch (cmd)
                {
                    case RenameCmdId:
                    case AddExistingItemCmdId:
                    case DeleteCmdId:
                        result |= QueryStatusResult.SUPPORTED | QueryStatusResult.ENABLED;
                        return VSConstants.S_OK;
                }
            }
            else if (cmdGroup == VsMenus.guidStandardCommandSet2K)
            {
                switch (cmd)
                {
                    case Std2KCommand1110:
                    case Std2KDeleteCmdId:
                        result |= QueryStatusResult.SUPPORTED | QueryStatusResult.ENABLED;
                        return VSConstants.S_OK;
                }
            }
            result = QueryStatusResult.INVISIBLE;
            return VSConstants.S_OK;
        }

        protected override int ExecCommandOnNode(Guid cmdGroup, uint cmd, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            if (cmdGroup == V3sGuids.GuidV3sCustomCommands)
            {
                if (cmd == NewFolderCmdId)
                {
                    // create a new folder
                    int idx = 0;
                    string ordinalFolderName;
                    // Picks the lowest free "VirtualFolderN", starting at 1. Names are compared
                    // case-insensitively against child virtual folders only. With "VirtualFolder1"
                    // and "virtualfolder2" present, the result is "VirtualFolder3".
                    do
                    {
                        ++idx;
                        ordinalFolderName = "VirtualFolder" + idx.ToString();
                    }
                    while (IsNameOccupiedByChild(ordinalFolderName));


                    ProjectElement elem;
                    // If this folder has no virtual folder children, the new node wraps this
                    // node's existing item. Otherwise a fresh "VirtualFolder" item is created.
                    if (IsLeafNode)
                    {
                        // reuse the item of the current node
                        elem = new ProjectElement(ProjectMgr, ItemNode.Item, false);
                    }
                    else
                    {
                        elem = new ProjectElement(ProjectMgr, ordinalFolderName,
                            ProjectFileItemName);
                    }
                    VirtualFolderNode newVirtualFolder = new VirtualFolderNode(ProjectMgr, elem,
                        ordinalFolderName);
                    AddChild(newVirtualFolder);
                    newVirtualFolder.Update(false);
                    // Marks the project file dirty so the new item is written on the next save.
                    ProjectMgr.SetProjectFileDirty(true);
                    return VSConstants.S_OK;
                }
                else if (cmd == NewFileCmdId)
                {
                    return VSConstants.S_OK;
                }
            }
            else if (cmdGroup == VsMenus.guidStandardCommandSet97)
            {
                switch (cmd)
                {
                    case RenameCmdId:
                        // do nothing
                        return VSConstants.S_OK;

                    // Delete is done here because CanDeleteItem refuses every delete operation.
                    case DeleteCmdId:
                        this.Remove(false);
                        return VSConstants.S_OK;

                }
            }
            // Commands enabled in QueryStatusOnNode but not handled above, such as Add Existing
            // Item, reach the base class here.
            return base.ExecCommandOnNode(cmdGroup, cmd, nCmdexecopt, pvaIn, pvaOut);
        }

        /// <summary>
        /// Only child virtual folders count. A folder holding just files, or nothing at all, is a
        /// leaf.
        /// </summary>
        public bool IsLeafNode
        {
            get
            {
                HierarchyNode sibling = this.FirstChild;
                while (sibling != null)
                {
                    VirtualFolderNode folder = sibling as VirtualFolderNode;
                    if (folder != null)
                    {
                        // a node with a virtual folder among its children is not a leaf
                        return false;
                    }
                    sibling = sibling.NextSibling;
                }
                return true;
            }
        }

        /// <summary>
        /// Only direct child virtual folders are checked, and the match ignores case. Other nodes
        /// with the same name do not count.
        /// </summary>
        public bool IsNameOccupiedByChild(string name)
        {
            HierarchyNode sibling = this.FirstChild;
            name = name.ToLowerInvariant();
            while (sibling != null)
            {
                VirtualFolderNode folder = sibling as VirtualFolderNode;
                if (folder != null)
                {
                    if (folder.Caption.ToLowerInvariant() == name)
                    {
                        return true;
                    }
                }
                sibling = sibling.NextSibling;
            }
            return false;
        }

        #region overridden methods

        /// <summary>
        /// Returns false for every operation, so the framework's delete and cut paths never remove
        /// this node.
        /// </summary>
        protected override bool CanDeleteItem(__VSDELETEITEMOPERATION deleteOperation)
        {
            // do not allow delete or cut virtual folder node.
            // delete is handled in ExecCommandOnNode.
            return false;
        }


        public static Guid TypeGuid => new Guid("9D5C0FE0-3269-4BF1-BAF8-B92A3BFC84C1");

        public override object GetProperty(int propId)
        {
            return base.GetProperty(propId);
        }

        /// <summary>
        /// Adding items to a virtual folder records the virtual folder path
        /// in the project file.
        /// </summary>
        /// <param name="node"></param>
        public override void AddChild(HierarchyNode node)
        {
            base.AddChild(node);
            
            // This runs after base.AddChild so the child is already under this folder. A nested
            // virtual folder stores its path as its include. Any other child gets this folder's
            // Url as "VirtualFolder" metadata.
            if (node is VirtualFolderNode)
            {
                (node as VirtualFolderNode).Update(false);
            }
            else
            {
                // if the child node is not a virtual folder node,
                // store the virtual folder path as metadata
                node.ItemNode.SetMetadata(VirtualFolderNode.ProjectFileItemName, this.Url,
                    false);
            }
        }

        /// <summary>
        /// No clipboard data is prepared for virtual folder nodes.
        /// </summary>
        protected internal override StringBuilder PrepareSelectedNodesForClipBoard()
        {
            return null;
        }

        protected override NodeProperties CreatePropertiesObject()
        {
            return new VirtualFolderNodeProperties(this);
        }
        #endregion

        private string _caption;
    }
}
