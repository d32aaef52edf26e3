using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Dravotro.Common;

namespace PrinoRia.ProjectPackage.Preferences
{
    /// <summary>
    /// The settings as strings, each key with its current and its default value. A key registered
    /// with a group of values (see MakeGroup) holds them as one text; MakeKey(group, item) then
    /// addresses one value inside that group, so a group is stored and exported as one entry.
    /// </summary>
    [DataContract]
    public class V3sSettingsDictionary
    {
        [DataContract]
        public class Entry
        {
            [DataMember]
            public string Value { get; set; }
            [DataMember]
            public string DefaultValue { get; set; }
        }

        [DataMember]
        private Dictionary<string, Entry> _data = new Dictionary<string, Entry>();
        private Dictionary<string, string> _undo;

        /// <summary>
        /// While set, every read returns the default value instead of the current one.
        /// </summary>
        public bool RetrieveDefaults { get; set; }

        public static string MakeKey(string name, object item)
        {
            return name + "." + item;
        }

        /// <summary>
        /// Packs item names and their values into the text of one group key.
        /// </summary>
        public static string MakeGroup(IDictionary<string, string> items)
        {
            return new Dictionary<string, string>(items).ToJson();
        }

        private static Dictionary<string, string> ReadGroup(string text)
        {
            var group = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(text) && text.StartsWith("["))
            {
                try
                {
                    Utils.FromJson(ref group, text);
                }
                catch
                {
                    group = new Dictionary<string, string>();
                }
            }
            return group;
        }

        /// <summary>
        /// Splits "group.item" into the group key and the item, when the group is registered.
        /// </summary>
        private bool TryGetGroup(string key, out string group, out string item)
        {
            int dot = key.LastIndexOf('.');
            group = dot > 0 ? key.Substring(0, dot) : null;
            item = dot > 0 ? key.Substring(dot + 1) : null;
            return group != null && !_data.ContainsKey(key) && _data.ContainsKey(group);
        }

        public void InitData(string key, string defaultValue)
        {
            _data[key] = new Entry { Value = defaultValue, DefaultValue = defaultValue };
        }

        /// <summary>
        /// An unknown key is added, with the value as its default.
        /// </summary>
        public void SetData(string key, string value)
        {
            if (_data.TryGetValue(key, out Entry entry))
            {
                entry.Value = value;
            }
            else if (TryGetGroup(key, out string group, out string item))
            {
                var values = ReadGroup(_data[group].Value);
                values[item] = value;
                _data[group].Value = MakeGroup(values);
            }
            else
            {
                InitData(key, value);
            }
        }

        public bool Contains(string key)
        {
            return _data.ContainsKey(key) || TryGetGroup(key, out string group, out string item) && ReadGroup(_data[group].DefaultValue).ContainsKey(item);
        }

        /// <summary>
        /// Null for an unknown key.
        /// </summary>
        public string GetValue(string key)
        {
            if (_data.TryGetValue(key, out Entry entry))
            {
                return RetrieveDefaults ? entry.DefaultValue : entry.Value;
            }
            if (TryGetGroup(key, out string group, out string item))
            {
                var values = ReadGroup(RetrieveDefaults ? _data[group].DefaultValue : _data[group].Value);
                if (values.TryGetValue(item, out string value))
                    return value;
                return ReadGroup(_data[group].DefaultValue).TryGetValue(item, out value) ? value : null;
            }
            return null;
        }

        /// <summary>
        /// Converts the text to T; enums are parsed by name. An unknown key gives default(T).
        /// </summary>
        public T GetValue<T>(string key)
        {
            string value = GetValue(key);
            if (value == null)
                return default(T);
            if (typeof(T).IsEnum)
                return (T)Enum.Parse(typeof(T), value);
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
        }

        public List<KeyValuePair<string, Entry>> AsList()
        {
            return _data.ToList();
        }

        public void LoadDefaults()
        {
            foreach (var entry in _data.Values)
            {
                entry.Value = entry.DefaultValue;
            }
        }

        public void CreateUndoPoint()
        {
            _undo = _data.ToDictionary(x => x.Key, x => x.Value.Value);
        }

        /// <summary>
        /// Restores the values of the undo point; keys added since keep their values.
        /// </summary>
        public void UndoChanges()
        {
            if (_undo == null)
                return;
            foreach (var kvp in _undo)
            {
                if (_data.TryGetValue(kvp.Key, out Entry entry))
                    entry.Value = kvp.Value;
            }
        }

        public void DiscardUndoPoint()
        {
            _undo = null;
        }
    }
}
