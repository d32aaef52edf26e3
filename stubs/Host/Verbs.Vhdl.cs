// The verbs of the VHDL front end: naming checks, outlining, expression evaluation, the file
// watcher and the IEEE/STD libraries.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using Dravotro.Core.Scope;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Types;

namespace V3sHost
{
    public static partial class Verbs
    {
        /// <summary>
        /// naming on|off [SYMBOL=PATTERN]... FILE...: turns the VHDL naming checks on or off for
        /// this run and sets the given naming rules, e.g. Signal=%name_s, then opens each document
        /// and prints the Error List.
        /// </summary>
        public static void Naming(VsHost host, string[] args)
        {
            var naming = host.Ui.Invoke(() => V3sCore.Settings.Vhdl.Naming);
            bool before = host.Ui.Invoke(() => naming.NamingChecksEnabled);
            host.Ui.Invoke(() =>
            {
                naming.NamingChecksEnabled = args[0].Equals("on", StringComparison.OrdinalIgnoreCase);
                var rules = args.Skip(1).Where(a => a.Contains("=")).Select(a => a.Split(new[] { '=' }, 2)).ToList();
                if (rules.Count > 0)
                    naming.SymbolAffixes = rules.ToDictionary(r => r[0], r => new DravotroNamingTuple(r[0], value: r[1]));
            });
            try
            {
                foreach (var path in args.Skip(1).Where(a => !a.Contains("=")))
                {
                    host.Ide.Open(path);
                    host.Ide.Settle();
                }
                PrintErrors(host);
            }
            finally
            {
                host.Ui.Invoke(() =>
                {
                    naming.NamingChecksEnabled = before;
                    naming.ReloadSettings();
                });
            }
        }

        /// <summary>
        /// outline FILE...: opens each document and prints the collapsible regions the editor got
        /// from its parse: their lines (from 1), the first line's text and the banner.
        /// </summary>
        public static void Outline(VsHost host, string[] args)
        {
            foreach (var path in args)
            {
                var doc = host.Ide.Open(path);
                host.Ide.Settle();
                foreach (var region in host.TextManager.Regions(doc.Buffer))
                    Console.WriteLine(Path.GetFileName(path) + "(" + (region.Span.iStartLine + 1) + "-" + (region.Span.iEndLine + 1) + "): " + doc.Buffer.GetLine(region.Span.iStartLine).Trim() + " " + region.Banner);
            }
        }

        /// <summary>
        /// eval FILE TEXT...: opens the document, selects the first occurrence of each TEXT, and
        /// prints what quick info shows for the selection: the value of the expression.
        /// </summary>
        public static void Eval(VsHost host, string[] args)
        {
            var doc = host.Ide.Open(args[0]);
            host.Ide.Settle();
            foreach (var text in args.Skip(1))
                Console.WriteLine(text + ": " + QuickInfo(host, doc, text));
        }

        /// <summary>
        /// The quick info text for the selection of the first occurrence of the text, as the view
        /// filter asks the language service for it; the quick info window itself is WPF.
        /// </summary>
        public static string QuickInfo(VsHost host, HostDocument doc, string text)
        {
            return host.Ui.Invoke(() =>
            {
                int line = Enumerable.Range(0, doc.Buffer.Lines.GetLineCount(out int count) == 0 ? count : 0).Where(l => doc.Buffer.GetLine(l).Contains(text)).DefaultIfEmpty(-1).First();
                if (line < 0)
                    return "not in the document";
                int col = doc.Buffer.GetLine(line).IndexOf(text);
                var span = new TextSpan { iStartLine = line, iStartIndex = col, iEndLine = line, iEndIndex = col + text.Length };
                var source = doc.LanguageService.GetSource(doc.View.View);
                var req = new ParseRequest(line, col, new TokenInfo(), "", source.GetFilePath(), ParseReason.QuickInfo, doc.View.View,
                    new AuthoringSink(ParseReason.QuickInfo, line, col, V3sCore.Settings.General.MaxErrorMessages), true);
                var scope = doc.LanguageService.ParseSource(req) as V3sAuthoringScope;
                return scope?.V3sGetDataTipText(span, out _).GetText(FormatterOutputMode.Plain);
            });
        }

        /// <summary>
        /// watch FILE CHANGED: parses a copy of FILE, as the files of a project are parsed, and
        /// prints its errors; then writes the text of CHANGED over the copy, as another program
        /// would, and prints the errors again once the file watcher has had it reparsed.
        /// </summary>
        public static void Watch(VsHost host, string[] args)
        {
            var dir = Path.Combine(Path.GetTempPath(), "v3s-watch-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, Path.GetFileName(args[0]));
            File.Copy(args[0], path);
            host.Ui.Invoke(() =>
            {
                V3sCore.Package.ForceLoad();
                V3sCore.Lang.ParseFileSync(path);
            });
            PrintFileErrors(path);
            // The watcher notes the file's state on its first poll and reparses on a later one.
            WaitForPoll();
            File.WriteAllText(path, File.ReadAllText(args[1]));
            Console.WriteLine("changed on disk");
            WaitForPoll();
            host.Ide.Settle();
            PrintFileErrors(path);
        }

        private static void WaitForPoll()
        {
            long before = FileWatcher.ElapsedMsSinceLastPoll;
            while (FileWatcher.ElapsedMsSinceLastPoll >= before)
                Thread.Sleep(100);
            // The poll has started; let it finish its reparses.
            Thread.Sleep(500);
        }

        /// <summary>
        /// The errors the scope tree holds for a file that is not open: syntax, semantic and naming
        /// errors, file(line,column): text.
        /// </summary>
        private static void PrintFileErrors(string path)
        {
            V3sCore.ScopeTreeManager.TryGetFileScope(path, out IV3sFileScope scope);
            var tree = scope?.Tree;
            Console.WriteLine(Path.GetFileName(path) + ": " + (tree == null ? "not parsed" : "parsed"));
            if (tree != null)
                foreach (var e in tree.SyntaxErrors.Concat(tree.Errors).Concat(tree.NamingErrors))
                    Console.WriteLine("  " + Path.GetFileName(path) + "(" + (e.Span.iStartLine + 1) + "," + (e.Span.iStartIndex + 1) + "): " + e.Text);
        }

        /// <summary>
        /// libraries [FILE NAME...]: prints each IEEE/STD library file written at start-up with
        /// its library, the design units it declares and its syntax errors; then opens FILE and
        /// prints where each NAME, at its first use in FILE, resolves to.
        /// </summary>
        public static void Libraries(VsHost host, string[] args)
        {
            host.Ui.Invoke(() => V3sCore.Package.ForceLoad());
            host.Ide.Settle();
            foreach (var file in V3sCore.ScopeTreeManager.GetAllFiles().Where(f => f.IsDravotroLibraryFile).OrderBy(f => f.Filename))
            {
                var tree = file.FileScope?.Tree;
                Console.WriteLine(file.Library + "." + file.Filename + ": " + (tree == null ? "not parsed" : string.Join(", ", tree.Root.Children.Select(c => c.Type + " " + c.Name?.Value)) + "; syntax errors " + tree.SyntaxErrors.Count));
            }
            if (args.Length == 0)
                return;
            var doc = host.Ide.Open(args[0]);
            host.Ide.Settle();
            foreach (var name in args.Skip(1))
                Console.WriteLine(name + ": " + Resolve(host, doc, name));
        }

        /// <summary>
        /// The declarations that the first use of the name in the document resolves to, each as
        /// TYPE LIBRARY.FILE(LINE).
        /// </summary>
        public static string Resolve(VsHost host, HostDocument doc, string name)
        {
            return host.Ui.Invoke(() =>
            {
                var match = Enumerable.Range(0, doc.Buffer.Lines.GetLineCount(out int count) == 0 ? count : 0)
                    .Select(l => (line: l, m: System.Text.RegularExpressions.Regex.Match(doc.Buffer.GetLine(l), @"\b" + name + @"\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase)))
                    .FirstOrDefault(x => x.m.Success);
                if (match.m == null)
                    return "not in the document";
                doc.Buffer.GetPositionOfLineIndex(match.line, match.m.Index, out int position);
                var location = new SourceLocation(position, match.line, match.m.Index);
                V3sCore.ScopeTreeManager.TryGetFileScope(doc.Path, out VhdlFileScope fileScope);
                var scope = fileScope?.Tree?.GetScopeOfLocation(location);
                var symbols = scope == null ? new VhdlSymbolList() : PrinoRia.LanguagePackage.VHDL.Parser.VhdlSymbolProcessor.GetAllElements(scope, (V3sCiString)name, true, true, location);
                return symbols.Count(x => x != null) == 0 ? "not found" : string.Join(", ", symbols.Where(x => x != null)
                    .Select(x => x.TypeId + " in " + (string.IsNullOrEmpty(x.Scope?.Library) ? "" : x.Scope.Library + ".") + x.Filename + "(" + (x.Location.Line + 1) + ")"));
            });
        }
    }
}
