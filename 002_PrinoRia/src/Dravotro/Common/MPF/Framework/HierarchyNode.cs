// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using OleConstants = Microsoft.VisualStudio.OLE.Interop.Constants;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// A node of the project tree: its item id, the MSBuild item behind it, parent, children and
    /// siblings, its properties object, and the shell's view of it (IVsUIHierarchy), whose calls
    /// are passed on to the node with the given item id.
    /// </summary>
    [ComVisible(true)]
    public abstract class HierarchyNode : IVsUIHierarchy
    {
        private ProjectNode projectMgr;
        private NodeProperties nodeProperties;
        private object automationObject;

        /// <summary>
        /// Used by the project node, which is the root and has the fixed id VSITEMID_ROOT.
        /// </summary>
        protected HierarchyNode()
        {
            ID = VSConstants.VSITEMID_ROOT;
        }

        protected HierarchyNode(ProjectNode root, ProjectElement element)
        {
            projectMgr = root;
            ItemNode = element;
            ID = root.ItemIdMap.Add(this);
        }

        #region properties

        /// <summary>
        /// The item id the shell knows this node by.
        /// </summary>
        public uint ID { get; private set; }

        public ProjectNode ProjectMgr
        {
            get { return projectMgr; }
            protected set { projectMgr = value; }
        }

        /// <summary>
        /// The project item behind this node.
        /// </summary>
        public ProjectElement ItemNode { get; protected set; }

        public HierarchyNode Parent { get; private set; }

        public HierarchyNode FirstChild { get; private set; }

        public HierarchyNode NextSibling { get; private set; }

        /// <summary>
        /// Full path of the node's file or folder, or its place in the tree if it has none.
        /// </summary>
        public abstract string Url { get; }

        /// <summary>
        /// The name shown in Solution Explorer.
        /// </summary>
        public abstract string Caption { get; }

        /// <summary>
        /// Kind of item for the shell (VSHPROPID_TypeGuid).
        /// </summary>
        public virtual Guid ItemTypeGuid => Guid.Empty;

        /// <summary>
        /// Siblings are kept in ascending order of this value, then by caption.
        /// </summary>
        public virtual int SortPriority => 1000;

        /// <summary>
        /// Position of the node's icon in the project's image list.
        /// </summary>
        public virtual int ImageIndex => (int)ImageName.File;

        /// <summary>
        /// Items shown but not part of the project; this project system has none.
        /// </summary>
        public virtual bool IsNonMemberItem => false;

        /// <summary>
        /// The object automation clients get for this node's ProjectItem.Object.
        /// </summary>
        public virtual object Object => this;

        /// <summary>
        /// The properties object, created on first use.
        /// </summary>
        public NodeProperties NodeProperties
        {
            get
            {
                if (nodeProperties == null)
                {
                    nodeProperties = CreatePropertiesObject();
                }
                return nodeProperties;
            }
        }

        #endregion

        #region virtual methods

        protected virtual NodeProperties CreatePropertiesObject()
        {
            return null;
        }

        /// <summary>
        /// The automation object (ProjectItem or Project), created on first use.
        /// </summary>
        public object GetAutomationObject()
        {
            if (automationObject == null)
            {
                automationObject = CreateAutomationObject();
            }
            return automationObject;
        }

        protected virtual object CreateAutomationObject()
        {
            return null;
        }

        /// <summary>
        /// The document moniker of the node, which is its Url.
        /// </summary>
        public virtual string GetMkDocument()
        {
            return Url;
        }

        public virtual string GetEditLabel()
        {
            return null;
        }

        public virtual int SetEditLabel(string label)
        {
            return VSConstants.E_NOTIMPL;
        }

        /// <summary>
        /// Icon handle of the node, the open one for expanded folders.
        /// </summary>
        public virtual object GetIconHandle(bool open)
        {
            return ProjectMgr.ImageHandler.GetIconHandle(ImageIndex);
        }

        protected virtual bool CanDeleteItem(__VSDELETEITEMOPERATION deleteOperation)
        {
            return false;
        }

        /// <summary>
        /// CanDeleteItem for the project's delete handler.
        /// </summary>
        internal bool CanDelete(__VSDELETEITEMOPERATION deleteOperation)
        {
            return CanDeleteItem(deleteOperation);
        }

        /// <summary>
        /// Text put on the clipboard for Copy and Cut; null when the node cannot be copied.
        /// </summary>
        protected internal virtual StringBuilder PrepareSelectedNodesForClipBoard()
        {
            return null;
        }

        /// <summary>
        /// Called before the project file is saved, so a node can write what it keeps to its item.
        /// </summary>
        public virtual void OnSaveProject(string filename)
        {
        }

        /// <summary>
        /// Redraws the node after its item changed and, if asked, its parents too.
        /// </summary>
        public virtual void Update(bool updateParents)
        {
            ReDraw(UIHierarchyElement.Caption | UIHierarchyElement.Icon);
            if (updateParents && Parent != null)
            {
                Parent.Update(true);
            }
        }

        /// <summary>
        /// Inserts a node among the children in sort order and tells the project about it.
        /// </summary>
        public virtual void AddChild(HierarchyNode node)
        {
            HierarchyNode previous = null;
            for (HierarchyNode n = FirstChild; n != null; n = n.NextSibling)
            {
                if (CompareNodes(node, n) < 0)
                {
                    break;
                }
                previous = n;
            }

            node.Parent = this;
            if (previous == null)
            {
                node.NextSibling = FirstChild;
                FirstChild = node;
            }
            else
            {
                node.NextSibling = previous.NextSibling;
                previous.NextSibling = node;
            }
            ProjectMgr.OnItemAdded(this, node);
        }

        /// <summary>
        /// Removes the node and its children from the tree and their items from the project file;
        /// with removeFromStorage their files are deleted as well.
        /// </summary>
        public virtual void Remove(bool removeFromStorage)
        {
            for (HierarchyNode child = FirstChild; child != null;)
            {
                HierarchyNode next = child.NextSibling;
                child.Remove(removeFromStorage);
                child = next;
            }
            if (removeFromStorage)
            {
                DeleteFromStorage(GetMkDocument());
            }
            ItemNode?.RemoveFromProjectFile();
            Parent?.RemoveChild(this);
            ProjectMgr.ItemIdMap.RemoveAt(ID);
            ProjectMgr.SetProjectFileDirty(true);
        }

        /// <summary>
        /// Deletes the node's file or folder on disk; nodes without one have nothing to delete.
        /// </summary>
        protected virtual void DeleteFromStorage(string path)
        {
        }

        protected virtual int QueryStatusOnNode(Guid cmdGroup, uint cmd, IntPtr pCmdText, ref QueryStatusResult result)
        {
            return (int)OleConstants.OLECMDERR_E_NOTSUPPORTED;
        }

        /// <summary>
        /// Add New Item and Add Existing Item open the shell's dialog for this node; the chosen
        /// files come back through the project's IVsProject.AddItem.
        /// </summary>
        protected virtual int ExecCommandOnNode(Guid cmdGroup, uint cmd, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            if (cmdGroup == VsMenus.guidStandardCommandSet97)
            {
                switch ((VSConstants.VSStd97CmdID)cmd)
                {
                    case VSConstants.VSStd97CmdID.AddNewItem:
                        return ShowAddItemDialog(true);
                    case VSConstants.VSStd97CmdID.AddExistingItem:
                        return ShowAddItemDialog(false);
                }
            }
            return (int)OleConstants.OLECMDERR_E_NOTSUPPORTED;
        }

        /// <summary>
        /// Double-click and Enter on a node in Solution Explorer.
        /// </summary>
        protected virtual int DoDefaultAction()
        {
            return VSConstants.S_OK;
        }

        #endregion

        #region tree helpers

        /// <summary>
        /// The first node below this one whose Url (or, if matchCaption, caption) equals the name.
        /// </summary>
        public HierarchyNode FindChild(string name, bool matchCaption = true)
        {
            for (HierarchyNode child = FirstChild; child != null; child = child.NextSibling)
            {
                if (child.IsNamed(name, matchCaption))
                {
                    return child;
                }
                HierarchyNode found = child.FindChild(name, matchCaption);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The child whose Url or caption equals the name; grandchildren are not searched.
        /// </summary>
        public HierarchyNode FindDirectChild(string name)
        {
            for (HierarchyNode child = FirstChild; child != null; child = child.NextSibling)
            {
                if (child.IsNamed(name, true))
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// The nodes of type T below this one, in tree order; only the children if not recursive.
        /// </summary>
        public List<T> GetAllChildren<T>(bool recursive = true) where T : HierarchyNode
        {
            var result = new List<T>();
            for (HierarchyNode child = FirstChild; child != null; child = child.NextSibling)
            {
                if (child is T node)
                {
                    result.Add(node);
                }
                if (recursive)
                {
                    result.AddRange(child.GetAllChildren<T>(true));
                }
            }
            return result;
        }

        /// <summary>
        /// Tells Solution Explorer to draw the given parts of the node again.
        /// </summary>
        public void ReDraw(UIHierarchyElement element)
        {
            if ((element & UIHierarchyElement.Caption) != 0)
            {
                ProjectMgr.RaisePropertyChanged(this, (int)__VSHPROPID.VSHPROPID_Caption);
            }
            if ((element & UIHierarchyElement.Icon) != 0)
            {
                ProjectMgr.RaisePropertyChanged(this, (int)__VSHPROPID.VSHPROPID_IconIndex);
            }
        }

        /// <summary>
        /// Tells the shell that a property of the node changed and refreshes the Properties window.
        /// </summary>
        protected void UpdatePropertiesView(__VSHPROPID propId)
        {
            ProjectMgr.RaisePropertyChanged(this, (int)propId);
            var shell = ProjectMgr.Site?.GetService(typeof(SVsUIShell)) as IVsUIShell;
            shell?.RefreshPropertyBrowser(0);
        }

        private void RemoveChild(HierarchyNode node)
        {
            HierarchyNode previous = null;
            for (HierarchyNode n = FirstChild; n != null; n = n.NextSibling)
            {
                if (n == node)
                {
                    if (previous == null)
                    {
                        FirstChild = n.NextSibling;
                    }
                    else
                    {
                        previous.NextSibling = n.NextSibling;
                    }
                    node.Parent = null;
                    node.NextSibling = null;
                    ProjectMgr.RaiseItemDeleted(node);
                    return;
                }
                previous = n;
            }
        }

        private static int CompareNodes(HierarchyNode a, HierarchyNode b)
        {
            if (a.SortPriority != b.SortPriority)
            {
                return a.SortPriority.CompareTo(b.SortPriority);
            }
            return string.Compare(a.Caption, b.Caption, StringComparison.OrdinalIgnoreCase);
        }

        private bool IsNamed(string name, bool matchCaption)
        {
            return IsSamePath(Url, name) || (matchCaption && string.Equals(Caption, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Compares two paths without case and without trailing separators; both separators count.
        /// </summary>
        internal static bool IsSamePath(string a, string b)
        {
            if (a == null || b == null)
            {
                return false;
            }
            char[] separators = { '\\', '/' };
            return string.Equals(a.Replace('/', '\\').TrimEnd(separators), b.Replace('/', '\\').TrimEnd(separators), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A path from the project file with the separators of the running system.
        /// </summary>
        internal static string ToSystemPath(string path)
        {
            return Path.DirectorySeparatorChar == '\\' ? path : path?.Replace('\\', Path.DirectorySeparatorChar);
        }

        private int ShowAddItemDialog(bool newItem)
        {
            var dialog = ProjectMgr.Site?.GetService(typeof(SVsAddProjectItemDlg)) as IVsAddProjectItemDlg;
            if (dialog == null)
            {
                return VSConstants.E_FAIL;
            }
            uint flags = newItem
                ? (uint)(__VSADDITEMFLAGS.VSADDITEM_AddNewItems | __VSADDITEMFLAGS.VSADDITEM_SuggestTemplateName | __VSADDITEMFLAGS.VSADDITEM_AllowHiddenTreeView)
                : (uint)(__VSADDITEMFLAGS.VSADDITEM_AddExistingItems | __VSADDITEMFLAGS.VSADDITEM_AllowMultiSelect | __VSADDITEMFLAGS.VSADDITEM_AllowStickyFilter);
            Guid projectGuid = ProjectMgr.ProjectGuid;
            string location = ProjectMgr.GetDirectoryOf(this);
            string filter = string.Empty;
            return dialog.AddProjectItemDlg(ID, ref projectGuid, ProjectMgr, flags, null, null, ref location, ref filter, out _);
        }

        #endregion

        #region properties for the shell

        /// <summary>
        /// A VSHPROPID property of this node; null for properties it does not have.
        /// </summary>
        public virtual object GetProperty(int propId)
        {
            switch ((__VSHPROPID)propId)
            {
                case __VSHPROPID.VSHPROPID_Parent:
                    return Parent == null ? unchecked((int)VSConstants.VSITEMID_NIL) : (int)Parent.ID;
                case __VSHPROPID.VSHPROPID_FirstChild:
                case __VSHPROPID.VSHPROPID_FirstVisibleChild:
                    return FirstChild == null ? VSConstants.VSITEMID_NIL : FirstChild.ID;
                case __VSHPROPID.VSHPROPID_NextSibling:
                case __VSHPROPID.VSHPROPID_NextVisibleSibling:
                    return NextSibling == null ? VSConstants.VSITEMID_NIL : NextSibling.ID;
                case __VSHPROPID.VSHPROPID_Caption:
                case __VSHPROPID.VSHPROPID_Name:
                    return Caption;
                case __VSHPROPID.VSHPROPID_SaveName:
                    return Url;
                case __VSHPROPID.VSHPROPID_EditLabel:
                    return GetEditLabel();
                case __VSHPROPID.VSHPROPID_Expandable:
                    return FirstChild != null;
                case __VSHPROPID.VSHPROPID_SortPriority:
                    return SortPriority;
                case __VSHPROPID.VSHPROPID_IconIndex:
                    return ImageIndex;
                case __VSHPROPID.VSHPROPID_IconHandle:
                    return GetIconHandle(false);
                case __VSHPROPID.VSHPROPID_OpenFolderIconHandle:
                    return GetIconHandle(true);
                case __VSHPROPID.VSHPROPID_ExtObject:
                    return GetAutomationObject();
                case __VSHPROPID.VSHPROPID_BrowseObject:
                    return NodeProperties;
                case __VSHPROPID.VSHPROPID_IsNonMemberItem:
                    return IsNonMemberItem;
            }
            return null;
        }

        /// <summary>
        /// The value of a V3S setting or statistic of the node by its key (a V3sNodeProperties
        /// name); the properties object is made first, so its defaults are in place.
        /// </summary>
        public string GetProperty(string name)
        {
            return NodeProperties != null ? NodeProperties.GetProperty(name, string.Empty) : ItemNode?.GetMetadata(name) ?? string.Empty;
        }

        #endregion

        #region IVsUIHierarchy

        public virtual int SetSite(IOleServiceProvider site)
        {
            return VSConstants.E_NOTIMPL;
        }

        public virtual int GetSite(out IOleServiceProvider site)
        {
            site = ProjectMgr.OleSite;
            return VSConstants.S_OK;
        }

        public virtual int QueryClose(out int pfCanClose)
        {
            pfCanClose = 1;
            return VSConstants.S_OK;
        }

        public virtual int Close()
        {
            return VSConstants.S_OK;
        }

        public int GetGuidProperty(uint itemid, int propid, out Guid pguid)
        {
            pguid = Guid.Empty;
            HierarchyNode node = ProjectMgr.NodeFromItemId(itemid);
            if (node == null)
            {
                return VSConstants.E_INVALIDARG;
            }
            return node.GetGuidProperty(propid, out pguid);
        }

        public int SetGuidProperty(uint itemid, int propid, ref Guid rguid)
        {
            HierarchyNode node = ProjectMgr.NodeFromItemId(itemid);
            if (node == null)
            {
                return VSConstants.E_INVALIDARG;
            }
            return node.SetGuidProperty(propid, rguid);
        }

        public int GetProperty(uint itemid, int propid, out object pvar)
        {
            pvar = null;
            HierarchyNode node = ProjectMgr.NodeFromItemId(itemid);
            if (node == null)
            {
                return VSConstants.E_INVALIDARG;
            }
            pvar = node.GetProperty(propid);
            return pvar == null ? VSConstants.DISP_E_MEMBERNOTFOUND : VSConstants.S_OK;
        }

        public int SetProperty(uint itemid, int propid, object var)
        {
            HierarchyNode node = ProjectMgr.NodeFromItemId(itemid);
            if (node == null)
            {
                return VSConstants.E_INVALIDARG;
            }
            return node.SetProperty(propid, var);
        }

        public int GetNestedHierarchy(uint itemid, ref Guid iidHierarchyNested, out IntPtr ppHierarchyNested, out uint pitemidNested)
        {
            ppHierarchyNested = IntPtr.Zero;
            pitemidNested = 0;
            return VSConstants.E_FAIL;
        }

        public int GetCanonicalName(uint itemid, out string pbstrName)
        {
            HierarchyNode node = ProjectMgr.NodeFromItemId(itemid);
            pbstrName = node?.GetMkDocument();
            return node == null ? VSConstants.E_INVALIDARG : VSConstants.S_OK;
        }

        public int ParseCanonicalName(string pszName, out uint pitemid)
        {
            pitemid = VSConstants.VSITEMID_NIL;
            if (IsSamePath(ProjectMgr.GetMkDocument(), pszName))
            {
                pitemid = VSConstants.VSITEMID_ROOT;
                return VSConstants.S_OK;
            }
            foreach (HierarchyNode node in ProjectMgr.GetAllChildren<HierarchyNode>())
            {
                if (IsSamePath(node.GetMkDocument(), pszName))
                {
                    pitemid = node.ID;
                    return VSConstants.S_OK;
                }
            }
            return VSConstants.E_FAIL;
        }

        public int AdviseHierarchyEvents(IVsHierarchyEvents pEventSink, out uint pdwCookie)
        {
            pdwCookie = ProjectMgr.HierarchyEventSinks.Add(pEventSink);
            return VSConstants.S_OK;
        }

        public int UnadviseHierarchyEvents(uint dwCookie)
        {
            ProjectMgr.HierarchyEventSinks.RemoveAt(dwCookie);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Asks the node with the given id for the state of each command.
        /// </summary>
        public int QueryStatusCommand(uint itemid, ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
        {
            HierarchyNode node = ProjectMgr.NodeFromItemId(itemid);
            if (node == null)
            {
                return VSConstants.E_INVALIDARG;
            }
            int hr = VSConstants.S_OK;
            for (uint i = 0; i < cCmds; i++)
            {
                QueryStatusResult result = QueryStatusResult.NOTSUPPORTED;
                hr = node.QueryStatusOnNode(pguidCmdGroup, prgCmds[i].cmdID, pCmdText, ref result);
                if (ErrorHandler.Failed(hr))
                {
                    return hr;
                }
                prgCmds[i].cmdf = (uint)result;
                hr = result == QueryStatusResult.NOTSUPPORTED ? (int)OleConstants.OLECMDERR_E_NOTSUPPORTED : VSConstants.S_OK;
            }
            return hr;
        }

        /// <summary>
        /// Runs a command on the node with the given id; double-click and Enter from Solution
        /// Explorer run the node's default action.
        /// </summary>
        public int ExecCommand(uint itemid, ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            HierarchyNode node = ProjectMgr.NodeFromItemId(itemid);
            if (node == null)
            {
                return VSConstants.E_INVALIDARG;
            }
            if (pguidCmdGroup == VsMenus.guidVsUIHierarchyWindowCmds)
            {
                if (nCmdID == (uint)VSConstants.VsUIHierarchyWindowCmdIds.UIHWCMDID_DoubleClick
                    || nCmdID == (uint)VSConstants.VsUIHierarchyWindowCmdIds.UIHWCMDID_EnterKey)
                {
                    return node.DoDefaultAction();
                }
                return (int)OleConstants.OLECMDERR_E_NOTSUPPORTED;
            }
            return node.ExecCommandOnNode(pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
        }

        public int Unused0() => VSConstants.E_NOTIMPL;
        public int Unused1() => VSConstants.E_NOTIMPL;
        public int Unused2() => VSConstants.E_NOTIMPL;
        public int Unused3() => VSConstants.E_NOTIMPL;
        public int Unused4() => VSConstants.E_NOTIMPL;

        #endregion

        #region per node guid and property setters

        protected virtual int GetGuidProperty(int propid, out Guid guid)
        {
            guid = Guid.Empty;
            if (propid == (int)__VSHPROPID.VSHPROPID_TypeGuid)
            {
                guid = ItemTypeGuid;
            }
            return guid == Guid.Empty ? VSConstants.DISP_E_MEMBERNOTFOUND : VSConstants.S_OK;
        }

        protected virtual int SetGuidProperty(int propid, Guid guid)
        {
            return VSConstants.DISP_E_MEMBERNOTFOUND;
        }

        /// <summary>
        /// Solution Explorer sets the edit label after an in-place rename.
        /// </summary>
        protected virtual int SetProperty(int propid, object value)
        {
            if (propid == (int)__VSHPROPID.VSHPROPID_EditLabel)
            {
                return SetEditLabel((string)value);
            }
            return VSConstants.DISP_E_MEMBERNOTFOUND;
        }

        #endregion
    }
}
