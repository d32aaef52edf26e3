// Stand-in for Visual Studio's template wizard interface (Microsoft.VisualStudio.TemplateWizardInterface):
// IWizard, WizardRunKind and WizardBackoutException, with only the members ProjectWizard.cs uses.
// No package registry serves the real assembly; in Visual Studio the real one is loaded instead.
using System;
using System.Collections.Generic;
using EnvDTE;

namespace Microsoft.VisualStudio.TemplateWizard
{
    /// <summary>
    /// A custom wizard that Visual Studio runs while it creates a project or item from a template.
    /// </summary>
    public interface IWizard
    {
        /// <summary>
        /// Called before the template's files are created, with the replacement parameters.
        /// </summary>
        void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary,
                        WizardRunKind runKind, object[] customParams);

        /// <summary>
        /// Called for each file of the template; false leaves the file out of the project.
        /// </summary>
        bool ShouldAddProjectItem(string filePath);

        /// <summary>
        /// Called when a project has been created from the template.
        /// </summary>
        void ProjectFinishedGenerating(Project project);

        /// <summary>
        /// Called when a project item has been created from the template.
        /// </summary>
        void ProjectItemFinishedGenerating(ProjectItem projectItem);

        /// <summary>
        /// Called before a created project item is opened in an editor.
        /// </summary>
        void BeforeOpeningFile(ProjectItem projectItem);

        /// <summary>
        /// Called after all tasks of the template have run.
        /// </summary>
        void RunFinished();
    }

    /// <summary>
    /// How the template is being run.
    /// </summary>
    public enum WizardRunKind
    {
        /// <summary>A project template is run.</summary>
        AsNewProject = 2,
    }

    /// <summary>
    /// Thrown by a wizard to cancel the template and undo what was created so far.
    /// </summary>
    public class WizardBackoutException : Exception
    {
        /// <summary>
        /// Creates the exception with the default message.
        /// </summary>
        public WizardBackoutException()
        {
        }
    }
}
