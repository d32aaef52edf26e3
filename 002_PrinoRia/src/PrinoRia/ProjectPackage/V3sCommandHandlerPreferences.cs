/*
 * Opens the modal preferences dialog. An option group can be preselected when the caller passes
 * SimpleStringEventArgs. The menu command is visible and enabled on every query.
 */
namespace PrinoRia.ProjectPackage
{
    using System;
    using System.ComponentModel.Design;
    using Microsoft.VisualStudio.Shell;
    using Dravotro.Common;
    using PrinoRia.ProjectPackage.Preferences;
    using WinForms = System.Windows.Forms;

    internal class V3sCommandHandlerPreferences : ICommandHandler
    {
        public void OnInvoke(object sender, EventArgs args)
        {
            // The quick search tool window is hidden before the dialog is built.
            V3sCore.ToolWindows.QuickSearch.Hide();

            // A plain EventArgs, as from a normal menu click, gives null here, so no group is
            // selected.
            SimpleStringEventArgs simpleStringArgs = args as SimpleStringEventArgs;

            // The dialog is owned by the main window wrapper. ShowDialog blocks until the user
            // closes it.
            FormPreferences f = new FormPreferences(DteHelper.GetMainWindowWrapper());

            if (simpleStringArgs != null)
            {
                f.SelectOptionGroup(simpleStringArgs.Arg);
            }

            f.ShowDialog();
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
