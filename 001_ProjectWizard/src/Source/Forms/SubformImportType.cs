namespace ProjectWizard.Source.Forms
{
  using System;
  using System.Windows.Forms;

  /// <summary>
  /// Subform of the project wizard for imported projects: the project file to import and the way
  /// its files are added (see <see cref="ImportType"/>).
  /// </summary>
  internal class SubformImportType : UserControl, ISubform
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.Label lblFile;
    private System.Windows.Forms.TextBox txtFile;
    private System.Windows.Forms.Button btnBrowse;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.RadioButton rdoAutomatic;
    private System.Windows.Forms.RadioButton rdoLinkAll;
    private System.Windows.Forms.RadioButton rdoCopyAll;
    private System.Windows.Forms.Label lblDescription;

    /// <summary>
    /// Filter of the file dialog, set by SetProjectType.
    /// </summary>
    private string _filter;

    /// <summary>
    /// Name of this step (displayed on top in summary/error message mode).
    /// </summary>
    public string NameOfStep { get { return "Import Type"; } }

    /// <summary>
    /// Description of this step (displayed on top in summary/error message mode).
    /// </summary>
    public string DescriptionOfStep { get { return "Choose the project file to import and how its files are added."; } }

    /// <summary>
    /// Get the next step to perform.
    /// </summary>
    public WizardStep NextStep { get { return WizardStep.Summary; } }

    /// <summary>
    /// Get the previous step to return to.
    /// </summary>
    public WizardStep PreviousStep { get { return WizardStep.ProjectType; } }

    /// <summary>
    /// Gets the step (used to identify the form).
    /// </summary>
    public WizardStep Step { get { return WizardStep.ImportType; } }

    /// <summary>
    /// If CheckInput returns false, write error message to the summary page.
    /// </summary>
    public string ErrorMessage { get; private set; }

    /// <summary>
    /// Gets the project file to import.
    /// </summary>
    public string PrjFile { get { return txtFile.Text.Trim(); } }

    /// <summary>
    /// Gets the way the files of the imported project are added.
    /// </summary>
    public ImportType PrjImport { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SubformImportType"/> class.
    /// </summary>
    public SubformImportType()
    {
      this.InitializeComponent();

      // As in SubformType, the default choice is set before the handler is attached.
      rdoBtns_CheckedChanged(null, null);
    }

    /// <summary>
    /// Sets the file dialog filter for the project type chosen in the previous step.
    /// </summary>
    /// <param name="type">The project type.</param>
    public void SetProjectType(ProjectType type)
    {
      _filter = (type == ProjectType.Altera)
        ? "Altera Quartus Project (*.qpf, *.qsf)|*.qpf;*.qsf"
        : "Xilinx ISE/Vivado Project (*.xise, *.xpr)|*.xise;*.xpr";
    }

    /// <summary>
    /// A project file must be given; whether it exists and can be read is checked by the creator.
    /// </summary>
    public bool CheckInput()
    {
      ErrorMessage = "";
      if (PrjFile.Length == 0)
      {
        ErrorMessage = "No project file has been specified.";
        return false;
      }
      return true;
    }

    /// <summary>Handles the CheckedChanged event of the rdoBtns control.</summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void rdoBtns_CheckedChanged(object sender, EventArgs e)
    {
      if (rdoAutomatic.Checked)
      {
        PrjImport = ImportType.Automatic;
        lblDescription.Text = "Files inside the project folder are added with their subfolders; the folders of files outside it are added as linked folders.";
      }
      else if (rdoLinkAll.Checked)
      {
        PrjImport = ImportType.LinkAll;
        lblDescription.Text = "All files are linked where they are; no folders are added.";
      }
      else if (rdoCopyAll.Checked)
      {
        PrjImport = ImportType.CopyAll;
        lblDescription.Text = "All files are added as copies; no folders are added.";
      }
    }

    /// <summary>Lets the user pick the project file.</summary>
    private void btnBrowse_Click(object sender, EventArgs e)
    {
      using (OpenFileDialog dialog = new OpenFileDialog())
      {
        dialog.Filter = _filter;
        if (dialog.ShowDialog(this) == DialogResult.OK)
          txtFile.Text = dialog.FileName;
      }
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
      this.lblFile = new System.Windows.Forms.Label();
      this.txtFile = new System.Windows.Forms.TextBox();
      this.btnBrowse = new System.Windows.Forms.Button();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.rdoAutomatic = new System.Windows.Forms.RadioButton();
      this.rdoLinkAll = new System.Windows.Forms.RadioButton();
      this.rdoCopyAll = new System.Windows.Forms.RadioButton();
      this.lblDescription = new System.Windows.Forms.Label();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // lblFile
      // 
      this.lblFile.AutoSize = true;
      this.lblFile.Location = new System.Drawing.Point(3, 9);
      this.lblFile.Name = "lblFile";
      this.lblFile.Size = new System.Drawing.Size(63, 13);
      this.lblFile.TabIndex = 0;
      this.lblFile.Text = "Project file:";
      // 
      // txtFile
      // 
      this.txtFile.Location = new System.Drawing.Point(72, 6);
      this.txtFile.Name = "txtFile";
      this.txtFile.Size = new System.Drawing.Size(384, 20);
      this.txtFile.TabIndex = 1;
      // 
      // btnBrowse
      // 
      this.btnBrowse.Location = new System.Drawing.Point(462, 4);
      this.btnBrowse.Name = "btnBrowse";
      this.btnBrowse.Size = new System.Drawing.Size(75, 23);
      this.btnBrowse.TabIndex = 2;
      this.btnBrowse.Text = "Browse...";
      this.btnBrowse.UseVisualStyleBackColor = true;
      this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.rdoAutomatic);
      this.groupBox1.Controls.Add(this.rdoLinkAll);
      this.groupBox1.Controls.Add(this.rdoCopyAll);
      this.groupBox1.Controls.Add(this.lblDescription);
      this.groupBox1.Location = new System.Drawing.Point(3, 36);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(534, 126);
      this.groupBox1.TabIndex = 3;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Import";
      // 
      // rdoAutomatic
      // 
      this.rdoAutomatic.AutoSize = true;
      this.rdoAutomatic.Checked = true;
      this.rdoAutomatic.Location = new System.Drawing.Point(9, 19);
      this.rdoAutomatic.Name = "rdoAutomatic";
      this.rdoAutomatic.Size = new System.Drawing.Size(72, 17);
      this.rdoAutomatic.TabIndex = 0;
      this.rdoAutomatic.TabStop = true;
      this.rdoAutomatic.Text = "Automatic";
      this.rdoAutomatic.UseVisualStyleBackColor = true;
      this.rdoAutomatic.CheckedChanged += new System.EventHandler(this.rdoBtns_CheckedChanged);
      // 
      // rdoLinkAll
      // 
      this.rdoLinkAll.AutoSize = true;
      this.rdoLinkAll.Location = new System.Drawing.Point(9, 42);
      this.rdoLinkAll.Name = "rdoLinkAll";
      this.rdoLinkAll.Size = new System.Drawing.Size(85, 17);
      this.rdoLinkAll.TabIndex = 1;
      this.rdoLinkAll.Text = "Link all files";
      this.rdoLinkAll.UseVisualStyleBackColor = true;
      this.rdoLinkAll.CheckedChanged += new System.EventHandler(this.rdoBtns_CheckedChanged);
      // 
      // rdoCopyAll
      // 
      this.rdoCopyAll.AutoSize = true;
      this.rdoCopyAll.Location = new System.Drawing.Point(9, 65);
      this.rdoCopyAll.Name = "rdoCopyAll";
      this.rdoCopyAll.Size = new System.Drawing.Size(88, 17);
      this.rdoCopyAll.TabIndex = 2;
      this.rdoCopyAll.Text = "Copy all files";
      this.rdoCopyAll.UseVisualStyleBackColor = true;
      this.rdoCopyAll.CheckedChanged += new System.EventHandler(this.rdoBtns_CheckedChanged);
      // 
      // lblDescription
      // 
      this.lblDescription.Location = new System.Drawing.Point(6, 88);
      this.lblDescription.Name = "lblDescription";
      this.lblDescription.Size = new System.Drawing.Size(522, 32);
      this.lblDescription.TabIndex = 3;
      this.lblDescription.Text = "label1";
      // 
      // SubformImportType
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this.lblFile);
      this.Controls.Add(this.txtFile);
      this.Controls.Add(this.btnBrowse);
      this.Controls.Add(this.groupBox1);
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Name = "SubformImportType";
      this.Size = new System.Drawing.Size(540, 165);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
