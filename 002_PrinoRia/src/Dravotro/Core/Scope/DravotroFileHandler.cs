/*
 * Keeps per-file state for one HDL source: its path, library, project, language, a string property
 * table and the file-scope that holds its parse trees. Property changes made through SetProperty
 * are passed to the scope-tree manager and followed by a reparse. NeedsReparse decides from those
 * properties, the parse-request flag and the scope tree whether the parser should run again.
 * Reparse raises a request and parses synchronously, while BeginParse and EndParse bracket a parse
 * under a lock and EndParse clears the request. HasFileChanged compares a cached write time and
 * size with the disk to detect external edits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dravotro.Common;
using Dravotro.Common.MPF;
using Dravotro.Core.Types;
using PrinoRia.ProjectPackage.Preferences;

namespace Dravotro.Core.Scope
{
    /// <summary>
    ///     Handles dependend hdl files, which are part of file-scope tree, files in the explorer, and ScopeView-elements
    /// </summary>
    public class DravotroFileHandler
    {
        /// <summary>
        /// Created by the first HasFileChanged call and refreshed on each later call.
        /// </summary>
        private FileInfo _fileInfo;
        /// <summary>
        /// Size and write time from the last HasFileChanged check; a change in either one counts as
        /// an edit.
        /// </summary>
        private long _oldFileSize;
        /// <summary>
        /// Set by Invalidate and Reparse and cleared by EndParse; while it is set, NeedsReparse
        /// reports true for parseable files.
        /// </summary>
        private bool _parseRequest;
        private bool _parsing;
        /// <summary>
        /// Counts BeginParse calls and appears only in ToString.
        /// </summary>
        private int _parseCount;

        /// <summary>
        ///     When parsing in progress
        /// </summary>
        public bool CurrentlyParsing
        {
            get { return _parsing; }
        }

        /// <summary>
        ///     How many changes was made, when tracked by a file-scope
        /// </summary>
        public int ChangeCount
        {
            // Read through FileScope, which SetFileScope assigns only for Vhdl and Verilog.
            // NeedsReparse treats a value of -1 as a reason to parse.
            get { return FileScope.ChangeCount; }
        }

        /// <summary>
        ///     True, when the file is a quanolin library file
        /// </summary>
        public bool IsDravotroLibraryFile { get; }

        /// <summary>
        ///     True, when the file is allowed to parse
        /// </summary>
        public bool EnableParsing { get; set; }

        /// <summary>
        ///     True, when reparsing is permitted for the file to reduce workload
        /// </summary>
        public bool AllowReparse { get; private set; }

        /// <summary>
        ///     For debug purpose, when a scope tree contains invalid ast's
        /// </summary>
        public bool ShowInDebugWindow { get; private set; }

        /// <summary>
        ///     File-scope of the file
        /// </summary>
        public IV3sFileScope FileScope { get; private set; }

        /// <summary>
        ///     The fullpath about the file(incl. filename_
        /// </summary>
        public string FullPath { get; private set; }

        /// <summary>
        ///     The filename of the {FullPath}
        /// </summary>
        public string Filename { get; private set; }

        /// <summary>
        ///     The belonging library
        /// </summary>
        public string Library { get; private set; }

        /// <summary>
        ///     The project-name, to which the file may have belongs to
        /// </summary>
        public string Project { get; private set; } = "";

        /// <summary>
        ///     The current language (Vhdl, Verilog) of the file
        /// </summary>
        public HdlLanguageType HdlLanguage { get; private set; }

        /// <summary>
        ///     The capitalization-rule for the file
        /// </summary>
        public CodeFormatLibraryCapitalization CapitalizationRule
        {
            get
            {
                // The constructor stores no capitalization rule, so the lookup receives an empty
                // string; whenever Get yields InvalidNull the rule falls back to AsDefined.
                var p = V3sEnumBase<CodeFormatLibraryCapitalization>.Get(GetProperty(V3sNodeProperties.CapitalizationRule));
                return p == V3sEnumBase<CodeFormatLibraryCapitalization>.InvalidNull
                    ? CodeFormatLibraryCapitalization.AsDefined
                    : p;
            }
        }

        /// <summary>
        ///     The parse-option for the file
        /// </summary>
        public ParsingOptionProperty ParsingOptionProp
        {
            get { return Common.V3sEnumBase<ParsingOptionProperty>.Get(GetProperty(V3sNodeProperties.ParsingOptions)); }
        }

        /// <summary>
        ///     The hdl language type
        /// </summary>
        public ContentTypeProperty ContentTypeProp
        {
            get { return Common.V3sEnumBase<ContentTypeProperty>.Get(GetProperty(V3sNodeProperties.ContentTypeProperty)); }
        }

        /// <summary>
        ///     The notification level
        /// </summary>
        public NotificationOptionProperty NotificationLevelProp
        {
            get
            {
                return Common.V3sEnumBase<NotificationOptionProperty>.Get(GetProperty(V3sNodeProperties
                    .NotificationLevel));
            }
        }

        /// <summary>
        ///     True, when the file/library has to follow naming-destination for library, entity, module, etc.
        /// </summary>
        public bool NamingCheckProp
        {
            // Exact, case-sensitive match: a stored "True" enables the check, while "true" or an
            // empty value disables it.
            get { return GetProperty(V3sNodeProperties.NamingCheck) == "True"; }
        }

        /// <summary>
        ///     Checks, whether the file is a library file, that can be queried in ino. window etc.
        /// </summary>
        /// <param name="fullpath"></param>
        /// <returns></returns>
        private bool IsLibraryFile(string fullpath)
        {
            // Plain string equality against both library lists, so a path that differs only in
            // case or separators is not treated as a library file.
            return VhdlLibraryFileNode.LibraryFiles.Any(x => fullpath == x.FullPath)
                   || VerilogLibraryFileNode.LibraryFiles.Any(x => fullpath == x.FullPath);
        }

        /// <summary>
        /// Property values keyed by property name; GetProperty returns an empty string for names
        /// never set.
        /// </summary>
        private readonly Dictionary<string, string> _properties = new Dictionary<string, string>();
        private DateTime _oldWriteTime = DateTime.Now;
        private readonly object _lock = new object();

        /// <summary>
        /// Library status is computed first because SetProject and the parse flags depend on it,
        /// and library files get parsing disabled and stay out of the debug window. The scope
        /// starts with no trees. The default properties request a full parse with reparse allowed,
        /// all notifications on and naming checks on. The library name is held in Library but is
        /// not put in the property table until SetLibrary changes it.
        /// </summary>
        public DravotroFileHandler(HdlLanguageType lang, string fullpath, string library)
        {
            HdlLanguage = lang;
            var isLibFile = IsLibraryFile(fullpath);
            IsDravotroLibraryFile = isLibFile;
            AllowReparse = true;
            EnableParsing = !isLibFile;
            ShowInDebugWindow = !isLibFile;
            SetPath(fullpath);
            SetProject("");
            Library = library ?? "";
            SetFileScope(0, null, null);

            _properties[V3sNodeProperties.ContentTypeProperty.Name] = lang.ToString();
            _properties[V3sNodeProperties.ParsingOptions.Name] =
                Common.ParsingOptionProperty.FullParse.Name;
            _properties[V3sNodeProperties.AllowReparse.Name] = "True";
            _properties[V3sNodeProperties.NotificationLevel.Name] = NotificationOptionProperty.All.Name;
            _properties[V3sNodeProperties.NamingCheck.Name] = "True";
        }

        public void SetProject(string project)
        {
            if (IsDravotroLibraryFile)
            {
                // Library files are always assigned to the roaming folder, whatever project is
                // passed.
                Project = V3sConstants.RoamingFolder;
                return;
            }

            Project = project.NullToEmpty();
        }

        public IV3sFileScope SetFileScope(int changeCnt, IV3sScopeTree currentTree,
            IV3sScopeTree oldTree)
        {
            // For a language other than Vhdl or Verilog the previous FileScope is kept and
            // returned.
            if (HdlLanguage == HdlLanguageType.Vhdl)
            {
                FileScope = new VhdlFileScope(this, currentTree, oldTree);
            }
            else if (HdlLanguage == HdlLanguageType.Verilog)
            {
                FileScope = new VerilogFileScope(this, currentTree, oldTree);
            }

            return FileScope;
        }

        public string GetProperty(V3sNodeProperties property)
        {
            return GetProperty(property.Name);
        }

        public string GetProperty(string name)
        {
            // A missing property yields an empty string, which the enum getters and
            // NamingCheckProp then interpret.
            if (_properties.TryGetValue(name, out var val))
            {
                return val;
            }

            return "";
        }

        public void SetProperty(V3sNodeProperties property, string value)
        {
            // A null property is ignored. The new value is stored even for library files and
            // unchanged values, but the side effects below run only when a non-library file
            // receives a different value.
            if (property != null)
            {
                var oldValue = GetProperty(property.Name);
                _properties[property.Name] = value;

                if (!IsDravotroLibraryFile && oldValue != value)
                {
                    if (property == V3sNodeProperties.AllowReparse)
                    {
                        // An unparseable value leaves AllowReparse as it was, yet the reparse
                        // still runs.
                        if (bool.TryParse(value, out var allowReparse))
                        {
                            AllowReparse = allowReparse;
                        }

                        Reparse();
                    }
                    else if (property == V3sNodeProperties.ContentTypeProperty)
                    {
                        // The file is registered again under the chosen language; any other
                        // content type value only triggers the reparse.
                        if (value == ContentTypeProperty.Vhdl.Name)
                        {
                            V3sCore.ScopeTreeManager.UpdateFile(HdlLanguageType.Vhdl, FullPath, Library);
                        }
                        else if (value == ContentTypeProperty.Verilog.Name)
                        {
                            V3sCore.ScopeTreeManager.UpdateFile(HdlLanguageType.Verilog, FullPath, Library);
                        }

                        Reparse();
                    }
                    else if (property == V3sNodeProperties.LibraryName)
                    {
                        // The manager receives the new library name from value; the Library
                        // property of this handler is not set here.
                        V3sCore.ScopeTreeManager.UpdateFile(HdlLanguage, FullPath, value);
                        Reparse();
                    }
                    else if (property == V3sNodeProperties.NamingCheck)
                    {
                        Reparse();
                    }
                    else if (property == V3sNodeProperties.NotificationLevel)
                    {
                        Reparse();
                    }
                    else if (property == V3sNodeProperties.ParsingOptions)
                    {
                        // Switching away from full parsing re-registers the file with its current
                        // language and library before reparsing.
                        if (value != ParsingOptionProperty.FullParse.Name)
                        {
                            V3sCore.ScopeTreeManager.UpdateFile(HdlLanguage, FullPath, Library);
                        }

                        Reparse();
                    }
                }
            }
        }

        public void OnFileChanged()
        {
            // Files open in the editor are skipped here; only closed files are reparsed on disk
            // changes, with a status bar notice.
            if (!DteHelper.IsFileOpenedInEditor(FullPath))
            {
                Utils.StatusBar.SetText("Reparsing file '" + FullPath + "' due to external changes");
                Reparse();
            }
        }

        /// <summary>
        ///     Checks, whether a file had been change, to apply in file re-parsing
        /// </summary>
        /// <returns></returns>
        public bool HasFileChanged()
        {
            try
            {
                // Only files set to full parse are tracked; any other option reports no change.
                if (GetProperty(V3sNodeProperties.ParsingOptions) != ParsingOptionProperty.FullParse.Name)
                {
                    return false;
                }

                // The first call takes the snapshot it compares against, so it returns false for
                // an existing file. For example, a 100-byte file reports nothing at first. After
                // it grows to 120 bytes the next call returns true and stores 120, and the call
                // after that returns false again.
                if (_fileInfo == null)
                {
                    _fileInfo = new FileInfo(FullPath);
                    _oldWriteTime = _fileInfo.LastWriteTime;
                    _oldFileSize = _fileInfo.Length;
                }

                // A file deleted after the snapshot just yields false. A file is removed from the
                // scope-tree manager below only when it is already missing at the first call,
                // where reading Length throws FileNotFoundException.
                if (File.Exists(FullPath))
                {
                    _fileInfo.Refresh();
                    if (_oldWriteTime != _fileInfo.LastWriteTime || _oldFileSize != _fileInfo.Length)
                    {
                        _oldWriteTime = _fileInfo.LastWriteTime;
                        _oldFileSize = _fileInfo.Length;
                        return true;
                    }
                }

                return false;
            }
            catch (FileNotFoundException)
            {
                V3sCore.ScopeTreeManager.RemoveFile(FullPath);
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        ///     Set the full path and the filename
        /// </summary>
        /// <param name="path"></param>
        public void SetPath(string path)
        {
            // A null path is stored as an empty string, and Filename is the last segment of
            // FullPath.
            if (FullPath != path)
            {
                FullPath = path ?? "";
                Filename = Path.GetFileName(FullPath);
            }
        }

        public void SetLibrary(string lib)
        {
            if (Library != lib)
            {
                Library = lib;
                // Keeps the LibraryName property in step with Library without informing the
                // manager or reparsing.
                _properties[V3sNodeProperties.LibraryName.Name] = lib;
            }
        }

        public void SetHdlLang(HdlLanguageType lang)
        {
            // Only the language value changes; the existing FileScope is not replaced.
            if (HdlLanguage != lang) HdlLanguage = lang;
        }

        /// <summary>
        ///     Parses the file synchronously and refreshes the open views, if no parse is in progress
        /// </summary>
        public void Reparse(bool force = false)
        {
            // Skipped while a parse is running. Otherwise the request flag is raised first, so
            // NeedsReparse reports true until EndParse clears it. All open files are then
            // recolored and the active view is refreshed.
            if (!CurrentlyParsing)
            {
                Invalidate();
                V3sCore.Lang.ParseFileSync(FullPath);
                V3sCore.Lang.RecolorizeAllOpenFiles();
                V3sCore.Lang.UpdateActiveView();
            }
        }


        /// <summary>
        ///     Unconditionally requests a reparse
        /// </summary>
        public void Invalidate()
        {
            _parseRequest = true;
        }

        public void BeginParse()
        {
            // The lock keeps the counter and flag update from interleaving with EndParse.
            lock (_lock)
            {
                _parseCount++;
                _parsing = true;
            }
        }

        public void EndParse()
        {
            lock (_lock)
            {
                // Clearing the request here also drops any Invalidate call made while the parse
                // ran.
                _parsing = false;
                _parseRequest = false;
            }
        }

        public bool NeedsReparse(bool isDirty)
        {
            // Library files are parsed only while they have no tree, regardless of dirtiness or
            // requests.
            if (IsDravotroLibraryFile)
            {
                return FileScope?.Tree == null;
            }

            // With reparse disabled an existing tree is kept, while a file without a tree still
            // falls through to the normal checks.
            if (!AllowReparse)
            {
                if (FileScope?.Tree != null) return false;
            }

            // Example: an editable full-parse file with a tree, not dirty, with no request and
            // ChangeCount 0 returns false, and Invalidate alone makes it return true.
            return EnableParsing
                   && ParsingOptionProp == ParsingOptionProperty.FullParse
                   && (isDirty || _parseRequest || FileScope?.Tree == null || ChangeCount == -1);
        }

        public override string ToString()
        {
            // Produces text such as "top.vhd@work [3]", with the BeginParse count in brackets.
            return $"{Filename}@{Library} [{_parseCount}]";
        }
    }
}
