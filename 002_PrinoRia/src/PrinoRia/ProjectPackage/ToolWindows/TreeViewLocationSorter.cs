using System;
using System.Collections;
using System.Windows.Forms;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.VHDL.Parser;

namespace PrinoRia.ProjectPackage.ToolWindows
{
    /// <summary>
    /// Sorts the nodes of a <see cref="TreeView"/> by the source location of the symbol or scope in
    /// their Tag (order of declaration): by file, then by line and column, then by text.
    /// </summary>
    public class TreeViewLocationSorter : IComparer
    {
        /// <summary>
        /// Compares two <see cref="TreeNode"/>s by file, location and text.
        /// </summary>
        /// <param name="x">The first node.</param>
        /// <param name="y">The second node.</param>
        /// <returns>Less than zero, zero or greater than zero.</returns>
        public int Compare(object x, object y)
        {
            var a = x as TreeNode;
            var b = y as TreeNode;
            int res = string.Compare(FileOf(a?.Tag), FileOf(b?.Tag), StringComparison.InvariantCultureIgnoreCase);
            if (res == 0)
                res = SourceLocation.Compare(LocationOf(a?.Tag), LocationOf(b?.Tag));
            if (res == 0)
                res = string.Compare(a?.Text, b?.Text, StringComparison.InvariantCultureIgnoreCase);
            return res;
        }

        /// <summary>
        /// The file of a symbol, scope or file tag; empty for other tags.
        /// </summary>
        private static string FileOf(object tag)
        {
            return (tag as IV3sSymbolBase)?.FullPath ?? (tag as IV3sCodeScope)?.FullPath ?? (tag as IV3sFileScope)?.FullPath ?? "";
        }

        /// <summary>
        /// The declaration location of a symbol tag or the start of a scope tag; the file start
        /// for other tags.
        /// </summary>
        private static SourceLocation LocationOf(object tag)
        {
            return (tag as IV3sSymbolBase)?.Location ?? (tag as VhdlCodeScope)?.StartLocation ?? default(SourceLocation);
        }
    }
}
