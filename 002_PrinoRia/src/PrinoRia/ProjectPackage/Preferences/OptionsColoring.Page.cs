using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using Dravotro.Core.Types;

namespace PrinoRia.ProjectPackage.Preferences
{
    public partial class OptionsColoring
    {
        /// <summary>
        /// The entries of this page's language, taken from the colour table that the dialog
        /// edits. Changes go into these entries; the dialog applies the table on OK.
        /// </summary>
        private readonly List<V3sColorInformation> _items;
        private readonly HtmlColorizer _colorizer = new HtmlColorizer();

        /// <summary>
        /// Cleared while an entry is loaded into the controls, so that loading it does not write
        /// it back.
        /// </summary>
        private bool _eventEnabled = true;

        private V3sColorInformation SelectedEntry => _items[Math.Max(lstItems.SelectedIndex, 0)];

        /// <summary>
        /// The page of one language over the given colour table, which holds the entries of both
        /// languages.
        /// </summary>
        public OptionsColoring(List<V3sColorInformation> table, HdlLanguageType language)
        {
            InitializeComponent();
            _items = table.Where(x => x.ColorIndex.Language == language).ToList();
            _colorizer.SetColorinformation(table);

            lstItems.Items.AddRange(_items.Select(x => x.ColorIndex.DisplayName).ToArray());
            cboPreset.Items.AddRange(new object[] { "Normal", "Dark Theme" });
            cboPreset.SelectedIndex = 0;
            lstItems.SelectedIndex = 0;
        }

        private void UpdateGui()
        {
            V3sColorInformation entry = SelectedEntry;
            _eventEnabled = false;
            chkAutoFg.Checked = entry.AutomaticFg;
            chkAutoBg.Checked = entry.AutomaticBg;
            chkBold.Checked = (entry.FontFlags & FONTFLAGS.FF_BOLD) != 0;
            pnlForeColor.BackColor = entry.ForeColor.ToWinColor();
            pnlBackColor.BackColor = entry.BackColor.ToWinColor();
            btnForeColor.Enabled = !entry.AutomaticFg;
            btnBackColor.Enabled = !entry.AutomaticBg;
            _eventEnabled = true;
            UpdatePreview();
        }

        /// <summary>
        /// Shows every entry of the language in its colours, the selected one framed.
        /// </summary>
        private void UpdatePreview()
        {
            _colorizer.SetHightlightColor(SelectedEntry.ColorIndex);
            _colorizer.SetHtml(string.Join("<br/>\n", _items.Select(x => "<span class=\"" + x.ColorIndex + "\">" + WebUtility.HtmlEncode(x.PreviewText) + "</span>")));
            wbPreview.DocumentText = _colorizer.GetHtmlPage();
        }

        private void lstItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateGui();
        }

        private void OnOptionChanged(object sender, EventArgs e)
        {
            if (_eventEnabled)
            {
                V3sColorInformation entry = SelectedEntry;
                entry.AutomaticFg = chkAutoFg.Checked;
                entry.AutomaticBg = chkAutoBg.Checked;
                entry.FontFlags = chkBold.Checked ? entry.FontFlags | FONTFLAGS.FF_BOLD : entry.FontFlags & ~FONTFLAGS.FF_BOLD;
                UpdateGui();
            }
        }

        private void btnForeColor_Click(object sender, EventArgs e)
        {
            colorDialog.Color = SelectedEntry.ForeColor.ToWinColor();
            if (colorDialog.ShowDialog(this) == DialogResult.OK)
            {
                SelectedEntry.ForeColor = colorDialog.Color.ToMediaColor();
                UpdateGui();
            }
        }

        private void btnBackColor_Click(object sender, EventArgs e)
        {
            colorDialog.Color = SelectedEntry.BackColor.ToWinColor();
            if (colorDialog.ShowDialog(this) == DialogResult.OK)
            {
                SelectedEntry.BackColor = colorDialog.Color.ToMediaColor();
                UpdateGui();
            }
        }

        /// <summary>
        /// Sets the entries of this language to the chosen preset.
        /// </summary>
        private void btnLoadPreset_Click(object sender, EventArgs e)
        {
            List<V3sColorInformation> preset = cboPreset.SelectedIndex == 1 ? DarkThemeColorPreset : NormalColorPreset;
            foreach (V3sColorInformation entry in _items)
            {
                V3sColorInformation source = preset.First(x => x.ColorIndex == entry.ColorIndex);
                entry.ForeColor = source.ForeColor;
                entry.BackColor = source.BackColor;
                entry.AutomaticFg = source.AutomaticFg;
                entry.AutomaticBg = source.AutomaticBg;
                entry.FontFlags = source.FontFlags;
            }
            UpdateGui();
        }
    }
}
