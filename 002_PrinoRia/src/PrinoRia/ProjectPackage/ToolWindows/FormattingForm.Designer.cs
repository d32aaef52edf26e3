namespace PrinoRia.ProjectPackage.ToolWindows
{
    partial class FormattingForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormattingForm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btnHelp = new System.Windows.Forms.Button();
            this.lblKeywords = new System.Windows.Forms.Label();
            this.lblLibSymbols = new System.Windows.Forms.Label();
            this.lblCustomSymbols = new System.Windows.Forms.Label();
            this.lblIndentation = new System.Windows.Forms.Label();
            this.lblNewlines = new System.Windows.Forms.Label();
            this.lblShowPopup = new System.Windows.Forms.Label();
            this.cboKeywords = new System.Windows.Forms.ComboBox();
            this.cboLibSymbols = new System.Windows.Forms.ComboBox();
            this.cboCustomSymbols = new System.Windows.Forms.ComboBox();
            this.cboShowPopup = new System.Windows.Forms.ComboBox();
            this.chkKeywords = new System.Windows.Forms.CheckBox();
            this.chkLibSymbols = new System.Windows.Forms.CheckBox();
            this.chkCustomSymbols = new System.Windows.Forms.CheckBox();
            this.chkIndentation = new System.Windows.Forms.CheckBox();
            this.chkNewlines = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancel.Location = new System.Drawing.Point(280, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(94, 28);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOK.Location = new System.Drawing.Point(177, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(97, 28);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 74.13793F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25.86207F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 8);
            this.tableLayoutPanel1.Controls.Add(this.lblKeywords, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblLibSymbols, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblCustomSymbols, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblIndentation, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblNewlines, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblShowPopup, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.cboKeywords, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.cboLibSymbols, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.cboCustomSymbols, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.cboShowPopup, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.chkKeywords, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.chkLibSymbols, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.chkCustomSymbols, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.chkIndentation, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.chkNewlines, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 7);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 9;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(409, 259);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 4;
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 3);
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 103F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel2.Controls.Add(this.btnCancel, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnOK, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnHelp, 3, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 225);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(409, 34);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // btnHelp
            // 
            this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHelp.Image = V3sResources.icon_help;
            this.btnHelp.Location = new System.Drawing.Point(381, 2);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(4, 2, 4, 4);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(24, 27);
            this.btnHelp.TabIndex = 13;
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // lblKeywords
            // 
            this.lblKeywords.AutoSize = true;
            this.lblKeywords.Location = new System.Drawing.Point(4, 7);
            this.lblKeywords.Margin = new System.Windows.Forms.Padding(4, 7, 4, 4);
            this.lblKeywords.Name = "lblKeywords";
            this.lblKeywords.Size = new System.Drawing.Size(93, 16);
            this.lblKeywords.TabIndex = 1;
            this.lblKeywords.Text = "Keyword Style";
            this.lblKeywords.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLibSymbols
            // 
            this.lblLibSymbols.AutoSize = true;
            this.lblLibSymbols.Location = new System.Drawing.Point(4, 37);
            this.lblLibSymbols.Margin = new System.Windows.Forms.Padding(4, 7, 4, 4);
            this.lblLibSymbols.Name = "lblLibSymbols";
            this.lblLibSymbols.Size = new System.Drawing.Size(166, 16);
            this.lblLibSymbols.TabIndex = 1;
            this.lblLibSymbols.Text = "Standard Lib Symbol Style";
            this.lblLibSymbols.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCustomSymbols
            // 
            this.lblCustomSymbols.AutoSize = true;
            this.lblCustomSymbols.Location = new System.Drawing.Point(4, 67);
            this.lblCustomSymbols.Margin = new System.Windows.Forms.Padding(4, 7, 4, 4);
            this.lblCustomSymbols.Name = "lblCustomSymbols";
            this.lblCustomSymbols.Size = new System.Drawing.Size(135, 16);
            this.lblCustomSymbols.TabIndex = 1;
            this.lblCustomSymbols.Text = "Custom Symbol Style";
            this.lblCustomSymbols.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblIndentation
            // 
            this.lblIndentation.AutoSize = true;
            this.lblIndentation.Location = new System.Drawing.Point(4, 94);
            this.lblIndentation.Margin = new System.Windows.Forms.Padding(4);
            this.lblIndentation.Name = "lblIndentation";
            this.lblIndentation.Size = new System.Drawing.Size(73, 16);
            this.lblIndentation.TabIndex = 1;
            this.lblIndentation.Text = "Indentation";
            this.lblIndentation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblNewlines
            // 
            this.lblNewlines.AutoSize = true;
            this.lblNewlines.Location = new System.Drawing.Point(4, 121);
            this.lblNewlines.Margin = new System.Windows.Forms.Padding(4);
            this.lblNewlines.Name = "lblNewlines";
            this.lblNewlines.Size = new System.Drawing.Size(63, 4);
            this.lblNewlines.TabIndex = 1;
            this.lblNewlines.Text = "Newlines";
            this.lblNewlines.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblNewlines.Visible = false;
            // 
            // lblShowPopup
            // 
            this.lblShowPopup.AutoSize = true;
            this.lblShowPopup.Location = new System.Drawing.Point(4, 148);
            this.lblShowPopup.Margin = new System.Windows.Forms.Padding(4, 7, 4, 4);
            this.lblShowPopup.Name = "lblShowPopup";
            this.lblShowPopup.Size = new System.Drawing.Size(106, 16);
            this.lblShowPopup.TabIndex = 1;
            this.lblShowPopup.Text = "Show this popup";
            this.lblShowPopup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cboKeywords
            // 
            this.cboKeywords.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cboKeywords.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboKeywords.FormattingEnabled = true;
            this.cboKeywords.Location = new System.Drawing.Point(177, 3);
            this.cboKeywords.Name = "cboKeywords";
            this.cboKeywords.Size = new System.Drawing.Size(168, 24);
            this.cboKeywords.TabIndex = 2;
            // 
            // cboLibSymbols
            // 
            this.cboLibSymbols.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cboLibSymbols.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLibSymbols.FormattingEnabled = true;
            this.cboLibSymbols.Location = new System.Drawing.Point(177, 33);
            this.cboLibSymbols.Name = "cboLibSymbols";
            this.cboLibSymbols.Size = new System.Drawing.Size(168, 24);
            this.cboLibSymbols.TabIndex = 4;
            // 
            // cboCustomSymbols
            // 
            this.cboCustomSymbols.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cboCustomSymbols.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCustomSymbols.FormattingEnabled = true;
            this.cboCustomSymbols.Location = new System.Drawing.Point(177, 63);
            this.cboCustomSymbols.Name = "cboCustomSymbols";
            this.cboCustomSymbols.Size = new System.Drawing.Size(168, 24);
            this.cboCustomSymbols.TabIndex = 6;
            // 
            // cboShowPopup
            // 
            this.cboShowPopup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cboShowPopup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboShowPopup.FormattingEnabled = true;
            this.cboShowPopup.Location = new System.Drawing.Point(177, 144);
            this.cboShowPopup.Name = "cboShowPopup";
            this.cboShowPopup.Size = new System.Drawing.Size(168, 24);
            this.cboShowPopup.TabIndex = 10;
            // 
            // chkKeywords
            // 
            this.chkKeywords.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.chkKeywords.AutoSize = true;
            this.chkKeywords.Location = new System.Drawing.Point(388, 8);
            this.chkKeywords.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.chkKeywords.Name = "chkKeywords";
            this.chkKeywords.Size = new System.Drawing.Size(18, 17);
            this.chkKeywords.TabIndex = 3;
            this.chkKeywords.UseVisualStyleBackColor = true;
            this.chkKeywords.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // chkLibSymbols
            // 
            this.chkLibSymbols.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.chkLibSymbols.AutoSize = true;
            this.chkLibSymbols.Location = new System.Drawing.Point(388, 38);
            this.chkLibSymbols.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.chkLibSymbols.Name = "chkLibSymbols";
            this.chkLibSymbols.Size = new System.Drawing.Size(18, 17);
            this.chkLibSymbols.TabIndex = 5;
            this.chkLibSymbols.UseVisualStyleBackColor = true;
            this.chkLibSymbols.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // chkCustomSymbols
            // 
            this.chkCustomSymbols.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.chkCustomSymbols.AutoSize = true;
            this.chkCustomSymbols.Location = new System.Drawing.Point(388, 68);
            this.chkCustomSymbols.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.chkCustomSymbols.Name = "chkCustomSymbols";
            this.chkCustomSymbols.Size = new System.Drawing.Size(18, 17);
            this.chkCustomSymbols.TabIndex = 7;
            this.chkCustomSymbols.UseVisualStyleBackColor = true;
            this.chkCustomSymbols.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // chkIndentation
            // 
            this.chkIndentation.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.chkIndentation.AutoSize = true;
            this.chkIndentation.Location = new System.Drawing.Point(388, 97);
            this.chkIndentation.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.chkIndentation.Name = "chkIndentation";
            this.chkIndentation.Size = new System.Drawing.Size(18, 17);
            this.chkIndentation.TabIndex = 8;
            this.chkIndentation.UseVisualStyleBackColor = true;
            this.chkIndentation.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // chkNewlines
            // 
            this.chkNewlines.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.chkNewlines.AutoSize = true;
            this.chkNewlines.Location = new System.Drawing.Point(388, 124);
            this.chkNewlines.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.chkNewlines.Name = "chkNewlines";
            this.chkNewlines.Size = new System.Drawing.Size(18, 2);
            this.chkNewlines.TabIndex = 9;
            this.chkNewlines.UseVisualStyleBackColor = true;
            this.chkNewlines.Visible = false;
            this.chkNewlines.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.label1, 3);
            this.label1.Location = new System.Drawing.Point(3, 174);
            this.label1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(372, 16);
            this.label1.TabIndex = 4;
            this.label1.Text = "(can be changed in \"V3S|Preferences|Vhdl|Code Formatting\")";
            // 
            // FormattingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(409, 259);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormattingForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "V3S Code Formatting";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Label lblKeywords;
        private System.Windows.Forms.Label lblLibSymbols;
        private System.Windows.Forms.Label lblCustomSymbols;
        private System.Windows.Forms.Label lblIndentation;
        private System.Windows.Forms.Label lblNewlines;
        private System.Windows.Forms.Label lblShowPopup;
        private System.Windows.Forms.ComboBox cboKeywords;
        private System.Windows.Forms.ComboBox cboLibSymbols;
        private System.Windows.Forms.ComboBox cboCustomSymbols;
        private System.Windows.Forms.ComboBox cboShowPopup;
        private System.Windows.Forms.CheckBox chkKeywords;
        private System.Windows.Forms.CheckBox chkLibSymbols;
        private System.Windows.Forms.CheckBox chkCustomSymbols;
        private System.Windows.Forms.CheckBox chkIndentation;
        private System.Windows.Forms.CheckBox chkNewlines;
        private System.Windows.Forms.Label label1;
    }
}
