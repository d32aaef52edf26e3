/*
 * Handles one menu command. Each handler instance adds its own listener to the shared
 * V3sReleaseTests events when it is built. OnInvoke runs the whole test pass on the calling thread
 * between showing and closing the progress window.
 */
namespace PrinoRia.ProjectPackage
{
    using System;
    using System.ComponentModel.Design;
    using Microsoft.VisualStudio.Shell;
    using Dravotro.Common;
    using PrinoRia.Debug;

    /// <summary>
    /// Debug build only: runs the release tests on the bundled test project, with the progress
    /// window following the testcases.
    /// </summary>
    internal class V3sCommandHandlerReleaseTests : ICommandHandler
    {
        public V3sCommandHandlerReleaseTests()
        {
            // The percentage multiplies before dividing in integer arithmetic, so 3 of 8 testcases
            // gives 300 / 8 = 37.
            V3sReleaseTests.TestcaseCompleted += (sender, args) => Utils.ProgressWindow.SetProgress(V3sReleaseTests.CompletedTestcases * 100 / V3sReleaseTests.TotalTestcases);
        }

        public void OnInvoke(object sender, EventArgs args)
        {
            Utils.ProgressWindow.Show("Running the release tests...");
            V3sReleaseTests.Execute();
            // Close is reached only once Execute has returned.
            Utils.ProgressWindow.Close();
        }

        public void OnChange(object sender, EventArgs args)
        {
        }

        public void OnBeforeQuery(object sender, EventArgs args)
        {
            // A sender that is not an OleMenuCommand throws InvalidCastException here.
            MenuCommand command = (OleMenuCommand)sender;
            command.Visible = true;
            command.Enabled = true;
        }
    }
}
