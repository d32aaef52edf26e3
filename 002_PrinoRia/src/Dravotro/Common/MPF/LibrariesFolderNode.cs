using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Dravotro.Common;
using Dravotro.Common.MPF;
using OleConstants = Microsoft.VisualStudio.OLE.Interop.Constants;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// Virtual folder in the project tree: it has no disk location, cannot be renamed, deleted or
    /// copied, and reports every command as unsupported.
    /// </summary>
    public class LibrariesFolderNode : FolderNode//... based on .../FolderNode.cs
    {
        public LibrariesFolderNode(ProjectNode root, ProjectElement element, string name)
            : base(root, name, element)
        {
            // Caption returns this value, so the node always shows the name it was created with.
            VirtualFolderName = name;
        }

        public static readonly string ProjectFileItemName = "LibrariesFolder"; // Name of the virtual folder element in the project file.

        /// <summary>
        /// Gets the URL of the folder to create. ... from agaviewnode.cs example
        /// </summary>
        public override string Url { get { return ("n/a"); } }

        /// <summary>
        /// Overides HierarchyNode.SortPriority. Specifies the sorting priority for siblings of this node.
        /// </summary>
        public override int SortPriority
        {
            // Fixed key for ordering this folder among its sibling nodes; changing it moves the
            // folder in the tree.
            get { return 250; }
        }

        /// <summary>
        /// Overrides from HierarchyNode. Returns the caption of the libraries folder node. This is the name that is displayed in the hierarchy.
        /// </summary>
        public override string Caption
        {
            get { return VirtualFolderName; }
        }

        /// <summary>
        /// The type guid is used by the shell to retrieve the corresponding package specific hierarchy node when a command needs to be executed.
        /// </summary>
        public override Guid ItemTypeGuid
        {
            get { return VSConstants.GUID_ItemType_VirtualFolder; }
        }

        /// <summary>
        /// Overrides HierarchyNode.GetEditLabel(). Does never provide an edit label, because Renameable does not have QueryStatus set.
        /// </summary>
        public override string GetEditLabel()
        {
            return (null);
        }

        /// <summary>
        /// Accepts any label and changes nothing, so a rename request reports success while the
        /// caption stays the same.
        /// </summary>
        public override int SetEditLabel(string label) { return (VSConstants.S_OK); }

        /// <summary>
        /// Uses the reference-folder icons, choosing the open or closed one from the flag passed
        /// in.
        /// </summary>
        public override object GetIconHandle(bool open)
        {
            // for Library folder  ( see ImageName.cs + viewnodes.cs )
            return ProjectMgr.ImageHandler.GetIconHandle(open ? (int)ImageName.OpenReferenceFolder : (int)ImageName.ReferenceFolder);
        }

        protected override int QueryStatusOnNode(Guid cmdGroup, uint cmd, IntPtr pCmdText, ref QueryStatusResult result)
        {
            // Every command group and id is reported as unsupported; S_OK only says the query
            // itself succeeded.
            result = QueryStatusResult.NOTSUPPORTED;
            return (VSConstants.S_OK);
        }

        protected override bool CanDeleteItem(__VSDELETEITEMOPERATION deleteOperation)
        {
            // Refuses every delete operation, whatever kind is requested.
            return (false);
        }

        /// <summary>
        /// Returning null leaves nothing for the clipboard, so the folder cannot be copied or cut.
        /// </summary>
        protected internal override StringBuilder PrepareSelectedNodesForClipBoard() { return (null); }

        /// <summary>
        /// Same GUID as ItemTypeGuid, available without a node instance.
        /// </summary>
        public static Guid TypeGuid { get { return VSConstants.GUID_ItemType_VirtualFolder; } }

        protected override NodeProperties CreatePropertiesObject()
        {
            return new LibrariesFolderNodeProperties(this);
        }
    }
}
