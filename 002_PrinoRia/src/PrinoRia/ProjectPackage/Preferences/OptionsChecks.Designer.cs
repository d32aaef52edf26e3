namespace PrinoRia.ProjectPackage.Preferences
{
    partial class OptionsChecks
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
            this.chkNotifications = new System.Windows.Forms.CheckBox();
            this.chkStrictWork = new System.Windows.Forms.CheckBox();
            this.chkOutputsReadable = new System.Windows.Forms.CheckBox();
            this.gridChecks = new System.Windows.Forms.DataGridView();
            this.colCheck = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSeverity = new System.Windows.Forms.DataGridViewComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gridChecks)).BeginInit();
            this.SuspendLayout();
            // 
            // chkNotifications
            // 
            this.chkNotifications.AutoSize = true;
            this.chkNotifications.Location = new System.Drawing.Point(3, 6);
            this.chkNotifications.Name = "chkNotifications";
            this.chkNotifications.Size = new System.Drawing.Size(366, 17);
            this.chkNotifications.TabIndex = 0;
            this.chkNotifications.Text = "Show errors and warnings in the editor and the error list";
            this.chkNotifications.UseVisualStyleBackColor = true;
            this.chkNotifications.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // chkStrictWork
            // 
            this.chkStrictWork.AutoSize = true;
            this.chkStrictWork.Location = new System.Drawing.Point(3, 29);
            this.chkStrictWork.Name = "chkStrictWork";
            this.chkStrictWork.Size = new System.Drawing.Size(450, 17);
            this.chkStrictWork.TabIndex = 1;
            this.chkStrictWork.Text = "Strict handling of library 'work' (resolves to the library of the file)";
            this.chkStrictWork.UseVisualStyleBackColor = true;
            this.chkStrictWork.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // chkOutputsReadable
            // 
            this.chkOutputsReadable.AutoSize = true;
            this.chkOutputsReadable.Location = new System.Drawing.Point(3, 52);
            this.chkOutputsReadable.Name = "chkOutputsReadable";
            this.chkOutputsReadable.Size = new System.Drawing.Size(246, 17);
            this.chkOutputsReadable.TabIndex = 2;
            this.chkOutputsReadable.Text = "Output ports are readable (VHDL-2008)";
            this.chkOutputsReadable.UseVisualStyleBackColor = true;
            this.chkOutputsReadable.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // gridChecks
            // 
            this.gridChecks.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.gridChecks.AllowUserToAddRows = false;
            this.gridChecks.AllowUserToDeleteRows = false;
            this.gridChecks.AllowUserToResizeRows = false;
            this.gridChecks.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridChecks.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCheck,
            this.colSeverity});
            this.gridChecks.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.gridChecks.Location = new System.Drawing.Point(3, 78);
            this.gridChecks.Name = "gridChecks";
            this.gridChecks.Size = new System.Drawing.Size(568, 329);
            this.gridChecks.TabIndex = 3;
            this.gridChecks.MultiSelect = false;
            this.gridChecks.RowHeadersVisible = false;
            this.gridChecks.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridChecks_CellValueChanged);
            this.gridChecks.CurrentCellDirtyStateChanged += new System.EventHandler(this.gridChecks_CurrentCellDirtyStateChanged);
            // 
            // colCheck
            // 
            this.colCheck.Name = "colCheck";
            this.colCheck.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colCheck.HeaderText = "Check";
            this.colCheck.ReadOnly = true;
            // 
            // colSeverity
            // 
            this.colSeverity.Name = "colSeverity";
            this.colSeverity.HeaderText = "Severity";
            this.colSeverity.Width = 120;
            // 
            // OptionsChecks
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkNotifications);
            this.Controls.Add(this.chkStrictWork);
            this.Controls.Add(this.chkOutputsReadable);
            this.Controls.Add(this.gridChecks);
            this.Name = "OptionsChecks";
            this.Size = new System.Drawing.Size(574, 410);
            ((System.ComponentModel.ISupportInitialize)(this.gridChecks)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox chkNotifications;
        private System.Windows.Forms.CheckBox chkStrictWork;
        private System.Windows.Forms.CheckBox chkOutputsReadable;
        private System.Windows.Forms.DataGridView gridChecks;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCheck;
        private System.Windows.Forms.DataGridViewComboBoxColumn colSeverity;
    }
}
