/*
 * Gives equality and ordering for TextSpan values. Spans are equal only when all four coordinates
 * match. The ordering sorts by start line, then start index, then end line, then end index, so
 * spans that start together are ordered by where they end.
 */
using System.Collections.Generic;
using Microsoft.VisualStudio.TextManager.Interop;

namespace Dravotro.Common
{
    internal class TextSpanEqualityComparer : IEqualityComparer<TextSpan>
    {
        public bool Equals(TextSpan x, TextSpan y)
        {
            return (x.iStartLine == y.iStartLine &&
                    x.iEndLine == y.iEndLine &&
                    x.iEndIndex == y.iEndIndex &&
                    x.iStartIndex == y.iStartIndex);
        }

        public int GetHashCode(TextSpan x)
        {
            return x.iStartLine ^ x.iEndLine ^ x.iEndIndex ^ x.iStartIndex;
        }

        /// <summary>
        /// Holds no state, so one shared instance is enough.
        /// </summary>
        public static readonly TextSpanEqualityComparer Instance = new TextSpanEqualityComparer();
    }

    internal class TextSpanComparer : IComparer<TextSpan>
    {
        public int Compare(TextSpan x, TextSpan y)
        {
            int r = x.iStartLine.CompareTo(y.iStartLine);
            if (r == 0)
            {
                r = x.iStartIndex.CompareTo(y.iStartIndex);
                if (r == 0)
                {
                    r = x.iEndLine.CompareTo(y.iEndLine);
                    if (r == 0)
                    {
                        r = x.iEndIndex.CompareTo(y.iEndIndex);
                    }
                }
            }
            return r;
        }
    }
}
