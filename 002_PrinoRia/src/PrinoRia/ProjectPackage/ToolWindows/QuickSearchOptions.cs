/*
 * Shows the quick search settings as five check boxes and writes any change back to them.
 * UpdateAll copies the settings into the boxes while change handling is switched off. Every box's
 * CheckedChanged runs one handler, which stores all five flags, saves the settings and raises
 * OnFormChanged. Escape or losing focus hides the form without closing it.
 */
using System;
using System.Windows.Forms;
using Dravotro.Common;

namespace PrinoRia.ProjectPackage.ToolWindows
{
    public partial class QuickSearchOptions : Form
    {
        /// <summary>
        /// Cleared during UpdateAll. Otherwise the first Checked assignment would run the handler,
        /// which would write the other, not yet loaded boxes back into the settings.
        /// </summary>
        bool _eventEnabled = true;

        public event EventHandler OnFormChanged;

        public QuickSearchOptions()
        {
            InitializeComponent();
            UpdateAll();
        }

        public void UpdateAll()
        {
            _eventEnabled = false;
            chkEntities.Checked = V3sCore.Settings.QuickSearch.SearchEntites;
            chkPackages.Checked = V3sCore.Settings.QuickSearch.SearchPackages;
            chkProjectFiles.Checked = V3sCore.Settings.QuickSearch.SearchProjectFiles;
            chkSymbols.Checked = V3sCore.Settings.QuickSearch.SearchSymbols;
            chkInstances.Checked = V3sCore.Settings.QuickSearch.SearchInstances;
            _eventEnabled = true;
        }

        private void chkProjectFiles_CheckedChanged(object sender, EventArgs e)
        {
            // Copies all five boxes rather than only the sender, so after any change the settings
            // match the form exactly.
            if (_eventEnabled)
            { 
                V3sCore.Settings.QuickSearch.SearchEntites = chkEntities.Checked;
                V3sCore.Settings.QuickSearch.SearchPackages = chkPackages.Checked;
                V3sCore.Settings.QuickSearch.SearchProjectFiles = chkProjectFiles.Checked;
                V3sCore.Settings.QuickSearch.SearchSymbols = chkSymbols.Checked;
                V3sCore.Settings.QuickSearch.SearchInstances = chkInstances.Checked;
                V3sCore.Settings.SaveToStore();
                if (OnFormChanged != null)
                    OnFormChanged(this, new EventArgs());
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Escape))
            {
                // Other keys return false without reaching base processing.
                this.Hide();
                return true;
            }
            return false;
        }

        private void QuickSearchOptions_Deactivate(object sender, EventArgs e)
        {
            this.Hide();
        }
    }
}
