namespace Dravotro.Core.Types
{
    /// <summary>
    /// Sort order of the library and hierarchy views, as stored in UserOptions.LibraryViewSort and
    /// UserOptions.HierarchyViewSort.
    /// </summary>
    public enum LibraryViewSortMode
    {
        alphabetical = 1,
        type = 2,
        location = 3,
    }

    /// <summary>
    /// Detail level of the library view, as stored in UserOptions.LibraryViewDetails.
    /// </summary>
    public enum LibraryViewDetail
    {
        Few = 1,
        Medium = 2,
        All = 3,
    }
}
