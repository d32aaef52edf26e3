/*
 * Detects changes to files known to V3sCore.ScopeTreeManager and calls OnFileChanged on each one
 * that changed. The static constructor sets _polling to true and starts a thread that repeatedly
 * waits five seconds and then calls PollForChanges. PollForChanges stores a Stopwatch timestamp
 * before scanning, which ElapsedMsSinceLastPoll reads. The FileSystemWatcher dictionary,
 * AddWatcher, Clear and FileWatcher_Changed form a per-folder event path that acts only when
 * _polling is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.IO;
using Microsoft.VisualStudio.Shell;
using Dravotro.Core.Scope;

namespace Dravotro.Common
{
    public static class FileWatcher
    {
        private static Dictionary<string, FileSystemWatcher> _watchers;
        private static bool _polling;
        private static long _lastPollTime;

        static FileWatcher()
        {
            _polling = true;
            if (!_polling)
                _watchers = new Dictionary<string, FileSystemWatcher>();
            else
            {
                Thread bgThread = new Thread(() =>
                {
                    // When Package is null the lifted comparison is false, so the loop also ends
                    // if no package is set. The sleep comes before each poll, so the first scan
                    // runs five seconds after start.
                    while (V3sCore.Package?.TerminationRequest == false)
                    {
                        Thread.Sleep(5000);
                        PollForChanges();
                    }
                });
                bgThread.Start();
            }
        }

        /// <summary>
        /// Converts Stopwatch ticks to milliseconds. With a Frequency of 10,000,000 and a
        /// difference of 25,000,000 ticks, the result is 2500. Before the first poll, _lastPollTime
        /// is zero.
        /// </summary>
        public static long ElapsedMsSinceLastPoll => ((System.Diagnostics.Stopwatch.GetTimestamp() - _lastPollTime) * 1000) / Stopwatch.Frequency;
        
        public static void AddWatcher(string path)
        {
            if (!_polling)
            {
                var folderPath = Path.GetDirectoryName(path);
                if (!folderPath.StartsWith(V3sConstants.RoamingFolder) && !_watchers.ContainsKey(folderPath))
                {
                    _watchers[folderPath] = new FileSystemWatcher(folderPath);
                    _watchers[folderPath].IncludeSubdirectories = false;
                    _watchers[folderPath].NotifyFilter = NotifyFilters.Size | NotifyFilters.LastWrite;
                    _watchers[folderPath].Changed += FileWatcher_Changed;
                    _watchers[folderPath].Filter = "";
                    _watchers[folderPath].EnableRaisingEvents = true;
                }
            }
        }

        public static void Clear()
        {
            if (!_polling)
            {
                foreach (var watcher in _watchers)
                {
                    watcher.Value.Changed -= FileWatcher_Changed;
                }
                _watchers.Clear();
            }
        }

        private static void FileWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            if(V3sCore.ScopeTreeManager.TryGetFile(e.FullPath, out DravotroFileHandler file))
            {
                file?.OnFileChanged();
            }
        }

        public static void PollForChanges()
        {
            // The timestamp is taken before the scan, so it marks when the last poll began, not
            // when it finished.
            _lastPollTime = System.Diagnostics.Stopwatch.GetTimestamp();
            V3sCore.ScopeTreeManager.GetAllFilesUnguarded().Where(it => it.HasFileChanged()).ForEach(it =>
                it.OnFileChanged());
        }
    }
}
