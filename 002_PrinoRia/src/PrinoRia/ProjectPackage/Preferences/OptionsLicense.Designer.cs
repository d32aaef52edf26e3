namespace PrinoRia.ProjectPackage.Preferences
{
    partial class OptionsLicense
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
            this.grpLicense = new System.Windows.Forms.GroupBox();
            this.lblTypeCaption = new System.Windows.Forms.Label();
            this.lblType = new System.Windows.Forms.Label();
            this.lblSerialCaption = new System.Windows.Forms.Label();
            this.lblSerial = new System.Windows.Forms.Label();
            this.lblExpiresCaption = new System.Windows.Forms.Label();
            this.lblExpires = new System.Windows.Forms.Label();
            this.lblFeaturesCaption = new System.Windows.Forms.Label();
            this.lblFeatures = new System.Windows.Forms.Label();
            this.lblOriginCaption = new System.Windows.Forms.Label();
            this.lblOrigin = new System.Windows.Forms.Label();
            this.lblStatusCaption = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.grpFile = new System.Windows.Forms.GroupBox();
            this.txtLicenseFile = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.lblMessages = new System.Windows.Forms.Label();
            this.txtMessages = new System.Windows.Forms.TextBox();
            this.grpLicense.SuspendLayout();
            this.grpFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpLicense
            // 
            this.grpLicense.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.grpLicense.Controls.Add(this.lblTypeCaption);
            this.grpLicense.Controls.Add(this.lblType);
            this.grpLicense.Controls.Add(this.lblSerialCaption);
            this.grpLicense.Controls.Add(this.lblSerial);
            this.grpLicense.Controls.Add(this.lblExpiresCaption);
            this.grpLicense.Controls.Add(this.lblExpires);
            this.grpLicense.Controls.Add(this.lblFeaturesCaption);
            this.grpLicense.Controls.Add(this.lblFeatures);
            this.grpLicense.Controls.Add(this.lblOriginCaption);
            this.grpLicense.Controls.Add(this.lblOrigin);
            this.grpLicense.Controls.Add(this.lblStatusCaption);
            this.grpLicense.Controls.Add(this.lblStatus);
            this.grpLicense.Location = new System.Drawing.Point(3, 3);
            this.grpLicense.Name = "grpLicense";
            this.grpLicense.Size = new System.Drawing.Size(568, 158);
            this.grpLicense.TabIndex = 0;
            this.grpLicense.TabStop = false;
            this.grpLicense.Text = "License in Force";
            // 
            // lblTypeCaption
            // 
            this.lblTypeCaption.AutoSize = true;
            this.lblTypeCaption.Location = new System.Drawing.Point(10, 22);
            this.lblTypeCaption.Name = "lblTypeCaption";
            this.lblTypeCaption.Size = new System.Drawing.Size(30, 13);
            this.lblTypeCaption.TabIndex = 0;
            this.lblTypeCaption.Text = "Type:";
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.Location = new System.Drawing.Point(120, 22);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(10, 13);
            this.lblType.TabIndex = 1;
            this.lblType.Text = "-";
            // 
            // lblSerialCaption
            // 
            this.lblSerialCaption.AutoSize = true;
            this.lblSerialCaption.Location = new System.Drawing.Point(10, 44);
            this.lblSerialCaption.Name = "lblSerialCaption";
            this.lblSerialCaption.Size = new System.Drawing.Size(84, 13);
            this.lblSerialCaption.TabIndex = 2;
            this.lblSerialCaption.Text = "Serial number:";
            // 
            // lblSerial
            // 
            this.lblSerial.AutoSize = true;
            this.lblSerial.Location = new System.Drawing.Point(120, 44);
            this.lblSerial.Name = "lblSerial";
            this.lblSerial.Size = new System.Drawing.Size(10, 13);
            this.lblSerial.TabIndex = 3;
            this.lblSerial.Text = "-";
            // 
            // lblExpiresCaption
            // 
            this.lblExpiresCaption.AutoSize = true;
            this.lblExpiresCaption.Location = new System.Drawing.Point(10, 66);
            this.lblExpiresCaption.Name = "lblExpiresCaption";
            this.lblExpiresCaption.Size = new System.Drawing.Size(48, 13);
            this.lblExpiresCaption.TabIndex = 4;
            this.lblExpiresCaption.Text = "Expires:";
            // 
            // lblExpires
            // 
            this.lblExpires.AutoSize = true;
            this.lblExpires.Location = new System.Drawing.Point(120, 66);
            this.lblExpires.Name = "lblExpires";
            this.lblExpires.Size = new System.Drawing.Size(10, 13);
            this.lblExpires.TabIndex = 5;
            this.lblExpires.Text = "-";
            // 
            // lblFeaturesCaption
            // 
            this.lblFeaturesCaption.AutoSize = true;
            this.lblFeaturesCaption.Location = new System.Drawing.Point(10, 88);
            this.lblFeaturesCaption.Name = "lblFeaturesCaption";
            this.lblFeaturesCaption.Size = new System.Drawing.Size(54, 13);
            this.lblFeaturesCaption.TabIndex = 6;
            this.lblFeaturesCaption.Text = "Features:";
            // 
            // lblFeatures
            // 
            this.lblFeatures.AutoSize = true;
            this.lblFeatures.Location = new System.Drawing.Point(120, 88);
            this.lblFeatures.Name = "lblFeatures";
            this.lblFeatures.Size = new System.Drawing.Size(10, 13);
            this.lblFeatures.TabIndex = 7;
            this.lblFeatures.Text = "-";
            // 
            // lblOriginCaption
            // 
            this.lblOriginCaption.AutoSize = true;
            this.lblOriginCaption.Location = new System.Drawing.Point(10, 110);
            this.lblOriginCaption.Name = "lblOriginCaption";
            this.lblOriginCaption.Size = new System.Drawing.Size(60, 13);
            this.lblOriginCaption.TabIndex = 8;
            this.lblOriginCaption.Text = "Read from:";
            // 
            // lblOrigin
            // 
            this.lblOrigin.AutoSize = true;
            this.lblOrigin.Location = new System.Drawing.Point(120, 110);
            this.lblOrigin.Name = "lblOrigin";
            this.lblOrigin.Size = new System.Drawing.Size(10, 13);
            this.lblOrigin.TabIndex = 9;
            this.lblOrigin.Text = "-";
            // 
            // lblStatusCaption
            // 
            this.lblStatusCaption.AutoSize = true;
            this.lblStatusCaption.Location = new System.Drawing.Point(10, 132);
            this.lblStatusCaption.Name = "lblStatusCaption";
            this.lblStatusCaption.Size = new System.Drawing.Size(42, 13);
            this.lblStatusCaption.TabIndex = 10;
            this.lblStatusCaption.Text = "Status:";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(120, 132);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(10, 13);
            this.lblStatus.TabIndex = 11;
            this.lblStatus.Text = "-";
            // 
            // grpFile
            // 
            this.grpFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.grpFile.Controls.Add(this.txtLicenseFile);
            this.grpFile.Controls.Add(this.btnBrowse);
            this.grpFile.Controls.Add(this.btnApply);
            this.grpFile.Location = new System.Drawing.Point(3, 167);
            this.grpFile.Name = "grpFile";
            this.grpFile.Size = new System.Drawing.Size(568, 56);
            this.grpFile.TabIndex = 1;
            this.grpFile.TabStop = false;
            this.grpFile.Text = "License File";
            // 
            // txtLicenseFile
            // 
            this.txtLicenseFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.txtLicenseFile.Location = new System.Drawing.Point(10, 22);
            this.txtLicenseFile.Name = "txtLicenseFile";
            this.txtLicenseFile.Size = new System.Drawing.Size(380, 20);
            this.txtLicenseFile.TabIndex = 0;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.btnBrowse.Location = new System.Drawing.Point(396, 20);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 24);
            this.btnBrowse.TabIndex = 1;
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.btnApply.Location = new System.Drawing.Point(477, 20);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(81, 24);
            this.btnApply.TabIndex = 2;
            this.btnApply.Text = "Use License";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // lblMessages
            // 
            this.lblMessages.AutoSize = true;
            this.lblMessages.Location = new System.Drawing.Point(3, 229);
            this.lblMessages.Name = "lblMessages";
            this.lblMessages.Size = new System.Drawing.Size(48, 13);
            this.lblMessages.TabIndex = 2;
            this.lblMessages.Text = "Messages";
            // 
            // txtMessages
            // 
            this.txtMessages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.txtMessages.Location = new System.Drawing.Point(3, 245);
            this.txtMessages.Name = "txtMessages";
            this.txtMessages.Size = new System.Drawing.Size(568, 162);
            this.txtMessages.TabIndex = 3;
            this.txtMessages.Multiline = true;
            this.txtMessages.ReadOnly = true;
            this.txtMessages.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // OptionsLicense
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpLicense);
            this.Controls.Add(this.grpFile);
            this.Controls.Add(this.lblMessages);
            this.Controls.Add(this.txtMessages);
            this.Name = "OptionsLicense";
            this.Size = new System.Drawing.Size(574, 410);
            this.grpLicense.ResumeLayout(false);
            this.grpLicense.PerformLayout();
            this.grpFile.ResumeLayout(false);
            this.grpFile.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox grpLicense;
        private System.Windows.Forms.Label lblTypeCaption;
        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.Label lblSerialCaption;
        private System.Windows.Forms.Label lblSerial;
        private System.Windows.Forms.Label lblExpiresCaption;
        private System.Windows.Forms.Label lblExpires;
        private System.Windows.Forms.Label lblFeaturesCaption;
        private System.Windows.Forms.Label lblFeatures;
        private System.Windows.Forms.Label lblOriginCaption;
        private System.Windows.Forms.Label lblOrigin;
        private System.Windows.Forms.Label lblStatusCaption;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.GroupBox grpFile;
        private System.Windows.Forms.TextBox txtLicenseFile;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Label lblMessages;
        private System.Windows.Forms.TextBox txtMessages;
    }
}
