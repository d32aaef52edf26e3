namespace Dravotro.Core.Types
{
    /// <summary>
    /// A position in a source text: the character offset, the zero-based line and the zero-based
    /// column, where the column is a character index within the line. Many locations are built
    /// from line and column only, with a position of 0, so comparisons use line and column.
    /// </summary>
    public struct SourceLocation
    {
        public int Position;
        public int Line;
        public int Column;

        public SourceLocation(int position, int line, int column)
        {
            Position = position;
            Line = line;
            Column = column;
        }

        /// <summary>
        /// Orders by line, then column.
        /// </summary>
        public static int Compare(SourceLocation x, SourceLocation y)
        {
            int r = x.Line.CompareTo(y.Line);
            return r != 0 ? r : x.Column.CompareTo(y.Column);
        }

        /// <summary>
        /// One-based, as shown to the user, e.g. "(3:5)".
        /// </summary>
        public override string ToString()
        {
            return "(" + (Line + 1) + ":" + (Column + 1) + ")";
        }
    }
}
