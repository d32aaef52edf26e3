using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Types;

namespace PrinoRia.ProjectPackage.ToolWindows
{
    /// <summary>
    /// The testbench wizard: the entity under test, the name of the testbench, its clock and
    /// reset and the testbench settings (V3sCore.Settings.Testbench). Create closes it with
    /// DialogResult.Yes and stores the settings.
    /// </summary>
    public partial class CreateTestbench : Form
    {
        private readonly IWin32Window _owner;

        /// <summary>
        /// The entities of the parsed files, in the order of the entity list.
        /// </summary>
        private readonly List<SymbolEntity> _entities;

        /// <summary>
        /// The input ports of the selected entity, in the order of the clock and reset lists.
        /// </summary>
        private List<SymbolSignal> _ports = new List<SymbolSignal>();

        public string TestbenchName { get; private set; }
        public SymbolEntity TestbenchEntity { get; private set; }
        public VhdlSymbolBase TestbenchClockSig { get; private set; }
        public VhdlSymbolBase TestbenchResetSig { get; private set; }

        /// <summary>
        /// Selects the given entity, or for an instance the entity it instantiates.
        /// </summary>
        public CreateTestbench(IWin32Window owner, VhdlSymbolBase preselected)
        {
            InitializeComponent();
            _owner = owner;

            _entities = V3sCore.ScopeTreeManager.GetAllSymbols(sym => sym.TypeId == SymbolTypeID.Entity && !sym.IsDefaultLibSymbol)
                .OfType<SymbolEntity>().OrderBy(x => x.Library?.Lower).ThenBy(x => x.Name.Lower).ToList();
            SymbolEntity entity = preselected as SymbolEntity ?? (preselected as SymbolInstance)?.GetCorrespondingEntity();
            if (entity != null && !_entities.Contains(entity))
            {
                _entities.Insert(0, entity);
            }
            cboEntity.Items.AddRange(_entities.Select(x => (x.Library.IsNullOrEmpty() ? "" : x.Library + ".") + x.Name).ToArray());

            var cfg = V3sCore.Settings.Testbench;
            txtLocation.Text = cfg.Location;
            chkClock.Checked = cfg.ClockCreate;
            txtClockPeriod.Text = cfg.ClockPeriod;
            chkReset.Checked = cfg.ResetCreate;
            txtResetPeriod.Text = cfg.ResetPeriod;
            chkResetActiveLow.Checked = cfg.ResetActiveLow;
            chkResetDeassertSync.Checked = cfg.ResetDeassertSync;
            chkMsUseVhdl2008.Checked = cfg.MsUseVhdl2008;
            nudWaveDepth.Value = Math.Max(nudWaveDepth.Minimum, Math.Min(nudWaveDepth.Maximum, cfg.MsAddWaveDepth));
            chkAddToProject.Checked = cfg.AddToProject;

            // Without a preselected entity none is proposed; creating then fails in V3sCreateTestbench.
            cboEntity.SelectedIndex = entity != null ? _entities.IndexOf(entity) : -1;
            UpdateGui();
        }

        /// <summary>
        /// Shows the dialog modal to the owner given to the constructor.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            return ShowDialog(_owner);
        }

        private SymbolEntity SelectedEntity => cboEntity.SelectedIndex >= 0 ? _entities[cboEntity.SelectedIndex] : null;

        /// <summary>
        /// Fills the clock and reset lists with the input ports of the entity and proposes the
        /// ports named like a clock and a reset.
        /// </summary>
        private void cboEntity_SelectedIndexChanged(object sender, EventArgs e)
        {
            SymbolEntity entity = SelectedEntity;
            _ports = entity == null ? new List<SymbolSignal>() : entity.Ports.OfType<SymbolSignal>().Where(x => x.Modifier == SymbolSignal.SignalModifier.Input).ToList();

            cboClock.Items.Clear();
            cboReset.Items.Clear();
            cboClock.Items.AddRange(_ports.Select(x => (object)x.Name.Value).ToArray());
            cboReset.Items.AddRange(_ports.Select(x => (object)x.Name.Value).ToArray());
            cboClock.SelectedIndex = _ports.FindIndex(x => x.Name.Lower.Contains("clk") || x.Name.Lower.Contains("clock"));
            cboReset.SelectedIndex = _ports.FindIndex(x => x.Name.Lower.Contains("rst") || x.Name.Lower.Contains("reset"));

            txtName.Text = entity == null ? "" : entity.Name + "_tb";
            UpdateGui();
        }

        private void UpdateGui()
        {
            cboClock.Enabled = lblClockPeriod.Enabled = txtClockPeriod.Enabled = chkClock.Checked;
            cboReset.Enabled = lblResetPeriod.Enabled = txtResetPeriod.Enabled = chkResetActiveLow.Enabled = chkReset.Checked;
            // Releasing the reset on a clock edge needs the clock.
            chkResetDeassertSync.Enabled = chkReset.Checked && chkClock.Checked;
        }

        private void OnInputChanged(object sender, EventArgs e)
        {
            UpdateGui();
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            TestbenchName = txtName.Text.Trim();
            TestbenchEntity = SelectedEntity;
            TestbenchClockSig = chkClock.Checked && cboClock.SelectedIndex >= 0 ? _ports[cboClock.SelectedIndex] : null;
            TestbenchResetSig = chkReset.Checked && cboReset.SelectedIndex >= 0 ? _ports[cboReset.SelectedIndex] : null;

            var cfg = V3sCore.Settings.Testbench;
            cfg.Location = txtLocation.Text.Trim();
            cfg.ClockCreate = chkClock.Checked;
            cfg.ClockPeriod = txtClockPeriod.Text.Trim();
            cfg.ResetCreate = chkReset.Checked;
            cfg.ResetPeriod = txtResetPeriod.Text.Trim();
            cfg.ResetActiveLow = chkResetActiveLow.Checked;
            // The generator reads this setting; without a clock there is no edge to wait for.
            cfg.ResetDeassertSync = chkResetDeassertSync.Checked && TestbenchClockSig != null;
            cfg.MsUseVhdl2008 = chkMsUseVhdl2008.Checked;
            cfg.MsAddWaveDepth = (int)nudWaveDepth.Value;
            cfg.AddToProject = chkAddToProject.Checked;
            V3sCore.Settings.SaveToStore();

            DialogResult = DialogResult.Yes;
            Close();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(WebHelper.GetDocumentationUrl(WebHelper.Doc.CreateTestbench));
        }
    }
}
