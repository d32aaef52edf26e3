namespace Dravotro.Common.MPF.Automation.VSProject {
    using System;
    using System.Runtime.InteropServices;

    using EnvDTE;
    using VSLangProj;
    
    /// <summary>
    /// Defines the Automation object that corresponds to an code file.  This class allows
    /// manipulation of a code file through an automation API.
    /// </summary>
    /// <remarks>Overridden methods should not call base first</remarks>
    [ComVisible(true), CLSCompliant(false)]
    public class OAVSProjectItem : VSProjectItem {
        #region fields
        private FileNode fileNode;
        #endregion

        #region constructors
        public OAVSProjectItem(FileNode fileNode) {
            // Assigned through the property so the setter's path is used from the start. fileNode
            // is never checked for null.
            this.FileNode = fileNode;
        }
        #endregion

        #region virtual properties

        public virtual EnvDTE.Project ContainingProject {
            get {
                // Goes through the owning project manager, not the file node itself.
                return fileNode.ProjectMgr.GetAutomationObject() as EnvDTE.Project;
            }
        }

        public virtual EnvDTE.ProjectItem ProjectItem {
            get {
                return fileNode.GetAutomationObject() as EnvDTE.ProjectItem;
            }
        }

        public virtual EnvDTE.DTE DTE {
            get {
                // Asks the project's site, which throws if the service object is not a DTE.
                return (EnvDTE.DTE)fileNode.ProjectMgr.Site.GetService(typeof(EnvDTE.DTE));
            }
        }

        public virtual void RunCustomTool() {
            // Delegates to the file node. Generator output and errors come from RunGenerator.
            this.FileNode.RunGenerator();
        }
        #endregion
        
        public FileNode FileNode
        {
            get { return fileNode; }
            set { fileNode = value; }
        }
    }
}
