namespace PrinoRia.ProjectPackage
{
    using System;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using System.IO;
    using Microsoft.VisualStudio.Shell;
    using Dravotro.Common;
    using PrinoRia.Debug;

    /// <summary>
    /// Debug build only: the performance comparison. Loads and parses the bundled test project and
    /// looks up each of its identifiers; the times go to the log, the lookups to
    /// PerformanceTestOut.txt.
    /// </summary>
    internal class V3sCommandHandlerPerformanceTest : ICommandHandler
    {
        public void OnInvoke(object sender, EventArgs args)
        {
            var test = new PerformanceComparisonTest(Path.Combine(V3sConstants.RoamingFolder, "PerformanceTest"));
            var watch = Stopwatch.StartNew();
            test.UnzipProject();
            test.LoadProject();
            V3sCore.Log.WriteInfo($"PerfTest: Loading the project took {watch.ElapsedMilliseconds}ms");
            watch.Restart();
            test.ParseProject();
            V3sCore.Log.WriteInfo($"PerfTest: Parsing the project took {watch.ElapsedMilliseconds}ms");
            watch.Restart();
            test.ProcessIdentifiers(Path.Combine(V3sConstants.RoamingFolder, "PerformanceTestOut.txt"), true, true);
            V3sCore.Log.WriteInfo($"PerfTest: Looking up the identifiers took {watch.ElapsedMilliseconds}ms");
        }

        public void OnChange(object sender, EventArgs args)
        {
        }

        public void OnBeforeQuery(object sender, EventArgs args)
        {
            MenuCommand command = (OleMenuCommand)sender;
            command.Visible = true;
            command.Enabled = true;
        }
    }
}
