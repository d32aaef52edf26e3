namespace ProjectWizard.Source.Forms
{
  using System;
  using System.Windows.Forms;
  using global::ProjectWizard.Source.Creators;

  /// <summary>
  /// Last subform of the project wizard: shows what will be created, or, in error message mode,
  /// why a step did not accept its input.
  /// </summary>
  internal class SubformSummary : UserControl, ISubform
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.TextBox txtSummary;

    /// <summary>
    /// Name of this step (displayed on top in summary/error message mode).
    /// </summary>
    public string NameOfStep { get { return "Summary"; } }

    /// <summary>
    /// Description of this step (displayed on top in summary/error message mode).
    /// </summary>
    public string DescriptionOfStep
    {
      get
      {
        return CheckInput() ? "Check the settings. Finish creates the project."
                            : "The settings cannot be used. Go back to change them, or cancel.";
      }
    }

    /// <summary>
    /// Get the next step to perform.
    /// </summary>
    public WizardStep NextStep { get { return WizardStep.Finished; } }

    /// <summary>
    /// Get the previous step to return to: the step shown before this one, or None when the
    /// basic settings failed (they have no page to return to).
    /// </summary>
    public WizardStep PreviousStep { get; private set; }

    /// <summary>
    /// Gets the step (used to identify the form).
    /// </summary>
    public WizardStep Step { get { return WizardStep.Summary; } }

    /// <summary>
    /// In error message mode, the error of the step that failed.
    /// </summary>
    public string ErrorMessage { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SubformSummary"/> class.
    /// </summary>
    public SubformSummary()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// False in error message mode, so the project cannot be finished.
    /// </summary>
    public bool CheckInput()
    {
      return string.IsNullOrEmpty(ErrorMessage);
    }

    /// <summary>
    /// Shows the settings of all steps and what the creator will put into the project.
    /// </summary>
    public void SetValues(SubformBasics basics, SubformType type, SubformImportType import, ProjectCreator creator)
    {
      ErrorMessage = "";
      PreviousStep = (type.NextStep == WizardStep.ImportType) ? WizardStep.ImportType : WizardStep.ProjectType;

      string nl = Environment.NewLine;
      string text = basics.NameOfStep + nl
                  + "  Project name: " + basics.PrjName + nl
                  + "  Project folder: " + basics.PrjFolder + nl + nl
                  + type.NameOfStep + nl
                  + "  " + type.PrjType.Description() + nl + nl;
      if (type.PrjType.IsImportProject())
      {
        text += import.NameOfStep + nl
              + "  Project file: " + import.PrjFile + nl
              + "  Import: " + import.PrjImport + nl + nl;
      }

      if (!creator.IsCorrect)
      {
        text += "Error: " + creator.ErrorMessage + nl;
      }
      else
      {
        text += "Top-level entity: " + creator.TopLevelEntity + nl;
        if (creator.IsFromTemplate)
          text += "Files (from the template):" + nl;
        else
          text += "Files (" + creator.FilesInsideProject + " inside, " + creator.FilesOutsideProject + " outside the project folder):" + nl;
        foreach (CodeFileInfo info in creator.Files)
        {
          text += "  " + info.IncludePath + (string.IsNullOrEmpty(info.Library) ? "" : " (" + info.Library + ")") + nl;
        }
        foreach (string warning in creator.Warnings)
        {
          text += "Warning: " + warning + nl;
        }
      }
      txtSummary.Text = text;
    }

    /// <summary>
    /// Error message mode: shows the step whose input was not accepted and its message.
    /// </summary>
    public void SetError(ISubform step)
    {
      ErrorMessage = step.ErrorMessage;
      PreviousStep = (step.Step == WizardStep.Basics) ? WizardStep.None : step.Step;

      txtSummary.Text = step.NameOfStep + Environment.NewLine + "  " + step.ErrorMessage + Environment.NewLine;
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
      this.txtSummary = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // txtSummary
      // 
      this.txtSummary.Dock = System.Windows.Forms.DockStyle.Fill;
      this.txtSummary.Location = new System.Drawing.Point(0, 0);
      this.txtSummary.Multiline = true;
      this.txtSummary.Name = "txtSummary";
      this.txtSummary.ReadOnly = true;
      this.txtSummary.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.txtSummary.Size = new System.Drawing.Size(540, 165);
      this.txtSummary.TabIndex = 0;
      this.txtSummary.WordWrap = false;
      // 
      // SubformSummary
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this.txtSummary);
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Name = "SubformSummary";
      this.Size = new System.Drawing.Size(540, 165);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
