namespace PrinoRia.ProjectPackage.Preferences
{
    partial class OptionsFormatting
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
            this.lblKeywordStyle = new System.Windows.Forms.Label();
            this.cboKeywordStyle = new System.Windows.Forms.ComboBox();
            this.lblLibraryCapitalization = new System.Windows.Forms.Label();
            this.cboLibraryCapitalization = new System.Windows.Forms.ComboBox();
            this.clbRules = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            // 
            // lblKeywordStyle
            // 
            this.lblKeywordStyle.AutoSize = true;
            this.lblKeywordStyle.Location = new System.Drawing.Point(3, 8);
            this.lblKeywordStyle.Name = "lblKeywordStyle";
            this.lblKeywordStyle.Size = new System.Drawing.Size(78, 13);
            this.lblKeywordStyle.TabIndex = 0;
            this.lblKeywordStyle.Text = "Keyword style";
            // 
            // cboKeywordStyle
            // 
            this.cboKeywordStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboKeywordStyle.FormattingEnabled = true;
            this.cboKeywordStyle.Location = new System.Drawing.Point(180, 4);
            this.cboKeywordStyle.Name = "cboKeywordStyle";
            this.cboKeywordStyle.Size = new System.Drawing.Size(200, 21);
            this.cboKeywordStyle.TabIndex = 1;
            this.cboKeywordStyle.SelectedIndexChanged += new System.EventHandler(this.OnStyleChanged);
            // 
            // lblLibraryCapitalization
            // 
            this.lblLibraryCapitalization.AutoSize = true;
            this.lblLibraryCapitalization.Location = new System.Drawing.Point(3, 35);
            this.lblLibraryCapitalization.Name = "lblLibraryCapitalization";
            this.lblLibraryCapitalization.Size = new System.Drawing.Size(174, 13);
            this.lblLibraryCapitalization.TabIndex = 2;
            this.lblLibraryCapitalization.Text = "Standard library symbol style";
            // 
            // cboLibraryCapitalization
            // 
            this.cboLibraryCapitalization.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLibraryCapitalization.FormattingEnabled = true;
            this.cboLibraryCapitalization.Location = new System.Drawing.Point(180, 31);
            this.cboLibraryCapitalization.Name = "cboLibraryCapitalization";
            this.cboLibraryCapitalization.Size = new System.Drawing.Size(200, 21);
            this.cboLibraryCapitalization.TabIndex = 3;
            this.cboLibraryCapitalization.SelectedIndexChanged += new System.EventHandler(this.OnStyleChanged);
            // 
            // clbRules
            // 
            this.clbRules.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.clbRules.CheckOnClick = true;
            this.clbRules.FormattingEnabled = true;
            this.clbRules.IntegralHeight = false;
            this.clbRules.Location = new System.Drawing.Point(3, 60);
            this.clbRules.Name = "clbRules";
            this.clbRules.Size = new System.Drawing.Size(568, 347);
            this.clbRules.TabIndex = 4;
            this.clbRules.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbRules_ItemCheck);
            // 
            // OptionsFormatting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblKeywordStyle);
            this.Controls.Add(this.cboKeywordStyle);
            this.Controls.Add(this.lblLibraryCapitalization);
            this.Controls.Add(this.cboLibraryCapitalization);
            this.Controls.Add(this.clbRules);
            this.Name = "OptionsFormatting";
            this.Size = new System.Drawing.Size(574, 410);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblKeywordStyle;
        private System.Windows.Forms.ComboBox cboKeywordStyle;
        private System.Windows.Forms.Label lblLibraryCapitalization;
        private System.Windows.Forms.ComboBox cboLibraryCapitalization;
        private System.Windows.Forms.CheckedListBox clbRules;
    }
}
