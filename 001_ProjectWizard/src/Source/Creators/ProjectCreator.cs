/*
 * Gathers the code files and folders for a new project and renders them as the property and item
 * groups of a project file. Callers add files through AddFile, which anchors relative paths in the
 * project folder and counts each file as inside or outside it. PostProcess, a protected virtual
 * step, applies to automatic import: it gives external files linked folders, adds folder entries
 * for the subfolders of internal files and records a warning for each missing path.
 * ToV3sProjString then writes the top-level entity, the files and the distinct linked and virtual
 * folders. IsCorrect starts true, and Fail clears it and stores the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProjectWizard.Source.Forms;
using System.IO;
using ProjectWizard.Source;
using System.Collections.ObjectModel;

namespace ProjectWizard.Source.Creators
{
    abstract class ProjectCreator
    {
        public abstract bool IsFromTemplate { get; }
        public int FilesInsideProject { get { return _filesInside; } }
        public int FilesOutsideProject { get { return _filesOutside; } }
        public string ErrorMessage { get; protected set; }

        public string TopLevelEntity { get; set; }
        public List<string> Warnings { get; private set; }
        public ReadOnlyCollection<CodeFileInfo> Files { get { return _files.AsReadOnly(); } }

        public bool IsCorrect { get; protected set; }

        protected virtual void PostProcess()
        {
            // A file is external when its name does not start with the project folder, compared
            // ignoring case. Each external file's directory, with a trailing backslash and
            // lowercased when FormMain.CaseInsensitive is set, is passed once to
            // Helper.LongestCommonPath.
            List<CodeFileInfo> external = _files.Where(m => !m.Filename.ToLower().StartsWith(_projectFolder.ToLower())).ToList();
            string commonPath = Helper.LongestCommonPath(external
                .Select(m => Path.GetDirectoryName(FormMain.CaseInsensitive ? m.Filename.ToLower() : m.Filename) + "\\")
                .Distinct()
                .ToList());

            List<string> subfolders = new List<string>();
            foreach (CodeFileInfo info in _files)
            {
                // Only automatic import sorts files here; LinkAll and CopyAll leave every file
                // untouched in this method.
                switch (_importType)
                {
                    case ImportType.Automatic:
                        if (external.Contains(info))
                        {
                            info.LinkedFolder = Path.GetDirectoryName(info.Filename.Trim('/', '\\'));
                            // Mono: the trim drops a Unix path's root; there the folder is taken untrimmed, with native separators.
                            if (Path.DirectorySeparatorChar == '/') info.LinkedFolder = Path.GetDirectoryName(info.Filename.Replace('\\', '/'));
                            _linkedFolders.Add(info.LinkedFolder);
                            // The intermediate folders are added only when the common path is
                            // longer than 3 characters, so a bare drive root such as "C:\" (3
                            // characters) does not qualify.
                            if (commonPath.Length > 3)
                                Helper.GetAllIntermediateSubfolderPaths(info.LinkedFolder, commonPath, true).ForEach(folder => _linkedFolders.Add(folder));
                        }
                        else
                        {
                            // Example: with project folder "d:\proj", the file "d:\proj\src\a.vhd"
                            // gives "\src\a.vhd", which is trimmed to "src\a.vhd" and yields
                            // directory "src". A file at the project root yields "", which is
                            // dropped below.
                            string relativeFolder = Path.GetDirectoryName(info.Filename.Substring(_projectFolder.Length).Trim('/', '\\'));
                            subfolders.Add(relativeFolder);
                        }
                        break;
                    case ImportType.LinkAll:
                        break;
                    case ImportType.CopyAll:
                        break;
                }
            }

            // Folder entries are appended only after the loop ends, because adding to _files while
            // the foreach enumerates it would throw. Distinct keeps a folder shared by several
            // files from being added twice.
            foreach (string folder in subfolders.Distinct())
            {
                if (folder.Trim().Length > 0)
                    _files.Add(new CodeFileInfo(folder));
            }

            foreach (CodeFileInfo info in _files)
            {
                string path = FormMain.CaseInsensitive ? info.Filename.ToLower() : info.Filename;
                if (info.IsFolder)
                {
                    // Folder entries hold paths relative to the project, so they are combined with
                    // the project folder before the existence check.
                    if (!Path.IsPathRooted(path)) path = Path.Combine(_projectFolder, path);
                    if (!Directory.Exists(path))
                        Warnings.Add("Folder '" + path + "' not found.");
                }
                else if (!File.Exists(path))
                {
                    Warnings.Add("File '" + path + "' not found.");
                }
            }
        }

        public void Fail(string error)
        {
            IsCorrect = false;
            ErrorMessage = error;
        }

        #region members

        protected List<CodeFileInfo> _files = new List<CodeFileInfo>(); // all code files that will be added to the project

        protected List<string> _linkedFolders = new List<string>();  // (relative) path of folders outside the project that will be linked
        protected List<string> _virtualFolders = new List<string>(); // (relative) path of folders inside the project that don't exist and should be created (these will show up in the IDE)

        /// <summary>
        /// When FormMain.CaseInsensitive is set, the constructor stores this path lowercased, and
        /// the prefix tests compare against it in that form.
        /// </summary>
        protected string _projectFolder;

        protected int _filesInside; // number of code files that are inside the project
        protected int _filesOutside; // number of code files that are outside the project

        protected ImportType _importType;

        #endregion

        /// <summary>
        /// Each new creator starts valid with an empty warning list.
        /// </summary>
        public ProjectCreator(string projectFolder, ImportType import)
        {
            _projectFolder = FormMain.CaseInsensitive ? projectFolder.ToLower() : projectFolder;
            _importType = import;

            Warnings = new List<string>();
            IsCorrect = true;
        }

        public CodeFileInfo AddFile(string file, string lib, ContentTypeProperty type, bool needsFormatting = false)
        {
            // Separators are normalised to backslashes first, and a relative name is then placed
            // under the project folder. For example, "src/top.vhd" becomes
            // "<project>\src\top.vhd".
            file = file.Replace('/', '\\');
            if (!Path.IsPathRooted(file)) file = Path.Combine(_projectFolder, file);
            file = Helper.MakePathAbsolute(file);

            bool linked;
            // The prefix test ignores case. A file under the project folder counts as inside and
            // is not linked; any other file counts as outside and is marked linked.
            if (file.ToLower().StartsWith(_projectFolder.ToLower()))
            {
                _filesInside++;
                linked = false;
            }
            else
            {
                _filesOutside++;
                linked = true;
            }

            CodeFileInfo info = new CodeFileInfo(file, lib, type, needsFormatting, linked);
            _files.Add(info);

            return info;
        }

        /// <summary>
        /// Returns only the fragment, not a whole project file: a PropertyGroup with the top-level
        /// entity, an ItemGroup of file elements that each CodeFileInfo renders itself, and an
        /// ItemGroup of folder elements.
        /// </summary>
        public string ToV3sProjString()
        {
            string ret = "";

            ret += "<PropertyGroup>" + Environment.NewLine;
            ret += "  <TopLevelEntity>" + TopLevelEntity + "</TopLevelEntity>" + Environment.NewLine;
            ret += "</PropertyGroup>" + Environment.NewLine;

            ret += "<ItemGroup>" + Environment.NewLine;
            foreach (CodeFileInfo info in _files)
            {
                // A template's files are copied only after RunStarted, so they are not on disk yet.
                if (File.Exists(info.Filename) || IsFromTemplate)
                    ret += info.ToV3sProjString();
            }
            ret += "</ItemGroup>" + Environment.NewLine;

            ret += "<ItemGroup>" + Environment.NewLine;
            // Duplicates are removed with the default case-sensitive comparison, and each folder
            // gets exactly one trailing backslash: "C:\lib" becomes "C:\lib\", while "C:\lib\"
            // stays unchanged.
            foreach (string folder in _linkedFolders.Distinct())
            {
                string f = folder.EndsWith("\\") ? folder : folder + "\\";
                ret += "  <LinkedFolder Include=\"" + f + "\" />" + Environment.NewLine;
            }
            foreach (string folder in _virtualFolders.Distinct())
            {
                string f = folder.EndsWith("\\") ? folder : folder + "\\";
                ret += "  <VirtualFolder Include=\"" + f + "\" />" + Environment.NewLine;
            }
            ret += "</ItemGroup>" + Environment.NewLine;

            return ret;
        }

        /// <summary>
        /// Lists each file's name, then a blank line, then each file's include path, one per line
        /// separated by "\n".
        /// </summary>
        public string FilesToString()
        {
            string ret = "";
            foreach (CodeFileInfo file in _files)
                ret += "Filename: '" + file.Filename + "'\n";
            ret += "\n";
            foreach (CodeFileInfo file in _files)
                ret += "IncludePath: '" + file.IncludePath + "'\n";
            return ret;
        }
    }

    /// <summary>
    /// Creates the five sample files in the project folder with formatting requested. Because
    /// IsFromTemplate is true, they are written to the project file even before they exist on disk.
    /// </summary>
    class SampleCreator : ProjectCreator
    {
        public SampleCreator(string projectFolder)
            : base(projectFolder, ImportType.Automatic)
        {
            TopLevelEntity = "top";

            AddFile("clocking_lib.vhd", "clocking_lib", ContentTypeProperty.Vhdl, true);
            AddFile("spi_lib.vhd", "spi_lib", ContentTypeProperty.Vhdl, true);
            AddFile("spi.vhd", "work", ContentTypeProperty.Vhdl, true);
            AddFile("top.vhd", "work", ContentTypeProperty.Vhdl, true);
            AddFile("uart.v", "work", ContentTypeProperty.Verilog, true);
            IsCorrect = true;
        }

        public override bool IsFromTemplate { get { return true; } }

        /// <summary>
        /// These names match the ones passed to AddFile in the constructor and in the same order,
        /// so a change to one list must be repeated in the other.
        /// </summary>
        public static readonly List<string> FILES = new List<string>() 
        { 
            "clocking_lib.vhd", 
            "spi_lib.vhd", 
            "spi.vhd", 
            "top.vhd", 
            "uart.v"
        };
    }
}
