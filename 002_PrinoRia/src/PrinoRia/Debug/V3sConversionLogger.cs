/*
 * Collects text lines in memory and can report whether any exist, join them with the platform
 * newline, clear them, or write them to a file.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

namespace PrinoRia.Debug
{
    internal class V3sConversionLogger
    {
        private List<string> _entries = new List<string>();
        public bool HasEntries => _entries.Count > 0;
        public string GetText => String.Join(System.Environment.NewLine, _entries);
        public void Clear() => _entries.Clear();
        public void AddLine(string line) => _entries.Add(line);
        /// <summary>
        /// File.WriteAllText replaces any existing file; an empty list writes an empty file.
        /// </summary>
        public void SaveToFile(string filename)
        {
            File.WriteAllText(filename, GetText);
        }
    }
}
