/*
 * Orders SourceLocation values by line, and by column when the lines are equal. Compare forwards
 * to the static StaticCompare, so the same order is available without an instance.
 */
using System.Collections.Generic;
using Dravotro.Core.Types;
using Microsoft.VisualStudio.TextManager.Interop;

namespace Dravotro.Common
{
    internal class SourceLocationComparer : IComparer<SourceLocation>
    {
        public int Compare(SourceLocation x, SourceLocation y)
        {
            return StaticCompare(x, y);
        }

        public static int StaticCompare(SourceLocation x, SourceLocation y)
        {
            var r = x.Line.CompareTo(y.Line);
            if (r == 0)
            {
                r = x.Column.CompareTo(y.Column);
            }
            return r;
        }
    }
}
