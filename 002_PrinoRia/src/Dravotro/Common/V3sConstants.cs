using System;
using System.Collections.Generic;
using System.IO;
using PrinoRia.ProjectPackage.Preferences;

namespace Dravotro.Common
{
    /// <summary>
    /// Fixed names of the extension: its folder under the roaming application data, the registry
    /// value names under HKCU\Software\{FolderName}, and the HDL file extensions.
    /// </summary>
    public static class V3sConstants
    {
        public static readonly string RoamingFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "V3SLanguageExtension");

        public static readonly IDictionary<string, string> Registry = new Dictionary<string, string>
        {
            { "FolderName", "V3SLanguageExtension" },
            { "KeyNameTrial", "TrialInfo" },
            { "KeyNameIncludedTrial", "IncludedTrialInfo" },
        };

        public static readonly V3sFileExtensions FileExtensions = new V3sFileExtensions();
    }

    public static class V3sGuids
    {
        public static readonly Guid GuidV3sMenuCommands = new Guid("6a1c2f53-2d4e-4b1a-9f3c-8e0d7b5a4c21");
        public static readonly Guid GuidV3sCustomCommands = new Guid("c7e5b8a2-91f4-4d36-a0e2-3b6f9d1c7e54");
        public static readonly Guid GuidV3sProjectFactory = new Guid("e2b4d6f8-1a3c-4e5f-8071-92a3b4c5d6e7");
    }
}
