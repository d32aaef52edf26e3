using System;
using System.Windows.Forms;
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Types;

namespace PrinoRia.ProjectPackage.ToolWindows
{
    /// <summary>
    /// The rename dialog: the old name, a box for the new one, a warning line and, under
    /// "Review changes", every occurrence that will be renamed. OK is enabled only for a valid
    /// identifier.
    /// </summary>
    public partial class RenameForm : Form
    {
        private readonly IWin32Window _owner;
        private readonly Func<string, bool> _isIdentifier;

        /// <summary>
        /// The name entered; the old name until the dialog is closed with OK.
        /// </summary>
        public string NewName { get; private set; }

        public RenameForm(IWin32Window owner, V3sCiString oldName, V3sFindReferences refs, Func<string, bool> isIdentifier)
        {
            InitializeComponent();
            _owner = owner;
            _isIdentifier = isIdentifier;
            NewName = oldName.Value;

            txtOldName.Text = oldName.Value;
            txtNewName.Text = oldName.Value;
            chkPreview.Checked = V3sCore.Settings.UserOptions.RenamingEnablePreview;
            chkKeepFilesOpen.Checked = V3sCore.Settings.UserOptions.RenamingKeepFilesOpen;
            lblSummary.Text = refs.StatusText;

            // The occurrence is highlighted where the rename will replace it.
            foreach (VhdlSymbolBase sym in refs.FoundRefs.WhereNotNull())
            {
                int row = gridPreview.Rows.Add(sym.Filename, sym.Location, new DataGridHighlightedTextCell.HighlightedTextCellStruct(sym.CodeLine, sym.Location.Column, sym.Name.Length));
                gridPreview.Rows[row].Cells[colFile.Index].ToolTipText = sym.FullPath;
            }

            SetWarning("");
            UpdateGui();
        }

        /// <summary>
        /// Shows the warning line; an empty text hides it.
        /// </summary>
        public void SetWarning(string warning)
        {
            lblWarning.Text = warning;
            lblWarning.Visible = pbWarning.Visible = !string.IsNullOrEmpty(warning);
        }

        /// <summary>
        /// Shows the dialog modal to the owner given to the constructor.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            return ShowDialog(_owner);
        }

        private void UpdateGui()
        {
            string name = txtNewName.Text.Trim();
            bool valid = _isIdentifier(name);
            btnOK.Enabled = valid;
            lblNameError.Text = valid || name.Length == 0 ? "" : "'" + name + "' is not a valid identifier.";
            gridPreview.Visible = chkPreview.Checked;
        }

        private void OnInputChanged(object sender, EventArgs e)
        {
            UpdateGui();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            NewName = txtNewName.Text.Trim();
            V3sCore.Settings.UserOptions.RenamingEnablePreview = chkPreview.Checked;
            V3sCore.Settings.UserOptions.RenamingKeepFilesOpen = chkKeepFilesOpen.Checked;
            V3sCore.Settings.SaveToStore();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(WebHelper.GetDocumentationUrl(WebHelper.Doc.Rename));
        }
    }
}
