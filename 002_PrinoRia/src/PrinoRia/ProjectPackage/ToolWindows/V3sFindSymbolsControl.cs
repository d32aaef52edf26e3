using System.Windows.Forms;
using Dravotro.Common;
using Dravotro.Core.Types;

namespace PrinoRia.ProjectPackage.ToolWindows
{
    /// <summary>
    /// Content of the Find Symbols tool window: a summary line and a grid with one row per symbol
    /// (icon, file, location, code). The tool window fills the public designer fields; clicking a
    /// row moves the caret to the symbol.
    /// </summary>
    public partial class V3sFindSymbolsControl : UserControl
    {
        public V3sFindSymbolsControl()
        {
            InitializeComponent();
            UpdateGui();
        }

        /// <summary>
        /// Paints the control and the grid in the colours of the current IDE theme.
        /// </summary>
        public void UpdateGui()
        {
            ThemeColorizer.UserControl(this);
            gridSymbols.BackgroundColor = ThemeColorizer.GetColor(ThemeColorizer.V3sColorKeys.ToolWindowContentGridColorKey);
            gridSymbols.DefaultCellStyle.BackColor = ThemeColorizer.GetColor(ThemeColorizer.V3sColorKeys.ToolWindowContentGridColorKey);
            gridSymbols.DefaultCellStyle.ForeColor = ThemeColorizer.GetColor(ThemeColorizer.V3sColorKeys.ToolWindowTextColorKey);
        }

        /// <summary>
        /// Opens the file of the row and moves the caret to the row's location.
        /// </summary>
        /// <param name="row">The row holding file and location.</param>
        private void GotoRow(DataGridViewRow row)
        {
            var file = row.Cells[colFile.Index].Value as string;
            if (!string.IsNullOrEmpty(file) && row.Cells[colLocation.Index].Value is SourceLocation location)
            {
                DteHelper.GotoLocation(file, location, true);
            }
        }

        private void gridSymbols_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the column headers have row index -1.
            if (e.RowIndex >= 0)
            {
                GotoRow(gridSymbols.Rows[e.RowIndex]);
            }
        }

        private void gridSymbols_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && gridSymbols.CurrentRow != null)
            {
                e.Handled = true;
                GotoRow(gridSymbols.CurrentRow);
            }
        }
    }
}
