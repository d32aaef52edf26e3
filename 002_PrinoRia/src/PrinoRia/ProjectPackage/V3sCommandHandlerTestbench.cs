/*
 * Testbench command that opens the create-testbench dialog, passing null. Each query makes it
 * visible and enabled only while V3sCore.Lang is loaded and an active project exists; otherwise it
 * is hidden. The change callback does nothing.
 */
namespace PrinoRia.ProjectPackage
{
    using System;
    using System.ComponentModel.Design;
    using System.Windows;
    using Dravotro.Common;
    using Dravotro.Core.Types;
    using Microsoft.VisualStudio.Shell;
    using WinForms = System.Windows.Forms;

    internal class V3sCommandHandlerTestbench : ICommandHandler
    {
        public void OnInvoke(object sender, EventArgs args)
        {
            V3sCreateTestbench.ShowCreateTestbenchDialog(null);
        }

        public void OnChange(object sender, EventArgs args)
        {
        }

        public void OnBeforeQuery(object sender, EventArgs args)
        {
            MenuCommand command = (OleMenuCommand)sender;
            // Without an active project, both flags are false, so the dialog cannot be reached
            // from this menu.
            command.Visible = V3sCore.Lang.Loaded && DteHelper.GetActiveProject() != null;
            command.Enabled = V3sCore.Lang.Loaded && DteHelper.GetActiveProject() != null;
        }
    }
}
