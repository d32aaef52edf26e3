/*
 * Exposes one language's naming-check settings on top of a shared V3sSettingsDictionary. An
 * enabled flag and a severity are stored under their own keys, and five dictionaries of naming
 * tuples are stored together as one Base64 rules string. The constructor loads the rules
 * immediately; the dictionary setters merge incoming values through VhdlNamingTuples.Merge, and
 * SaveSettings writes the current dictionaries back. Keys carry a per-language prefix, so VHDL and
 * Verilog settings sit side by side in the same dictionary.
 */
using System.Collections.Generic;
using Dravotro.Common;
using Dravotro.Core.Types;

namespace PrinoRia.ProjectPackage.Preferences
{
    public class V3sNamingSettings
    {
        public bool NamingChecksEnabled
        {
            // Stored as bool.ToString text under, for example, "VhdlNamingEnabled"; unlike the
            // rule dictionaries, it is written to the dictionary as soon as it is set.
            get => _dict.GetValue<bool>(DictKey + "Enabled");
            set => _dict.SetData(DictKey + "Enabled", value.ToString());
        }
        public CodeCheckSeverity NamingChecksSeverity
        {
            // The severity is stored as the enum's ToString text under DictKey + "Severity" and
            // read back with GetValue<CodeCheckSeverity>.
            get => _dict.GetValue<CodeCheckSeverity>(DictKey + "Severity");
            set => _dict.SetData(DictKey + "Severity", value.ToString());
        }
        /// <summary>
        /// Getters hand out the stored dictionary itself, so edits made through it are saved by the
        /// next SaveSettings. Setters always replace it with the merged result, passing true for
        /// Types and IgnoredNames and false for the other three.
        /// </summary>
        public Dictionary<string, DravotroNamingTuple> TypeAffixes { get { return _typeAffixes; } set { _typeAffixes = VhdlNamingTuples.Merge(value, V3sNamingTupleCategory.Types, true); } }
        public Dictionary<string, DravotroNamingTuple> DirectionAffixes { get { return _directionAffixes; } set { _directionAffixes = VhdlNamingTuples.Merge(value, V3sNamingTupleCategory.Directions, false); } }
        public Dictionary<string, DravotroNamingTuple> SymbolAffixes { get { return _symbolAffixes; } set { _symbolAffixes = VhdlNamingTuples.Merge(value, V3sNamingTupleCategory.Symbols, false); } }
        public Dictionary<string, DravotroNamingTuple> TypeSpecAffixes { get { return _typeSpecAffixes; } set { _typeSpecAffixes = VhdlNamingTuples.Merge(value, V3sNamingTupleCategory.TypeSpec, false); } }
        public Dictionary<string, DravotroNamingTuple> IgnoredNames { get { return _ignoredNames; } set { _ignoredNames = VhdlNamingTuples.Merge(value, V3sNamingTupleCategory.IgnoredNames, true); } }

        private V3sSettingsDictionary _dict;
        private string _language;

        /// <summary>
        /// Only the exact string "PrinoRia (VHDL)" selects the "VhdlNaming" prefix; any other
        /// language value, including null, selects "VerilogNaming".
        /// </summary>
        private string DictKey => _language == "PrinoRia (VHDL)" ? "VhdlNaming" : "VerilogNaming";
        private Dictionary<string, DravotroNamingTuple> _typeAffixes;
        private Dictionary<string, DravotroNamingTuple> _directionAffixes;
        private Dictionary<string, DravotroNamingTuple> _symbolAffixes;
        private Dictionary<string, DravotroNamingTuple> _typeSpecAffixes;
        private Dictionary<string, DravotroNamingTuple> _ignoredNames;

        public V3sNamingSettings(V3sSettingsDictionary dict, string language)
        {
            _dict = dict;
            _language = language;
            // Because the rules are loaded here, the dictionary must already be able to return the
            // rules value when the object is built.
            ReloadSettings();
        }



        public void SaveSettings()
        {
            // Writes all five categories into one configuration and stores its Base64 form under
            // DictKey + "Rules", for example "VhdlNamingRules".
            var writer = new V3sNamingConfigWriter(false);
            writer.Insert(V3sNamingTupleCategory.Types, TypeAffixes.Values);
            writer.Insert(V3sNamingTupleCategory.Directions, DirectionAffixes.Values);
            writer.Insert(V3sNamingTupleCategory.Symbols, SymbolAffixes.Values);
            writer.Insert(V3sNamingTupleCategory.TypeSpec, TypeSpecAffixes.Values);
            writer.Insert(V3sNamingTupleCategory.IgnoredNames, IgnoredNames.Values);
            _dict.SetData(DictKey + "Rules", writer.ConfigStrBase64);
        }
        public void ReloadSettings()
        {
            // The stored rules string passes through Utils.ToEmpty before FromBase64String. Each
            // assignment below goes through a property setter, so the values read are merged
            // through VhdlNamingTuples.Merge.
            V3sNamingConfigReader reader = V3sNamingConfigReader.FromBase64String(Utils.ToEmpty(_dict.GetValue(DictKey+"Rules")));
            // Both branches load the same five categories with the same merge; the language only
            // changes which key was read.
            if(_language == "PrinoRia (VHDL)")
            {
                TypeAffixes = reader.GetValues(V3sNamingTupleCategory.Types);
                DirectionAffixes = reader.GetValues(V3sNamingTupleCategory.Directions);
                SymbolAffixes = reader.GetValues(V3sNamingTupleCategory.Symbols);
                TypeSpecAffixes = reader.GetValues(V3sNamingTupleCategory.TypeSpec);
                IgnoredNames = reader.GetValues(V3sNamingTupleCategory.IgnoredNames);
            }
            else
            {
                TypeAffixes = reader.GetValues(V3sNamingTupleCategory.Types);
                DirectionAffixes = reader.GetValues(V3sNamingTupleCategory.Directions);
                SymbolAffixes = reader.GetValues(V3sNamingTupleCategory.Symbols);
                TypeSpecAffixes = reader.GetValues(V3sNamingTupleCategory.TypeSpec);
                IgnoredNames = reader.GetValues(V3sNamingTupleCategory.IgnoredNames);
            }
        }
    }
}
