// Stand-in for the IDE's settings manager: one writable store of string properties, kept in a
// text file so that settings persist between runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace V3sHost
{
    public class SettingsManager
    {
        private readonly SettingsStore _store;

        public SettingsManager(string file) { _store = new SettingsStore(file); }

        public SettingsStore Store => _store;

        /// <summary>
        /// The scope argument is ignored, so every scope gets this same single store, whereas
        /// Visual Studio keeps a separate store for each scope.
        /// </summary>
        public int GetWritableSettingsStore(uint scope, out IVsWritableSettingsStore store)
        {
            store = StandIn.For<IVsWritableSettingsStore>(_store, typeof(IVsSettingsStore));
            return VSConstants.S_OK;
        }

        public int GetReadOnlySettingsStore(uint scope, out IVsSettingsStore store)
        {
            store = StandIn.For<IVsSettingsStore>(_store, typeof(IVsWritableSettingsStore));
            return VSConstants.S_OK;
        }

        /// <summary>
        /// The folder argument is ignored, so every kind of application data folder resolves to the
        /// directory that holds the settings file.
        /// </summary>
        public int GetApplicationDataFolder(uint folder, out string path)
        {
            path = Path.GetDirectoryName(_store.File);
            return VSConstants.S_OK;
        }
    }

    /// <summary>
    /// Collections of named strings; every change is written to the file at once. A line of the
    /// file holds collection, name and value, separated by tabs, with tab, newline and backslash
    /// escaped.
    /// </summary>
    public class SettingsStore
    {
        private readonly Dictionary<string, Dictionary<string, string>> _collections = new Dictionary<string, Dictionary<string, string>>();

        public string File { get; }

        public SettingsStore(string file)
        {
            File = file;
            if (System.IO.File.Exists(file))
            {
                foreach (var line in System.IO.File.ReadAllLines(file))
                {
                    var parts = line.Split('\t').Select(Unescape).ToArray();
                    if (parts.Length == 3)
                        Collection(parts[0])[parts[1]] = parts[2];
                }
            }
        }

        private static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        private static string Unescape(string s)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                    sb.Append(s[i]);
            }
            return sb.ToString();
        }

        private Dictionary<string, string> Collection(string name)
        {
            if (!_collections.TryGetValue(name, out var c))
                _collections[name] = c = new Dictionary<string, string>();
            return c;
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(File));
            System.IO.File.WriteAllLines(File, _collections.SelectMany(c => c.Value.Select(p => Escape(c.Key) + "\t" + Escape(p.Key) + "\t" + Escape(p.Value))));
        }

        public int CreateCollection(string collectionPath) { Collection(collectionPath); return VSConstants.S_OK; }

        public int CollectionExists(string collectionPath, out int exists) { exists = _collections.ContainsKey(collectionPath) ? 1 : 0; return VSConstants.S_OK; }

        public int PropertyExists(string collectionPath, string propertyName, out int exists)
        {
            exists = _collections.TryGetValue(collectionPath, out var c) && c.ContainsKey(propertyName) ? 1 : 0;
            return VSConstants.S_OK;
        }

        public int GetString(string collectionPath, string propertyName, out string value)
        {
            value = null;
            return _collections.TryGetValue(collectionPath, out var c) && c.TryGetValue(propertyName, out value) ? VSConstants.S_OK : VSConstants.E_INVALIDARG;
        }

        public int GetStringOrDefault(string collectionPath, string propertyName, string defaultValue, out string value)
        {
            if (GetString(collectionPath, propertyName, out value) != VSConstants.S_OK)
                value = defaultValue;
            return VSConstants.S_OK;
        }

        public int SetString(string collectionPath, string propertyName, string value)
        {
            Collection(collectionPath)[propertyName] = value ?? "";
            Save();
            return VSConstants.S_OK;
        }

        /// <summary>
        /// The names and values of a collection.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> Properties(string collectionPath) => _collections.TryGetValue(collectionPath, out var c) ? c : Enumerable.Empty<KeyValuePair<string, string>>();

        public int DeleteProperty(string collectionPath, string propertyName)
        {
            if (_collections.TryGetValue(collectionPath, out var c) && c.Remove(propertyName))
                Save();
            return VSConstants.S_OK;
        }
    }
}
