// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.Runtime.InteropServices;
using EnvDTE;

namespace Dravotro.Common.MPF.Automation
{
    /// <summary>
    /// The project as automation clients (EnvDTE) see it. Its Object is the project node.
    /// </summary>
    [ComVisible(true)]
    public class OAProject : Project
    {
        /// <summary>
        /// The node that backs this automation object. Every member below reads from it or writes
        /// through it, so nothing is copied here, and changes to the node show up at once.
        /// </summary>
        private readonly ProjectNode project;
        /// <summary>
        /// Built on the first read of ProjectItems and returned on every later read. The collection
        /// walks the tree again on each access, so holding on to it keeps no stale list.
        /// </summary>
        private OAProjectItems items;

        public OAProject(ProjectNode project)
        {
            this.project = project;
        }

        public ProjectNode ProjectNode => project;

        /// <summary>
        /// Name shows the node's Caption.
        /// </summary>
        public virtual string Name
        {
            get { return project.Caption; }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// FileName, FullName and UniqueName all return the node's Url, so the three always match.
        /// </summary>
        public virtual string FileName => project.Url;

        public virtual string FullName => project.Url;

        public virtual string UniqueName => project.Url;

        /// <summary>
        /// The project type guid, e.g. "{...}".
        /// </summary>
        public virtual string Kind => project.ProjectGuid.ToString("B").ToUpperInvariant();

        /// <summary>
        /// Reads and sets the project file's dirty flag on the node.
        /// </summary>
        public virtual bool IsDirty
        {
            get { return project.IsProjectFileDirty; }
            set { project.SetProjectFileDirty(value); }
        }

        /// <summary>
        /// The inverse of IsDirty. Setting Saved to true goes through the IsDirty setter and clears
        /// the flag.
        /// </summary>
        public virtual bool Saved
        {
            get { return !IsDirty; }
            set { IsDirty = !value; }
        }

        /// <summary>
        /// The first read builds the collection for the project root and stores it. Later reads,
        /// including OAProjectItem.Collection for top-level items, get that same instance.
        /// </summary>
        public virtual ProjectItems ProjectItems => items ?? (items = new OAProjectItems(this, project));

        /// <summary>
        /// The project's MSBuild properties by name.
        /// </summary>
        public virtual Properties Properties => new OAProperties(project);

        /// <summary>
        /// The node's Object. HierarchyNode returns the node itself unless a subclass overrides it.
        /// </summary>
        public virtual object Object => project.Object;

        /// <summary>
        /// Asked of the node's Site on every read. If the service is missing, the cast of null
        /// gives null.
        /// </summary>
        public virtual DTE DTE => (DTE)project.Site.GetService(typeof(DTE));

        /// <summary>
        /// Null when there is no DTE or no open solution, thanks to the null-conditional chain.
        /// </summary>
        public virtual Projects Collection => DTE?.Solution?.Projects;

        /// <summary>
        /// Save and SaveAs pass the name straight to the node's Save with the same further
        /// arguments. Save's empty default name goes through unchanged.
        /// </summary>
        public virtual void Save(string FileName = "")
        {
            project.Save(FileName, 1, 0);
        }

        public virtual void SaveAs(string NewFileName)
        {
            project.Save(NewFileName, 1, 0);
        }

        public virtual void Delete()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// These members have fixed answers: no parent item, code model, globals or configuration
        /// manager, and no extenders.
        /// </summary>
        public virtual ProjectItem ParentProjectItem => null;

        public virtual CodeModel CodeModel => null;

        public virtual Globals Globals => null;

        public virtual ConfigurationManager ConfigurationManager => null;

        public virtual object ExtenderNames => new string[0];

        public virtual string ExtenderCATID => string.Empty;

        public virtual object get_Extender(string ExtenderName)
        {
            return null;
        }
    }
}
