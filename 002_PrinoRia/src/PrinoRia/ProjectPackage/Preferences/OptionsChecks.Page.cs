using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Dravotro.Common;

namespace PrinoRia.ProjectPackage.Preferences
{
    public partial class OptionsChecks
    {
        private readonly V3sSettings.LanguageOptionsType _options;

        /// <summary>
        /// Cleared while the settings are loaded into the controls, so that setting them in code
        /// does not write the settings back.
        /// </summary>
        private bool _eventEnabled = true;

        /// <summary>
        /// The page of one language, by its language service name (e.g. "PrinoRia (VHDL)"). The
        /// library options exist for VHDL only.
        /// </summary>
        public OptionsChecks(string langName)
        {
            InitializeComponent();
            _options = V3sCore.Settings.GetLanguageOptions(langName);
            chkStrictWork.Visible = chkOutputsReadable.Visible = langName == "PrinoRia (VHDL)";
            colSeverity.Items.AddRange(Enum.GetNames(typeof(CodeCheckSeverity)));
            UpdateAll();
        }

        public void UpdateAll()
        {
            _eventEnabled = false;
            chkNotifications.Checked = _options.NotificationsEnabled;
            if (chkStrictWork.Visible)
            {
                chkStrictWork.Checked = _options.StrictWork;
                chkOutputsReadable.Checked = _options.OutputsReadable;
            }

            gridChecks.Rows.Clear();
            foreach (CodeCheckType check in Enum.GetValues(typeof(CodeCheckType)).Cast<CodeCheckType>().Where(x => x != CodeCheckType.Separator))
            {
                int row = gridChecks.Rows.Add(ToDisplayName(check.ToString()), _options.GetCheckSeverity(check).ToString());
                gridChecks.Rows[row].Tag = check;
            }
            _eventEnabled = true;
        }

        /// <summary>
        /// Splits an identifier at its capitals for display, e.g. "SymbolNotRead" gives
        /// "Symbol Not Read".
        /// </summary>
        internal static string ToDisplayName(string name)
        {
            return Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
        }

        private void OnOptionChanged(object sender, EventArgs e)
        {
            if (_eventEnabled)
            {
                _options.NotificationsEnabled = chkNotifications.Checked;
                if (chkStrictWork.Visible)
                {
                    _options.StrictWork = chkStrictWork.Checked;
                    _options.OutputsReadable = chkOutputsReadable.Checked;
                }
            }
        }

        /// <summary>
        /// Commits a severity as soon as it is picked, not only when the cell is left.
        /// </summary>
        private void gridChecks_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (gridChecks.IsCurrentCellDirty)
            {
                gridChecks.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void gridChecks_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_eventEnabled && e.RowIndex >= 0 && e.ColumnIndex == colSeverity.Index)
            {
                DataGridViewRow row = gridChecks.Rows[e.RowIndex];
                _options.SetCheckSeverity((CodeCheckType)row.Tag, (CodeCheckSeverity)Enum.Parse(typeof(CodeCheckSeverity), (string)row.Cells[colSeverity.Index].Value));
            }
        }
    }
}
