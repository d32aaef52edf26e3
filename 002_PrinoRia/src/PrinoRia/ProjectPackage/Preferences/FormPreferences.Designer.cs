namespace PrinoRia.ProjectPackage.Preferences
{
    partial class FormPreferences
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
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Basics");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Templates");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Code Checks");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Code Formatting");
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Naming");
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Code Coloring");
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("Vhdl", new System.Windows.Forms.TreeNode[] {
            treeNode3,
            treeNode4,
            treeNode5,
            treeNode6});
            System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("Code Checks");
            System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("Code Formatting");
            System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode("Naming");
            System.Windows.Forms.TreeNode treeNode11 = new System.Windows.Forms.TreeNode("Code Coloring");
            System.Windows.Forms.TreeNode treeNode12 = new System.Windows.Forms.TreeNode("SystemVerilog", new System.Windows.Forms.TreeNode[] {
            treeNode8,
            treeNode9,
            treeNode10,
            treeNode11});
            System.Windows.Forms.TreeNode treeNode13 = new System.Windows.Forms.TreeNode("License");
            this.tvGroups = new System.Windows.Forms.TreeView();
            this.lblCaption = new System.Windows.Forms.Label();
            this.pnlPage = new System.Windows.Forms.Panel();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tvGroups
            // 
            this.tvGroups.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.tvGroups.HideSelection = false;
            this.tvGroups.Location = new System.Drawing.Point(12, 12);
            this.tvGroups.Name = "tvGroups";
            treeNode1.Name = "basics";
            treeNode1.Text = "Basics";
            treeNode2.Name = "templates";
            treeNode2.Text = "Templates";
            treeNode3.Name = "vhdl.checks";
            treeNode3.Text = "Code Checks";
            treeNode4.Name = "vhdl.formatting";
            treeNode4.Text = "Code Formatting";
            treeNode5.Name = "vhdl.naming";
            treeNode5.Text = "Naming";
            treeNode6.Name = "vhdl.coloring";
            treeNode6.Text = "Code Coloring";
            treeNode7.Name = "vhdl";
            treeNode7.Text = "Vhdl";
            treeNode8.Name = "verilog.checks";
            treeNode8.Text = "Code Checks";
            treeNode9.Name = "verilog.formatting";
            treeNode9.Text = "Code Formatting";
            treeNode10.Name = "verilog.naming";
            treeNode10.Text = "Naming";
            treeNode11.Name = "verilog.coloring";
            treeNode11.Text = "Code Coloring";
            treeNode12.Name = "verilog";
            treeNode12.Text = "SystemVerilog";
            treeNode13.Name = "license";
            treeNode13.Text = "License";
            this.tvGroups.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode7,
            treeNode12,
            treeNode13});
            this.tvGroups.PathSeparator = " | ";
            this.tvGroups.Size = new System.Drawing.Size(180, 440);
            this.tvGroups.TabIndex = 0;
            this.tvGroups.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvGroups_AfterSelect);
            // 
            // lblCaption
            // 
            this.lblCaption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCaption.BackColor = System.Drawing.Color.Gray;
            this.lblCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.lblCaption.ForeColor = System.Drawing.Color.White;
            this.lblCaption.Location = new System.Drawing.Point(198, 12);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblCaption.Size = new System.Drawing.Size(574, 24);
            this.lblCaption.TabIndex = 1;
            this.lblCaption.Text = "Basics";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlPage
            // 
            this.pnlPage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlPage.Location = new System.Drawing.Point(198, 42);
            this.pnlPage.Name = "pnlPage";
            this.pnlPage.Size = new System.Drawing.Size(574, 410);
            this.pnlPage.TabIndex = 2;
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnExport.Location = new System.Drawing.Point(12, 466);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(87, 27);
            this.btnExport.TabIndex = 3;
            this.btnExport.Text = "Export...";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnImport
            // 
            this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnImport.Location = new System.Drawing.Point(105, 466);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(87, 27);
            this.btnImport.TabIndex = 4;
            this.btnImport.Text = "Import...";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(558, 466);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(87, 27);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(651, 466);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 27);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHelp.Image = V3sResources.icon_help;
            this.btnHelp.Location = new System.Drawing.Point(748, 466);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(24, 27);
            this.btnHelp.TabIndex = 7;
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // FormPreferences
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(784, 505);
            this.Controls.Add(this.tvGroups);
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.pnlPage);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnHelp);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(640, 400);
            this.Name = "FormPreferences";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "V3S | Preferences";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormPreferences_FormClosing);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TreeView tvGroups;
        private System.Windows.Forms.Label lblCaption;
        private System.Windows.Forms.Panel pnlPage;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
    }
}
