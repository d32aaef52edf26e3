/*
 * Handler for a command that is kept out of sight: each query hides it but leaves it enabled.
 * Invoke and change do nothing.
 */
namespace PrinoRia.ProjectPackage
{
    using System;
    using Microsoft.VisualStudio.Shell;

    /************************************************************************/

    internal class V3sCommandHandlerNewVirtualFolder : ICommandHandler
    {
        public void OnInvoke(object sender, EventArgs args)
        {

        }

        public void OnChange(object sender, EventArgs args)
        {
        }

        public void OnBeforeQuery(object sender, EventArgs args)
        {
            OleMenuCommand command = (OleMenuCommand)sender;
            command.Visible = false;
            command.Enabled = true;
        }
    }
}
