/*
 * Shows the project-type step of the wizard: six radio buttons pick what kind of project to
 * create, and the choice is kept in PrjType with a matching text in the description label. All six
 * buttons share one CheckedChanged handler, which is also run once from the constructor so that
 * PrjType and the label match the button checked by default. The wizard then reads NextStep, which
 * sends template-style choices straight to the summary and import choices on to the import-type
 * step. PreviousStep is None, so the wizard has no earlier step to return to.
 */
namespace ProjectWizard.Source.Forms
{
  using System;
  using System.Linq;
  using System.Windows.Forms;

  /// <summary>
  /// First subform of the project wizard.
  /// </summary>
  internal class SubformType : UserControl, ISubform
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Frames the description label and the info picture, and sits below the grid of radio buttons.
    /// </summary>
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Label lblDescription;
    /// <summary>
    /// All six radio buttons are placed in tableLayoutPanel2, a shared parent, so checking one
    /// clears the others; each one is wired to rdoBtns_CheckedChanged.
    /// </summary>
    private System.Windows.Forms.RadioButton rdoEmpty;
    private System.Windows.Forms.RadioButton rdoHelloWorld;
    private System.Windows.Forms.RadioButton rdoSample;
    private System.Windows.Forms.RadioButton rdoAltera;
    private System.Windows.Forms.RadioButton rdoXilinx;
    private System.Windows.Forms.RadioButton rdoFileSystem;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;

    /// <summary>
    /// Name of this step (displayed on top in summary/error message mode).
    /// </summary>
    /// <value>
    /// The name of this step.
    /// </value>
    public string NameOfStep { get { return "Project Type"; } }

    /// <summary>
    /// Description of this step (displayed on top in summary/error message mode).
    /// </summary>
    /// <value>
    /// The brief description of this step.
    /// </value>
    public string DescriptionOfStep { get { return "Define project project type."; } }

    /// <summary>
    /// Get the next step to perform.
    /// </summary>
    /// <value>
    /// The next step.
    /// </value>
    public WizardStep NextStep
    {
      get
      {
        // Empty, HelloWorld and Sample need no existing source location, so they go straight to
        // the summary. Xilinx, Altera and FileSystem go to the import-type step first.
        switch (PrjType)
        {
          case ProjectType.Empty:
          case ProjectType.HelloWorld:
          case ProjectType.Sample:
            return WizardStep.Summary;

          case ProjectType.Xilinx:
          case ProjectType.Altera:
          case ProjectType.FileSystem:
            return WizardStep.ImportType;
        }
        // Fallback for any PrjType value not listed in the switch.
        return WizardStep.Summary;
      }
    }

    /// <summary>
    /// Get the previous step to return to.
    /// </summary>
    /// <value>
    /// The previous step.
    /// </value>
    public WizardStep PreviousStep
    {
      get
      {
        // None marks this as the first step of the wizard.
        return WizardStep.None;
      }
    }

    /// <summary>
    /// Gets the step (used to identify the form).
    /// </summary>
    /// <value>
    /// The step.
    /// </value>
    public WizardStep Step
    {
      get
      {
        return WizardStep.ProjectType;
      }
    }

    /// <summary>
    /// If CheckInput returns false, write error message to the summary page.
    /// </summary>
    /// <value>
    /// The error message.
    /// </value>
    public string ErrorMessage { get; private set; }

    /// <summary>Gets the type of the project.
    /// </summary>
    /// <value>The type of the project.</value>
    public ProjectType PrjType { get; private set; }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="SubformType"/> class.
    /// </summary>
    public SubformType()
    {
      this.InitializeComponent();

      // The handler ignores sender and e, so nulls are enough here. Without this call, PrjType
      // would not match the default checked button (rdoEmpty), and the label would keep its
      // designer text "label1".
      rdoBtns_CheckedChanged(null, null);
    }

    /// <summary>
    /// Checks the input of all text fields and provide texts for error messages, if needed.
    /// </summary>
    /// <returns></returns>
    public bool CheckInput()
    {
      // Any selection is accepted, so ErrorMessage is never set by this step.
      return true;
    }

    /// <summary>Handles the CheckedChanged event of the rdoBtns control.</summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void rdoBtns_CheckedChanged(object sender, EventArgs e)
    {
      // CheckedChanged fires both on the button that loses the check and on the one that gains it.
      // The handler reads the current Checked states rather than the sender, so both calls end
      // with the newly checked button's values. If no button is checked, PrjType and the text keep
      // their previous values.
      if (rdoEmpty.Checked) 
      {
        PrjType = ProjectType.Empty;
        lblDescription.Text = "Creates an empty project. The project does not contain any initial files or folders.";
      }
      else if (rdoHelloWorld.Checked)
      {
        PrjType = ProjectType.HelloWorld;
        lblDescription.Text = "Creates a very simple 'Hello World' project, consisting of a single file (with a basic VHDL-code frame).";
      }
      else if (rdoSample.Checked)
      {
        PrjType = ProjectType.Sample;
        lblDescription.Text = "Creates a sample project which can either be used for evaluation or as foundation for a custom project. Contains the main VHDL file and a separate library file.";
      }
      else if (rdoAltera.Checked)
      {
        PrjType = ProjectType.Altera;
        lblDescription.Text = "Creates a new project from an existing Altera Quartus project. All references VHD files, library associations, and the top-level entity name are imported.";
      }
      else if (rdoXilinx.Checked)
      {
        PrjType = ProjectType.Xilinx;
        lblDescription.Text = "Creates a new project from an exisintg Xilinx ISE (.ise, .xise) or Vivado (.xpr) project. All references VHD files, library associations, and the top-level entity name are imported.";
      }
      else if (rdoFileSystem.Checked)
      {
        PrjType = ProjectType.FileSystem;
        lblDescription.Text = "Creates a new project from a specific location on the (local) file system. In the next step, you choose a directory, and the wizard imports all VHD file found at this location.";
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
      // The base call disposes the child controls created in InitializeComponent.
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support.
    /// </summary>
    private void InitializeComponent()
    {
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
      this.lblDescription = new System.Windows.Forms.Label();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.rdoEmpty = new System.Windows.Forms.RadioButton();
      this.rdoHelloWorld = new System.Windows.Forms.RadioButton();
      this.rdoSample = new System.Windows.Forms.RadioButton();
      this.rdoAltera = new System.Windows.Forms.RadioButton();
      this.rdoXilinx = new System.Windows.Forms.RadioButton();
      this.rdoFileSystem = new System.Windows.Forms.RadioButton();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
      this.groupBox1.SuspendLayout();
      this.tableLayoutPanel3.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.tableLayoutPanel1.SuspendLayout();
      this.tableLayoutPanel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBox1
      // 
      this.groupBox1.AutoSize = true;
      this.groupBox1.Controls.Add(this.tableLayoutPanel3);
      this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.groupBox1.Location = new System.Drawing.Point(3, 78);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(534, 84);
      this.groupBox1.TabIndex = 0;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Description";
      // 
      // tableLayoutPanel3
      // 
      this.tableLayoutPanel3.AutoSize = true;
      this.tableLayoutPanel3.ColumnCount = 2;
      this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanel3.Controls.Add(this.lblDescription, 1, 0);
      this.tableLayoutPanel3.Controls.Add(this.pictureBox1, 0, 0);
      this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 16);
      this.tableLayoutPanel3.Name = "tableLayoutPanel3";
      this.tableLayoutPanel3.RowCount = 1;
      this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel3.Size = new System.Drawing.Size(528, 65);
      this.tableLayoutPanel3.TabIndex = 0;
      // 
      // lblDescription
      // 
      this.lblDescription.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblDescription.Location = new System.Drawing.Point(74, 0);
      this.lblDescription.Name = "lblDescription";
      this.lblDescription.Size = new System.Drawing.Size(451, 65);
      this.lblDescription.TabIndex = 0;
      this.lblDescription.Text = "label1";
      this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // pictureBox1
      // 
      this.pictureBox1.Image = global::ProjectWizard.Properties.Resources.info;
      this.pictureBox1.Location = new System.Drawing.Point(3, 3);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(65, 58);
      this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
      this.pictureBox1.TabIndex = 1;
      this.pictureBox1.TabStop = false;
      // 
      // rdoEmpty
      // 
      this.rdoEmpty.AutoSize = true;
      this.rdoEmpty.Checked = true;
      this.rdoEmpty.Dock = System.Windows.Forms.DockStyle.Fill;
      this.rdoEmpty.Location = new System.Drawing.Point(3, 3);
      this.rdoEmpty.Name = "rdoEmpty";
      this.rdoEmpty.Size = new System.Drawing.Size(261, 17);
      this.rdoEmpty.TabIndex = 1;
      this.rdoEmpty.TabStop = true;
      this.rdoEmpty.Text = "Empty Project";
      this.rdoEmpty.UseVisualStyleBackColor = true;
      this.rdoEmpty.CheckedChanged += new System.EventHandler(this.rdoBtns_CheckedChanged);
      // 
      // rdoHelloWorld
      // 
      this.rdoHelloWorld.AutoSize = true;
      this.rdoHelloWorld.Dock = System.Windows.Forms.DockStyle.Fill;
      this.rdoHelloWorld.Location = new System.Drawing.Point(3, 26);
      this.rdoHelloWorld.Name = "rdoHelloWorld";
      this.rdoHelloWorld.Size = new System.Drawing.Size(261, 17);
      this.rdoHelloWorld.TabIndex = 2;
      this.rdoHelloWorld.Text = "'Hello World' Project";
      this.rdoHelloWorld.UseVisualStyleBackColor = true;
      this.rdoHelloWorld.CheckedChanged += new System.EventHandler(this.rdoBtns_CheckedChanged);
      // 
      // rdoSample
      // 
      this.rdoSample.AutoSize = true;
      this.rdoSample.Dock = System.Windows.Forms.DockStyle.Fill;
      this.rdoSample.Location = new System.Drawing.Point(3, 49);
      this.rdoSample.Name = "rdoSample";
      this.rdoSample.Size = new System.Drawing.Size(261, 17);
      this.rdoSample.TabIndex = 3;
      this.rdoSample.Text = "Sample Project";
      this.rdoSample.UseVisualStyleBackColor = true;
      this.rdoSample.CheckedChanged += new System.EventHandler(this.rdoBtns_CheckedChanged);
      // 
      // rdoAltera
      // 
      this.rdoAltera.AutoSize = true;
      this.rdoAltera.Dock = System.Windows.Forms.DockStyle.Fill;
      this.rdoAltera.Location = new System.Drawing.Point(270, 3);
      this.rdoAltera.Name = "rdoAltera";
      this.rdoAltera.Size = new System.Drawing.Size(261, 17);
      this.rdoAltera.TabIndex = 4;
      this.rdoAltera.Text = "Import Altera Quartus Project";
      this.rdoAltera.UseVisualStyleBackColor = true;
      this.rdoAltera.CheckedChanged += new System.EventHandler(this.rdoBtns_CheckedChanged);
      // 
      // rdoXilinx
      // 
      this.rdoXilinx.AutoSize = true;
      this.rdoXilinx.Dock = System.Windows.Forms.DockStyle.Fill;
      this.rdoXilinx.Location = new System.Drawing.Point(270, 26);
      this.rdoXilinx.Name = "rdoXilinx";
      this.rdoXilinx.Size = new System.Drawing.Size(261, 17);
      this.rdoXilinx.TabIndex = 5;
      this.rdoXilinx.Text = "Import Xilinx Project (ISE, Vivado)";
      this.rdoXilinx.UseVisualStyleBackColor = true;
      this.rdoXilinx.CheckedChanged += new System.EventHandler(this.rdoBtns_CheckedChanged);
      // 
      // rdoFileSystem
      // 
      this.rdoFileSystem.AutoSize = true;
      this.rdoFileSystem.Dock = System.Windows.Forms.DockStyle.Fill;
      this.rdoFileSystem.Enabled = false;
      this.rdoFileSystem.Location = new System.Drawing.Point(270, 49);
      this.rdoFileSystem.Name = "rdoFileSystem";
      this.rdoFileSystem.Size = new System.Drawing.Size(261, 17);
      this.rdoFileSystem.TabIndex = 6;
      this.rdoFileSystem.Text = "Import from File System";
      this.rdoFileSystem.UseVisualStyleBackColor = true;
      this.rdoFileSystem.CheckedChanged += new System.EventHandler(this.rdoBtns_CheckedChanged);
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.AutoSize = true;
      this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableLayoutPanel1.ColumnCount = 1;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 1);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 2;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel1.Size = new System.Drawing.Size(540, 165);
      this.tableLayoutPanel1.TabIndex = 7;
      // 
      // tableLayoutPanel2
      // 
      this.tableLayoutPanel2.AutoSize = true;
      this.tableLayoutPanel2.ColumnCount = 2;
      this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tableLayoutPanel2.Controls.Add(this.rdoEmpty, 0, 0);
      this.tableLayoutPanel2.Controls.Add(this.rdoFileSystem, 1, 2);
      this.tableLayoutPanel2.Controls.Add(this.rdoXilinx, 1, 1);
      this.tableLayoutPanel2.Controls.Add(this.rdoHelloWorld, 0, 1);
      this.tableLayoutPanel2.Controls.Add(this.rdoSample, 0, 2);
      this.tableLayoutPanel2.Controls.Add(this.rdoAltera, 1, 0);
      this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
      this.tableLayoutPanel2.Name = "tableLayoutPanel2";
      this.tableLayoutPanel2.RowCount = 3;
      this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel2.Size = new System.Drawing.Size(534, 69);
      this.tableLayoutPanel2.TabIndex = 0;
      // 
      // SubformType
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.AutoSize = true;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.Controls.Add(this.tableLayoutPanel1);
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Name = "SubformType";
      this.Size = new System.Drawing.Size(540, 165);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.tableLayoutPanel3.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.tableLayoutPanel2.ResumeLayout(false);
      this.tableLayoutPanel2.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
