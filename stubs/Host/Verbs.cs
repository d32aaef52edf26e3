// The verbs of the start program: each sends the package the calls that the IDE makes for a
// user's action, and prints what comes back.
using System;
using System.Linq;
using Microsoft.VisualStudio.TextManager.Interop;

namespace V3sHost
{
    public static partial class Verbs
    {
        /// <summary>
        /// open FILE...: opens each document, then prints its colours, as runs of text with the
        /// name of their colourable item, and the Error List.
        /// </summary>
        public static void Open(VsHost host, string[] args)
        {
            foreach (var path in args)
            {
                var doc = host.Ide.Open(path);
                host.Ide.Settle();
                var colours = host.Ide.Colorize(doc);
                for (int line = 0; line < colours.Count; line++)
                {
                    var text = doc.Buffer.GetLine(line);
                    var runs = Enumerable.Range(0, colours[line].Length)
                        .Where(i => !char.IsWhiteSpace(text[i]) && (i == 0 || colours[line][i] != colours[line][i - 1] || char.IsWhiteSpace(text[i - 1])))
                        .Select(i => { int end = i; while (end < text.Length && colours[line][end] == colours[line][i] && !char.IsWhiteSpace(text[end])) end++; return text.Substring(i, end - i) + "|" + host.Ide.ColourName(doc, colours[line][i]).Split(new[] { "] " }, StringSplitOptions.None).Last(); });
                    Console.WriteLine((line + 1) + ": " + string.Join(" ", runs));
                }
            }
            host.Ide.Settle();
            PrintErrors(host);
        }

        /// <summary>
        /// The Error List, one task a line: file(line,column): text.
        /// </summary>
        internal static void PrintErrors(VsHost host)
        {
            foreach (var t in host.TaskList.Tasks)
                Console.WriteLine("error list: " + t.Document + "(" + (t.Line + 1) + "," + (t.Column + 1) + "): " + t.Text);
        }
    }
}
