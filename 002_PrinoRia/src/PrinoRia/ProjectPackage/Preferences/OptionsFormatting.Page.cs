using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dravotro.Common;

namespace PrinoRia.ProjectPackage.Preferences
{
    public partial class OptionsFormatting
    {
        private readonly V3sSettings.LanguageOptionsType _options;

        /// <summary>
        /// The rules in the order of the list items.
        /// </summary>
        private readonly List<CodeFormatType> _rules = Enum.GetValues(typeof(CodeFormatType)).Cast<CodeFormatType>().Where(x => x != CodeFormatType.Separator).ToList();

        /// <summary>
        /// Cleared while the settings are loaded into the controls, so that setting them in code
        /// does not write the settings back.
        /// </summary>
        private bool _eventEnabled = true;

        /// <summary>
        /// The page of one language, by its language service name. The keyword and library
        /// styles are kept for VHDL only.
        /// </summary>
        public OptionsFormatting(string langName)
        {
            InitializeComponent();
            _options = V3sCore.Settings.GetLanguageOptions(langName);
            lblKeywordStyle.Visible = cboKeywordStyle.Visible = langName == "PrinoRia (VHDL)";
            lblLibraryCapitalization.Visible = cboLibraryCapitalization.Visible = langName == "PrinoRia (VHDL)";

            // Items must be added before SelectedIndex is set in UpdateAll.
            cboKeywordStyle.Items.AddRange(V3sEnumBase<CodeFormatKeywordStyle>.GetDisplayNames().ToArray());
            cboLibraryCapitalization.Items.AddRange(V3sEnumBase<CodeFormatLibraryCapitalization>.GetDisplayNames().ToArray());
            clbRules.Items.AddRange(_rules.Select(x => OptionsChecks.ToDisplayName(x.ToString())).ToArray());
            UpdateAll();
        }

        public void UpdateAll()
        {
            _eventEnabled = false;
            if (cboKeywordStyle.Visible)
            {
                // As in FormattingForm, the value of a style is its position in the display names.
                cboKeywordStyle.SelectedIndex = _options.CodeFormattingKeywordStyle.Value;
                cboLibraryCapitalization.SelectedIndex = _options.CodeFormattingLibraryCapitalization.Value;
            }
            for (int i = 0; i < _rules.Count; i++)
            {
                clbRules.SetItemChecked(i, _options.GetCodeFormatting(_rules[i]));
            }
            _eventEnabled = true;
        }

        private void OnStyleChanged(object sender, EventArgs e)
        {
            if (_eventEnabled)
            {
                _options.CodeFormattingKeywordStyle = V3sEnumBase<CodeFormatKeywordStyle>.Get(cboKeywordStyle.SelectedIndex);
                _options.CodeFormattingLibraryCapitalization = V3sEnumBase<CodeFormatLibraryCapitalization>.Get(cboLibraryCapitalization.SelectedIndex);
            }
        }

        /// <summary>
        /// ItemCheck is raised before the item changes, so the new state comes from the event.
        /// </summary>
        private void clbRules_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_eventEnabled)
            {
                _options.SetCodeFormatting(_rules[e.Index], e.NewValue == CheckState.Checked);
            }
        }
    }
}
