// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
namespace Dravotro.Common.MPF
{
    /// <summary>
    /// Names of the item types and metadata the project file uses.
    /// </summary>
    public static class ProjectFileConstants
    {
        public const string Include = "Include";
        public const string Link = "Link";
        public const string Content = "Content";
        public const string Folder = "Folder";
        public const string ProjectGuid = "ProjectGuid";
    }
}
