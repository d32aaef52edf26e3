/*
 * Menu toggle for the general EnableSystemVerilog setting. Each invoke flips the flag. Each query
 * makes the command visible and enabled, with its check mark mirroring the current value.
 */
namespace PrinoRia.ProjectPackage
{
    using System;
    using System.ComponentModel.Design;
    using Microsoft.VisualStudio.Shell;
    using Dravotro.Common;
    using WinForms = System.Windows.Forms;

    internal class V3sCommandHandlerParseSV : ICommandHandler
    {
        public void OnInvoke(object sender, EventArgs args)
        {
            // Only the setting changes here; the check mark follows on the next query, which reads
            // it back.
            V3sCore.Settings.General.EnableSystemVerilog = !V3sCore.Settings.General.EnableSystemVerilog;
        }

        public void OnChange(object sender, EventArgs args)
        {
        }

        public void OnBeforeQuery(object sender, EventArgs args)
        {
            MenuCommand command = (OleMenuCommand)sender;
            command.Visible = true;
            command.Enabled = true;
            command.Checked = V3sCore.Settings.General.EnableSystemVerilog;
        }
    }
}
