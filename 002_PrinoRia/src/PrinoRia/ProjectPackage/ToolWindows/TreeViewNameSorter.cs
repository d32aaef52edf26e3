using System;
using System.Collections;
using System.Windows.Forms;

namespace PrinoRia.ProjectPackage.ToolWindows
{
    /// <summary>
    /// Sorts the nodes of a <see cref="TreeView"/> alphabetically by their text (A-Z, case-insensitive).
    /// </summary>
    public class TreeViewNameSorter : IComparer
    {
        /// <summary>
        /// Compares two <see cref="TreeNode"/>s by their text.
        /// </summary>
        /// <param name="x">The first node.</param>
        /// <param name="y">The second node.</param>
        /// <returns>Less than zero, zero or greater than zero, as for <see cref="string.Compare(string, string, StringComparison)"/>.</returns>
        public int Compare(object x, object y)
        {
            return string.Compare((x as TreeNode)?.Text, (y as TreeNode)?.Text, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
