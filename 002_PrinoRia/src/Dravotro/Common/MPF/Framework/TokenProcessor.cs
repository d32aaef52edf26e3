// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// Replaces tokens such as $entity$ in a template file while copying it to its target.
    /// </summary>
    public class TokenProcessor
    {
        private readonly Dictionary<string, string> replacements = new Dictionary<string, string>();

        /// <summary>
        /// Every occurrence of the token is to be replaced by the text.
        /// </summary>
        public void AddReplace(string token, string replacement)
        {
            replacements[token] = replacement;
        }

        /// <summary>
        /// Forgets all tokens.
        /// </summary>
        public void Reset()
        {
            replacements.Clear();
        }

        /// <summary>
        /// Writes the source file with its tokens replaced to the destination, in the source's
        /// encoding; the destination folder is made if needed.
        /// </summary>
        public void UntokenFile(string source, string destination)
        {
            Encoding encoding;
            string text;
            using (var reader = new StreamReader(source, Encoding.UTF8, true))
            {
                text = reader.ReadToEnd();
                encoding = reader.CurrentEncoding;
            }
            foreach (var pair in replacements)
            {
                text = text.Replace(pair.Key, pair.Value);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(destination)));
            File.WriteAllText(destination, text, encoding);
        }
    }
}
