// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.Runtime.InteropServices;
using EnvDTE;

namespace Dravotro.Common.MPF.Automation
{
    /// <summary>
    /// A node of the project as an automation ProjectItem. Its Object is the node itself.
    /// </summary>
    [ComVisible(true)]
    public abstract class OAProjectItem : ProjectItem
    {
        /// <summary>
        /// The owning automation project. It supplies DTE and ContainingProject, and Collection
        /// uses it to tell top-level items from nested ones.
        /// </summary>
        private readonly OAProject project;
        private readonly HierarchyNode node;
        /// <summary>
        /// Built on first use over this node's children. For a node with no children it lists
        /// nothing.
        /// </summary>
        private OAProjectItems items;

        protected OAProjectItem(OAProject project, HierarchyNode node)
        {
            this.project = project;
            this.node = node;
        }

        /// <summary>
        /// The setter goes through the node's SetEditLabel. For a FileNode that renames the file on
        /// disk and in its Include. The HRESULT it returns is not passed on to the caller.
        /// </summary>
        public virtual string Name
        {
            get { return node.Caption; }
            set { node.SetEditLabel(value); }
        }

        public abstract string Kind { get; }

        /// <summary>
        /// The node's path for any index.
        /// </summary>
        public virtual string get_FileNames(short index)
        {
            return node.Url;
        }

        /// <summary>
        /// Always one file, matching get_FileNames, which returns the node's Url whatever the
        /// index.
        /// </summary>
        public virtual short FileCount => 1;

        public virtual ProjectItems ProjectItems => items ?? (items = new OAProjectItems(project, node));

        /// <summary>
        /// There are three cases. A node with no parent gives null. A child of the project root
        /// gets the project's cached ProjectItems, so top-level items share one collection. A
        /// deeper node asks its parent's automation object (an OAFolderItem for a folder) for its
        /// ProjectItems. The result is null if that object is not a ProjectItem.
        /// </summary>
        public virtual ProjectItems Collection => node.Parent == null ? null : (node.Parent == project.ProjectNode ? project.ProjectItems : (node.Parent.GetAutomationObject() as ProjectItem)?.ProjectItems);

        public virtual Project ContainingProject => project;

        /// <summary>
        /// Comes from the node, which by default is the node itself.
        /// </summary>
        public virtual object Object => node.Object;

        public virtual DTE DTE => project.DTE;

        /// <summary>
        /// Items never report changes: IsDirty is always false and both setters ignore their value,
        /// so Saved is always true.
        /// </summary>
        public virtual bool IsDirty
        {
            get { return false; }
            set { }
        }

        public virtual bool Saved
        {
            get { return !IsDirty; }
            set { }
        }

        public virtual Properties Properties => null;

        /// <summary>
        /// Remove and Delete both recurse through the node's children and take their items out of
        /// the project file and the tree. Only Delete (true) also deletes the files and folders on
        /// disk.
        /// </summary>
        public virtual void Remove()
        {
            node.Remove(false);
        }

        public virtual void Delete()
        {
            node.Remove(true);
        }

        /// <summary>
        /// Expanding the view does nothing, and get_IsOpen reports false for any view kind.
        /// </summary>
        public virtual void ExpandView()
        {
        }

        public virtual bool get_IsOpen(string ViewKind = "{FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF}")
        {
            return false;
        }

        public virtual Window Open(string ViewKind = "{00000000-0000-0000-0000-000000000000}")
        {
            throw new NotImplementedException();
        }

        public virtual void Save(string FileName = "")
        {
            throw new NotImplementedException();
        }

        public virtual bool SaveAs(string NewFileName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Fixed answers: no document, code model, subproject, configuration manager or extenders.
        /// </summary>
        public virtual Document Document => null;

        public virtual FileCodeModel FileCodeModel => null;

        public virtual Project SubProject => null;

        public virtual ConfigurationManager ConfigurationManager => null;

        public virtual object ExtenderNames => new string[0];

        public virtual string ExtenderCATID => string.Empty;

        public virtual object get_Extender(string ExtenderName)
        {
            return null;
        }
    }

    /// <summary>
    /// A file of the project.
    /// </summary>
    [ComVisible(true)]
    public class OAFileItem : OAProjectItem
    {
        public OAFileItem(OAProject project, FileNode node)
            : base(project, node)
        {
        }

        /// <summary>
        /// Marks the item as a physical file for automation clients.
        /// </summary>
        public override string Kind => EnvDTE.Constants.vsProjectItemKindPhysicalFile;
    }

    /// <summary>
    /// A folder of the project; its ProjectItems are the nodes in it.
    /// </summary>
    [ComVisible(true)]
    public class OAFolderItem : OAProjectItem
    {
        public OAFolderItem(OAProject project, FolderNode node)
            : base(project, node)
        {
        }

        /// <summary>
        /// Marks the item as a physical folder. Its inherited ProjectItems lists the folder's
        /// children.
        /// </summary>
        public override string Kind => EnvDTE.Constants.vsProjectItemKindPhysicalFolder;
    }
}
