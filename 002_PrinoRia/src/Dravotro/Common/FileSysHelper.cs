using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Dravotro.Common
{
    internal static class FileSysHelper
    {
        /// <summary>
        /// Iterative depth-first walk using a stack, so deep trees cannot overflow the call stack.
        /// Folders that cannot be read are skipped silently and the walk continues.
        /// </summary>
        private static List<string> GetFiles(string folder, List<string> extensions, bool recursive)
        {
            var result = new List<string>();
            var dirs = new Stack<string>();
            dirs.Push(folder);

            while (dirs.Count > 0)
            {
                var dir = dirs.Pop();
                var parts = dir.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).ToList();
                // Stops the walk when the last two folder names already appear as an adjacent pair
                // earlier in the path, e.g. C:\a\b\x\a\b. This cuts off cycles through links.
                // Paths with fewer than 4 parts are never checked.
                if (parts.Count >= 4)
                {
                    var exists = false;
                    var checks = new string[] { parts[parts.Count - 2].ToLowerInvariant(), parts[parts.Count - 1].ToLowerInvariant() };
                    for (int i = 0; i < parts.Count - 3; ++i)
                    {
                        if (parts[i].ToLowerInvariant() == checks[0] && parts[i + 1].ToLowerInvariant() == checks[1])
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (exists)
                        continue;
                }
                try
                {
                    // Extensions are compared without dots and case-insensitively, so ".V" in the
                    // list matches "v" and "x.v". Files with no extension match only an empty
                    // entry.
                    var childFiles = Directory.GetFiles(dir, "*.*", SearchOption.TopDirectoryOnly)
                                               .Where(it => extensions.Select(it1 => it1.Trim(new char[] { '.' }).ToLowerInvariant()).Contains(Path.GetExtension(it).Trim(new char[] { '.' }).ToLowerInvariant())).ToList();
                    result.AddRange(childFiles);

                    if (recursive)
                        Directory.GetDirectories(dir).ToList().ForEach(it =>
                    {
                        dirs.Push(it);
                    });
                }
                catch
                {

                }
            }

            return result;
        }

        /// <summary>
        /// Scans the given folder for all vhd and vhdl files
        /// </summary>
        /// <param name="folder">The given folder to scan</param>
        /// <param name="recursive">Wether to scan recursively or only the specified folder</param>
        /// <returns></returns>
        public static List<string> GetVhdlFiles(string folder, bool recursive = true)
        {
            return GetFiles(folder, V3sConstants.FileExtensions.Vhdl.ToList(), recursive);
        }

        /// <summary>
        /// Formats the given path so that the path will always end with a directory seperator.
        /// This will not work with UNC paths or relative paths!
        /// </summary>
        /// <param name="path">The given path to format</param>
        /// <returns></returns>
        public static string FormatPath(string path)
        {
            // Forward slashes are turned into the native separator, and the path always ends with
            // exactly one separator, e.g. "C:/a//" -> "C:\a\".
            path = path.Replace('/', Path.DirectorySeparatorChar);
            return path.TrimEnd(new char[] { Path.DirectorySeparatorChar }) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Returns true if the given path points to a folder, false if it points to a file
        /// </summary>
        /// <param name="path">The path to check</param>
        /// <returns></returns>
        public static bool IsFolder(string path)
        {
            // Throws if the path does not exist.
            FileAttributes attr = File.GetAttributes(path);
            return attr.HasFlag(FileAttributes.Directory);
        }

        /// <summary>
        /// Returns all folders of the given root folder
        /// </summary>
        /// <param name="folder">The root folder to search for folders</param>
        /// <param name="recursive">Wether to scan recursively or only the specified folder</param>
        /// <returns></returns>
        public static List<string> GetFolders(string folder, bool recursive = true)
        {
            var result = new List<string>();

            result.AddRange(Directory.GetDirectories(folder, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly));

            return result;
        }

        /// <summary>
        /// Scans the given folder for all verilog related files
        /// </summary>
        /// <param name="folder">The folder to search</param>
        /// <param name="recursive">Wether to scan recursively or only the specified folder</param>
        /// <returns></returns>
        public static List<string> GetVerilogFiles(string folder, bool recursive = true)
        {
            return GetFiles(folder, V3sConstants.FileExtensions.Verilog.ToList(), recursive);
        }

        /// <summary>
        /// Returns true if the given subfolder is a real subfolder of the given folder
        /// </summary>
        /// <param name="subfolder">The potential subfolder</param>
        /// <param name="folder">The potential parent</param>
        /// <returns></returns>
        public static bool IsSubfolderOf(string subfolder, string folder)
        {
            // Comparison ignores case and trailing separators. An empty parent matches every path.
            // The separator check keeps "C:\ab" from counting as being under "C:\a".
            var tmpFolder = folder.ToLowerFast().TrimEnd(new char[] { Path.DirectorySeparatorChar });
            var tmpSubfolder = subfolder.ToLowerFast().TrimEnd(new char[] { Path.DirectorySeparatorChar });
            return tmpFolder.Length == 0 || tmpSubfolder == tmpFolder || tmpSubfolder.StartsWith(tmpFolder + Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Returns true if the given subfolder is a subfolder of the given folder and not the same (equal) of the given folder
        /// </summary>
        /// <param name="subfolder">The potential true subfolder</param>
        /// <param name="folder">The potential parent</param>
        /// <returns></returns>
        public static bool IsRealSubfolderOf(string subfolder, string folder)
        {
            var tmpFolder = folder.ToLowerFast().TrimEnd(new char[] { Path.DirectorySeparatorChar });
            var tmpSubfolder = subfolder.ToLowerFast().TrimEnd(new char[] { Path.DirectorySeparatorChar });
            return tmpFolder != tmpSubfolder && FileSysHelper.IsSubfolderOf(tmpSubfolder, tmpFolder);
        }

        /// <summary>
        /// Extracts the relative subfolder part and returns it or an empty string if the path is not a subfolder of the given root folder
        /// </summary>
        /// <param name="subfolder">The potential subfolder</param>
        /// <param name="folder">The potential parent</param>
        /// <returns></returns>
        public static string GetSubfolderPart(string subfolder, string folder)
        {
            // Substring uses the length of folder without trailing separators, so a folder with a
            // trailing separator still yields the correct rest once the ends are trimmed.
            if (FileSysHelper.IsSubfolderOf(subfolder, folder))
                return subfolder.Substring(folder.TrimEnd(new char[] { Path.DirectorySeparatorChar }).Length).Trim(new char[] { Path.DirectorySeparatorChar });
            return "";
        }

        /// <summary>
        /// Tries to resolve the given relatvie path into an absolute path. Requires the given path to be an absolute one to work!!!
        /// e.g. C:/Test/../Directory -> C:/Directory, C:/Test/./Directory -> C:/Test/Directory
        /// </summary>
        /// <param name="path">The relative path</param>
        /// <returns></returns>
        public static string ResolveRelativePath(string path)
        {
            path = path.Replace('/', Path.DirectorySeparatorChar);
            var tmp = ResolveRelativePaths(path.Split(Path.DirectorySeparatorChar).ToList());
            return string.Join(Path.DirectorySeparatorChar.ToString(), tmp);
        }

        /// <summary>
        /// ".." pops the previous part. At the start with nothing to pop, it is kept, so "../x"
        /// stays "../x". Reverse restores the original order because the stack yields its parts
        /// last-first.
        /// </summary>
        private static IEnumerable<string> ResolveRelativePaths(List<string> folders)
        {
            var result = new Stack<string>();
            foreach (var folder in folders)
            {
                if (folder.Equals("."))
                    continue;
                else if (folder.Equals(".."))
                {
                    if (result.Count > 0)
                        result.Pop();
                    else
                        result.Push(folder);
                }
                else
                    result.Push(folder);
            }


            return result.Reverse();
        }

        /// <summary>
        /// Combines the given paths to a new path and resolves the relative path parts. For more information see ResolveRelativePath
        /// </summary>
        /// <param name="p1">The first part of the path</param>
        /// <param name="p2">The second part of the path, possibly redative</param>
        /// <returns></returns>
        public static string CombineToAbsolutePath(string p1, string p2)
        {
            return ResolveRelativePath(Path.Combine(p1, p2));
        }

        /// <summary>
        /// Gets the relative path of the target in relation to the reference folder, or an empty string on failure
        /// </summary>
        /// <param name="target">The target path</param>
        /// <param name="reference">The reference path</param>
        /// <returns></returns>
        public static string GetRelativePath(string target, string reference)
        {
            try
            {
                // Uri needs absolute paths; anything invalid ends in the catch and returns "". The
                // reference gets a trailing separator so it is treated as a folder. Without it,
                // the last segment would be dropped as if it were a file name.
                var tUri = new Uri(target);
                var reference_tmp = reference;
                if (!reference_tmp.EndsWith("" + (Path.DirectorySeparatorChar)))
                    reference_tmp = reference_tmp + (Path.DirectorySeparatorChar);
                var rUri = new Uri(reference_tmp);
                return Uri.UnescapeDataString(rUri.MakeRelativeUri(tUri).ToString().Replace('/', Path.DirectorySeparatorChar));
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Returns a list of all the folders from the root folder down to the given subfolder.
        /// e.g. c:\test\sub\folder with
        ///  rootFolder = c:\test -> c:\test, c:\test\sub, c:\test\sub\folder
        ///  rootFolder = c:\test, includeRoot = false -> c:\test\sub, c:\test\sub\folder
        /// </summary>
        /// <param name="subfolder">The subfolder with the parts</param>
        /// <param name="rootFolder">The root folder</param>
        /// <param name="includeRoot">Wether to include the root folder or not</param>
        /// <returns></returns>
        public static List<string> GetAllIntermediateSubfolderPaths(string subfolder, string rootFolder, bool includeRoot = true)
        {
            var result = new List<string>();
            bool unixRooted = Path.DirectorySeparatorChar == '/' && subfolder.StartsWith("/");
            // The root match ignores case, but the parts are cut using the root's length. E.g. sub
            // c:\test\sub\folder, root c:\test -> c:\test, c:\test\sub, c:\test\sub\folder.
            subfolder = subfolder.Trim(new char[] { Path.DirectorySeparatorChar });
            rootFolder = rootFolder.Trim(new char[] { Path.DirectorySeparatorChar });
            if (!FileSysHelper.IsSubfolderOf(subfolder, rootFolder))
                return result;
            if (includeRoot)
                result.Add(rootFolder);

            var restPart = subfolder.Substring(rootFolder.Length).Trim(new char[] { Path.DirectorySeparatorChar }).Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
            var currentPath = "";
            foreach (var part in restPart)
            {
                currentPath += part + @"\";
                result.Add(Path.Combine(rootFolder, currentPath).Trim(new char[] { Path.DirectorySeparatorChar }));
            }
            // Mono: a Unix path's root is its leading separator, which the trims drop; it is put back, with native separators.
            return unixRooted ? result.Select(p => p.Length == 0 ? p : "/" + p.Replace('\\', '/').Trim('/')).ToList() : result;
        }
    }
}
