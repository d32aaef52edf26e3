namespace PrinoRia.ProjectPackage.ToolWindows
{
    partial class RenameForm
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
            this.lblOldName = new System.Windows.Forms.Label();
            this.txtOldName = new System.Windows.Forms.TextBox();
            this.lblNewName = new System.Windows.Forms.Label();
            this.txtNewName = new System.Windows.Forms.TextBox();
            this.lblNameError = new System.Windows.Forms.Label();
            this.pbWarning = new System.Windows.Forms.PictureBox();
            this.lblWarning = new System.Windows.Forms.Label();
            this.chkPreview = new System.Windows.Forms.CheckBox();
            this.chkKeepFilesOpen = new System.Windows.Forms.CheckBox();
            this.lblSummary = new System.Windows.Forms.Label();
            this.gridPreview = new System.Windows.Forms.DataGridView();
            this.colFile = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLocation = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCode = new PrinoRia.ProjectPackage.ToolWindows.DataGridHighlightedTextColumn();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pbWarning)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // lblOldName
            // 
            this.lblOldName.AutoSize = true;
            this.lblOldName.Location = new System.Drawing.Point(12, 15);
            this.lblOldName.Name = "lblOldName";
            this.lblOldName.Size = new System.Drawing.Size(54, 13);
            this.lblOldName.TabIndex = 0;
            this.lblOldName.Text = "Old name:";
            // 
            // txtOldName
            // 
            this.txtOldName.Location = new System.Drawing.Point(100, 12);
            this.txtOldName.Name = "txtOldName";
            this.txtOldName.Size = new System.Drawing.Size(300, 20);
            this.txtOldName.TabIndex = 1;
            this.txtOldName.TabStop = false;
            this.txtOldName.ReadOnly = true;
            // 
            // lblNewName
            // 
            this.lblNewName.AutoSize = true;
            this.lblNewName.Location = new System.Drawing.Point(12, 41);
            this.lblNewName.Name = "lblNewName";
            this.lblNewName.Size = new System.Drawing.Size(54, 13);
            this.lblNewName.TabIndex = 2;
            this.lblNewName.Text = "New name:";
            // 
            // txtNewName
            // 
            this.txtNewName.Location = new System.Drawing.Point(100, 38);
            this.txtNewName.Name = "txtNewName";
            this.txtNewName.Size = new System.Drawing.Size(300, 20);
            this.txtNewName.TabIndex = 3;
            this.txtNewName.TextChanged += new System.EventHandler(this.OnInputChanged);
            // 
            // lblNameError
            // 
            this.lblNameError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.lblNameError.ForeColor = System.Drawing.Color.Red;
            this.lblNameError.Location = new System.Drawing.Point(406, 41);
            this.lblNameError.Name = "lblNameError";
            this.lblNameError.Size = new System.Drawing.Size(222, 13);
            this.lblNameError.TabIndex = 4;
            // 
            // pbWarning
            // 
            this.pbWarning.Image = V3sResources.icon_warning16x16;
            this.pbWarning.Location = new System.Drawing.Point(12, 66);
            this.pbWarning.Name = "pbWarning";
            this.pbWarning.Size = new System.Drawing.Size(16, 16);
            this.pbWarning.TabIndex = 5;
            this.pbWarning.TabStop = false;
            // 
            // lblWarning
            // 
            this.lblWarning.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.lblWarning.Location = new System.Drawing.Point(34, 66);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(594, 30);
            this.lblWarning.TabIndex = 6;
            // 
            // chkPreview
            // 
            this.chkPreview.AutoSize = true;
            this.chkPreview.Location = new System.Drawing.Point(12, 100);
            this.chkPreview.Name = "chkPreview";
            this.chkPreview.Size = new System.Drawing.Size(108, 17);
            this.chkPreview.TabIndex = 7;
            this.chkPreview.Text = "Review changes";
            this.chkPreview.UseVisualStyleBackColor = true;
            this.chkPreview.CheckedChanged += new System.EventHandler(this.OnInputChanged);
            // 
            // chkKeepFilesOpen
            // 
            this.chkKeepFilesOpen.AutoSize = true;
            this.chkKeepFilesOpen.Location = new System.Drawing.Point(150, 100);
            this.chkKeepFilesOpen.Name = "chkKeepFilesOpen";
            this.chkKeepFilesOpen.Size = new System.Drawing.Size(162, 17);
            this.chkKeepFilesOpen.TabIndex = 8;
            this.chkKeepFilesOpen.Text = "Keep changed files open";
            this.chkKeepFilesOpen.UseVisualStyleBackColor = true;
            // 
            // lblSummary
            // 
            this.lblSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.lblSummary.Location = new System.Drawing.Point(12, 124);
            this.lblSummary.Name = "lblSummary";
            this.lblSummary.Size = new System.Drawing.Size(616, 13);
            this.lblSummary.TabIndex = 10;
            // 
            // gridPreview
            // 
            this.gridPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.gridPreview.AllowUserToAddRows = false;
            this.gridPreview.AllowUserToDeleteRows = false;
            this.gridPreview.AllowUserToResizeRows = false;
            this.gridPreview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridPreview.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colFile,
            this.colLocation,
            this.colCode});
            this.gridPreview.Location = new System.Drawing.Point(12, 142);
            this.gridPreview.Name = "gridPreview";
            this.gridPreview.Size = new System.Drawing.Size(616, 252);
            this.gridPreview.TabIndex = 9;
            this.gridPreview.ReadOnly = true;
            this.gridPreview.RowHeadersVisible = false;
            this.gridPreview.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnOK.Location = new System.Drawing.Point(442, 404);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 27);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "Rename";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(523, 404);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 27);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHelp.Image = V3sResources.icon_help;
            this.btnHelp.Location = new System.Drawing.Point(604, 404);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(24, 27);
            this.btnHelp.TabIndex = 13;
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // colFile
            // 
            this.colFile.Name = "colFile";
            this.colFile.HeaderText = "File";
            this.colFile.ReadOnly = true;
            this.colFile.Width = 150;
            // 
            // colLocation
            // 
            this.colLocation.Name = "colLocation";
            this.colLocation.HeaderText = "Location";
            this.colLocation.ReadOnly = true;
            this.colLocation.Width = 70;
            // 
            // colCode
            // 
            this.colCode.Name = "colCode";
            this.colCode.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colCode.HeaderText = "Code";
            this.colCode.ReadOnly = true;
            // 
            // RenameForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(640, 443);
            this.Controls.Add(this.lblOldName);
            this.Controls.Add(this.txtOldName);
            this.Controls.Add(this.lblNewName);
            this.Controls.Add(this.txtNewName);
            this.Controls.Add(this.lblNameError);
            this.Controls.Add(this.pbWarning);
            this.Controls.Add(this.lblWarning);
            this.Controls.Add(this.chkPreview);
            this.Controls.Add(this.chkKeepFilesOpen);
            this.Controls.Add(this.lblSummary);
            this.Controls.Add(this.gridPreview);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnHelp);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(480, 300);
            this.Name = "RenameForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "V3S Rename Symbol";
            ((System.ComponentModel.ISupportInitialize)(this.pbWarning)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridPreview)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblOldName;
        private System.Windows.Forms.TextBox txtOldName;
        private System.Windows.Forms.Label lblNewName;
        private System.Windows.Forms.TextBox txtNewName;
        private System.Windows.Forms.Label lblNameError;
        private System.Windows.Forms.PictureBox pbWarning;
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.CheckBox chkPreview;
        private System.Windows.Forms.CheckBox chkKeepFilesOpen;
        private System.Windows.Forms.Label lblSummary;
        private System.Windows.Forms.DataGridView gridPreview;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFile;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLocation;
        private PrinoRia.ProjectPackage.ToolWindows.DataGridHighlightedTextColumn colCode;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
    }
}
