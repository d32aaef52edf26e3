// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// Creates the project node for a project file the shell opens or makes from a template, and
    /// loads the file into it.
    /// </summary>
    [ComVisible(true)]
    public abstract class ProjectFactory : IVsProjectFactory
    {
        protected ProjectFactory(Package package)
        {
            Package = package;
        }

        protected Package Package { get; }

        /// <summary>
        /// The service provider the shell sited the factory with.
        /// </summary>
        protected IOleServiceProvider Site { get; private set; }

        /// <summary>
        /// A new, not yet loaded project node.
        /// </summary>
        protected abstract ProjectNode CreateProject();

        #region IVsProjectFactory

        public virtual int CanCreateProject(string pszFilename, uint grfCreateFlags, out int pfCanCreate)
        {
            pfCanCreate = 1;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Makes the node, loads the file and hands out the requested interface of it.
        /// </summary>
        public virtual int CreateProject(string pszFilename, string pszLocation, string pszName, uint grfCreateFlags, ref Guid iidProject, out IntPtr ppvProject, out int pfCanceled)
        {
            ppvProject = IntPtr.Zero;
            ProjectNode node = CreateProject();
            node.Load(pszFilename, pszLocation, pszName, grfCreateFlags, ref iidProject, out pfCanceled);
            if (pfCanceled != 0)
            {
                return VSConstants.OLE_E_PROMPTSAVECANCELLED;
            }
            IntPtr unknown = Marshal.GetIUnknownForObject(node);
            try
            {
                return Marshal.QueryInterface(unknown, ref iidProject, out ppvProject);
            }
            finally
            {
                Marshal.Release(unknown);
            }
        }

        public virtual int SetSite(IOleServiceProvider psp)
        {
            Site = psp;
            return VSConstants.S_OK;
        }

        public virtual int Close()
        {
            Site = null;
            return VSConstants.S_OK;
        }

        #endregion
    }
}
