namespace ProjectWizard.Source.Forms
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using global::ProjectWizard.Source.Creators;

  /// <summary>
  /// The window of the project wizard. It steps through Basics, ProjectType, ImportType (imported
  /// projects only) and Summary, showing one subform at a time, and on the way to the summary
  /// builds the <see cref="Creator"/> for the chosen project type.
  /// </summary>
  internal class FormMain : Form
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.Panel pnlHeader;
    private System.Windows.Forms.Label lblStepName;
    private System.Windows.Forms.Label lblStepDescription;
    private System.Windows.Forms.Panel pnlSubform;
    private System.Windows.Forms.Button btnBack;
    private System.Windows.Forms.Button btnNext;
    private System.Windows.Forms.Button btnFinish;
    private System.Windows.Forms.Button btnCancel;

    private readonly SubformBasics _basics = new SubformBasics();
    private readonly SubformType _type = new SubformType();
    private readonly SubformImportType _import = new SubformImportType();
    private readonly SubformSummary _summary = new SubformSummary();

    /// <summary>
    /// The subform shown at the moment.
    /// </summary>
    private ISubform _current;

    /// <summary>
    /// File names are compared without case, as the Windows file system does.
    /// </summary>
    // Mono's file system on Unix keeps case, so there paths are not lowercased.
    public static bool CaseInsensitive { get { return Environment.OSVersion.Platform != PlatformID.Unix; } }

    /// <summary>
    /// Gets the creator of the project, set when the summary is reached.
    /// </summary>
    public ProjectCreator Creator { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="FormMain"/> class.
    /// </summary>
    /// <param name="dte">The DTE automation object of the IDE running the wizard.</param>
    /// <param name="replacements">The wizard's dictionary of replacement parameters.</param>
    public FormMain(EnvDTE.DTE dte, Dictionary<string, string> replacements)
    {
      this.InitializeComponent();

      // The basic settings have no page: when they are not acceptable the wizard opens on the
      // summary page in error message mode, and the project can only be cancelled.
      _basics.SetValues(replacements);
      if (_basics.CheckInput())
        ShowStep(WizardStep.ProjectType);
      else
        ShowError(_basics);
    }

    /// <summary>
    /// Returns the subform of the given step.
    /// </summary>
    private ISubform GetSubform(WizardStep step)
    {
      switch (step)
      {
        case WizardStep.ProjectType: return _type;
        case WizardStep.ImportType: return _import;
        case WizardStep.Summary: return _summary;
      }
      return _basics;
    }

    /// <summary>
    /// Shows the subform of the given step; on the way to the summary the creator is built.
    /// </summary>
    private void ShowStep(WizardStep step)
    {
      if (step == WizardStep.ImportType)
      {
        _import.SetProjectType(_type.PrjType);
      }
      else if (step == WizardStep.Summary)
      {
        CreateCreator();
        _summary.SetValues(_basics, _type, _import, Creator);
      }
      ShowSubform(GetSubform(step));
    }

    /// <summary>
    /// Shows the summary page in error message mode for a step whose input was not accepted.
    /// </summary>
    private void ShowError(ISubform step)
    {
      _summary.SetError(step);
      ShowSubform(_summary);
    }

    /// <summary>
    /// Puts the subform into the window, and sets the header and the buttons for it.
    /// </summary>
    private void ShowSubform(ISubform subform)
    {
      _current = subform;
      pnlSubform.Controls.Clear();
      ((Control)_current).Dock = DockStyle.Fill;
      pnlSubform.Controls.Add((Control)_current);

      lblStepName.Text = _current.NameOfStep;
      lblStepDescription.Text = _current.DescriptionOfStep;
      btnBack.Enabled = _current.PreviousStep != WizardStep.None;
      btnNext.Enabled = _current.NextStep != WizardStep.Finished;
      btnFinish.Enabled = _current.NextStep == WizardStep.Finished && _current.CheckInput();
    }

    /// <summary>
    /// Creates the project creator for the chosen project type. A project file that exists but
    /// cannot be read gives a creator that is not correct, with the reason as its error message.
    /// </summary>
    private void CreateCreator()
    {
      string folder = _basics.PrjFolder;
      try
      {
        switch (_type.PrjType)
        {
          case ProjectType.HelloWorld: Creator = new HelloWorldCreator(folder); break;
          case ProjectType.Sample: Creator = new SampleCreator(folder); break;
          case ProjectType.Altera: Creator = new AlteraCreator(_import.PrjFile, folder, _import.PrjImport); break;
          case ProjectType.Xilinx: Creator = new XilinxCreator(_import.PrjFile, folder, _import.PrjImport); break;
          case ProjectType.FileSystem: Creator = new FileSystemCreator(folder); break;
          default: Creator = new EmptyProjectCreator(folder); break;
        }
      }
      catch (Exception ex)
      {
        Creator = new EmptyProjectCreator(folder);
        Creator.Fail("The project file could not be read. " + ex.Message);
      }
    }

    private void btnBack_Click(object sender, EventArgs e)
    {
      ShowStep(_current.PreviousStep);
    }

    private void btnNext_Click(object sender, EventArgs e)
    {
      if (_current.CheckInput())
        ShowStep(_current.NextStep);
      else
        ShowError(_current);
    }

    private void btnFinish_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.OK;
      this.Close();
    }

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

    /// <summary>
    /// Required method for Designer support.
    /// </summary>
    private void InitializeComponent()
    {
      this.pnlHeader = new System.Windows.Forms.Panel();
      this.lblStepName = new System.Windows.Forms.Label();
      this.lblStepDescription = new System.Windows.Forms.Label();
      this.pnlSubform = new System.Windows.Forms.Panel();
      this.btnBack = new System.Windows.Forms.Button();
      this.btnNext = new System.Windows.Forms.Button();
      this.btnFinish = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.pnlHeader.SuspendLayout();
      this.SuspendLayout();
      // 
      // pnlHeader
      // 
      this.pnlHeader.BackColor = System.Drawing.SystemColors.Window;
      this.pnlHeader.Controls.Add(this.lblStepName);
      this.pnlHeader.Controls.Add(this.lblStepDescription);
      this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlHeader.Location = new System.Drawing.Point(0, 0);
      this.pnlHeader.Name = "pnlHeader";
      this.pnlHeader.Size = new System.Drawing.Size(564, 52);
      this.pnlHeader.TabIndex = 0;
      // 
      // lblStepName
      // 
      this.lblStepName.AutoSize = true;
      this.lblStepName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblStepName.Location = new System.Drawing.Point(12, 9);
      this.lblStepName.Name = "lblStepName";
      this.lblStepName.Size = new System.Drawing.Size(0, 13);
      this.lblStepName.TabIndex = 0;
      // 
      // lblStepDescription
      // 
      this.lblStepDescription.Location = new System.Drawing.Point(24, 27);
      this.lblStepDescription.Name = "lblStepDescription";
      this.lblStepDescription.Size = new System.Drawing.Size(528, 22);
      this.lblStepDescription.TabIndex = 1;
      // 
      // pnlSubform
      // 
      this.pnlSubform.Location = new System.Drawing.Point(12, 60);
      this.pnlSubform.Name = "pnlSubform";
      this.pnlSubform.Size = new System.Drawing.Size(540, 165);
      this.pnlSubform.TabIndex = 1;
      // 
      // btnBack
      // 
      this.btnBack.Location = new System.Drawing.Point(234, 237);
      this.btnBack.Name = "btnBack";
      this.btnBack.Size = new System.Drawing.Size(75, 23);
      this.btnBack.TabIndex = 2;
      this.btnBack.Text = "< Back";
      this.btnBack.UseVisualStyleBackColor = true;
      this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
      // 
      // btnNext
      // 
      this.btnNext.Location = new System.Drawing.Point(315, 237);
      this.btnNext.Name = "btnNext";
      this.btnNext.Size = new System.Drawing.Size(75, 23);
      this.btnNext.TabIndex = 3;
      this.btnNext.Text = "Next >";
      this.btnNext.UseVisualStyleBackColor = true;
      this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
      // 
      // btnFinish
      // 
      this.btnFinish.Location = new System.Drawing.Point(396, 237);
      this.btnFinish.Name = "btnFinish";
      this.btnFinish.Size = new System.Drawing.Size(75, 23);
      this.btnFinish.TabIndex = 4;
      this.btnFinish.Text = "Finish";
      this.btnFinish.UseVisualStyleBackColor = true;
      this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(477, 237);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 5;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // FormMain
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(564, 272);
      this.Controls.Add(this.pnlHeader);
      this.Controls.Add(this.pnlSubform);
      this.Controls.Add(this.btnBack);
      this.Controls.Add(this.btnNext);
      this.Controls.Add(this.btnFinish);
      this.Controls.Add(this.btnCancel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormMain";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "New Project Wizard";
      this.pnlHeader.ResumeLayout(false);
      this.pnlHeader.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
