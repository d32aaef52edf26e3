/*
 * One handler class serves four tool windows, chosen by the WindowType given to the constructor.
 * Each query shows and enables the command only when the language service is loaded and an active
 * project exists. Invoking it shows the tool window that matches the stored type.
 */
namespace PrinoRia.ProjectPackage
{
    using System;
    using System.ComponentModel.Design;
    using Microsoft.VisualStudio.Shell;
    using Dravotro.Common;
    using PrinoRia.ProjectPackage.Preferences;
    using WinForms = System.Windows.Forms;

    internal class V3sCommandHandlerShowWindow : ICommandHandler
    {
        /// <summary>
        /// Set once in the constructor and read on every invoke to pick the window.
        /// </summary>
        public WindowType ToolWindowType { get; }

        public V3sCommandHandlerShowWindow(WindowType type)
        {
            ToolWindowType = type;
        }

        public void OnBeforeQuery(object sender, EventArgs args)
        {
            MenuCommand command = (OleMenuCommand)sender;
            // The same condition is evaluated separately for Visible and Enabled, so
            // GetActiveProject runs twice per query.
            command.Visible = V3sCore.Lang.Loaded && DteHelper.GetActiveProject() != null;
            command.Enabled = V3sCore.Lang.Loaded && DteHelper.GetActiveProject() != null;
        }

        public void OnChange(object sender, EventArgs args)
        {
        }

        public void OnInvoke(object sender, EventArgs args)
        {
            // A WindowType value outside the four members matches no case, and nothing is shown.
            switch (ToolWindowType)
            {
                case WindowType.Hierarchy: V3sCore.ToolWindows.HierarchyView.Show(); break;
                case WindowType.Library: V3sCore.ToolWindows.LibraryView.Show(); break;
                case WindowType.FindSymbols: V3sCore.ToolWindows.FindSymbols.Show(); break;
                case WindowType.QuickSearch: V3sCore.ToolWindows.QuickSearch.Show(); break;
            }
        }

        public enum WindowType
        {
            Hierarchy,
            Library,
            FindSymbols,
            QuickSearch
        }
    }
}
