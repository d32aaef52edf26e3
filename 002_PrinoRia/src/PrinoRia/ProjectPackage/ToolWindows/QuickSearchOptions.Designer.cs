namespace PrinoRia.ProjectPackage.ToolWindows
{
    partial class QuickSearchOptions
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
            this.chkProjectFiles = new System.Windows.Forms.CheckBox();
            this.chkPackages = new System.Windows.Forms.CheckBox();
            this.chkEntities = new System.Windows.Forms.CheckBox();
            this.chkSymbols = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkInstances = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkProjectFiles
            // 
            this.chkProjectFiles.AutoSize = true;
            this.chkProjectFiles.ForeColor = System.Drawing.Color.White;
            this.chkProjectFiles.Location = new System.Drawing.Point(3, 3);
            this.chkProjectFiles.Name = "chkProjectFiles";
            this.chkProjectFiles.Size = new System.Drawing.Size(120, 17);
            this.chkProjectFiles.TabIndex = 0;
            this.chkProjectFiles.Text = "Search Project Files";
            this.toolTip1.SetToolTip(this.chkProjectFiles, "Searches all filenames which are part of the current project");
            this.chkProjectFiles.UseVisualStyleBackColor = true;
            this.chkProjectFiles.CheckedChanged += new System.EventHandler(this.chkProjectFiles_CheckedChanged);
            // 
            // chkPackages
            // 
            this.chkPackages.AutoSize = true;
            this.chkPackages.ForeColor = System.Drawing.Color.White;
            this.chkPackages.Location = new System.Drawing.Point(3, 51);
            this.chkPackages.Name = "chkPackages";
            this.chkPackages.Size = new System.Drawing.Size(111, 17);
            this.chkPackages.TabIndex = 1;
            this.chkPackages.Text = "Search Packages";
            this.toolTip1.SetToolTip(this.chkPackages, "Searches all packages of the current project");
            this.chkPackages.UseVisualStyleBackColor = true;
            this.chkPackages.CheckedChanged += new System.EventHandler(this.chkProjectFiles_CheckedChanged);
            // 
            // chkEntities
            // 
            this.chkEntities.AutoSize = true;
            this.chkEntities.ForeColor = System.Drawing.Color.White;
            this.chkEntities.Location = new System.Drawing.Point(3, 28);
            this.chkEntities.Name = "chkEntities";
            this.chkEntities.Size = new System.Drawing.Size(97, 17);
            this.chkEntities.TabIndex = 2;
            this.chkEntities.Text = "Search Entities";
            this.toolTip1.SetToolTip(this.chkEntities, "Searches all entities of the current project");
            this.chkEntities.UseVisualStyleBackColor = true;
            this.chkEntities.CheckedChanged += new System.EventHandler(this.chkProjectFiles_CheckedChanged);
            // 
            // chkSymbols
            // 
            this.chkSymbols.AutoSize = true;
            this.chkSymbols.ForeColor = System.Drawing.Color.White;
            this.chkSymbols.Location = new System.Drawing.Point(3, 97);
            this.chkSymbols.Name = "chkSymbols";
            this.chkSymbols.Size = new System.Drawing.Size(133, 17);
            this.chkSymbols.TabIndex = 3;
            this.chkSymbols.Text = "Search Symbols of packages";
            this.toolTip1.SetToolTip(this.chkSymbols, "Searches all symbols (subroutines, constants, types, etc.) which are defined in package headers");
            this.chkSymbols.UseVisualStyleBackColor = true;
            this.chkSymbols.CheckedChanged += new System.EventHandler(this.chkProjectFiles_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.chkInstances);
            this.panel1.Controls.Add(this.chkProjectFiles);
            this.panel1.Controls.Add(this.chkSymbols);
            this.panel1.Controls.Add(this.chkPackages);
            this.panel1.Controls.Add(this.chkEntities);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(167, 122);
            this.panel1.TabIndex = 4;
            // 
            // chkInstances
            // 
            this.chkInstances.AutoSize = true;
            this.chkInstances.ForeColor = System.Drawing.Color.White;
            this.chkInstances.Location = new System.Drawing.Point(3, 74);
            this.chkInstances.Name = "chkInstances";
            this.chkInstances.Size = new System.Drawing.Size(109, 17);
            this.chkInstances.TabIndex = 0;
            this.chkInstances.Text = "Search Instances";
            this.chkInstances.UseVisualStyleBackColor = true;
            this.chkInstances.CheckedChanged += new System.EventHandler(this.chkProjectFiles_CheckedChanged);
            // 
            // QuickSearchOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(120)))), ((int)(((byte)(180)))));
            this.ClientSize = new System.Drawing.Size(167, 122);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "QuickSearchOptions";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "QuickSearchOptions";
            this.TopMost = true;
            this.Deactivate += new System.EventHandler(this.QuickSearchOptions_Deactivate);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox chkProjectFiles;
        private System.Windows.Forms.CheckBox chkPackages;
        private System.Windows.Forms.CheckBox chkEntities;
        private System.Windows.Forms.CheckBox chkSymbols;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox chkInstances;
    }
}
