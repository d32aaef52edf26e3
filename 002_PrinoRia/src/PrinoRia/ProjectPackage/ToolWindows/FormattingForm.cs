/*
 * Lets the user view and edit the local code-formatting options held in the shared user settings,
 * then writes them back. The constructor fills each drop-down with the display names of its enum
 * type and selects the stored value by index. It then sets each checkbox from the stored on/off
 * flag. Every CheckedChanged event goes to UpdateGui, which enables a label and its drop-down only
 * while its checkbox is ticked. OK copies every control back into the settings and saves them to
 * the store; Cancel closes without writing anything.
 */
using System;
using System.Linq;

namespace PrinoRia.ProjectPackage.ToolWindows
{
    public partial class FormattingForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// These properties read the stored settings, not the controls, so after OK they return the
        /// values just written and after Cancel the unchanged ones.
        /// </summary>
        public System.ValueTuple<bool, Preferences.CodeFormatKeywordStyle> FormatKeywords => Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatKeyword;
        public System.ValueTuple<bool, Preferences.CodeFormatLibraryCapitalization> FormatLibSymbols => Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatLibSymbols;
        public System.ValueTuple<bool, Preferences.CodeFormatLibraryCapitalization> FormatCustomSymbols => Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatCustomSymbols;
        public bool FormatIndentation => Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatIndentation;
        public bool FormatNewlines => Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatNewlines;
        public Preferences.CodeFormatShowPopup ShowPopup => Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatShowPopup;
        
        public FormattingForm()
        {
            this.InitializeComponent();
        
            // Items must be added before SelectedIndex is set below, since selecting an index in
            // an empty list throws ArgumentOutOfRangeException.
            this.cboKeywords.Items.AddRange(Dravotro.Common.V3sEnumBase<Preferences.CodeFormatKeywordStyle>.GetDisplayNames().ToArray());
            this.cboLibSymbols.Items.AddRange(Dravotro.Common.V3sEnumBase<Preferences.CodeFormatLibraryCapitalization>.GetDisplayNames().ToArray());
            this.cboCustomSymbols.Items.AddRange(Dravotro.Common.V3sEnumBase<Preferences.CodeFormatLibraryCapitalization>.GetDisplayNames().ToArray());
            this.cboShowPopup.Items.AddRange(Dravotro.Common.V3sEnumBase<Preferences.CodeFormatShowPopup>.GetDisplayNames().ToArray());
        
            // Setting Checked raises CheckedChanged and so runs UpdateGui, but only for boxes
            // whose state actually changes; the explicit call at the end covers the rest.
            this.chkKeywords.Checked = Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatKeyword.Item1;
            this.chkLibSymbols.Checked = Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatLibSymbols.Item1;
            this.chkCustomSymbols.Checked = Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatCustomSymbols.Item1;
            this.chkIndentation.Checked = Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatIndentation;
            this.chkNewlines.Checked = Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatNewlines;
            // The enum's Value is used directly as the list position, e.g. a stored style with
            // Value 2 selects the third display name; btnOK_Click reverses this through Get.
            this.cboKeywords.SelectedIndex = Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatKeyword.Item2.Value;
            this.cboLibSymbols.SelectedIndex = Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatLibSymbols.Item2.Value;
            this.cboCustomSymbols.SelectedIndex = Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatCustomSymbols.Item2.Value;
            this.cboShowPopup.SelectedIndex = Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatShowPopup.Value;
            this.UpdateGui();
        }

        private void UpdateGui()
        {
            // the newlines option is always disabled
            this.chkNewlines.Enabled = false;
            // Because the box is forced off here, OK always stores LocalFormatNewlines as false,
            // whatever value was loaded.
            this.chkNewlines.Checked = false;
            this.lblNewlines.Enabled = false;

            // update gui
            this.lblKeywords.Enabled = this.cboKeywords.Enabled = this.chkKeywords.Checked;
            this.lblLibSymbols.Enabled = this.cboLibSymbols.Enabled = this.chkLibSymbols.Checked;
            this.lblCustomSymbols.Enabled = this.cboCustomSymbols.Enabled = this.chkCustomSymbols.Checked;
            // Indentation has no drop-down, so only its label follows the checkbox.
            this.lblIndentation.Enabled = this.chkIndentation.Checked;
        }

        // buttons

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // This matches the DialogResult already set on btnCancel, so the caller sees Cancel
            // however the dialog was dismissed.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            // The selected style is stored even when its checkbox is off, so the choice is kept
            // for the next time the option is enabled.
            Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatKeyword = new System.ValueTuple<bool, Preferences.CodeFormatKeywordStyle>(this.chkKeywords.Checked, Dravotro.Common.V3sEnumBase<Preferences.CodeFormatKeywordStyle>.Get(this.cboKeywords.SelectedIndex));
            Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatLibSymbols = new System.ValueTuple<bool, Preferences.CodeFormatLibraryCapitalization>(this.chkLibSymbols.Checked, Dravotro.Common.V3sEnumBase<Preferences.CodeFormatLibraryCapitalization>.Get(this.cboLibSymbols.SelectedIndex));
            Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatCustomSymbols = new System.ValueTuple<bool, Preferences.CodeFormatLibraryCapitalization>(this.chkCustomSymbols.Checked, Dravotro.Common.V3sEnumBase<Preferences.CodeFormatLibraryCapitalization>.Get(this.cboCustomSymbols.SelectedIndex));
            Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatIndentation = this.chkIndentation.Checked;
            Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatNewlines = this.chkNewlines.Checked;
            Dravotro.Common.V3sCore.Settings.UserOptions.LocalFormatShowPopup = Dravotro.Common.V3sEnumBase<Preferences.CodeFormatShowPopup>.Get(this.cboShowPopup.SelectedIndex);
            // Saving runs only after all six fields are assigned, so the store receives the
            // complete set in one write.
            Dravotro.Common.V3sCore.Settings.SaveToStore();
            this.Close();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            var psi = new System.Diagnostics.ProcessStartInfo();
            // The documentation address is passed as the FileName to start, so the system's
            // handler for that address opens it.
            psi.FileName = Dravotro.Common.WebHelper.GetDocumentationUrl(Dravotro.Common.WebHelper.Doc.CodeFormatting);
            System.Diagnostics.Process.Start(psi);
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            // Any checkbox change re-runs the whole enable pass rather than updating just the
            // sender's row.
            this.UpdateGui();
        }
    }
}
