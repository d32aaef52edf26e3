/*
 * Exposes a ProjectNode to Visual Studio automation through the VSLangProj VSProject interface.
 * The working members delegate to the node given to the constructor. DTE comes from the node's
 * site, Project and References come from the node's automation objects, and BuildManager wraps the
 * node in an OABuildManager. Events is created on first use and cached. The remaining members
 * throw NotImplementedException, so automation clients calling them receive an error.
 */
namespace Dravotro.Common.MPF.Automation.VSProject {
    using System;
    using System.Runtime.InteropServices;

    using EnvDTE;
    using VSLangProj;
    
    /// <summary>
    /// Defines the automation object for a VS VSProject.  This class provides properties and
    /// methods which are used by clients to manipulate a VSProject.
    /// </summary>
    /// <remarks>Overridden automation properties must implement caching.</remarks>
    [ComVisible(true), CLSCompliant(false)]
    public class OAVSProject : VSProject {
        #region fields
        /// <summary>
        /// Reference back to the CCProject object this object is associated with.
        /// </summary>
        private readonly ProjectNode project;
        /// <summary>
        /// Created on the first Events access and returned on every later one.
        /// </summary>
        private OAVSProjectEvents events;
        #endregion

        #region ctors
        /// <summary>
        /// Creates an OAVSProject object given a ProjectNode object
        /// </summary>
        /// <param name="project">The VSCCProject object this object is associated with.</param>
        public OAVSProject(ProjectNode project) {
            // The node is not checked here; a null node makes the members that dereference it fail
            // when they are called.
            this.project = project;
        }
        #endregion
        public virtual EnvDTE.ProjectItem AddWebReference(string bstrUrl) {
            throw new NotImplementedException();
        }

        public virtual VSLangProj.BuildManager BuildManager {
            get {
                // A new wrapper is built on every access, so two reads return different objects.
                return new OABuildManager(project);
            }
        }

        public virtual void CopyProject(string bstrDestFolder, string bstrDestUNCPath, VSLangProj.prjCopyProjectOption copyProjectOption, string bstrUsername, string bstrPassword) {
            throw new NotImplementedException();
        }

        public virtual EnvDTE.ProjectItem CreateWebReferencesFolder() {
            throw new NotImplementedException();
        }

        public virtual EnvDTE.DTE DTE {
            // Resolves DTE through the node's Site. The cast yields null if the service is absent
            // and throws if the service is some other type.
            get { return (EnvDTE.DTE)project.Site.GetService(typeof(EnvDTE.DTE)); }
        }

        public virtual VSLangProj.VSProjectEvents Events {
            get {
                if (events == null)
                    events = new OAVSProjectEvents(this);
                return events;
            }
        }

        /// <summary>
        /// pVarOut is never assigned because the method throws before returning.
        /// </summary>
        public virtual void Exec(VSLangProj.prjExecCommand command, int bSuppressUI, object varIn, out object pVarOut) {
            throw new NotImplementedException();
        }

        public virtual void GenerateKeyPairFiles(string strPublicPrivateFile, string strPublicOnlyFile) {
            throw new NotImplementedException();
        }

        public virtual string GetUniqueFilename(object pDispatch, string bstrRoot, string bstrDesiredExt) {
            throw new NotImplementedException();
        }

        public virtual VSLangProj.Imports Imports {
            get { throw new NotImplementedException(); }
        }

        public virtual Project Project {
            get {
                // The as cast yields null instead of throwing when the node's automation object is
                // not an EnvDTE Project.
                return project.GetAutomationObject() as Project;
            }
        }

        public virtual VSLangProj.References References {
            get {
                ReferenceContainerNode referencesFolder = this.project.GetReferenceContainer() as ReferenceContainerNode;
                // Null is returned when the node has no reference container or its container is
                // not a ReferenceContainerNode.
                if (referencesFolder == null) {
                    return null;
                }

                // The container's automation Object is returned only if it implements References;
                // otherwise the result is null.
                return referencesFolder.Object as VSLangProj.References;
            }
        }

        public virtual void Refresh() {
            throw new NotImplementedException();
        }

        public virtual string TemplatePath {
            get { throw new NotImplementedException(); }
        }

        public virtual EnvDTE.ProjectItem WebReferencesFolder {
            get { throw new NotImplementedException(); }
        }

        public virtual bool WorkOffline {
            get {
                throw new NotImplementedException();
            }
            set {
                throw new NotImplementedException();
            }
        }
    }
}
