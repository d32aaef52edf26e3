/*
 * Loads the naming settings of one language into the controls: a checkbox, a severity list, a
 * rules grid and a box of ignored names. Each edit is written straight back. UpdateAll fills the
 * controls with _eventEnabled cleared, so the change handlers only refresh the enabling and write
 * nothing. Each grid row keeps its category in Tag, and GetRules maps that category back to the
 * dictionary the row came from, so an edited rule is replaced by name in its own dictionary. Rule
 * and ignored-name edits call SaveSettings; the checkbox and severity edits only set properties on
 * _naming.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dravotro.Common;
using Dravotro.Core.Types;

namespace PrinoRia.ProjectPackage.Preferences
{
    /// <summary>
    /// Preferences page of the naming rules of one language (V3sNamingSettings). Every change
    /// is saved into the settings dictionary at once, so that the dialog's undo point covers it.
    /// </summary>
    public partial class OptionsNaming : UserControl
    {
        /// <summary>
        /// Naming settings taken from the language options; every handler writes into this object
        /// directly.
        /// </summary>
        private readonly V3sNamingSettings _naming;

        /// <summary>
        /// Cleared while the settings are loaded into the controls, so that setting them in code
        /// does not write the settings back.
        /// </summary>
        private bool _eventEnabled = true;

        /// <summary>
        /// The page of one language, by its language service name.
        /// </summary>
        public OptionsNaming(string langName)
        {
            InitializeComponent();
            _naming = V3sCore.Settings.GetLanguageOptions(langName).Naming;
            // The items are the enum names, so UpdateAll selects by ToString() and OnOptionChanged
            // turns the chosen name back into the value with Enum.Parse.
            cboSeverity.Items.AddRange(Enum.GetNames(typeof(CodeCheckSeverity)));
            UpdateAll();
        }

        public void UpdateAll()
        {
            // Setting Checked or SelectedItem below can raise OnOptionChanged, and setting the
            // text can raise TextChanged; the flag keeps those from writing back.
            _eventEnabled = false;
            chkNamingEnabled.Checked = _naming.NamingChecksEnabled;
            cboSeverity.SelectedItem = _naming.NamingChecksSeverity.ToString();

            // Cleared first so that a repeated UpdateAll does not add every rule twice.
            gridRules.Rows.Clear();
            AddRules(V3sNamingTupleCategory.Symbols, "Symbol");
            AddRules(V3sNamingTupleCategory.Types, "Type");
            AddRules(V3sNamingTupleCategory.Directions, "Direction");
            AddRules(V3sNamingTupleCategory.TypeSpec, "Type Specifier");

            // The ignored names are the dictionary keys, one per line.
            txtIgnoredNames.Text = string.Join(Environment.NewLine, _naming.IgnoredNames.Keys);
            _eventEnabled = true;
            // Called here because setting Checked to its current value raises no event, which
            // would leave the enabling unrefreshed.
            UpdateGui();
        }

        private void AddRules(V3sNamingTupleCategory category, string categoryName)
        {
            foreach (DravotroNamingTuple rule in GetRules(category).Values)
            {
                int row = gridRules.Rows.Add(categoryName, rule.Name, rule.Value, rule.Description);
                // The category is stored on the row so that gridRules_CellValueChanged can find
                // the dictionary to update.
                gridRules.Rows[row].Tag = category;
            }
        }

        private Dictionary<string, DravotroNamingTuple> GetRules(V3sNamingTupleCategory category)
        {
            switch (category)
            {
                case V3sNamingTupleCategory.Types:
                    return _naming.TypeAffixes;
                case V3sNamingTupleCategory.Directions:
                    return _naming.DirectionAffixes;
                case V3sNamingTupleCategory.TypeSpec:
                    return _naming.TypeSpecAffixes;
                // Symbols and any other category value fall through to the symbol rules.
                default:
                    return _naming.SymbolAffixes;
            }
        }

        private void UpdateGui()
        {
            // The severity label and list are usable only while naming checks are on.
            lblSeverity.Enabled = cboSeverity.Enabled = chkNamingEnabled.Checked;
        }

        private void OnOptionChanged(object sender, EventArgs e)
        {
            // Runs even while loading, so the enabling always follows the checkbox.
            UpdateGui();
            if (_eventEnabled)
            {
                _naming.NamingChecksEnabled = chkNamingEnabled.Checked;
                // SelectedItem is null when no name matches, for example before any item is
                // chosen; the severity then stays unchanged.
                if (cboSeverity.SelectedItem != null)
                {
                    _naming.NamingChecksSeverity = (CodeCheckSeverity)Enum.Parse(typeof(CodeCheckSeverity), (string)cboSeverity.SelectedItem);
                }
            }
        }

        private void gridRules_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only the Rule column is editable, and a row index of -1 is the header row.
            if (_eventEnabled && e.RowIndex >= 0 && e.ColumnIndex == colRule.Index)
            {
                DataGridViewRow row = gridRules.Rows[e.RowIndex];
                Dictionary<string, DravotroNamingTuple> rules = GetRules((V3sNamingTupleCategory)row.Tag);
                string name = (string)row.Cells[colName.Index].Value;
                // A null cell counts as empty text. The trimmed text, for example " ^x_ " giving
                // "^x_", replaces the tuple under its Name through Clone.
                rules[name] = rules[name].Clone(((string)row.Cells[colRule.Index].Value ?? "").Trim());
                _naming.SaveSettings();
            }
        }

        /// <summary>
        /// One name per line; empty lines and repeated names are dropped.
        /// </summary>
        private void txtIgnoredNames_TextChanged(object sender, EventArgs e)
        {
            if (_eventEnabled)
            {
                // Lines "a", "", " a " and "b" give the keys a and b; the other tuple fields are
                // empty strings and false.
                _naming.IgnoredNames = txtIgnoredNames.Lines.Select(x => x.Trim()).Where(x => x.Length > 0).Distinct()
                    .ToDictionary(x => x, x => new DravotroNamingTuple(x, "", "", "", false));
                _naming.SaveSettings();
            }
        }
    }
}
