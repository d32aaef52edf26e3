/*
 * Mirrors the General settings group into this page's checkboxes and numeric spinners and writes
 * control changes back to it. UpdateAll copies each setting into its control with _eventEnabled
 * cleared, so the change handler does not write half-loaded values back. OnOptionChanged copies
 * every control into the settings object, and both paths call UpdateGui to refresh which controls
 * are enabled.
 */
using System;
using System.Windows.Forms;
using Dravotro.Common;

namespace PrinoRia.ProjectPackage.Preferences
{
    /// <summary>
    /// Preferences page "Basics": the general options, quick info and code completion.
    /// </summary>
    public partial class OptionsGeneral : UserControl
    {
        /// <summary>
        /// Cleared while the settings are loaded into the controls, so that setting them in code
        /// does not write the settings back.
        /// </summary>
        private bool _eventEnabled = true;

        public OptionsGeneral()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the controls must exist before they are
            // filled from the settings.
            UpdateAll();
        }

        public void UpdateAll()
        {
            _eventEnabled = false;
            var general = V3sCore.Settings.General;
            chkEnableSystemVerilog.Checked = general.EnableSystemVerilog;
            chkEnableQuickSearch.Checked = general.EnableQuickSearch;
            chkSmartIndentation.Checked = general.SmartIndentation;
            chkSmartPasting.Checked = general.SmartPasting;
            // NumericUpDown.Value throws if set outside Minimum..Maximum, so the stored value is
            // clamped first. For example, with a Maximum of 1000 and a stored 5000, Min gives 1000
            // and Max keeps 1000.
            nudMaxErrorMessages.Value = Math.Max(nudMaxErrorMessages.Minimum, Math.Min(nudMaxErrorMessages.Maximum, general.MaxErrorMessages));
            chkIgnoreFileSize.Checked = general.IgnoreFileSize;
            nudMaxParsingSizeKb.Value = Math.Max(nudMaxParsingSizeKb.Minimum, Math.Min(nudMaxParsingSizeKb.Maximum, general.MaxParsingSizeKb));

            chkQuickinfoShowDefinedIn.Checked = general.QuickinfoShowDefinedIn;
            chkQuickinfoShowLocation.Checked = general.QuickinfoShowLocation;
            chkQuickinfoShowResolvedTypes.Checked = general.QuickinfoShowResolvedTypes;
            chkQuickinfoResolveStandardTypes.Checked = general.QuickinfoResolveStandardTypes;

            chkCodeCompletionShowOnKeypress.Checked = general.CodeCompletionShowOnKeypress;
            chkCodeCompletionIncludeKeywords.Checked = general.CodeCompletionIncludeKeywords;
            chkCodeCompletionIncludeStandardEnums.Checked = general.CodeCompletionIncludeStandardEnums;
            chkCodeCompletionIncludeCharacterEnums.Checked = general.CodeCompletionIncludeCharacterEnums;
            chkCodeCompletionIncludeOperators.Checked = general.CodeCompletionIncludeOperators;
            chkCodeCompletionIncludeSnippets.Checked = general.CodeCompletionIncludeSnippets;
            _eventEnabled = true;
            // Called directly so the enabled state follows the loaded IgnoreFileSize value even if
            // no change event fired while loading.
            UpdateGui();
        }

        private void UpdateGui()
        {
            // The size limit only matters when file size is not ignored, so the label and spinner
            // are enabled together from one expression.
            lblMaxParsingSizeKb.Enabled = nudMaxParsingSizeKb.Enabled = !chkIgnoreFileSize.Checked;
        }

        /// <summary>
        /// All controls share this handler. It writes every option each time, whichever control
        /// changed.
        /// </summary>
        private void OnOptionChanged(object sender, EventArgs e)
        {
            // Runs before the flag check, so the enabled state keeps up with the checkbox even
            // while settings are being loaded.
            UpdateGui();
            if (_eventEnabled)
            {
                var general = V3sCore.Settings.General;
                general.EnableSystemVerilog = chkEnableSystemVerilog.Checked;
                general.EnableQuickSearch = chkEnableQuickSearch.Checked;
                general.SmartIndentation = chkSmartIndentation.Checked;
                general.SmartPasting = chkSmartPasting.Checked;
                // The spinner value is already within its range here; the cast from decimal to int
                // drops any fractional part.
                general.MaxErrorMessages = (int)nudMaxErrorMessages.Value;
                general.IgnoreFileSize = chkIgnoreFileSize.Checked;
                general.MaxParsingSizeKb = (int)nudMaxParsingSizeKb.Value;

                general.QuickinfoShowDefinedIn = chkQuickinfoShowDefinedIn.Checked;
                general.QuickinfoShowLocation = chkQuickinfoShowLocation.Checked;
                general.QuickinfoShowResolvedTypes = chkQuickinfoShowResolvedTypes.Checked;
                general.QuickinfoResolveStandardTypes = chkQuickinfoResolveStandardTypes.Checked;

                general.CodeCompletionShowOnKeypress = chkCodeCompletionShowOnKeypress.Checked;
                general.CodeCompletionIncludeKeywords = chkCodeCompletionIncludeKeywords.Checked;
                general.CodeCompletionIncludeStandardEnums = chkCodeCompletionIncludeStandardEnums.Checked;
                general.CodeCompletionIncludeCharacterEnums = chkCodeCompletionIncludeCharacterEnums.Checked;
                general.CodeCompletionIncludeOperators = chkCodeCompletionIncludeOperators.Checked;
                general.CodeCompletionIncludeSnippets = chkCodeCompletionIncludeSnippets.Checked;
            }
        }
    }
}
