using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// LibrariesFolderNodeProperties implements the properties displayed in explorer for the
    /// "Libraries" folder; nothing in it can be changed.
    /// </summary>
    [ComVisible(true)]
    public class LibrariesFolderNodeProperties : NodeProperties
    {
        [Category("VHDL Specific")]
        [DisplayName("Folder Name")]
        [Description("Name of the folder holding the standard libraries")]
        [ReadOnly(true)]
        [Browsable(true)]
        public string FolderName
        {
            get { return this.Node.Caption; }
        }

        /// <summary>
        /// The library files are written to this folder, not to the project.
        /// </summary>
        [Category("VHDL Specific")]
        [DisplayName("Full Path")]
        [Description("Folder on your disk the standard library files are written to")]
        [ReadOnly(true)]
        [Browsable(true)]
        public string FullPath
        {
            get { return V3sLibraryFileNode.LibFileNodeInfo.Folder; }
        }

        #region ctor
        public LibrariesFolderNodeProperties(LibrariesFolderNode node)
            : base(node)
        {
        }
        #endregion

        #region overridden methods
        public override string GetClassName()
        {
            return "Libraries Folder Properties";
        }
        #endregion
    }
}
