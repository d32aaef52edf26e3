using System;
using System.Collections.Generic;
using System.Diagnostics;
using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;

using ProjectWizard.Source;
using ProjectWizard.Source.Forms;

namespace ProjectWizard
{
    using Source.Creators;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Wizard class for VxP projects.
    /// A v3s file is created after the wizard has been run.
    /// </summary>
    internal class ProjectWizard : IWizard
    {
        /// <summary>
        /// Lets the Visual Studio main window own the dialog, so it stays modal over the IDE and in
        /// front of it.
        /// </summary>
        private class Win32WindowWrapper : IWin32Window
        {
            private readonly DTE _dte;

            public Win32WindowWrapper (DTE dte) { _dte = dte; }
            /// <summary>
            /// HWnd is read on every access, so the handle follows the main window at the moment
            /// the dialog is shown.
            /// </summary>
            public IntPtr Handle { get { return _dte.MainWindow.HWnd; } }
        }

        private DTE _dte;
        private FormMain _form;

        // for some reason, the item was created, it is reported. modify this code to stop it being added.
        bool IWizard.ShouldAddProjectItem(string filePath)
        {
            // When RunStarted got no DTE the form is never built, and then no template file is
            // added at all.
            if (_form != null)
            {
                if (_form.Creator is HelloWorldCreator)
                {
                    // Only files listed for the chosen creator are added; any other creator kind
                    // also falls through to false.
                    return (HelloWorldCreator.FILES.Contains( filePath ));
                }
                else if (_form.Creator is  SampleCreator)
                {
                    return (SampleCreator.FILES.Contains(filePath));
                }
            }
            
            // Default is to add nothing, so a new creator type must be given its own branch here
            // or its files are dropped.
            return false;
        }

        /// <summary>
        /// The items are generated. useful to determine whether to open the files or not.
        /// </summary>
        /// <param name="projectItem"></param>
        void IWizard.BeforeOpeningFile(ProjectItem projectItem)
        {
        }

        /// <summary>
        /// Finished generated the item.
        /// </summary>
        /// <param name="projectItem">The item generated.</param>
        void IWizard.ProjectItemFinishedGenerating(ProjectItem projectItem)
        {
        }

        /// <summary>
        /// The 'OK' button was pressed.
        /// </summary>
        void IWizard.RunFinished()
        {
        }

        /// <summary>
        /// The project creation has completed.
        /// </summary>
        /// <param name="project">The project created.</param>
        void IWizard.ProjectFinishedGenerating(Project project)
        {
        }
        
        /// <summary>
        /// Starts the wizard. displays the form.
        /// </summary>
        /// <param name="automationObject">The DTE automation object.</param>
        /// <param name="replacementsDictionary">The project info dictionary.</param>
        /// <param name="runKind">Indication of whether the new project already exists or needs to be finalised.</param>
        /// <param name="customParams">If vsWizardChooseItems is added to the vstemplate, these are the results.</param>
        void IWizard.RunStarted(object automationObject,
                                   Dictionary<string, string> replacementsDictionary,
                                   WizardRunKind runKind, object[] customParams)
        {
            _dte = automationObject as DTE;
            // Helper keeps these in static fields, so a later wizard run in the same process
            // overwrites them; the relative paths written into the project depend on ProjectFolder
            // being set here first.
            Helper.Replacements = replacementsDictionary;
            // Throws KeyNotFoundException if the template host does not supply this key.
            Helper.ProjectFolder = replacementsDictionary["$destinationdirectory$"];

            if (_dte != null)
            {
                _form = new FormMain(_dte, replacementsDictionary);


                // Centres the dialog on the IDE window, e.g. a 1000 wide window at Left 100 and a
                // 400 wide form give X = 100 + 500 - 200 = 400.
                _form.Location = new System.Drawing.Point(_dte.MainWindow.Left + _dte.MainWindow.Width/2 - _form.Width/2,
                                    _dte.MainWindow.Top + _dte.MainWindow.Height/2 - _form.Height/2);

                try
                {
                    if (_form.ShowDialog(new Win32WindowWrapper(_dte)) != DialogResult.OK)
                    {
                        // Cancelling the dialog throws this exception, which backs out project
                        // creation.
                        throw new WizardBackoutException();
                    }

                    // A bad choice is reported first and then backs out the same way as a cancel,
                    // so no project is generated.
                    if (!_form.Creator.IsCorrect)
                    {
                        MessageBox.Show(_form.Creator.ErrorMessage, @"Project Creation Error", MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                        throw new WizardBackoutException();
                    }
                    // The generated Content and Folder entries replace $items$ in the project
                    // template.
                    replacementsDictionary[@"$items$"] = _form.Creator.ToV3sProjString();
                }
                catch (Exception)
                {
                    // Rethrows unchanged so the back-out exception reaches the template wizard.
                    throw;
                }
            }
        }


        #region Simple outut to debug build
        /// <summary>
        /// Calls are removed from non-DEBUG builds entirely, arguments included.
        /// </summary>
        [Conditional("DEBUG")]
        private void DebugOutput(Dictionary<string, string> replacementsDictionary, object[] customParams)
        {
            Debug.WriteLine("Wizard Data received:");
            foreach (object o in customParams)
                Debug.WriteLine(" Value: " + o.ToString());

            foreach (KeyValuePair<string, string> pair in replacementsDictionary)
            {
                Debug.WriteLine("  Key: " + pair.Key + " Value: " + pair.Value);
            }
        }
        #endregion





        /// <summary>
        /// Deletes the destination folder recursively, then its parent too when the two share a
        /// name and the parent is left empty.
        /// </summary>
        private void RemoveProjectDirectory()
        {
            // the extra blank is added by the TemplateWizard to add a separation - strip it off.
            var p = Helper.Replacements[@"$destinationdirectory$"].TrimEnd( Path.DirectorySeparatorChar);

            if (Directory.Exists( p ))
            {
                Directory.Delete(p, true);

                var numLevels = p.Split(Path.DirectorySeparatorChar);

                if (numLevels.Length > 1) // remove empty paths
                {
                    var last = numLevels[numLevels.Length - 1];
                    var secondLast = numLevels[numLevels.Length - 2];

                    // Handles layouts such as C:\Work\Demo\Demo, where the parent C:\Work\Demo is
                    // removed once empty.
                    if (last == secondLast)
                    {
                        var prevPath = p.Substring(0, p.LastIndexOf(Path.DirectorySeparatorChar));

                        if (Directory.GetFiles(prevPath).Length == 0
                            && Directory.GetDirectories(prevPath).Length == 0)
                        {
                            Directory.Delete(prevPath);
                        }
                    }
                }
            }
        }
        #region Constructor
        public ProjectWizard()
        {
        }
        #endregion
    }
}
