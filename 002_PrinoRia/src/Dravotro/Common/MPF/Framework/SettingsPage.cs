// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Dravotro.Common.MPF.Automation;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// A page of the project's property dialog: the shell hosts it as an IPropertyPage and it shows
    /// its own public properties in a property grid. A derived page reads the project's values in
    /// BindProperties and writes them back in ApplyChanges.
    /// </summary>
    [ComVisible(true)]
    public abstract class SettingsPage : IPropertyPage, IDisposable
    {
        private PropertyGrid grid;
        private IPropertyPageSite site;
        private bool dirty;

        /// <summary>
        /// Title of the page.
        /// </summary>
        [Browsable(false)]
        public string Name { get; set; }

        /// <summary>
        /// The project whose properties the page shows.
        /// </summary>
        [Browsable(false)]
        public ProjectNode ProjectMgr { get; private set; }

        /// <summary>
        /// Set when a value changed; the shell is told so it can enable Apply.
        /// </summary>
        [Browsable(false)]
        public bool IsDirty
        {
            get { return dirty; }
            set
            {
                if (dirty != value)
                {
                    dirty = value;
                    site?.OnStatusChange((uint)(dirty ? PROPPAGESTATUS.PROPPAGESTATUS_DIRTY : PROPPAGESTATUS.PROPPAGESTATUS_CLEAN));
                }
            }
        }

        protected abstract void BindProperties();

        protected abstract int ApplyChanges();

        public void Dispose()
        {
            grid?.Dispose();
            grid = null;
        }

        #region IPropertyPage

        void IPropertyPage.SetPageSite(IPropertyPageSite pPageSite)
        {
            site = pPageSite;
        }

        void IPropertyPage.Activate(IntPtr hWndParent, RECT[] pRect, int bModal)
        {
            if (grid == null)
            {
                grid = new PropertyGrid { ToolbarVisible = false, CommandsVisibleIfAvailable = false, SelectedObject = this };
                grid.PropertyValueChanged += (sender, e) => IsDirty = true;
                NativeMethods.SetParent(grid.Handle, hWndParent);
            }
            ((IPropertyPage)this).Move(pRect);
        }

        void IPropertyPage.Deactivate()
        {
            Dispose();
        }

        void IPropertyPage.GetPageInfo(PROPPAGEINFO[] pPageInfo)
        {
            pPageInfo[0].cb = (uint)Marshal.SizeOf(typeof(PROPPAGEINFO));
            pPageInfo[0].pszTitle = Name;
            pPageInfo[0].SIZE.cx = 550;
            pPageInfo[0].SIZE.cy = 300;
            pPageInfo[0].pszHelpFile = null;
            pPageInfo[0].pszDocString = null;
            pPageInfo[0].dwHelpContext = 0;
        }

        /// <summary>
        /// The shell hands over the browse objects of the selected nodes; their project is taken.
        /// </summary>
        void IPropertyPage.SetObjects(uint cObjects, object[] ppunk)
        {
            ProjectMgr = null;
            for (uint i = 0; i < cObjects && ProjectMgr == null; i++)
            {
                if (ppunk[i] is NodeProperties properties)
                {
                    ProjectMgr = properties.Node.ProjectMgr;
                }
                else if (ppunk[i] is IVsBrowseObject browseObject && browseObject.GetProjectItem(out IVsHierarchy hierarchy, out _) == VSConstants.S_OK)
                {
                    ProjectMgr = hierarchy as ProjectNode;
                }
                else
                {
                    ProjectMgr = ppunk[i] as ProjectNode;
                }
            }
            if (ProjectMgr != null)
            {
                BindProperties();
                grid?.Refresh();
                IsDirty = false;
            }
        }

        void IPropertyPage.Show(uint nCmdShow)
        {
            if (grid != null)
            {
                grid.Visible = nCmdShow != 0;
            }
        }

        void IPropertyPage.Move(RECT[] pRect)
        {
            if (grid != null && pRect != null && pRect.Length > 0)
            {
                grid.Bounds = new Rectangle(pRect[0].left, pRect[0].top, pRect[0].right - pRect[0].left, pRect[0].bottom - pRect[0].top);
            }
        }

        int IPropertyPage.IsPageDirty()
        {
            return IsDirty ? VSConstants.S_OK : VSConstants.S_FALSE;
        }

        int IPropertyPage.Apply()
        {
            return ProjectMgr == null ? VSConstants.S_OK : ApplyChanges();
        }

        void IPropertyPage.Help(string pszHelpDir)
        {
        }

        int IPropertyPage.TranslateAccelerator(MSG[] pMsg)
        {
            return VSConstants.S_FALSE;
        }

        #endregion
    }
}
