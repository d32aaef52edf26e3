/*
 * Keeps the extension's user preferences as string entries in one shared V3sSettingsDictionary,
 * saved in the Visual Studio user settings store under the collection "V3sSettings" and exportable
 * to a JSON file. The constructor seeds the keys with defaults, lays stored values over them,
 * writes the merged set back and then picks a license. The nested view classes get the same
 * dictionary and expose typed properties that convert to and from strings on every access, so a
 * change made through one view is seen by all of them and is saved by SaveToStore. Tab settings
 * differ: they are read from the language services' Preferences objects and copied into the
 * dictionary.
 */
using Microsoft.VisualStudio.Settings;
using Microsoft.VisualStudio.Shell.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Microsoft.VisualStudio.TextManager.Interop;
using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using System.Diagnostics.CodeAnalysis;
using Microsoft.VisualStudio.Shell;
using Dravotro.Common;
using Dravotro.Common.Licensing;

namespace PrinoRia.ProjectPackage.Preferences
{
    /// <summary>
    /// Build this only once V3sCore.Package is set, because the constructor opens the settings
    /// store through it.
    /// </summary>
    public class V3sSettings
    {
        /// <summary>
        /// Each of these views is assigned once in the constructor, and each wraps the shared
        /// _dict.
        /// </summary>
        public GeneralOptionsType General { get; private set; }
        public LicenseOptionsType License { get; private set; }
        /// <summary>
        /// Verilog and Vhdl are two instances of one type, told apart only by the language name
        /// string passed to them in the constructor.
        /// </summary>
        public LanguageOptionsType Verilog { get; private set; }
        public LanguageOptionsType Vhdl { get; private set; }
        public UserOptionsType UserOptions { get; private set; }
        public CreateTestbenchType Testbench { get; private set; }
        public QuickSearchType QuickSearch { get; private set; }
        /// <summary>
        /// Not held in _dict: the list comes from whichever language service has Preferences,
        /// trying VHDL first.
        /// </summary>
        public List<V3sColorInformation> ColorTable { get
            {
                if (VhdlLanguageService.Preferences != null)
                    return VhdlLanguageService.Preferences.ColorTable;
                else if (VerilogLanguageService.Preferences != null)
                    return VerilogLanguageService.Preferences.ColorTable;

                // Fallback when neither service has Preferences yet; it is a fresh list on each
                // call, so adding to it changes nothing.
                return new List<V3sColorInformation>();
            }
        }

        /// <summary>
        /// User-scope writable store; every key lives in the single collection "V3sSettings".
        /// </summary>
        private WritableSettingsStore _store;
        /// <summary>
        /// The one dictionary handed to every view object, so all views read and write the same
        /// entries.
        /// </summary>
        private V3sSettingsDictionary _dict = new V3sSettingsDictionary();

        public V3sSettings()
        {
            V3sCore.Log.WriteDebug("ExecutionOrder: V3sSettings.V3sSettings()");
            // Needs V3sCore.Package to be set before construction.
            ShellSettingsManager ssm = new ShellSettingsManager(V3sCore.Package);
            _store = ssm.GetWritableSettingsStore(SettingsScope.UserSettings);
            // Makes sure the collection exists before any PropertyExists, GetString or SetString
            // call is made on it.
            _store.CreateCollection("V3sSettings");

            // The views only keep the dictionary reference at this point, so creating them before
            // the defaults are seeded reads nothing.
            General = new GeneralOptionsType(_dict);
            License = new LicenseOptionsType(_dict);
            Verilog = new LanguageOptionsType(_dict, "PrinoRia (Verilog)");
            Vhdl = new LanguageOptionsType(_dict, "PrinoRia (VHDL)");
            UserOptions = new UserOptionsType(_dict);
            Testbench = new CreateTestbenchType(_dict);
            QuickSearch = new QuickSearchType(_dict);
            
            // Seeds the keys the views use. LoadFromFile imports only keys that _dict already
            // contains, so a new setting needs an entry here as well as a property.
            _dict.InitData("EnableSystemVerilog", true.ToString());
            _dict.InitData("IgnoreFileSize", true.ToString());
            // Numbers are kept as strings and parsed back by GetValue<int>; for example, "50"
            // becomes 50 for MaxErrorMessages.
            _dict.InitData("MaxErrorMessages", "50");
            _dict.InitData("MaxParsingSizeKb", "500");
            _dict.InitData("EnableQuickSearch", true.ToString());

            _dict.InitData("QuickinfoShowDefinedIn", true.ToString());
            _dict.InitData("QuickinfoShowLocation", true.ToString());
            _dict.InitData("QuickinfoShowResolvedTypes", true.ToString());
            _dict.InitData("QuickinfoResolveStandardTypes", false.ToString());

            _dict.InitData("SmartIndentation", true.ToString());
            _dict.InitData("SmartPasting", true.ToString());

            _dict.InitData("CodeCompletionShowOnKeypress", false.ToString());
            _dict.InitData("CodeCompletionIncludeKeywords", true.ToString());
            _dict.InitData("CodeCompletionIncludeStandardEnums", false.ToString());
            _dict.InitData("CodeCompletionIncludeCharacterEnums", false.ToString());
            _dict.InitData("CodeCompletionIncludeOperators", false.ToString());
            _dict.InitData("CodeCompletionIncludeSnippets", true.ToString());

            _dict.InitData("QuickSearchProjectFiles", true.ToString());
            _dict.InitData("QuickSearchPackages", true.ToString());
            _dict.InitData("QuickSearchEntites", true.ToString());
            _dict.InitData("QuickSearchSymbols", true.ToString());
            _dict.InitData("QuickSearchInstances", true.ToString());

            // Base entry for templates; per-template entries are added further down through
            // MakeKey.
            _dict.InitData("Templates", OptionsTemplates.GetTemplateDefaults());

            _dict.InitData("VerilogInsertTabs", false.ToString());
            _dict.InitData("VerilogTabSize", "2");
            _dict.InitData("VerilogNotificationsEnabled", true.ToString());
            // Check and formatting defaults differ per language, so the name passed here must
            // match the name given to the matching LanguageOptionsType.
            _dict.InitData("VerilogCodeChecks", OptionsChecks.GetCheckDefaults("PrinoRia (Verilog)"));
            _dict.InitData("VerilogFormatting", OptionsFormatting.GetFormattingDefaults("PrinoRia (Verilog)"));
            _dict.InitData("VerilogFormattingKeyword", CodeFormatKeywordStyle.Automatic.ToString() );
            // LoadFromFile keeps naming rules and naming enabled out of its general import and
            // handles them only under its loadNaming flag.
            _dict.InitData("VerilogNamingRules", "");
            _dict.InitData("VerilogNamingEnabled", false.ToString());
            _dict.InitData("VerilogNamingSeverity", CodeCheckSeverity.Warning.ToString());

            _dict.InitData("VhdlInsertTabs", false.ToString());
            _dict.InitData("VhdlTabSize", "2");
            _dict.InitData("VhdlNotificationsEnabled", true.ToString());
            // Keys that exist only for VHDL; LanguageOptionsType.StrictWork and OutputsReadable
            // read these on either instance.
            _dict.InitData("VhdlStrictWork", true.ToString());
            _dict.InitData("VhdlOutputsReadable", true.ToString());
            _dict.InitData("VhdlCodeChecks", OptionsChecks.GetCheckDefaults("PrinoRia (VHDL)"));
            _dict.InitData("VhdlFormatting", OptionsFormatting.GetFormattingDefaults("PrinoRia (VHDL)"));
            _dict.InitData("VhdlFormattingKeyword", CodeFormatKeywordStyle.Automatic.ToString());
            _dict.InitData("VhdlFormattingLibraryCapitalization", CodeFormatLibraryCapitalization.AsDefined.ToString());
            _dict.InitData("VhdlNamingRules", "");
            _dict.InitData("VhdlNamingEnabled", false.ToString());
            _dict.InitData("VhdlNamingSeverity", CodeCheckSeverity.Warning.ToString());

            // LoadFromStore restores the license keys, and AutodetectLicense then reads them at
            // the end of the constructor.
            _dict.InitData("LicenseFilePath", "");
            _dict.InitData("LicenseOrigin", LicenseOrigin.None.ToString());
            _dict.InitData("LicenseText", "");

            _dict.InitData("RenamingEnablePreview", true.ToString());
            _dict.InitData("RenamingKeepFilesOpen", true.ToString());

            _dict.InitData("HierarchyViewSort", 1.ToString());
            _dict.InitData("LibraryViewSort", 1.ToString());
            _dict.InitData("LibraryViewDetails", 2.ToString());
            _dict.InitData("LibraryViewShowStdLibs", false.ToString());

            // Local-format styles are stored by enum Name and resolved with V3sEnumBase.Get in
            // UserOptionsType.
            _dict.InitData("LocalFormatKeyword", "LowerCase");
            _dict.InitData("LocalFormatKeywordEnabled", true.ToString());
            _dict.InitData("LocalFormatLibSymbols", "LowerCase");
            _dict.InitData("LocalFormatLibSymbolsEnabled", false.ToString());
            _dict.InitData("LocalFormatCustomSymbols", "AsDefined");
            _dict.InitData("LocalFormatCustomSymbolsEnabled", false.ToString());
            _dict.InitData("LocalFormatIndentation", true.ToString());
            _dict.InitData("LocalFormatNewlines", false.ToString());
            _dict.InitData("LocalFormatShowPopup", "Always");

            _dict.InitData("TestbenchLocation", "sim");
            _dict.InitData("TestbenchClockCreate", true.ToString());
            _dict.InitData("TestbenchResetCreate", true.ToString());
            // Periods stay free-form strings that include the unit; nothing in this class parses
            // them.
            _dict.InitData("TestbenchClockPeriod", "40ns");
            _dict.InitData("TestbenchResetPeriod", "200ns");
            _dict.InitData("TestbenchResetActiveLow", false.ToString());
            _dict.InitData("TestbenchResetDeassertSync", true.ToString());
            _dict.InitData("TestbenchAddToProject", true.ToString());
            _dict.InitData("TestbenchEnableModelsim", true.ToString());
            _dict.InitData("TestbenchMsUseVhdl2008", true.ToString());
            _dict.InitData("TestbenchMsUseVmap", true.ToString());
            _dict.InitData("TestbenchMsSeparateWaveFile", false.ToString());
            _dict.InitData("TestbenchMsAddWaveDepth", 1.ToString());

            // Each template type gets its own key holding its Description. This runs before
            // LoadFromStore, whose pass over _dict then covers these keys too, so a non-empty
            // stored value replaces the description.
            TemplateTypes.GetAll().ForEach(x =>
            {
                General.SetTemplate(x, x.Description);
            });

            // Order matters: loading lays stored values over the defaults, and saving then writes
            // the merged set back, so the store holds every key, including keys it did not have
            // before.
            LoadFromStore();
            SaveToStore();

            // Runs last because it reads License.Origin, FilePath and LicenseText as they were
            // just loaded.
            AutodetectLicense();
        }

        /// <summary>
        /// Each property parses its string entry on every get and stores value.ToString() on set,
        /// so bools are held as "True" or "False".
        /// </summary>
        public class GeneralOptionsType
        {
            private V3sSettingsDictionary _dict;

            public bool EnableSystemVerilog { get { return _dict.GetValue<bool>("EnableSystemVerilog"); } set { _dict.SetData("EnableSystemVerilog", value.ToString()); } }
            public bool IgnoreFileSize { get { return _dict.GetValue<bool>("IgnoreFileSize"); } set { _dict.SetData("IgnoreFileSize", value.ToString()); } }
            /// <summary>
            /// The int properties parse on every read, so a value that does not parse fails at the
            /// getter, not when it is stored.
            /// </summary>
            public int MaxErrorMessages { get { return _dict.GetValue<int>("MaxErrorMessages"); } set { _dict.SetData("MaxErrorMessages", value.ToString()); } }
            public int MaxParsingSizeKb { get { return _dict.GetValue<int>("MaxParsingSizeKb"); } set { _dict.SetData("MaxParsingSizeKb", value.ToString()); } }
            public bool EnableQuickSearch { get { return _dict.GetValue<bool>("EnableQuickSearch"); } set { _dict.SetData("EnableQuickSearch", value.ToString()); } }

            public bool QuickinfoShowDefinedIn { get { return _dict.GetValue<bool>("QuickinfoShowDefinedIn"); } set { _dict.SetData("QuickinfoShowDefinedIn", value.ToString()); } }
            public bool QuickinfoShowLocation { get { return _dict.GetValue<bool>("QuickinfoShowLocation"); } set { _dict.SetData("QuickinfoShowLocation", value.ToString()); } }
            public bool QuickinfoShowResolvedTypes { get { return _dict.GetValue<bool>("QuickinfoShowResolvedTypes"); } set { _dict.SetData("QuickinfoShowResolvedTypes", value.ToString()); } }
            public bool QuickinfoResolveStandardTypes { get { return _dict.GetValue<bool>("QuickinfoResolveStandardTypes"); } set { _dict.SetData("QuickinfoResolveStandardTypes", value.ToString()); } }


            public bool SmartIndentation { get { return _dict.GetValue<bool>("SmartIndentation"); } set { _dict.SetData("SmartIndentation", value.ToString()); } }
            public bool SmartPasting { get { return _dict.GetValue<bool>("SmartPasting"); } set { _dict.SetData("SmartPasting", value.ToString()); } }

            public bool CodeCompletionShowOnKeypress { get { return _dict.GetValue<bool>("CodeCompletionShowOnKeypress"); } set { _dict.SetData("CodeCompletionShowOnKeypress", value.ToString()); } }
            public bool CodeCompletionIncludeKeywords { get { return _dict.GetValue<bool>("CodeCompletionIncludeKeywords"); } set { _dict.SetData("CodeCompletionIncludeKeywords", value.ToString()); } }
            public bool CodeCompletionIncludeStandardEnums { get { return _dict.GetValue<bool>("CodeCompletionIncludeStandardEnums"); } set { _dict.SetData("CodeCompletionIncludeStandardEnums", value.ToString()); } }
            public bool CodeCompletionIncludeCharacterEnums { get { return _dict.GetValue<bool>("CodeCompletionIncludeCharacterEnums"); } set { _dict.SetData("CodeCompletionIncludeCharacterEnums", value.ToString()); } }
            public bool CodeCompletionIncludeOperators { get { return _dict.GetValue<bool>("CodeCompletionIncludeOperators"); } set { _dict.SetData("CodeCompletionIncludeOperators", value.ToString()); } }
            public bool CodeCompletionIncludeSnippets { get { return _dict.GetValue<bool>("CodeCompletionIncludeSnippets"); } set { _dict.SetData("CodeCompletionIncludeSnippets", value.ToString()); } }

            public GeneralOptionsType(V3sSettingsDictionary dict)
            {
                _dict = dict;
            }
            /// <summary>
            /// Returns "" instead of failing when no entry exists for the template type.
            /// </summary>
            public string GetTemplate(TemplateTypes item)
            {
                string name = "Templates";
                // MakeKey combines the base name with the item, giving one dictionary entry per
                // template type.
                name = V3sSettingsDictionary.MakeKey(name, item);
                if (_dict.Contains(name))
                    return _dict.GetValue(name);
                else
                {
                    return "";
                }
            }
            /// <summary>
            /// Writes without a Contains check, so the constructor's loop creates each template
            /// entry through this method.
            /// </summary>
            public void SetTemplate(TemplateTypes item, string value)
            {
                string name = "Templates";
                name = V3sSettingsDictionary.MakeKey(name, item);
                _dict.SetData(name, value.ToString());
            }
        }
        /// <summary>
        /// Per-language view. Any name other than "PrinoRia (VHDL)" is treated as Verilog, so
        /// a misspelled VHDL name silently reads and writes the Verilog keys.
        /// </summary>
        public class LanguageOptionsType
        {
            V3sSettingsDictionary _dict;
            /// <summary>
            /// Compared against "PrinoRia (VHDL)" in each accessor to pick between the Vhdl and
            /// Verilog keys.
            /// </summary>
            string _languageName;
            /// <summary>
            /// StrictWork and OutputsReadable always use the Vhdl keys, so both instances read and
            /// write the same two entries.
            /// </summary>
            public bool StrictWork { get { return _dict.GetValue<bool>("VhdlStrictWork"); } set { _dict.SetData("VhdlStrictWork", value.ToString()); } }
            public bool OutputsReadable { get { return _dict.GetValue<bool>("VhdlOutputsReadable"); } set { _dict.SetData("VhdlOutputsReadable", value.ToString()); } }

            /// <summary>
            /// Picks the per-language notification key from _languageName and reads or writes only
            /// _dict.
            /// </summary>
            public bool NotificationsEnabled {
                get
                {
                    if (_languageName == "PrinoRia (VHDL)")
                        return _dict.GetValue<bool>("VhdlNotificationsEnabled");
                    else
                        return _dict.GetValue<bool>("VerilogNotificationsEnabled");
                }
                set
                {
                    if (_languageName == "PrinoRia (VHDL)")
                        _dict.SetData("VhdlNotificationsEnabled", value.ToString());
                    else
                        _dict.SetData("VerilogNotificationsEnabled", value.ToString());
                }
            }

            /// <summary>
            /// The getter reads the language service's Preferences, not _dict. The setter updates
            /// Preferences, calls Apply to push the change, and then copies it into _dict so
            /// SaveToStore keeps it. Both paths need Preferences to be non-null.
            /// </summary>
            public bool InsertTabs
            {
                get
                {
                    if (_languageName == "PrinoRia (VHDL)")
                        return VhdlLanguageService.Preferences.InsertTabs;
                    else
                        return VerilogLanguageService.Preferences.InsertTabs;
                }
                set
                {
                    if (_languageName == "PrinoRia (VHDL)")
                    {
                        VhdlLanguageService.Preferences.InsertTabs = value;
                        VhdlLanguageService.Preferences.Apply();
                        _dict.SetData("VhdlInsertTabs", value.ToString());
                    }
                    else
                    {
                        VerilogLanguageService.Preferences.InsertTabs = value;
                        VerilogLanguageService.Preferences.Apply();
                        _dict.SetData("VerilogInsertTabs", value.ToString());
                    }
                }
            }
            /// <summary>
            /// Works like InsertTabs: setting 4 on the VHDL instance sets Preferences.TabSize to 4,
            /// applies it and stores "4" under VhdlTabSize.
            /// </summary>
            public int TabSize
            {
                get
                {
                    if (_languageName == "PrinoRia (VHDL)")
                        return VhdlLanguageService.Preferences.TabSize;
                    else
                        return VerilogLanguageService.Preferences.TabSize;
                }
                set
                {
                    if (_languageName == "PrinoRia (VHDL)")
                    {
                        VhdlLanguageService.Preferences.TabSize = value;
                        VhdlLanguageService.Preferences.Apply();
                        _dict.SetData("VhdlTabSize", value.ToString());
                    }
                    else
                    {
                        VerilogLanguageService.Preferences.TabSize = value;
                        VerilogLanguageService.Preferences.Apply();
                        _dict.SetData("VerilogTabSize", value.ToString());
                    }
                }
            }

            /// <summary>
            /// Built from the same dictionary and language name; LoadFromStore calls its
            /// ReloadSettings after the dictionary has been refreshed.
            /// </summary>
            public V3sNamingSettings Naming { get; private set; }

            public LanguageOptionsType(V3sSettingsDictionary dict, string name)
            {
                _languageName = name;
                _dict = dict;
                Naming = new V3sNamingSettings(_dict, _languageName);
            }

            /// <summary>
            /// Example: the VHDL instance looks up MakeKey("VhdlCodeChecks", item). A missing key
            /// logs a warning and gives CodeCheckSeverity.None instead of throwing.
            /// </summary>
            public CodeCheckSeverity GetCheckSeverity(CodeCheckType item)
            {
                string name = "VerilogCodeChecks";
                if (_languageName == "PrinoRia (VHDL)")
                    name = "VhdlCodeChecks";
                name = V3sSettingsDictionary.MakeKey(name, item);
                if (_dict.Contains(name))
                    return _dict.GetValue<CodeCheckSeverity>(name);
                else
                {
                    V3sCore.Log.Write("LanguageOptionsType.GetSeverity(): Invalid parameter 'item': " + item.ToString() + "!", Debug.V3sLogEventArgs.LogPriority.Warning, false);
                    return CodeCheckSeverity.None;
                }
            }
            /// <summary>
            /// Writes under the built key whether or not that key was seeded, since there is no
            /// Contains check.
            /// </summary>
            public void SetCheckSeverity(CodeCheckType item, CodeCheckSeverity value)
            {
                string name = "VerilogCodeChecks";
                if (_languageName == "PrinoRia (VHDL)")
                    name = "VhdlCodeChecks";
                name = V3sSettingsDictionary.MakeKey(name, item);
                _dict.SetData(name, value.ToString());
            }

            /// <summary>
            /// Same key scheme as GetCheckSeverity, with the "Formatting" base; a missing key logs
            /// a warning and gives false.
            /// </summary>
            public bool GetCodeFormatting(CodeFormatType item)
            {
                string name = "VerilogFormatting";
                if (_languageName == "PrinoRia (VHDL)")
                    name = "VhdlFormatting";
                name = V3sSettingsDictionary.MakeKey(name, item);
                if (_dict.Contains(name))
                    return _dict.GetValue<bool>(name);
                else
                {
                    V3sCore.Log.Write("LanguageOptionsType.GetFormat(): Invalid parameter 'item': " + item.ToString() + "!", Debug.V3sLogEventArgs.LogPriority.Warning, false);
                    return false;
                }
            }
            public void SetCodeFormatting(CodeFormatType item, bool value)
            {
                string name = "VerilogFormatting";
                if (_languageName == "PrinoRia (VHDL)")
                    name = "VhdlFormatting";
                name = V3sSettingsDictionary.MakeKey(name, item);
                _dict.SetData(name, value.ToString());
            }

            /// <summary>
            /// Stored by the style's Name and turned back into the style by V3sEnumBase.Get; both
            /// directions pick the key from _languageName.
            /// </summary>
            public CodeFormatKeywordStyle CodeFormattingKeywordStyle
            {
                get { return V3sEnumBase<CodeFormatKeywordStyle>.Get(_dict.GetValue(_languageName == "PrinoRia (VHDL)" ? "VhdlFormattingKeyword" : "VerilogFormattingKeyword")); }
                set { _dict.SetData(_languageName == "PrinoRia (VHDL)" ? "VhdlFormattingKeyword" : "VerilogFormattingKeyword", value.Name.ToString()); }
            }
            /// <summary>
            /// Only a VHDL key exists for this, so both instances share it.
            /// </summary>
            public CodeFormatLibraryCapitalization CodeFormattingLibraryCapitalization
            {
                get { return V3sEnumBase<CodeFormatLibraryCapitalization>.Get(_dict.GetValue("VhdlFormattingLibraryCapitalization")); }
                set { _dict.SetData("VhdlFormattingLibraryCapitalization", value.Name.ToString()); }
            }
        }

        /// <summary>
        /// Raw license data that AutodetectLicense reads: FilePath for ExternalFile and LicenseText
        /// for Registry.
        /// </summary>
        public class LicenseOptionsType
        {
            V3sSettingsDictionary _dict;
            public string FilePath { get { return _dict.GetValue("LicenseFilePath"); } set { _dict.SetData("LicenseFilePath", value.ToString()); } }
            /// <summary>
            /// Parsed as LicenseOrigin from its stored name; AutodetectLicense tries this origin
            /// first.
            /// </summary>
            public LicenseOrigin Origin { get { return _dict.GetValue<LicenseOrigin>("LicenseOrigin"); } set { _dict.SetData("LicenseOrigin", value.ToString()); } }
            public string LicenseText { get { return _dict.GetValue("LicenseText"); } set { _dict.SetData("LicenseText", value.ToString()); } }

            public LicenseOptionsType(V3sSettingsDictionary dict)
            {
                _dict = dict;
            }
        }

        public class UserOptionsType
        {
            V3sSettingsDictionary _dict;
            public bool RenamingEnablePreview { get { return _dict.GetValue<bool>("RenamingEnablePreview"); } set { _dict.SetData("RenamingEnablePreview", value.ToString()); } }
            public bool RenamingKeepFilesOpen { get { return _dict.GetValue<bool>("RenamingKeepFilesOpen"); } set { _dict.SetData("RenamingKeepFilesOpen", value.ToString()); } }

            /// <summary>
            /// Sort and detail values are plain integers with no range check here.
            /// </summary>
            public int LibraryViewSort { get { return _dict.GetValue<int>("LibraryViewSort"); } set { _dict.SetData("LibraryViewSort", value.ToString()); } }
            public int HierarchyViewSort { get { return _dict.GetValue<int>("HierarchyViewSort"); } set { _dict.SetData("HierarchyViewSort", value.ToString()); } }
            public int LibraryViewDetails { get { return _dict.GetValue<int>("LibraryViewDetails"); } set { _dict.SetData("LibraryViewDetails", value.ToString()); } }
            public bool LibraryViewShowStdLibs { get { return _dict.GetValue<bool>("LibraryViewShowStdLibs"); } set { _dict.SetData("LibraryViewShowStdLibs", value.ToString()); } }

            /// <summary>
            /// These tuple properties each span two keys: the getter reads the flag and the style
            /// separately, and the setter writes both, Enabled first.
            /// </summary>
            public (bool Enabled, CodeFormatKeywordStyle Style) LocalFormatKeyword { get { return (_dict.GetValue<bool>("LocalFormatKeywordEnabled"), V3sEnumBase<CodeFormatKeywordStyle>.Get(_dict.GetValue("LocalFormatKeyword"))); } set { _dict.SetData("LocalFormatKeywordEnabled", value.Enabled.ToString()); _dict.SetData("LocalFormatKeyword", value.Style.Name); } }
            public (bool Enabled, CodeFormatLibraryCapitalization Style) LocalFormatLibSymbols { get { return (_dict.GetValue<bool>("LocalFormatLibSymbolsEnabled"), V3sEnumBase<CodeFormatLibraryCapitalization>.Get(_dict.GetValue("LocalFormatLibSymbols"))); } set { _dict.SetData("LocalFormatLibSymbolsEnabled", value.Enabled.ToString()); _dict.SetData("LocalFormatLibSymbols", value.Style.Name); } }
            public (bool Enabled, CodeFormatLibraryCapitalization Style) LocalFormatCustomSymbols { get { return (_dict.GetValue<bool>("LocalFormatCustomSymbolsEnabled"), V3sEnumBase<CodeFormatLibraryCapitalization>.Get(_dict.GetValue("LocalFormatCustomSymbols"))); } set { _dict.SetData("LocalFormatCustomSymbolsEnabled", value.Enabled.ToString()); _dict.SetData("LocalFormatCustomSymbols", value.Style.Name); } }
            public bool LocalFormatIndentation { get { return _dict.GetValue<bool>("LocalFormatIndentation"); } set { _dict.SetData("LocalFormatIndentation", value.ToString()); } }
            public bool LocalFormatNewlines { get { return _dict.GetValue<bool>("LocalFormatNewlines"); } set { _dict.SetData("LocalFormatNewlines", value.ToString()); } }
            /// <summary>
            /// Stored by Name and resolved with V3sEnumBase.Get, like the tuple styles above.
            /// </summary>
            public CodeFormatShowPopup LocalFormatShowPopup { get { return V3sEnumBase<CodeFormatShowPopup>.Get(_dict.GetValue("LocalFormatShowPopup")); } set { _dict.SetData("LocalFormatShowPopup", value.Name); } }


            public UserOptionsType(V3sSettingsDictionary dict)
            {
                _dict = dict;
            }
        }

        public class CreateTestbenchType
        {
            V3sSettingsDictionary _dict;
            public CreateTestbenchType(V3sSettingsDictionary dict)
            {
                _dict = dict;
            }

            public string Location { get { return _dict.GetValue("TestbenchLocation"); } set { _dict.SetData("TestbenchLocation", value.ToString()); } }
            public bool ClockCreate { get { return _dict.GetValue<bool>("TestbenchClockCreate"); } set { _dict.SetData("TestbenchClockCreate", value.ToString()); } }
            public bool ResetCreate { get { return _dict.GetValue<bool>("TestbenchResetCreate"); } set { _dict.SetData("TestbenchResetCreate", value.ToString()); } }
            /// <summary>
            /// Free-form text that includes the unit, such as the default "40ns"; it is not checked
            /// here.
            /// </summary>
            public string ClockPeriod { get { return _dict.GetValue("TestbenchClockPeriod"); } set { _dict.SetData("TestbenchClockPeriod", value.ToString()); } }
            public string ResetPeriod { get { return _dict.GetValue("TestbenchResetPeriod"); } set { _dict.SetData("TestbenchResetPeriod", value.ToString()); } }
            public bool ResetActiveLow { get { return _dict.GetValue<bool>("TestbenchResetActiveLow"); } set { _dict.SetData("TestbenchResetActiveLow", value.ToString()); } }
            public bool ResetDeassertSync { get { return _dict.GetValue<bool>("TestbenchResetDeassertSync"); } set { _dict.SetData("TestbenchResetDeassertSync", value.ToString()); } }
            public bool AddToProject { get { return _dict.GetValue<bool>("TestbenchAddToProject"); } set { _dict.SetData("TestbenchAddToProject", value.ToString()); } }
            public bool EnableModelsim { get { return _dict.GetValue<bool>("TestbenchEnableModelsim"); } set { _dict.SetData("TestbenchEnableModelsim", value.ToString()); } }
            public bool MsUseVhdl2008 { get { return _dict.GetValue<bool>("TestbenchMsUseVhdl2008"); } set { _dict.SetData("TestbenchMsUseVhdl2008", value.ToString()); } }
            public bool MsUseVmap { get { return _dict.GetValue<bool>("TestbenchMsUseVmap"); } set { _dict.SetData("TestbenchMsUseVmap", value.ToString()); } }
            public bool MsSeparateWaveFile { get { return _dict.GetValue<bool>("TestbenchMsSeparateWaveFile"); } set { _dict.SetData("TestbenchMsSeparateWaveFile", value.ToString()); } }
            /// <summary>
            /// Parsed with GetValue&lt;int&gt;, with a seeded default of 1.
            /// </summary>
            public int MsAddWaveDepth { get { return _dict.GetValue<int>("TestbenchMsAddWaveDepth"); } set { _dict.SetData("TestbenchMsAddWaveDepth", value.ToString()); } }
        }

        /// <summary>
        /// Each flag maps to one QuickSearch key; EnableQuickSearch in GeneralOptionsType is a
        /// separate key.
        /// </summary>
        public class QuickSearchType
        {
            V3sSettingsDictionary _dict;
            public QuickSearchType(V3sSettingsDictionary dict)
            {
                _dict = dict;
            }

            public bool SearchProjectFiles { get { return _dict.GetValue<bool>("QuickSearchProjectFiles"); } set { _dict.SetData("QuickSearchProjectFiles", value.ToString()); } }
            public bool SearchPackages { get { return _dict.GetValue<bool>("QuickSearchPackages"); } set { _dict.SetData("QuickSearchPackages", value.ToString()); } }
            public bool SearchEntites { get { return _dict.GetValue<bool>("QuickSearchEntites"); } set { _dict.SetData("QuickSearchEntites", value.ToString()); } }
            public bool SearchSymbols { get { return _dict.GetValue<bool>("QuickSearchSymbols"); } set { _dict.SetData("QuickSearchSymbols", value.ToString()); } }
            public bool SearchInstances { get { return _dict.GetValue<bool>("QuickSearchInstances"); } set { _dict.SetData("QuickSearchInstances", value.ToString()); } }
        }

        /// <summary>
        /// Maps a language name to one of the two instances; the strings must match the ones used
        /// in the constructor.
        /// </summary>
        public LanguageOptionsType GetLanguageOptions(string name)
        {
            if (name == "PrinoRia (VHDL)")
                return Vhdl;
            else
                return Verilog;
        }

        /// <summary>
        /// Tries origins in order until a License built from one reports Valid, stores that license
        /// in V3sCore.License and returns its origin. It returns LicenseOrigin.None if no origin is
        /// valid.
        /// </summary>
        private LicenseOrigin AutodetectLicense()
        {
            var ordering = new List<LicenseOrigin>();
            // The stored origin goes first, so it may appear twice: with Registry stored, the
            // order is Registry, ExternalFile, Registry, InternalFile, IncludedTrial.
            ordering.Add(License.Origin);
            ordering.Add(LicenseOrigin.ExternalFile);
            ordering.Add(LicenseOrigin.Registry);
            ordering.Add(LicenseOrigin.InternalFile);
            ordering.Add(LicenseOrigin.IncludedTrial);
            
            foreach (var item in ordering)
            {
                // Only ExternalFile and Registry get data (a path and a text); every other origin
                // is given an empty string.
                string licenseInfo = "";
                if (item == LicenseOrigin.ExternalFile)
                    licenseInfo = License.FilePath;
                else if (item == LicenseOrigin.Registry)
                    licenseInfo = License.LicenseText;

                Dravotro.Common.Licensing.License license = new Dravotro.Common.Licensing.License(item, licenseInfo);
                if (license.Valid)
                {
                    // The first valid license wins, and no later origin is tried.
                    V3sCore.License = license;
                    return license.Origin;
                }
            }
            
            return LicenseOrigin.None;
        }
        /// <summary>
        /// Only sets the flag on the shared dictionary; V3sSettingsDictionary decides what the flag
        /// does.
        /// </summary>
        public void GetDefaults(bool enable)
        {
            _dict.RetrieveDefaults = enable;
        }
        /// <summary>
        /// Delegates to the dictionary; nothing in this method writes the store, so SaveToStore is
        /// needed afterwards to keep the result.
        /// </summary>
        public void LoadDefauls()
        {
            _dict.LoadDefaults();
        }

        /// <summary>
        /// For each key in _dict, the default is used unless the store holds a non-empty string.
        /// For example, a stored "" for MaxErrorMessages gives "50", while a stored "100" replaces
        /// it.
        /// </summary>
        public void LoadFromStore()
        {
            foreach (var item in _dict.AsList())
            {
                string val = item.Value.DefaultValue;
                if (_store.PropertyExists("V3sSettings", item.Key))
                {
                    var value = _store.GetString("V3sSettings", item.Key);
                    if (!string.IsNullOrEmpty(value))
                    {
                        val = value;
                    }
                }
                _dict.SetData(item.Key, val);
            }
            // The naming objects are told to reload only after every key is set, so they see the
            // final values.
            Vhdl.Naming.ReloadSettings();
            Verilog.Naming.ReloadSettings();
        }

        /// <summary>
        /// Shape of the JSON export: the whole dictionary plus the color table.
        /// </summary>
        [System.Runtime.Serialization.DataContractAttribute]
        struct JsonDataType 
        {
            [System.Runtime.Serialization.DataMemberAttribute]
            public V3sSettingsDictionary Settings;
            [System.Runtime.Serialization.DataMemberAttribute]
            public List<V3sColorInformation> ColorTable;
        };

        /// <summary>
        /// Writes every dictionary entry, license data included, together with the VHDL service's
        /// color table as JSON, overwriting the file.
        /// </summary>
        public void SaveToFile(string filename)
        {
            // Called before the VHDL language service's Preferences are read below.
            V3sCore.Package.ForceLoad();
            JsonDataType data = new JsonDataType();
            data.Settings = _dict;
            // Only the VHDL service's color table is exported.
            data.ColorTable = (V3sCore.Lang.Vhdl.LangService.Preferences as V3sPreferences).ColorTable;

            System.IO.File.WriteAllText(filename, data.ToJson());
        }

        /// <summary>
        /// Each flag selects one group from the file. Any failure, from a missing file to bad JSON,
        /// makes it return false, and entries set before the failure stay in _dict without being
        /// saved to the store.
        /// </summary>
        public bool LoadFromFile(string filename, bool loadSettings, bool loadLicense, bool loadColoring, bool loadNaming)
        {
            try
            {
                V3sCore.Package.ForceLoad();
                JsonDataType data = new JsonDataType();
                // FromJson fills the struct through ref because JsonDataType is a value type.
                Utils.FromJson(ref data, System.IO.File.ReadAllText(filename));

                if (loadSettings)
                {
                    data.Settings.AsList().ForEach(kvp =>
                    {
                        // Imports only keys the current dictionary already has and skips the
                        // license and naming rules/enabled keys, which have their own flags. The
                        // naming severity keys are not excluded, so they come in with the general
                        // settings.
                        if (_dict.Contains(kvp.Key) //Is valid key
                        && !(kvp.Key.MatchesAnyOf("LicenseFilePath", "LicenseOrigin", "LicenseText")) //Is license
                        && !(kvp.Key.MatchesAnyOf("VerilogNamingRules", "VerilogNamingEnabled")) //Is Verilog naming
                        && !(kvp.Key.MatchesAnyOf("VhdlNamingRules", "VhdlNamingEnabled")) //Is VHDL Naming
                        )
                            _dict.SetData(kvp.Key, kvp.Value.Value);
                    });
                    // Going through the setters pushes the tab values into the language services
                    // and calls Apply; the SetData calls above only updated _dict.
                    Vhdl.InsertTabs = _dict.GetValue<bool>("VhdlInsertTabs");
                    Vhdl.TabSize = _dict.GetValue<int>("VhdlTabSize");
                    Verilog.InsertTabs = _dict.GetValue<bool>("VerilogInsertTabs");
                    Verilog.TabSize = _dict.GetValue<int>("VerilogTabSize");
                }
                if (loadLicense)
                {
                    // These read data.Settings directly, without a Contains check against _dict.
                    _dict.SetData("LicenseFilePath", data.Settings.GetValue("LicenseFilePath"));
                    _dict.SetData("LicenseOrigin", data.Settings.GetValue("LicenseOrigin"));
                    _dict.SetData("LicenseText", data.Settings.GetValue("LicenseText"));
                }
                if (loadNaming)
                {
                    _dict.SetData("VerilogNamingRules", data.Settings.GetValue("VerilogNamingRules"));
                    _dict.SetData("VerilogNamingEnabled", data.Settings.GetValue("VerilogNamingEnabled"));
                    _dict.SetData("VhdlNamingRules", data.Settings.GetValue("VhdlNamingRules"));
                    _dict.SetData("VhdlNamingEnabled", data.Settings.GetValue("VhdlNamingEnabled"));
                }
                // Saves before coloring, so if SetColortable fails, the imported settings are
                // already stored even though the method returns false.
                SaveToStore();

                // Colors are applied only to the VHDL service's preferences.
                if (loadColoring)
                {
                    (V3sCore.Lang.Vhdl.LangService.Preferences as V3sPreferences).SetColortable(data.ColorTable);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes each entry's current Value as a string under "V3sSettings". Nothing is removed,
        /// so stored keys that are no longer in _dict stay in the store.
        /// </summary>
        public void SaveToStore()
        {
            foreach (var setting in _dict.AsList())
            {
                _store.SetString("V3sSettings", setting.Key, setting.Value.Value);
            }
        }
        /// <summary>
        /// Built from _dict, not from the store, with one line per key: with prefix "  " and
        /// MaxErrorMessages at 50, it adds "  MaxErrorMessages: 50" and a newline.
        /// </summary>
        public string GetStoreAsString(string line_prefix = "")
        {
            var settings = _dict.AsList();
            string ret = "";
            foreach (var item in settings)
            {
                ret += line_prefix + item.Key + ": " + item.Value.Value + Environment.NewLine;
            }
            return ret;
        }

        /// <summary>
        /// The dictionary keeps the undo points; these three methods only delegate to it.
        /// </summary>
        public void CreateUndoPoint()
        {
            _dict.CreateUndoPoint();
        }
        public void UndoChanges()
        {
            _dict.UndoChanges();
        }
        public void DiscardUndoPoint()
        {
            _dict.DiscardUndoPoint();
        }
    }
}
