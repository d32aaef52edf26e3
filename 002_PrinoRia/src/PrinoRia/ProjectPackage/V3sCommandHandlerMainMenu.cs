/*
 * Handler that only controls visibility: each query makes the command visible and leaves Enabled
 * untouched. Invoke and change do nothing.
 */
namespace PrinoRia.ProjectPackage
{
    using System;

    using Microsoft.VisualStudio.Shell;

    /************************************************************************/

    internal class V3sCommandHandlerMainMenu : ICommandHandler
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
            command.Visible = true;
        }
    }
}
