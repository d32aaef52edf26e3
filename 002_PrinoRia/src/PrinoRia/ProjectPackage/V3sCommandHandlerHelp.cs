/*
 * Help command, made visible and enabled on every query. Invoking it opens the documentation URL
 * built from WebHelper.Doc.All in a browser through WebHelper. The change callback does nothing.
 */
namespace PrinoRia.ProjectPackage
{
    using System;
    using System.ComponentModel.Design;
    using Microsoft.VisualStudio.Shell;
    using Dravotro.Common;
    using WinForms = System.Windows.Forms;

    /************************************************************************/

    internal class V3sCommandHandlerHelp : ICommandHandler
    {
        public void OnInvoke(object sender, EventArgs args)
        {
            WebHelper.OpenInBrowser(WebHelper.GetDocumentationUrl(WebHelper.Doc.All));
        }

        public void OnChange(object sender, EventArgs args)
        {
        }

        public void OnBeforeQuery(object sender, EventArgs args)
        {
            // The cast fails fast unless the sender is an OleMenuCommand, even though only
            // MenuCommand members are set.
            MenuCommand command = (OleMenuCommand)sender;
            // Both flags are set on every query, so the command never ends up hidden or greyed
            // out.
            command.Visible = true;
            command.Enabled = true;
        }
    }
}
