// The verbs of the debug build's self-tests: the release tests, the performance comparison and the
// debug window. The package registers their commands (0x71, 0x72) and opens its debug window only
// in its Debug build; in a Release build these verbs call the same command handlers and the
// language service's CreateDebugForm, as the Debug build does.
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Dravotro.Common;
using PrinoRia;
using PrinoRia.Debug;
using PrinoRia.ProjectPackage;

namespace V3sHost
{
    public static partial class Verbs
    {
        /// <summary>
        /// releasetests: sends the release tests command (0x71), then prints the output file's
        /// name and, for each testcase, its START and STOP lines and the number of lines between.
        /// </summary>
        public static void ReleaseTests(VsHost host, string[] args)
        {
            var file = RunReleaseTests(host);
            Console.WriteLine("output: " + file);
            int lines = 0;
            foreach (var line in File.ReadLines(file))
            {
                if (line.Contains("*** START["))
                {
                    Console.WriteLine(line);
                    lines = -1;
                }
                else if (line.Contains("*** STOP["))
                {
                    Console.WriteLine("  " + (lines - 1) + " lines");
                    Console.WriteLine(line);
                }
                else if (line.Contains("*** Releasetests stopped"))
                {
                    Console.WriteLine(line);
                }
                lines++;
            }
        }

        /// <summary>
        /// Runs the release tests; returns the output file they wrote.
        /// </summary>
        public static string RunReleaseTests(VsHost host)
        {
            var started = DateTime.Now.AddSeconds(-1);
            SelfTestCommand(host, 0x71);
            return new DirectoryInfo(V3sConstants.RoamingFolder).GetFiles("ReleaseTestsOut_*.txt")
                .Where(f => f.LastWriteTime >= started).OrderBy(f => f.LastWriteTime).Last().FullName;
        }

        /// <summary>
        /// perftest: sends the performance comparison command (0x72), then prints the log lines it
        /// wrote and the number of lookups in its output file, with the first of them.
        /// </summary>
        public static void PerfTest(VsHost host, string[] args)
        {
            var (log, lookups) = RunPerfTest(host);
            foreach (var line in log)
                Console.WriteLine("log: " + line);
            Console.WriteLine("output: " + Path.Combine(V3sConstants.RoamingFolder, "PerformanceTestOut.txt") + ", " + lookups.Length + " lookups");
            foreach (var line in lookups.Take(10))
                Console.WriteLine("  " + line);
        }

        /// <summary>
        /// Runs the performance comparison; returns the lines it logged and its lookup dump.
        /// </summary>
        public static (string[] log, string[] lookups) RunPerfTest(VsHost host)
        {
            var logFile = Path.Combine(V3sConstants.RoamingFolder, "V3sLog.txt");
            long start = File.Exists(logFile) ? new FileInfo(logFile).Length : 0;
            SelfTestCommand(host, 0x72);
            using (var log = new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                log.Position = Math.Min(start, log.Length);
                var text = new StreamReader(log).ReadToEnd();
                return (text.Split('\n').Where(l => l.Contains("PerfTest:")).Select(l => l.Trim()).ToArray(),
                    File.ReadAllLines(Path.Combine(V3sConstants.RoamingFolder, "PerformanceTestOut.txt")));
            }
        }

        private static ICommandHandler _releaseTests, _perfTest;

        /// <summary>
        /// Sends a self-test command. A Release build of the package registers none: there its
        /// handler is called as the menu command calls it.
        /// </summary>
        private static void SelfTestCommand(VsHost host, uint id)
        {
            if (host.Ui.Invoke(() => host.MenuCommands.FindCommand(new CommandID(V3sGuids.GuidV3sMenuCommands, (int)id))) != null)
            {
                int hr = ExecMenuCommand(host, id);
                if (hr != VSConstants.S_OK)
                    throw new InvalidOperationException("command 0x" + id.ToString("x") + " failed: " + hr);
                return;
            }
            var handler = id == 0x71 ? _releaseTests ?? (_releaseTests = host.Ui.Invoke(() => new V3sCommandHandlerReleaseTests()))
                : _perfTest ?? (_perfTest = host.Ui.Invoke(() => new V3sCommandHandlerPerformanceTest()));
            host.Ui.Invoke(() => handler.OnInvoke(null, EventArgs.Empty));
        }

        /// <summary>
        /// debugwindow FILE...: opens each document, lets it parse, then prints the debug window:
        /// its info line, the syntax tree of the file parsed last and the scope trees of the files.
        /// </summary>
        public static void DebugWindow(VsHost host, string[] args)
        {
            foreach (var path in args)
                host.Ide.Open(path);
            host.Ide.Settle();
            var form = ShowDebugWindow(host, Path.GetFileName(args.Last()));
            host.Ui.Invoke(() =>
            {
                Console.WriteLine("window: " + form.Text + (form.Visible ? ", shown" : ", hidden"));
                Console.WriteLine("info: " + DebugWindowInfo(form));
                Console.WriteLine("syntax tree:");
                PrintTree(DebugWindowTrees(form).syntax.Nodes, "  ");
                Console.WriteLine("scope trees:");
                PrintTree(DebugWindowTrees(form).scopes.Nodes, "  ");
            });
        }

        /// <summary>
        /// The debug window, opened by the language service if the Debug build has not yet, once
        /// it shows the file parsed last (it takes up changes once a second).
        /// </summary>
        public static FormDebugWindow ShowDebugWindow(VsHost host, string lastParsed)
        {
            var form = host.Ui.Invoke(() =>
            {
                if (DebugForm == null)
                    typeof(V3sLanguageService).GetMethod("CreateDebugForm", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(V3sCore.Lang.Vhdl.LangService, null);
                return DebugForm;
            });
            for (int i = 0; i < 50 && !host.Ui.Invoke(() => DebugWindowInfo(form).StartsWith(lastParsed + ":")); i++)
                Thread.Sleep(100);
            return form;
        }

        /// <summary>
        /// The language services' debug window (null if none was opened).
        /// </summary>
        public static FormDebugWindow DebugForm
        {
            get => (FormDebugWindow)DebugFormField.GetValue(null);
            set => DebugFormField.SetValue(null, value);
        }

        private static FieldInfo DebugFormField => typeof(V3sLanguageService).GetField("_debugForm", BindingFlags.Static | BindingFlags.NonPublic);

        public static string DebugWindowInfo(FormDebugWindow form) => form.Controls.Find("lblInfo", true).Single().Text;

        /// <summary>
        /// The tree views of the debug window: the syntax tree (left) and the scope trees (right).
        /// </summary>
        public static (TreeView syntax, TreeView scopes) DebugWindowTrees(FormDebugWindow form)
        {
            var split = (SplitContainer)form.Controls.Find("splitContainer", true).Single();
            return ((TreeView)split.Panel1.Controls.Find("treeView", true).Single(), (TreeView)split.Panel2.Controls.Find("treeView", true).Single());
        }

        private static void PrintTree(TreeNodeCollection nodes, string indent)
        {
            foreach (TreeNode node in nodes)
            {
                Console.WriteLine(indent + node.Text);
                PrintTree(node.Nodes, indent + "  ");
            }
        }
    }
}
