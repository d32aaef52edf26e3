using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dravotro.Common;
using Dravotro.Common.Licensing;
using Dravotro.Core.Types;

namespace PrinoRia.ProjectPackage.Preferences
{
    /// <summary>
    /// The "V3S | Preferences" dialog. The tree lists the option pages by the name of their node
    /// (e.g. "license", "vhdl.checks"); a page is created when it is first shown and writes every
    /// change straight into V3sCore.Settings. Opening the dialog sets an undo point of the
    /// settings: OK saves them to the store and re-applies the colours, Cancel (or closing the
    /// window) restores the undo point.
    /// </summary>
    public partial class FormPreferences : Form
    {
        private const string VhdlLanguageName = "PrinoRia (VHDL)";
        private const string VerilogLanguageName = "PrinoRia (Verilog)";

        private readonly IWin32Window _owner;

        /// <summary>
        /// The licence in force when the dialog opened. The licence page may replace
        /// V3sCore.License; Cancel puts this one back.
        /// </summary>
        private readonly License _license;

        private readonly Dictionary<string, Control> _pages = new Dictionary<string, Control>();

        /// <summary>
        /// Working copy of the colour table, shared by the colouring pages of both languages.
        /// Null until one of them is shown, so OK only re-applies colours that were edited.
        /// </summary>
        private List<V3sColorInformation> _colorTable;

        public FormPreferences(IWin32Window owner)
        {
            InitializeComponent();
            _owner = owner;
            _license = V3sCore.License;

            V3sCore.Settings.CreateUndoPoint();

            tvGroups.ExpandAll();
            tvGroups.SelectedNode = tvGroups.Nodes[0];
        }

        /// <summary>
        /// Shows the page of the given node name, e.g. "license". An unknown name keeps the
        /// current page.
        /// </summary>
        public void SelectOptionGroup(string group)
        {
            TreeNode node = tvGroups.Nodes.Find(group ?? "", true).FirstOrDefault();
            if (node != null)
            {
                tvGroups.SelectedNode = node;
            }
        }

        /// <summary>
        /// Shows the dialog modal to the owner given to the constructor.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            return ShowDialog(_owner);
        }

        #region Pages

        private void tvGroups_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The language nodes have no page of their own and show their first child.
            if (e.Node.Nodes.Count > 0)
            {
                tvGroups.SelectedNode = e.Node.Nodes[0];
                return;
            }

            Control page;
            if (!_pages.TryGetValue(e.Node.Name, out page))
            {
                page = CreatePage(e.Node.Name);
                page.Dock = DockStyle.Fill;
                _pages[e.Node.Name] = page;
                pnlPage.Controls.Add(page);
            }

            foreach (Control other in _pages.Values)
            {
                other.Visible = other == page;
            }
            lblCaption.Text = e.Node.FullPath;
        }

        private Control CreatePage(string name)
        {
            switch (name)
            {
                case "basics":
                    return new OptionsGeneral();
                case "templates":
                    return new OptionsTemplates();
                case "license":
                    return new OptionsLicense();
            }

            // The language pages are named "<language>.<page>".
            string langName = name.StartsWith("vhdl") ? VhdlLanguageName : VerilogLanguageName;
            switch (name.Substring(name.IndexOf('.') + 1))
            {
                case "checks":
                    return new OptionsChecks(langName);
                case "formatting":
                    return new OptionsFormatting(langName);
                case "naming":
                    return new OptionsNaming(langName);
                default:
                    return CreateColoringPage(langName == VhdlLanguageName ? HdlLanguageType.Vhdl : HdlLanguageType.Verilog);
            }
        }

        private Control CreateColoringPage(HdlLanguageType language)
        {
            if (_colorTable == null)
            {
                // The language service loads the table when it starts; before that it is read
                // from the editor's colour storage here.
                if (V3sCore.Settings.ColorTable.Count == 0)
                {
                    VhdlLanguageService.Preferences.LoadColortable();
                }
                _colorTable = V3sCore.Settings.ColorTable.Select(x => (V3sColorInformation)x.Clone()).ToList();
            }
            return new OptionsColoring(_colorTable, language);
        }

        /// <summary>
        /// Drops all pages, so that they are created again from the settings.
        /// </summary>
        private void ReloadPages()
        {
            foreach (Control page in _pages.Values)
            {
                page.Dispose();
            }
            _pages.Clear();
            _colorTable = null;

            TreeNode node = tvGroups.SelectedNode;
            tvGroups.SelectedNode = null;
            tvGroups.SelectedNode = node;
        }

        #endregion

        #region Export / Import

        private void btnExport_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Title = "Export V3S Settings";
                dlg.Filter = "V3S Settings (*.json)|*.json|All Files (*.*)|*.*";
                dlg.FileName = "V3sSettings.json";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    ExportSettings(dlg.FileName);
                }
            }
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = "Import V3S Settings";
                dlg.Filter = "V3S Settings (*.json)|*.json|All Files (*.*)|*.*";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    ImportSettings(dlg.FileName);
                }
            }
        }

        /// <summary>
        /// Writes the settings as they are in the dialog, with the colour table in force.
        /// </summary>
        private void ExportSettings(string filename)
        {
            V3sCore.Settings.SaveToFile(filename);
        }

        /// <summary>
        /// Takes the settings, naming rules and colours of the file; the licence is not taken, it
        /// is chosen and checked on the licence page. LoadFromFile saves the imported settings
        /// to the store at once, so they become the new undo point.
        /// </summary>
        private bool ImportSettings(string filename)
        {
            if (!V3sCore.Settings.LoadFromFile(filename, true, false, true, true))
            {
                ShellHelper.ShowMessageBox("Import V3S Settings", "The file '" + filename + "' is not a valid V3S settings file. Nothing was imported.",
                    MessageBoxIcon.Error, MessageBoxButtons.OK);
                return false;
            }

            // LoadFromFile sets the naming rules in the dictionary only.
            V3sCore.Settings.Vhdl.Naming.ReloadSettings();
            V3sCore.Settings.Verilog.Naming.ReloadSettings();
            V3sCore.Settings.CreateUndoPoint();
            ReloadPages();
            return true;
        }

        #endregion

        #region OK / Cancel

        private void FormPreferences_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                V3sCore.Settings.DiscardUndoPoint();
                V3sCore.Settings.SaveToStore();
                if (_colorTable != null)
                {
                    VhdlLanguageService.Preferences.SetColortable(_colorTable);
                }
            }
            else
            {
                V3sCore.Settings.UndoChanges();
                V3sCore.Settings.DiscardUndoPoint();
                // The naming objects keep their rules apart from the dictionary.
                V3sCore.Settings.Vhdl.Naming.ReloadSettings();
                V3sCore.Settings.Verilog.Naming.ReloadSettings();
                V3sCore.License = _license;
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            int topic = WebHelper.Doc.Preferences;
            string name = tvGroups.SelectedNode?.Name ?? "";
            if (name == "basics")
                topic = WebHelper.Doc.PrefBasics;
            else if (name == "templates")
                topic = WebHelper.Doc.PrefTemplates;
            else if (name == "license")
                topic = WebHelper.Doc.Licensing;
            else if (name.EndsWith(".checks"))
                topic = WebHelper.Doc.ErrorChecks;
            else if (name.EndsWith(".naming"))
                topic = WebHelper.Doc.Naming;
            else if (name.EndsWith(".coloring"))
                topic = WebHelper.Doc.Coloring;
            else if (name == "vhdl.formatting")
                topic = WebHelper.Doc.VhdlFormatting;
            else if (name == "verilog.formatting")
                topic = WebHelper.Doc.VerilogFormatting;

            System.Diagnostics.Process.Start(WebHelper.GetDocumentationUrl(topic));
        }

        #endregion
    }
}
