// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// The References folder of a project that has references; it is not saved as an item.
    /// </summary>
    [ComVisible(true)]
    public class ReferenceContainerNode : HierarchyNode
    {
        public ReferenceContainerNode(ProjectNode root)
            : base(root, new ProjectElement(root, null, true))
        {
        }

        public override string Url => Caption;

        public override string Caption => SR.GetString(SR.ReferencesNodeName, CultureInfo.CurrentUICulture);

        public override Guid ItemTypeGuid => VSConstants.GUID_ItemType_VirtualFolder;

        public override int SortPriority => 300;

        public override int ImageIndex => (int)ImageName.ReferenceFolder;
    }
}
