// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using Microsoft.VisualStudio;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// Command groups of the shell that the project's nodes answer to.
    /// </summary>
    public static class VsMenus
    {
        public static readonly Guid guidStandardCommandSet97 = VSConstants.GUID_VSStandardCommandSet97;
        public static readonly Guid guidStandardCommandSet2K = VSConstants.VSStd2K;
        public static readonly Guid guidVsUIHierarchyWindowCmds = VSConstants.GUID_VsUIHierarchyWindowCmds;
    }
}
