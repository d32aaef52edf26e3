// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System.Globalization;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// Keys of the project system's strings and their lookup; the texts are in
    /// VisualStudio.Project.resx (class PrinoRia.VisualStudio_Project).
    /// </summary>
    internal static class SR
    {
        public const string Advanced = "Advanced";
        public const string BuildAction = "BuildAction";
        public const string BuildActionDescription = "BuildActionDescription";
        public const string FileAlreadyExists = "FileAlreadyExists";
        public const string FileAlreadyExistsCaption = "FileAlreadyExistsCaption";
        public const string FileAlreadyInProject = "FileAlreadyInProject";
        public const string FileAlreadyInProjectCaption = "FileAlreadyInProjectCaption";
        public const string FileName = "FileName";
        public const string FileNameDescription = "FileNameDescription";
        public const string FileProperties = "FileProperties";
        public const string FolderName = "FolderName";
        public const string FolderNameDescription = "FolderNameDescription";
        public const string FolderProperties = "FolderProperties";
        public const string FullPath = "FullPath";
        public const string FullPathDescription = "FullPathDescription";
        public const string Misc = "Misc";
        public const string ReferencesNodeName = "ReferencesNodeName";

        /// <summary>
        /// The text of a key in the given culture; null when the key is unknown.
        /// </summary>
        public static string GetString(string name, CultureInfo culture)
        {
            return global::PrinoRia.VisualStudio_Project.ResourceManager.GetString(name, culture);
        }
    }
}
