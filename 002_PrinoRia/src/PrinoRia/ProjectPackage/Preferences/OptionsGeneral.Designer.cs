namespace PrinoRia.ProjectPackage.Preferences
{
    partial class OptionsGeneral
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
            this.grpGeneral = new System.Windows.Forms.GroupBox();
            this.chkEnableSystemVerilog = new System.Windows.Forms.CheckBox();
            this.chkEnableQuickSearch = new System.Windows.Forms.CheckBox();
            this.chkSmartIndentation = new System.Windows.Forms.CheckBox();
            this.chkSmartPasting = new System.Windows.Forms.CheckBox();
            this.lblMaxErrorMessages = new System.Windows.Forms.Label();
            this.nudMaxErrorMessages = new System.Windows.Forms.NumericUpDown();
            this.chkIgnoreFileSize = new System.Windows.Forms.CheckBox();
            this.lblMaxParsingSizeKb = new System.Windows.Forms.Label();
            this.nudMaxParsingSizeKb = new System.Windows.Forms.NumericUpDown();
            this.grpQuickInfo = new System.Windows.Forms.GroupBox();
            this.chkQuickinfoShowDefinedIn = new System.Windows.Forms.CheckBox();
            this.chkQuickinfoShowLocation = new System.Windows.Forms.CheckBox();
            this.chkQuickinfoShowResolvedTypes = new System.Windows.Forms.CheckBox();
            this.chkQuickinfoResolveStandardTypes = new System.Windows.Forms.CheckBox();
            this.grpCodeCompletion = new System.Windows.Forms.GroupBox();
            this.chkCodeCompletionShowOnKeypress = new System.Windows.Forms.CheckBox();
            this.chkCodeCompletionIncludeKeywords = new System.Windows.Forms.CheckBox();
            this.chkCodeCompletionIncludeOperators = new System.Windows.Forms.CheckBox();
            this.chkCodeCompletionIncludeSnippets = new System.Windows.Forms.CheckBox();
            this.chkCodeCompletionIncludeStandardEnums = new System.Windows.Forms.CheckBox();
            this.chkCodeCompletionIncludeCharacterEnums = new System.Windows.Forms.CheckBox();
            this.grpGeneral.SuspendLayout();
            this.grpQuickInfo.SuspendLayout();
            this.grpCodeCompletion.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxErrorMessages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxParsingSizeKb)).BeginInit();
            this.SuspendLayout();
            // 
            // grpGeneral
            // 
            this.grpGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.grpGeneral.Controls.Add(this.chkEnableSystemVerilog);
            this.grpGeneral.Controls.Add(this.chkEnableQuickSearch);
            this.grpGeneral.Controls.Add(this.chkSmartIndentation);
            this.grpGeneral.Controls.Add(this.chkSmartPasting);
            this.grpGeneral.Controls.Add(this.lblMaxErrorMessages);
            this.grpGeneral.Controls.Add(this.nudMaxErrorMessages);
            this.grpGeneral.Controls.Add(this.chkIgnoreFileSize);
            this.grpGeneral.Controls.Add(this.lblMaxParsingSizeKb);
            this.grpGeneral.Controls.Add(this.nudMaxParsingSizeKb);
            this.grpGeneral.Location = new System.Drawing.Point(3, 3);
            this.grpGeneral.Name = "grpGeneral";
            this.grpGeneral.Size = new System.Drawing.Size(568, 118);
            this.grpGeneral.TabIndex = 0;
            this.grpGeneral.TabStop = false;
            this.grpGeneral.Text = "General";
            // 
            // chkEnableSystemVerilog
            // 
            this.chkEnableSystemVerilog.AutoSize = true;
            this.chkEnableSystemVerilog.Location = new System.Drawing.Point(10, 20);
            this.chkEnableSystemVerilog.Name = "chkEnableSystemVerilog";
            this.chkEnableSystemVerilog.Size = new System.Drawing.Size(330, 17);
            this.chkEnableSystemVerilog.TabIndex = 0;
            this.chkEnableSystemVerilog.Text = "Enable Verilog/SystemVerilog support (experimental)";
            this.chkEnableSystemVerilog.UseVisualStyleBackColor = true;
            this.chkEnableSystemVerilog.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // chkEnableQuickSearch
            // 
            this.chkEnableQuickSearch.AutoSize = true;
            this.chkEnableQuickSearch.Location = new System.Drawing.Point(10, 43);
            this.chkEnableQuickSearch.Name = "chkEnableQuickSearch";
            this.chkEnableQuickSearch.Size = new System.Drawing.Size(258, 17);
            this.chkEnableQuickSearch.TabIndex = 1;
            this.chkEnableQuickSearch.Text = "Enable quick search (press Shift twice)";
            this.chkEnableQuickSearch.UseVisualStyleBackColor = true;
            this.chkEnableQuickSearch.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // chkSmartIndentation
            // 
            this.chkSmartIndentation.AutoSize = true;
            this.chkSmartIndentation.Location = new System.Drawing.Point(10, 66);
            this.chkSmartIndentation.Name = "chkSmartIndentation";
            this.chkSmartIndentation.Size = new System.Drawing.Size(126, 17);
            this.chkSmartIndentation.TabIndex = 2;
            this.chkSmartIndentation.Text = "Smart indentation";
            this.chkSmartIndentation.UseVisualStyleBackColor = true;
            this.chkSmartIndentation.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // chkSmartPasting
            // 
            this.chkSmartPasting.AutoSize = true;
            this.chkSmartPasting.Location = new System.Drawing.Point(10, 89);
            this.chkSmartPasting.Name = "chkSmartPasting";
            this.chkSmartPasting.Size = new System.Drawing.Size(234, 17);
            this.chkSmartPasting.TabIndex = 3;
            this.chkSmartPasting.Text = "Smart pasting (indents pasted code)";
            this.chkSmartPasting.UseVisualStyleBackColor = true;
            this.chkSmartPasting.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // lblMaxErrorMessages
            // 
            this.lblMaxErrorMessages.AutoSize = true;
            this.lblMaxErrorMessages.Location = new System.Drawing.Point(300, 21);
            this.lblMaxErrorMessages.Name = "lblMaxErrorMessages";
            this.lblMaxErrorMessages.Size = new System.Drawing.Size(168, 13);
            this.lblMaxErrorMessages.TabIndex = 4;
            this.lblMaxErrorMessages.Text = "Max. error messages per file";
            // 
            // nudMaxErrorMessages
            // 
            this.nudMaxErrorMessages.Location = new System.Drawing.Point(480, 19);
            this.nudMaxErrorMessages.Name = "nudMaxErrorMessages";
            this.nudMaxErrorMessages.Size = new System.Drawing.Size(78, 20);
            this.nudMaxErrorMessages.TabIndex = 5;
            this.nudMaxErrorMessages.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudMaxErrorMessages.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudMaxErrorMessages.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudMaxErrorMessages.ValueChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // chkIgnoreFileSize
            // 
            this.chkIgnoreFileSize.AutoSize = true;
            this.chkIgnoreFileSize.Location = new System.Drawing.Point(300, 43);
            this.chkIgnoreFileSize.Name = "chkIgnoreFileSize";
            this.chkIgnoreFileSize.Size = new System.Drawing.Size(162, 17);
            this.chkIgnoreFileSize.TabIndex = 6;
            this.chkIgnoreFileSize.Text = "Parse files of any size";
            this.chkIgnoreFileSize.UseVisualStyleBackColor = true;
            this.chkIgnoreFileSize.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // lblMaxParsingSizeKb
            // 
            this.lblMaxParsingSizeKb.AutoSize = true;
            this.lblMaxParsingSizeKb.Location = new System.Drawing.Point(300, 67);
            this.lblMaxParsingSizeKb.Name = "lblMaxParsingSizeKb";
            this.lblMaxParsingSizeKb.Size = new System.Drawing.Size(168, 13);
            this.lblMaxParsingSizeKb.TabIndex = 7;
            this.lblMaxParsingSizeKb.Text = "Max. file size to parse (kB)";
            // 
            // nudMaxParsingSizeKb
            // 
            this.nudMaxParsingSizeKb.Location = new System.Drawing.Point(480, 65);
            this.nudMaxParsingSizeKb.Name = "nudMaxParsingSizeKb";
            this.nudMaxParsingSizeKb.Size = new System.Drawing.Size(78, 20);
            this.nudMaxParsingSizeKb.TabIndex = 8;
            this.nudMaxParsingSizeKb.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nudMaxParsingSizeKb.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudMaxParsingSizeKb.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudMaxParsingSizeKb.ValueChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // grpQuickInfo
            // 
            this.grpQuickInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.grpQuickInfo.Controls.Add(this.chkQuickinfoShowDefinedIn);
            this.grpQuickInfo.Controls.Add(this.chkQuickinfoShowLocation);
            this.grpQuickInfo.Controls.Add(this.chkQuickinfoShowResolvedTypes);
            this.grpQuickInfo.Controls.Add(this.chkQuickinfoResolveStandardTypes);
            this.grpQuickInfo.Location = new System.Drawing.Point(3, 127);
            this.grpQuickInfo.Name = "grpQuickInfo";
            this.grpQuickInfo.Size = new System.Drawing.Size(568, 112);
            this.grpQuickInfo.TabIndex = 1;
            this.grpQuickInfo.TabStop = false;
            this.grpQuickInfo.Text = "Quick Info";
            // 
            // chkQuickinfoShowDefinedIn
            // 
            this.chkQuickinfoShowDefinedIn.AutoSize = true;
            this.chkQuickinfoShowDefinedIn.Location = new System.Drawing.Point(10, 20);
            this.chkQuickinfoShowDefinedIn.Name = "chkQuickinfoShowDefinedIn";
            this.chkQuickinfoShowDefinedIn.Size = new System.Drawing.Size(204, 17);
            this.chkQuickinfoShowDefinedIn.TabIndex = 0;
            this.chkQuickinfoShowDefinedIn.Text = "Show where a symbol is defined";
            this.chkQuickinfoShowDefinedIn.UseVisualStyleBackColor = true;
            this.chkQuickinfoShowDefinedIn.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // chkQuickinfoShowLocation
            // 
            this.chkQuickinfoShowLocation.AutoSize = true;
            this.chkQuickinfoShowLocation.Location = new System.Drawing.Point(10, 43);
            this.chkQuickinfoShowLocation.Name = "chkQuickinfoShowLocation";
            this.chkQuickinfoShowLocation.Size = new System.Drawing.Size(198, 17);
            this.chkQuickinfoShowLocation.TabIndex = 1;
            this.chkQuickinfoShowLocation.Text = "Show the location of a symbol";
            this.chkQuickinfoShowLocation.UseVisualStyleBackColor = true;
            this.chkQuickinfoShowLocation.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // chkQuickinfoShowResolvedTypes
            // 
            this.chkQuickinfoShowResolvedTypes.AutoSize = true;
            this.chkQuickinfoShowResolvedTypes.Location = new System.Drawing.Point(10, 66);
            this.chkQuickinfoShowResolvedTypes.Name = "chkQuickinfoShowResolvedTypes";
            this.chkQuickinfoShowResolvedTypes.Size = new System.Drawing.Size(138, 17);
            this.chkQuickinfoShowResolvedTypes.TabIndex = 2;
            this.chkQuickinfoShowResolvedTypes.Text = "Show resolved types";
            this.chkQuickinfoShowResolvedTypes.UseVisualStyleBackColor = true;
            this.chkQuickinfoShowResolvedTypes.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // chkQuickinfoResolveStandardTypes
            // 
            this.chkQuickinfoResolveStandardTypes.AutoSize = true;
            this.chkQuickinfoResolveStandardTypes.Location = new System.Drawing.Point(10, 89);
            this.chkQuickinfoResolveStandardTypes.Name = "chkQuickinfoResolveStandardTypes";
            this.chkQuickinfoResolveStandardTypes.Size = new System.Drawing.Size(282, 17);
            this.chkQuickinfoResolveStandardTypes.TabIndex = 3;
            this.chkQuickinfoResolveStandardTypes.Text = "Resolve the types of the standard libraries";
            this.chkQuickinfoResolveStandardTypes.UseVisualStyleBackColor = true;
            this.chkQuickinfoResolveStandardTypes.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // grpCodeCompletion
            // 
            this.grpCodeCompletion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.grpCodeCompletion.Controls.Add(this.chkCodeCompletionShowOnKeypress);
            this.grpCodeCompletion.Controls.Add(this.chkCodeCompletionIncludeKeywords);
            this.grpCodeCompletion.Controls.Add(this.chkCodeCompletionIncludeOperators);
            this.grpCodeCompletion.Controls.Add(this.chkCodeCompletionIncludeSnippets);
            this.grpCodeCompletion.Controls.Add(this.chkCodeCompletionIncludeStandardEnums);
            this.grpCodeCompletion.Controls.Add(this.chkCodeCompletionIncludeCharacterEnums);
            this.grpCodeCompletion.Location = new System.Drawing.Point(3, 245);
            this.grpCodeCompletion.Name = "grpCodeCompletion";
            this.grpCodeCompletion.Size = new System.Drawing.Size(568, 112);
            this.grpCodeCompletion.TabIndex = 2;
            this.grpCodeCompletion.TabStop = false;
            this.grpCodeCompletion.Text = "Code Completion";
            // 
            // chkCodeCompletionShowOnKeypress
            // 
            this.chkCodeCompletionShowOnKeypress.AutoSize = true;
            this.chkCodeCompletionShowOnKeypress.Location = new System.Drawing.Point(10, 20);
            this.chkCodeCompletionShowOnKeypress.Name = "chkCodeCompletionShowOnKeypress";
            this.chkCodeCompletionShowOnKeypress.Size = new System.Drawing.Size(180, 17);
            this.chkCodeCompletionShowOnKeypress.TabIndex = 0;
            this.chkCodeCompletionShowOnKeypress.Text = "Show the list while typing";
            this.chkCodeCompletionShowOnKeypress.UseVisualStyleBackColor = true;
            this.chkCodeCompletionShowOnKeypress.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // chkCodeCompletionIncludeKeywords
            // 
            this.chkCodeCompletionIncludeKeywords.AutoSize = true;
            this.chkCodeCompletionIncludeKeywords.Location = new System.Drawing.Point(10, 43);
            this.chkCodeCompletionIncludeKeywords.Name = "chkCodeCompletionIncludeKeywords";
            this.chkCodeCompletionIncludeKeywords.Size = new System.Drawing.Size(120, 17);
            this.chkCodeCompletionIncludeKeywords.TabIndex = 1;
            this.chkCodeCompletionIncludeKeywords.Text = "Include keywords";
            this.chkCodeCompletionIncludeKeywords.UseVisualStyleBackColor = true;
            this.chkCodeCompletionIncludeKeywords.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // chkCodeCompletionIncludeOperators
            // 
            this.chkCodeCompletionIncludeOperators.AutoSize = true;
            this.chkCodeCompletionIncludeOperators.Location = new System.Drawing.Point(10, 66);
            this.chkCodeCompletionIncludeOperators.Name = "chkCodeCompletionIncludeOperators";
            this.chkCodeCompletionIncludeOperators.Size = new System.Drawing.Size(126, 17);
            this.chkCodeCompletionIncludeOperators.TabIndex = 2;
            this.chkCodeCompletionIncludeOperators.Text = "Include operators";
            this.chkCodeCompletionIncludeOperators.UseVisualStyleBackColor = true;
            this.chkCodeCompletionIncludeOperators.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // chkCodeCompletionIncludeSnippets
            // 
            this.chkCodeCompletionIncludeSnippets.AutoSize = true;
            this.chkCodeCompletionIncludeSnippets.Location = new System.Drawing.Point(10, 89);
            this.chkCodeCompletionIncludeSnippets.Name = "chkCodeCompletionIncludeSnippets";
            this.chkCodeCompletionIncludeSnippets.Size = new System.Drawing.Size(120, 17);
            this.chkCodeCompletionIncludeSnippets.TabIndex = 3;
            this.chkCodeCompletionIncludeSnippets.Text = "Include snippets";
            this.chkCodeCompletionIncludeSnippets.UseVisualStyleBackColor = true;
            this.chkCodeCompletionIncludeSnippets.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // chkCodeCompletionIncludeStandardEnums
            // 
            this.chkCodeCompletionIncludeStandardEnums.AutoSize = true;
            this.chkCodeCompletionIncludeStandardEnums.Location = new System.Drawing.Point(300, 43);
            this.chkCodeCompletionIncludeStandardEnums.Name = "chkCodeCompletionIncludeStandardEnums";
            this.chkCodeCompletionIncludeStandardEnums.Size = new System.Drawing.Size(262, 17);
            this.chkCodeCompletionIncludeStandardEnums.TabIndex = 4;
            this.chkCodeCompletionIncludeStandardEnums.Text = "Include enumeration values of the standard libraries";
            this.chkCodeCompletionIncludeStandardEnums.UseVisualStyleBackColor = true;
            this.chkCodeCompletionIncludeStandardEnums.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // chkCodeCompletionIncludeCharacterEnums
            // 
            this.chkCodeCompletionIncludeCharacterEnums.AutoSize = true;
            this.chkCodeCompletionIncludeCharacterEnums.Location = new System.Drawing.Point(300, 66);
            this.chkCodeCompletionIncludeCharacterEnums.Name = "chkCodeCompletionIncludeCharacterEnums";
            this.chkCodeCompletionIncludeCharacterEnums.Size = new System.Drawing.Size(276, 17);
            this.chkCodeCompletionIncludeCharacterEnums.TabIndex = 5;
            this.chkCodeCompletionIncludeCharacterEnums.Text = "Include character literals ('0', '1', ...)";
            this.chkCodeCompletionIncludeCharacterEnums.UseVisualStyleBackColor = true;
            this.chkCodeCompletionIncludeCharacterEnums.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // OptionsGeneral
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpGeneral);
            this.Controls.Add(this.grpQuickInfo);
            this.Controls.Add(this.grpCodeCompletion);
            this.Name = "OptionsGeneral";
            this.Size = new System.Drawing.Size(574, 410);
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxErrorMessages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxParsingSizeKb)).EndInit();
            this.grpGeneral.ResumeLayout(false);
            this.grpGeneral.PerformLayout();
            this.grpQuickInfo.ResumeLayout(false);
            this.grpQuickInfo.PerformLayout();
            this.grpCodeCompletion.ResumeLayout(false);
            this.grpCodeCompletion.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox grpGeneral;
        private System.Windows.Forms.CheckBox chkEnableSystemVerilog;
        private System.Windows.Forms.CheckBox chkEnableQuickSearch;
        private System.Windows.Forms.CheckBox chkSmartIndentation;
        private System.Windows.Forms.CheckBox chkSmartPasting;
        private System.Windows.Forms.Label lblMaxErrorMessages;
        private System.Windows.Forms.NumericUpDown nudMaxErrorMessages;
        private System.Windows.Forms.CheckBox chkIgnoreFileSize;
        private System.Windows.Forms.Label lblMaxParsingSizeKb;
        private System.Windows.Forms.NumericUpDown nudMaxParsingSizeKb;
        private System.Windows.Forms.GroupBox grpQuickInfo;
        private System.Windows.Forms.CheckBox chkQuickinfoShowDefinedIn;
        private System.Windows.Forms.CheckBox chkQuickinfoShowLocation;
        private System.Windows.Forms.CheckBox chkQuickinfoShowResolvedTypes;
        private System.Windows.Forms.CheckBox chkQuickinfoResolveStandardTypes;
        private System.Windows.Forms.GroupBox grpCodeCompletion;
        private System.Windows.Forms.CheckBox chkCodeCompletionShowOnKeypress;
        private System.Windows.Forms.CheckBox chkCodeCompletionIncludeKeywords;
        private System.Windows.Forms.CheckBox chkCodeCompletionIncludeOperators;
        private System.Windows.Forms.CheckBox chkCodeCompletionIncludeSnippets;
        private System.Windows.Forms.CheckBox chkCodeCompletionIncludeStandardEnums;
        private System.Windows.Forms.CheckBox chkCodeCompletionIncludeCharacterEnums;
    }
}
