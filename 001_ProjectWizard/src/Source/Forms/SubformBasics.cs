using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio.TemplateWizard;

namespace ProjectWizard.Source.Forms
{
    /// <summary>
    /// This wizard step has no visual presence. It actually sets some basic variables
    /// for the project, namely its name and folder. All other wizard steps rely on the
    /// settings made here.
    /// </summary>
    internal class SubformBasics : UserControl, ISubform
    {
        /// <summary>
        /// Stays false until SetValues runs, so CheckInput can fail on a step whose values were
        /// never supplied.
        /// </summary>
        private bool _valuesSet = false;
        private System.ComponentModel.IContainer components;
        public string NameOfStep
        {
            get { return "Basic Settings"; }
        }
        public string DescriptionOfStep
        {
            get { return "No visual representation"; }
        }
        public WizardStep NextStep
        {
            // Both neighbours are None because this step never shows a page of its own.
            get { return WizardStep.None; }
        }
        public WizardStep PreviousStep
        {
            get { return WizardStep.None; }
        }
        public WizardStep Step
        {
            get { return WizardStep.Basics; }
        }
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Check the value entered or selected. Return false, if something is wrong with it. Use the
        /// ErrorMessage property to provide related information to the user. 
        /// </summary>
        public bool CheckInput()
        {
            ErrorMessage = "";

            // Without this guard, a null PrjName would reach the FileInfo constructor and surface
            // only as a misleading invalid-name message.
            if (!_valuesSet)
            {
                ErrorMessage = "Internal Error. Values have not been set";
                return false;
            }

            // Ensure the project name is a valid one first.
            try
            {
                // The FileInfo constructor throws on names it cannot form a path from, such as
                // those with invalid path characters or an empty string, so a missing name is also
                // rejected here.
                new FileInfo(PrjName);
            }
            catch
            {
                ErrorMessage = "The specified project name is invalid. Please notice that it must be a valid filename, thus certain characters (<>:\"\\/|?*) are forbidden.";
                return false;
            }
            // Second, determine whether the destination folder actually exists.
            if (!System.IO.Directory.Exists(PrjFolder))
            {
                ErrorMessage = "The specified folder path does not exist.";
                return false;
            }
            return true;
        }
        public string PrjName { get; private set; }
        public string PrjFolder { get; private set; }

        /// <summary>
        /// Default (minimal) constructor for embedding into the designer. 
        /// </summary>
        public SubformBasics()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the actual values of the options from the wizard's replacement parameters.
        /// Missing entries are set to an empty string.
        /// </summary>
        /// <param name="dict">The wizard's dictionary of replacement parameters.</param>
        public void SetValues(Dictionary<string, string> dict)
        {
            // Set before the lookups, so even a dictionary lacking both keys counts as set, and
            // CheckInput then rejects the empty values.
            _valuesSet = true;

            try
            {
                // A missing key throws KeyNotFoundException; the catch turns it into an empty
                // string.
                PrjName = dict["$projectname$"];
            }
            catch
            {
                PrjName = "";
            }

            try
            {
                // An empty folder is reported as nonexistent, because Directory.Exists returns
                // false for it.
                PrjFolder = dict["$destinationdirectory$"];
            }
            catch
            {
                PrjFolder = "";
            }
        }

        /// <summary>
        /// Clean resources.
        /// </summary>
        /// <param name="disposing">If true, actually perform the action.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container may be null when the designer added nothing to it.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Initialize form components just on construction.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SubformBasics";
            this.Size = new System.Drawing.Size(288, 91);

            this.ResumeLayout(false);
        }

    }
}
