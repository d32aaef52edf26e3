namespace PrinoRia.ProjectPackage.Preferences
{
    partial class OptionsColoring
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
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.lstItems = new System.Windows.Forms.ListBox();
            this.chkAutoFg = new System.Windows.Forms.CheckBox();
            this.btnForeColor = new System.Windows.Forms.Button();
            this.pnlForeColor = new System.Windows.Forms.Panel();
            this.chkAutoBg = new System.Windows.Forms.CheckBox();
            this.btnBackColor = new System.Windows.Forms.Button();
            this.pnlBackColor = new System.Windows.Forms.Panel();
            this.chkBold = new System.Windows.Forms.CheckBox();
            this.lblPreset = new System.Windows.Forms.Label();
            this.cboPreset = new System.Windows.Forms.ComboBox();
            this.btnLoadPreset = new System.Windows.Forms.Button();
            this.wbPreview = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // lstItems
            // 
            this.lstItems.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left));
            this.lstItems.FormattingEnabled = true;
            this.lstItems.IntegralHeight = false;
            this.lstItems.Location = new System.Drawing.Point(3, 3);
            this.lstItems.Name = "lstItems";
            this.lstItems.Size = new System.Drawing.Size(200, 404);
            this.lstItems.TabIndex = 0;
            this.lstItems.SelectedIndexChanged += new System.EventHandler(this.lstItems_SelectedIndexChanged);
            // 
            // chkAutoFg
            // 
            this.chkAutoFg.AutoSize = true;
            this.chkAutoFg.Location = new System.Drawing.Point(209, 6);
            this.chkAutoFg.Name = "chkAutoFg";
            this.chkAutoFg.Size = new System.Drawing.Size(144, 17);
            this.chkAutoFg.TabIndex = 1;
            this.chkAutoFg.Text = "Automatic foreground";
            this.chkAutoFg.UseVisualStyleBackColor = true;
            this.chkAutoFg.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // btnForeColor
            // 
            this.btnForeColor.Location = new System.Drawing.Point(209, 29);
            this.btnForeColor.Name = "btnForeColor";
            this.btnForeColor.Size = new System.Drawing.Size(110, 25);
            this.btnForeColor.TabIndex = 2;
            this.btnForeColor.Text = "Foreground...";
            this.btnForeColor.UseVisualStyleBackColor = true;
            this.btnForeColor.Click += new System.EventHandler(this.btnForeColor_Click);
            // 
            // pnlForeColor
            // 
            this.pnlForeColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlForeColor.Location = new System.Drawing.Point(325, 29);
            this.pnlForeColor.Name = "pnlForeColor";
            this.pnlForeColor.Size = new System.Drawing.Size(40, 25);
            this.pnlForeColor.TabIndex = 3;
            // 
            // chkAutoBg
            // 
            this.chkAutoBg.AutoSize = true;
            this.chkAutoBg.Location = new System.Drawing.Point(380, 6);
            this.chkAutoBg.Name = "chkAutoBg";
            this.chkAutoBg.Size = new System.Drawing.Size(144, 17);
            this.chkAutoBg.TabIndex = 4;
            this.chkAutoBg.Text = "Automatic background";
            this.chkAutoBg.UseVisualStyleBackColor = true;
            this.chkAutoBg.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // btnBackColor
            // 
            this.btnBackColor.Location = new System.Drawing.Point(380, 29);
            this.btnBackColor.Name = "btnBackColor";
            this.btnBackColor.Size = new System.Drawing.Size(110, 25);
            this.btnBackColor.TabIndex = 5;
            this.btnBackColor.Text = "Background...";
            this.btnBackColor.UseVisualStyleBackColor = true;
            this.btnBackColor.Click += new System.EventHandler(this.btnBackColor_Click);
            // 
            // pnlBackColor
            // 
            this.pnlBackColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlBackColor.Location = new System.Drawing.Point(496, 29);
            this.pnlBackColor.Name = "pnlBackColor";
            this.pnlBackColor.Size = new System.Drawing.Size(40, 25);
            this.pnlBackColor.TabIndex = 6;
            // 
            // chkBold
            // 
            this.chkBold.AutoSize = true;
            this.chkBold.Location = new System.Drawing.Point(209, 63);
            this.chkBold.Name = "chkBold";
            this.chkBold.Size = new System.Drawing.Size(48, 17);
            this.chkBold.TabIndex = 7;
            this.chkBold.Text = "Bold";
            this.chkBold.UseVisualStyleBackColor = true;
            this.chkBold.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // lblPreset
            // 
            this.lblPreset.AutoSize = true;
            this.lblPreset.Location = new System.Drawing.Point(300, 64);
            this.lblPreset.Name = "lblPreset";
            this.lblPreset.Size = new System.Drawing.Size(36, 13);
            this.lblPreset.TabIndex = 8;
            this.lblPreset.Text = "Preset";
            // 
            // cboPreset
            // 
            this.cboPreset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPreset.FormattingEnabled = true;
            this.cboPreset.Location = new System.Drawing.Point(345, 60);
            this.cboPreset.Name = "cboPreset";
            this.cboPreset.Size = new System.Drawing.Size(130, 21);
            this.cboPreset.TabIndex = 9;
            // 
            // btnLoadPreset
            // 
            this.btnLoadPreset.Location = new System.Drawing.Point(481, 58);
            this.btnLoadPreset.Name = "btnLoadPreset";
            this.btnLoadPreset.Size = new System.Drawing.Size(90, 25);
            this.btnLoadPreset.TabIndex = 10;
            this.btnLoadPreset.Text = "Load Preset";
            this.btnLoadPreset.UseVisualStyleBackColor = true;
            this.btnLoadPreset.Click += new System.EventHandler(this.btnLoadPreset_Click);
            // 
            // wbPreview
            // 
            this.wbPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.wbPreview.AllowWebBrowserDrop = false;
            this.wbPreview.IsWebBrowserContextMenuEnabled = false;
            this.wbPreview.Location = new System.Drawing.Point(209, 90);
            this.wbPreview.Name = "wbPreview";
            this.wbPreview.Size = new System.Drawing.Size(362, 317);
            this.wbPreview.TabIndex = 11;
            this.wbPreview.ScriptErrorsSuppressed = true;
            this.wbPreview.WebBrowserShortcutsEnabled = false;
            // 
            // colorDialog
            // 
            this.colorDialog.FullOpen = true;
            // 
            // OptionsColoring
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lstItems);
            this.Controls.Add(this.chkAutoFg);
            this.Controls.Add(this.btnForeColor);
            this.Controls.Add(this.pnlForeColor);
            this.Controls.Add(this.chkAutoBg);
            this.Controls.Add(this.btnBackColor);
            this.Controls.Add(this.pnlBackColor);
            this.Controls.Add(this.chkBold);
            this.Controls.Add(this.lblPreset);
            this.Controls.Add(this.cboPreset);
            this.Controls.Add(this.btnLoadPreset);
            this.Controls.Add(this.wbPreview);
            this.Name = "OptionsColoring";
            this.Size = new System.Drawing.Size(574, 410);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ColorDialog colorDialog;
        private System.Windows.Forms.ListBox lstItems;
        private System.Windows.Forms.CheckBox chkAutoFg;
        private System.Windows.Forms.Button btnForeColor;
        private System.Windows.Forms.Panel pnlForeColor;
        private System.Windows.Forms.CheckBox chkAutoBg;
        private System.Windows.Forms.Button btnBackColor;
        private System.Windows.Forms.Panel pnlBackColor;
        private System.Windows.Forms.CheckBox chkBold;
        private System.Windows.Forms.Label lblPreset;
        private System.Windows.Forms.ComboBox cboPreset;
        private System.Windows.Forms.Button btnLoadPreset;
        private System.Windows.Forms.WebBrowser wbPreview;
    }
}
