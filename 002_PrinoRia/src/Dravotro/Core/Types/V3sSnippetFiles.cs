/*
 * Writes snippet files into the roaming folder from embedded resources, replacing any existing
 * copy. For each pair of file name and template type, the resource named after the file without
 * its extension is loaded. When settings hold a non-empty template for that type, the CDATA
 * content is swapped for it. The file whose name equals index also gets its $installPath$
 * placeholder filled with the folder path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Dravotro.Common;
using PrinoRia.ProjectPackage.Preferences;

namespace Dravotro.Core.Types
{
    public class V3sSnippets
    {
        public static void CreateSnippetFiles(string index, List<Tuple<string, TemplateTypes>> files)
        {
            Directory.CreateDirectory(V3sConstants.RoamingFolder);

            foreach (var t in files)
            {
                string snippetPath = Path.Combine(V3sConstants.RoamingFolder, t.Item1);
                if (File.Exists(snippetPath))
                {
                    // Attributes are reset to Normal before the delete, because File.Delete throws
                    // on a read-only file.
                    File.SetAttributes(snippetPath, FileAttributes.Normal);
                    File.Delete(snippetPath);
                }
                string snippetText = Utils.GetResourceFile<string>(Path.GetFileNameWithoutExtension(t.Item1));

                if (!ReferenceEquals(t.Item2, V3sEnumBase<TemplateTypes>.InvalidNull) && !string.IsNullOrEmpty(V3sCore.Settings.General.GetTemplate(t.Item2)))
                    snippetText = Regex.Replace(snippetText, "<!\\[CDATA\\[.*\\]\\]>", "<![CDATA[" + V3sCore.Settings.General.GetTemplate(t.Item2) + "]]>", RegexOptions.Singleline);

                if (t.Item1 == index)
                    snippetText = snippetText.Replace("$installPath$", V3sConstants.RoamingFolder);

                File.WriteAllText(snippetPath, snippetText);
                File.SetAttributes(snippetPath, FileAttributes.Normal);
            }
        }
    }
}
