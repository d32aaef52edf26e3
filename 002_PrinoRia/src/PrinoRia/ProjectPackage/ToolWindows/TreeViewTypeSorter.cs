using System;
using System.Collections;
using System.Windows.Forms;
using Dravotro.Core.Types;

namespace PrinoRia.ProjectPackage.ToolWindows
{
    /// <summary>
    /// Sorts the nodes of a <see cref="TreeView"/> by the type of the symbol in their Tag, and
    /// nodes of the same type by their text.
    /// </summary>
    public class TreeViewTypeSorter : IComparer
    {
        /// <summary>
        /// Compares two <see cref="TreeNode"/>s by symbol type, then by text.
        /// </summary>
        /// <param name="x">The first node.</param>
        /// <param name="y">The second node.</param>
        /// <returns>Less than zero, zero or greater than zero.</returns>
        public int Compare(object x, object y)
        {
            var a = x as TreeNode;
            var b = y as TreeNode;
            int res = TypeOf(a?.Tag).CompareTo(TypeOf(b?.Tag));
            if (res != 0)
                return res;
            return string.Compare(a?.Text, b?.Text, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The type of a symbol tag, or of the symbol a scope tag belongs to. Other tags (library,
        /// file, none) count as <see cref="SymbolTypeID.None"/> and so come first.
        /// </summary>
        private static SymbolTypeID TypeOf(object tag)
        {
            return (tag as IV3sSymbolBase)?.TypeId ?? (tag as IV3sCodeScope)?.AssociatedSymbol?.TypeId ?? SymbolTypeID.None;
        }
    }
}
