namespace PrinoRia.ProjectPackage.Preferences
{
    partial class OptionsNaming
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
            this.chkNamingEnabled = new System.Windows.Forms.CheckBox();
            this.lblSeverity = new System.Windows.Forms.Label();
            this.cboSeverity = new System.Windows.Forms.ComboBox();
            this.lblRules = new System.Windows.Forms.Label();
            this.gridRules = new System.Windows.Forms.DataGridView();
            this.colCategory = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRule = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblIgnoredNames = new System.Windows.Forms.Label();
            this.txtIgnoredNames = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.gridRules)).BeginInit();
            this.SuspendLayout();
            // 
            // chkNamingEnabled
            // 
            this.chkNamingEnabled.AutoSize = true;
            this.chkNamingEnabled.Location = new System.Drawing.Point(3, 6);
            this.chkNamingEnabled.Name = "chkNamingEnabled";
            this.chkNamingEnabled.Size = new System.Drawing.Size(234, 17);
            this.chkNamingEnabled.TabIndex = 0;
            this.chkNamingEnabled.Text = "Check the names of declared symbols";
            this.chkNamingEnabled.UseVisualStyleBackColor = true;
            this.chkNamingEnabled.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // lblSeverity
            // 
            this.lblSeverity.AutoSize = true;
            this.lblSeverity.Location = new System.Drawing.Point(300, 7);
            this.lblSeverity.Name = "lblSeverity";
            this.lblSeverity.Size = new System.Drawing.Size(48, 13);
            this.lblSeverity.TabIndex = 1;
            this.lblSeverity.Text = "Severity";
            // 
            // cboSeverity
            // 
            this.cboSeverity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSeverity.FormattingEnabled = true;
            this.cboSeverity.Location = new System.Drawing.Point(360, 3);
            this.cboSeverity.Name = "cboSeverity";
            this.cboSeverity.Size = new System.Drawing.Size(120, 21);
            this.cboSeverity.TabIndex = 2;
            this.cboSeverity.SelectedIndexChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // lblRules
            // 
            this.lblRules.Location = new System.Drawing.Point(3, 32);
            this.lblRules.Name = "lblRules";
            this.lblRules.Size = new System.Drawing.Size(568, 17);
            this.lblRules.TabIndex = 3;
            this.lblRules.Text = "A rule is a regular expression; %name, %type, %dir and %spec stand for the name, its type, direction and type specifier.";
            // 
            // gridRules
            // 
            this.gridRules.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.gridRules.AllowUserToAddRows = false;
            this.gridRules.AllowUserToDeleteRows = false;
            this.gridRules.AllowUserToResizeRows = false;
            this.gridRules.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridRules.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCategory,
            this.colName,
            this.colRule,
            this.colDescription});
            this.gridRules.Location = new System.Drawing.Point(3, 52);
            this.gridRules.Name = "gridRules";
            this.gridRules.Size = new System.Drawing.Size(568, 240);
            this.gridRules.TabIndex = 4;
            this.gridRules.MultiSelect = false;
            this.gridRules.RowHeadersVisible = false;
            this.gridRules.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridRules_CellValueChanged);
            // 
            // lblIgnoredNames
            // 
            this.lblIgnoredNames.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.lblIgnoredNames.AutoSize = true;
            this.lblIgnoredNames.Location = new System.Drawing.Point(3, 298);
            this.lblIgnoredNames.Name = "lblIgnoredNames";
            this.lblIgnoredNames.Size = new System.Drawing.Size(156, 13);
            this.lblIgnoredNames.TabIndex = 5;
            this.lblIgnoredNames.Text = "Ignored names (one per line)";
            // 
            // txtIgnoredNames
            // 
            this.txtIgnoredNames.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.txtIgnoredNames.Location = new System.Drawing.Point(3, 314);
            this.txtIgnoredNames.Name = "txtIgnoredNames";
            this.txtIgnoredNames.Size = new System.Drawing.Size(568, 93);
            this.txtIgnoredNames.TabIndex = 6;
            this.txtIgnoredNames.Multiline = true;
            this.txtIgnoredNames.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtIgnoredNames.TextChanged += new System.EventHandler(this.txtIgnoredNames_TextChanged);
            // 
            // colCategory
            // 
            this.colCategory.Name = "colCategory";
            this.colCategory.HeaderText = "Category";
            this.colCategory.ReadOnly = true;
            this.colCategory.Width = 90;
            // 
            // colName
            // 
            this.colName.Name = "colName";
            this.colName.HeaderText = "Name";
            this.colName.ReadOnly = true;
            this.colName.Width = 130;
            // 
            // colRule
            // 
            this.colRule.Name = "colRule";
            this.colRule.HeaderText = "Rule";
            this.colRule.Width = 150;
            // 
            // colDescription
            // 
            this.colDescription.Name = "colDescription";
            this.colDescription.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colDescription.HeaderText = "Description";
            this.colDescription.ReadOnly = true;
            // 
            // OptionsNaming
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkNamingEnabled);
            this.Controls.Add(this.lblSeverity);
            this.Controls.Add(this.cboSeverity);
            this.Controls.Add(this.lblRules);
            this.Controls.Add(this.gridRules);
            this.Controls.Add(this.lblIgnoredNames);
            this.Controls.Add(this.txtIgnoredNames);
            this.Name = "OptionsNaming";
            this.Size = new System.Drawing.Size(574, 410);
            ((System.ComponentModel.ISupportInitialize)(this.gridRules)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox chkNamingEnabled;
        private System.Windows.Forms.Label lblSeverity;
        private System.Windows.Forms.ComboBox cboSeverity;
        private System.Windows.Forms.Label lblRules;
        private System.Windows.Forms.DataGridView gridRules;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCategory;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRule;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDescription;
        private System.Windows.Forms.Label lblIgnoredNames;
        private System.Windows.Forms.TextBox txtIgnoredNames;
    }
}
