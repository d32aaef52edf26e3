/*
 * Holds wizard state shared across the program and the path arithmetic built on it. The wizard's
 * RunStarted fills Replacements and ProjectFolder before the form opens, and
 * CodeFileInfo.IncludePath calls RelativePath, so include paths are relative only once
 * ProjectFolder is set. RelativePathTo and GetRelativePath both depend on Uri.MakeRelativeUri. The
 * other methods work on path strings: they list the nested folders from a root, find a common
 * parent folder, combine paths into a full path and collapse "." and ".." segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
namespace ProjectWizard.Source
{
    using Forms;
    internal static class Helper
    {
        /// <summary>
        /// Null until RunStarted assigns the template wizard's dictionary; RemoveProjectDirectory
        /// reads "$destinationdirectory$" from it.
        /// </summary>
        public static Dictionary<string, string> Replacements;
        
        /// <summary>
        /// While this stays empty, RelativePathTo returns its target unchanged, so include paths
        /// stay absolute.
        /// </summary>
        public static string ProjectFolder = "";

        public static string RelativePath( string toPath )
        {
            return RelativePathTo(ProjectFolder, toPath);
        }


        public static string RelativePathTo(string fromPath, string toPath)
        {
            if (string.IsNullOrEmpty(fromPath) || string.IsNullOrEmpty(toPath))
                return toPath;

            // Mono's Uri takes no backslash-rooted Unix path: give it slashes there.
            if (Path.DirectorySeparatorChar == '/') { fromPath = fromPath.Replace('\\', '/'); toPath = toPath.Replace('\\', '/'); }

            // Uri treats a last segment without a trailing separator as a file name and resolves
            // relative to its parent, so both paths must end in a separator. For example, from
            // C:\p\ to C:\p\src\ gives "src\".
            if (!fromPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                fromPath += Path.DirectorySeparatorChar;

            if (!toPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                toPath += Path.DirectorySeparatorChar;

            Uri fromUri = new Uri(fromPath);
            Uri toUri = new Uri(toPath);

            // Unescaping turns escapes such as %20 back into spaces, and the URI slashes become
            // the platform separator.
            return Uri.UnescapeDataString(fromUri.MakeRelativeUri(toUri).ToString())
                .Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// For subfolder C:\r\a\b and root C:\r the result is C:\r, C:\r\a, C:\r\a\b. The
        /// comparison ignores case. A subfolder that does not start with the root gives an empty
        /// list.
        /// </summary>
        public static List<string> GetAllIntermediateSubfolderPaths(string subfolder, string rootFolder, bool includeRoot = true)
        {
            var paths = new List<string>();
            // Mono: the common path ends in a backslash, and the trims drop a Unix path's root (put back below).
            bool unixRooted = Path.DirectorySeparatorChar == '/' && subfolder.StartsWith("/"); if (unixRooted) rootFolder = rootFolder.Replace('\\', '/');
            subfolder = subfolder.Trim(Path.DirectorySeparatorChar);
            rootFolder = rootFolder.Trim(Path.DirectorySeparatorChar);

            if (subfolder.ToLowerInvariant().StartsWith(rootFolder.ToLowerInvariant()))
            {
                if (includeRoot)
                    paths.Add(rootFolder);
                var remaining = subfolder.Substring(rootFolder.Length).Trim(Path.DirectorySeparatorChar).
                      Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);

                string path = "";
                foreach (var s in remaining)
                {
                    // The backslash is added on every platform. On Unix, the rewrite below turns
                    // it into a slash.
                    path += s + "\\";
                    paths.Add(Path.Combine(rootFolder, path).Trim(Path.DirectorySeparatorChar));

                }
            }
            if (unixRooted) paths = paths.Select(p => "/" + p.Replace('\\', '/').Trim('/')).ToList();
            return paths;
        }

        /// <summary>
        /// Gets the longest common path between one or more paths.
        /// </summary>
        /// <param name="paths">The paths.</param>
        /// <returns></returns>
        public static string LongestCommonPath(List<string> paths)
        {
            string output = "";

            if (paths.Count > 0)
            {
                // Tries each length from the shortest path's length down to zero and keeps the
                // first prefix of the first path that every path shares, ignoring case. Length
                // zero always matches, so First cannot fail.
                var subPath = Enumerable.Range (0, paths.Min(s => s.Length + 1)).Reverse().Select(len => new
                                        {len, possibleMatch = paths.First().Substring(0, len)}).
                                            Where ( e => paths.All(f => f.StartsWith(e.possibleMatch, StringComparison.OrdinalIgnoreCase))).
                                                Select (e => e.possibleMatch).First();

                if (!string.IsNullOrEmpty(subPath))
                {
                    // The prefix is a whole folder when it ends in a separator, or when every path
                    // ends there or continues with a separator. Otherwise GetDirectoryName drops
                    // the partial name. C:\a\bc and C:\a\bd give C:\a\, while C:\a\b and C:\a\b\c
                    // give C:\a\b\.
                    bool wholeFolder = subPath.EndsWith(@"\") || paths.All(p => p.Length == subPath.Length || p[subPath.Length] == '\\' || p[subPath.Length] == '/');
                    output = Path.GetDirectoryName(wholeFolder ? subPath + @"\" : subPath) + @"\";
                }
            }

            return output;
        }

        /// <summary>
        /// Returns whether the project relates to an import project
        /// </summary>
        /// <param name="self">The self.</param>
        /// <returns>
        /// 	<c>true</c> if [is import project] [the specified self]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsImportProject(this ProjectType self)
        {
            return self == ProjectType.Altera || self == ProjectType.Xilinx;
        }

        public static string CombineToAbsolutePath(string p1, string p2)
        {
            // Path.Combine joins the two parts, and GetFullPath resolves any ".." in the result.
            return Path.GetFullPath(new Uri(Path.Combine(p1, p2)).LocalPath);
        }

        /// <summary>
        /// Unlike RelativePathTo, the target gets no trailing separator, so a file target keeps its
        /// file name in the result.
        /// </summary>
        public static string GetRelativePath(string target, string reference)
        {
            Uri t = new Uri(target);

            if (!reference.EndsWith(Path.DirectorySeparatorChar.ToString()))
                reference += Path.DirectorySeparatorChar;

            Uri r = new Uri(reference);

            return Uri.UnescapeDataString(r.MakeRelativeUri(t).ToString().Replace('/', Path.DirectorySeparatorChar));
        }

        public static string MakePathAbsolute(string path)
        {
            // Works only on the text and never checks the disk. "a/./b/../c" gives "a\c", and a
            // ".." with nothing before it is dropped.
            var components = path.Split('/', '\\').ToList();
            var components2 = new List<string>();
            try
            {
                foreach (var component in components)
                {
                    if (component == ".") continue;
                    if (component != "..") components2.Add(component);
                    else if (components2.Count > 0) components2.RemoveAt(components2.Count - 1);
                }

                var output = "";

                foreach (var component in components2)
                {
                    output += component + "\\";
                }
                return output.TrimEnd( '\\' );
            }
// ReSharper disable EmptyGeneralCatchClause
            catch
// ReSharper restore EmptyGeneralCatchClause
            {
            }
            return path;
        }
    }
}
