namespace PrinoRia.ProjectPackage.ToolWindows
{
    partial class CreateTestbench
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblEntity = new System.Windows.Forms.Label();
            this.cboEntity = new System.Windows.Forms.ComboBox();
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblLocation = new System.Windows.Forms.Label();
            this.txtLocation = new System.Windows.Forms.TextBox();
            this.grpClock = new System.Windows.Forms.GroupBox();
            this.chkClock = new System.Windows.Forms.CheckBox();
            this.cboClock = new System.Windows.Forms.ComboBox();
            this.lblClockPeriod = new System.Windows.Forms.Label();
            this.txtClockPeriod = new System.Windows.Forms.TextBox();
            this.grpReset = new System.Windows.Forms.GroupBox();
            this.chkReset = new System.Windows.Forms.CheckBox();
            this.cboReset = new System.Windows.Forms.ComboBox();
            this.lblResetPeriod = new System.Windows.Forms.Label();
            this.txtResetPeriod = new System.Windows.Forms.TextBox();
            this.chkResetActiveLow = new System.Windows.Forms.CheckBox();
            this.chkResetDeassertSync = new System.Windows.Forms.CheckBox();
            this.grpSimulation = new System.Windows.Forms.GroupBox();
            this.chkMsUseVhdl2008 = new System.Windows.Forms.CheckBox();
            this.lblWaveDepth = new System.Windows.Forms.Label();
            this.nudWaveDepth = new System.Windows.Forms.NumericUpDown();
            this.chkAddToProject = new System.Windows.Forms.CheckBox();
            this.btnCreate = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.grpClock.SuspendLayout();
            this.grpReset.SuspendLayout();
            this.grpSimulation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudWaveDepth)).BeginInit();
            this.SuspendLayout();
            // 
            // lblEntity
            // 
            this.lblEntity.AutoSize = true;
            this.lblEntity.Location = new System.Drawing.Point(12, 15);
            this.lblEntity.Name = "lblEntity";
            this.lblEntity.Size = new System.Drawing.Size(42, 13);
            this.lblEntity.TabIndex = 0;
            this.lblEntity.Text = "Entity:";
            // 
            // cboEntity
            // 
            this.cboEntity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboEntity.FormattingEnabled = true;
            this.cboEntity.Location = new System.Drawing.Point(130, 12);
            this.cboEntity.Name = "cboEntity";
            this.cboEntity.Size = new System.Drawing.Size(378, 21);
            this.cboEntity.TabIndex = 1;
            this.cboEntity.SelectedIndexChanged += new System.EventHandler(this.cboEntity_SelectedIndexChanged);
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(12, 42);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(90, 13);
            this.lblName.TabIndex = 2;
            this.lblName.Text = "Testbench name:";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(130, 39);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(378, 20);
            this.txtName.TabIndex = 3;
            this.txtName.TextChanged += new System.EventHandler(this.OnInputChanged);
            // 
            // lblLocation
            // 
            this.lblLocation.AutoSize = true;
            this.lblLocation.Location = new System.Drawing.Point(12, 68);
            this.lblLocation.Name = "lblLocation";
            this.lblLocation.Size = new System.Drawing.Size(42, 13);
            this.lblLocation.TabIndex = 4;
            this.lblLocation.Text = "Folder:";
            // 
            // txtLocation
            // 
            this.txtLocation.Location = new System.Drawing.Point(130, 65);
            this.txtLocation.Name = "txtLocation";
            this.txtLocation.Size = new System.Drawing.Size(378, 20);
            this.txtLocation.TabIndex = 5;
            this.toolTip.SetToolTip(this.txtLocation, "Folder of the testbench, relative to the file of the entity (empty: the same folder)");
            // 
            // grpClock
            // 
            this.grpClock.Controls.Add(this.chkClock);
            this.grpClock.Controls.Add(this.cboClock);
            this.grpClock.Controls.Add(this.lblClockPeriod);
            this.grpClock.Controls.Add(this.txtClockPeriod);
            this.grpClock.Location = new System.Drawing.Point(12, 94);
            this.grpClock.Name = "grpClock";
            this.grpClock.Size = new System.Drawing.Size(496, 76);
            this.grpClock.TabIndex = 6;
            this.grpClock.TabStop = false;
            this.grpClock.Text = "Clock";
            // 
            // chkClock
            // 
            this.chkClock.AutoSize = true;
            this.chkClock.Location = new System.Drawing.Point(10, 20);
            this.chkClock.Name = "chkClock";
            this.chkClock.Size = new System.Drawing.Size(96, 17);
            this.chkClock.TabIndex = 0;
            this.chkClock.Text = "Create clock";
            this.chkClock.UseVisualStyleBackColor = true;
            this.chkClock.CheckedChanged += new System.EventHandler(this.OnInputChanged);
            // 
            // cboClock
            // 
            this.cboClock.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboClock.FormattingEnabled = true;
            this.cboClock.Location = new System.Drawing.Point(130, 17);
            this.cboClock.Name = "cboClock";
            this.cboClock.Size = new System.Drawing.Size(356, 21);
            this.cboClock.TabIndex = 1;
            // 
            // lblClockPeriod
            // 
            this.lblClockPeriod.AutoSize = true;
            this.lblClockPeriod.Location = new System.Drawing.Point(10, 48);
            this.lblClockPeriod.Name = "lblClockPeriod";
            this.lblClockPeriod.Size = new System.Drawing.Size(42, 13);
            this.lblClockPeriod.TabIndex = 2;
            this.lblClockPeriod.Text = "Period:";
            // 
            // txtClockPeriod
            // 
            this.txtClockPeriod.Location = new System.Drawing.Point(130, 45);
            this.txtClockPeriod.Name = "txtClockPeriod";
            this.txtClockPeriod.Size = new System.Drawing.Size(100, 20);
            this.txtClockPeriod.TabIndex = 3;
            // 
            // grpReset
            // 
            this.grpReset.Controls.Add(this.chkReset);
            this.grpReset.Controls.Add(this.cboReset);
            this.grpReset.Controls.Add(this.lblResetPeriod);
            this.grpReset.Controls.Add(this.txtResetPeriod);
            this.grpReset.Controls.Add(this.chkResetActiveLow);
            this.grpReset.Controls.Add(this.chkResetDeassertSync);
            this.grpReset.Location = new System.Drawing.Point(12, 176);
            this.grpReset.Name = "grpReset";
            this.grpReset.Size = new System.Drawing.Size(496, 100);
            this.grpReset.TabIndex = 7;
            this.grpReset.TabStop = false;
            this.grpReset.Text = "Reset";
            // 
            // chkReset
            // 
            this.chkReset.AutoSize = true;
            this.chkReset.Location = new System.Drawing.Point(10, 20);
            this.chkReset.Name = "chkReset";
            this.chkReset.Size = new System.Drawing.Size(96, 17);
            this.chkReset.TabIndex = 0;
            this.chkReset.Text = "Create reset";
            this.chkReset.UseVisualStyleBackColor = true;
            this.chkReset.CheckedChanged += new System.EventHandler(this.OnInputChanged);
            // 
            // cboReset
            // 
            this.cboReset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboReset.FormattingEnabled = true;
            this.cboReset.Location = new System.Drawing.Point(130, 17);
            this.cboReset.Name = "cboReset";
            this.cboReset.Size = new System.Drawing.Size(356, 21);
            this.cboReset.TabIndex = 1;
            // 
            // lblResetPeriod
            // 
            this.lblResetPeriod.AutoSize = true;
            this.lblResetPeriod.Location = new System.Drawing.Point(10, 48);
            this.lblResetPeriod.Name = "lblResetPeriod";
            this.lblResetPeriod.Size = new System.Drawing.Size(60, 13);
            this.lblResetPeriod.TabIndex = 2;
            this.lblResetPeriod.Text = "Hold time:";
            // 
            // txtResetPeriod
            // 
            this.txtResetPeriod.Location = new System.Drawing.Point(130, 45);
            this.txtResetPeriod.Name = "txtResetPeriod";
            this.txtResetPeriod.Size = new System.Drawing.Size(100, 20);
            this.txtResetPeriod.TabIndex = 3;
            // 
            // chkResetActiveLow
            // 
            this.chkResetActiveLow.AutoSize = true;
            this.chkResetActiveLow.Location = new System.Drawing.Point(10, 73);
            this.chkResetActiveLow.Name = "chkResetActiveLow";
            this.chkResetActiveLow.Size = new System.Drawing.Size(84, 17);
            this.chkResetActiveLow.TabIndex = 4;
            this.chkResetActiveLow.Text = "Active low";
            this.chkResetActiveLow.UseVisualStyleBackColor = true;
            // 
            // chkResetDeassertSync
            // 
            this.chkResetDeassertSync.AutoSize = true;
            this.chkResetDeassertSync.Location = new System.Drawing.Point(130, 73);
            this.chkResetDeassertSync.Name = "chkResetDeassertSync";
            this.chkResetDeassertSync.Size = new System.Drawing.Size(204, 17);
            this.chkResetDeassertSync.TabIndex = 5;
            this.chkResetDeassertSync.Text = "Release on a rising clock edge";
            this.chkResetDeassertSync.UseVisualStyleBackColor = true;
            // 
            // grpSimulation
            // 
            this.grpSimulation.Controls.Add(this.chkMsUseVhdl2008);
            this.grpSimulation.Controls.Add(this.lblWaveDepth);
            this.grpSimulation.Controls.Add(this.nudWaveDepth);
            this.grpSimulation.Location = new System.Drawing.Point(12, 282);
            this.grpSimulation.Name = "grpSimulation";
            this.grpSimulation.Size = new System.Drawing.Size(496, 72);
            this.grpSimulation.TabIndex = 8;
            this.grpSimulation.TabStop = false;
            this.grpSimulation.Text = "ModelSim Script";
            // 
            // chkMsUseVhdl2008
            // 
            this.chkMsUseVhdl2008.AutoSize = true;
            this.chkMsUseVhdl2008.Location = new System.Drawing.Point(10, 20);
            this.chkMsUseVhdl2008.Name = "chkMsUseVhdl2008";
            this.chkMsUseVhdl2008.Size = new System.Drawing.Size(144, 17);
            this.chkMsUseVhdl2008.TabIndex = 0;
            this.chkMsUseVhdl2008.Text = "Compile as VHDL-2008";
            this.chkMsUseVhdl2008.UseVisualStyleBackColor = true;
            // 
            // lblWaveDepth
            // 
            this.lblWaveDepth.AutoSize = true;
            this.lblWaveDepth.Location = new System.Drawing.Point(10, 46);
            this.lblWaveDepth.Name = "lblWaveDepth";
            this.lblWaveDepth.Size = new System.Drawing.Size(72, 13);
            this.lblWaveDepth.TabIndex = 1;
            this.lblWaveDepth.Text = "Wave levels:";
            // 
            // nudWaveDepth
            // 
            this.nudWaveDepth.Location = new System.Drawing.Point(130, 44);
            this.nudWaveDepth.Name = "nudWaveDepth";
            this.nudWaveDepth.Size = new System.Drawing.Size(60, 20);
            this.nudWaveDepth.TabIndex = 2;
            this.nudWaveDepth.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // chkAddToProject
            // 
            this.chkAddToProject.AutoSize = true;
            this.chkAddToProject.Location = new System.Drawing.Point(12, 368);
            this.chkAddToProject.Name = "chkAddToProject";
            this.chkAddToProject.Size = new System.Drawing.Size(216, 17);
            this.chkAddToProject.TabIndex = 9;
            this.chkAddToProject.Text = "Add the testbench to the project";
            this.chkAddToProject.UseVisualStyleBackColor = true;
            // 
            // btnCreate
            // 
            this.btnCreate.Location = new System.Drawing.Point(322, 362);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(75, 27);
            this.btnCreate.TabIndex = 10;
            this.btnCreate.Text = "Create";
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(403, 362);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 27);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHelp.Image = V3sResources.icon_help;
            this.btnHelp.Location = new System.Drawing.Point(484, 362);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(24, 27);
            this.btnHelp.TabIndex = 12;
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // CreateTestbench
            // 
            this.AcceptButton = this.btnCreate;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(520, 401);
            this.Controls.Add(this.lblEntity);
            this.Controls.Add(this.cboEntity);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblLocation);
            this.Controls.Add(this.txtLocation);
            this.Controls.Add(this.grpClock);
            this.Controls.Add(this.grpReset);
            this.Controls.Add(this.grpSimulation);
            this.Controls.Add(this.chkAddToProject);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnHelp);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateTestbench";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "V3S Create Testbench";
            ((System.ComponentModel.ISupportInitialize)(this.nudWaveDepth)).EndInit();
            this.grpClock.ResumeLayout(false);
            this.grpClock.PerformLayout();
            this.grpReset.ResumeLayout(false);
            this.grpReset.PerformLayout();
            this.grpSimulation.ResumeLayout(false);
            this.grpSimulation.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblEntity;
        private System.Windows.Forms.ComboBox cboEntity;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblLocation;
        private System.Windows.Forms.TextBox txtLocation;
        private System.Windows.Forms.GroupBox grpClock;
        private System.Windows.Forms.CheckBox chkClock;
        private System.Windows.Forms.ComboBox cboClock;
        private System.Windows.Forms.Label lblClockPeriod;
        private System.Windows.Forms.TextBox txtClockPeriod;
        private System.Windows.Forms.GroupBox grpReset;
        private System.Windows.Forms.CheckBox chkReset;
        private System.Windows.Forms.ComboBox cboReset;
        private System.Windows.Forms.Label lblResetPeriod;
        private System.Windows.Forms.TextBox txtResetPeriod;
        private System.Windows.Forms.CheckBox chkResetActiveLow;
        private System.Windows.Forms.CheckBox chkResetDeassertSync;
        private System.Windows.Forms.GroupBox grpSimulation;
        private System.Windows.Forms.CheckBox chkMsUseVhdl2008;
        private System.Windows.Forms.Label lblWaveDepth;
        private System.Windows.Forms.NumericUpDown nudWaveDepth;
        private System.Windows.Forms.CheckBox chkAddToProject;
        private System.Windows.Forms.Button btnCreate;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.ToolTip toolTip;
    }
}
