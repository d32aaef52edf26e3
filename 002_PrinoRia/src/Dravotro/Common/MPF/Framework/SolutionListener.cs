// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// Receives the solution's events once Init has advised it; Dispose unadvises it. Each derived
    /// listener handles the events of one concern.
    /// </summary>
    public abstract class SolutionListener : IVsSolutionEvents3, IVsSolutionEvents4, IDisposable
    {
        private readonly IServiceProvider serviceProvider;
        private uint eventsCookie = VSConstants.VSCOOKIE_NIL;
        private bool isDisposed;

        protected SolutionListener(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        protected IVsSolution Solution { get; private set; }

        protected IServiceProvider ServiceProvider => serviceProvider;

        /// <summary>
        /// Advises the solution of this listener; without a solution service nothing happens.
        /// </summary>
        public void Init()
        {
            Solution = serviceProvider.GetService(typeof(SVsSolution)) as IVsSolution;
            if (Solution != null)
            {
                ErrorHandler.ThrowOnFailure(Solution.AdviseSolutionEvents(this, out eventsCookie));
            }
        }

        public void Dispose()
        {
            if (!isDisposed)
            {
                if (Solution != null && eventsCookie != VSConstants.VSCOOKIE_NIL)
                {
                    Solution.UnadviseSolutionEvents(eventsCookie);
                    eventsCookie = VSConstants.VSCOOKIE_NIL;
                }
                isDisposed = true;
            }
        }

        #region IVsSolutionEvents3, IVsSolutionEvents4

        public virtual int OnAfterCloseSolution(object reserved) => VSConstants.S_OK;
        public virtual int OnAfterClosingChildren(IVsHierarchy hierarchy) => VSConstants.S_OK;
        public virtual int OnAfterLoadProject(IVsHierarchy stubHierarchy, IVsHierarchy realHierarchy) => VSConstants.S_OK;
        public virtual int OnAfterMergeSolution(object pUnkReserved) => VSConstants.S_OK;
        public virtual int OnAfterOpenProject(IVsHierarchy hierarchy, int added) => VSConstants.S_OK;
        public virtual int OnAfterOpenSolution(object pUnkReserved, int fNewSolution) => VSConstants.S_OK;
        public virtual int OnAfterOpeningChildren(IVsHierarchy hierarchy) => VSConstants.S_OK;
        public virtual int OnBeforeCloseProject(IVsHierarchy hierarchy, int removed) => VSConstants.S_OK;
        public virtual int OnBeforeCloseSolution(object pUnkReserved) => VSConstants.S_OK;
        public virtual int OnBeforeClosingChildren(IVsHierarchy hierarchy) => VSConstants.S_OK;
        public virtual int OnBeforeOpeningChildren(IVsHierarchy hierarchy) => VSConstants.S_OK;
        public virtual int OnBeforeUnloadProject(IVsHierarchy realHierarchy, IVsHierarchy stubHierarchy) => VSConstants.S_OK;
        public virtual int OnQueryCloseProject(IVsHierarchy hierarchy, int removing, ref int cancel) => VSConstants.S_OK;
        public virtual int OnQueryCloseSolution(object pUnkReserved, ref int cancel) => VSConstants.S_OK;
        public virtual int OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int cancel) => VSConstants.S_OK;
        public virtual int OnAfterAsynchOpenProject(IVsHierarchy hierarchy, int added) => VSConstants.S_OK;
        public virtual int OnAfterChangeProjectParent(IVsHierarchy hierarchy) => VSConstants.S_OK;
        public virtual int OnAfterRenameProject(IVsHierarchy hierarchy) => VSConstants.S_OK;
        public virtual int OnQueryChangeProjectParent(IVsHierarchy hierarchy, IVsHierarchy newParentHier, ref int cancel) => VSConstants.S_OK;

        #endregion
    }

    /// <summary>
    /// Would update project references when a referenced project is renamed or unloaded; V3S
    /// projects create no reference container, so no event needs handling.
    /// </summary>
    public class SolutionListenerForProjectReferenceUpdate : SolutionListener
    {
        public SolutionListenerForProjectReferenceUpdate(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }
    }

    /// <summary>
    /// Sees projects being opened; a V3S project has loaded its items by then, so nothing is left
    /// to do for it.
    /// </summary>
    public class SolutionListenerForProjectOpen : SolutionListener
    {
        public SolutionListenerForProjectOpen(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }
    }

    /// <summary>
    /// Would keep build dependencies between projects; V3S projects are not built, so there are
    /// none.
    /// </summary>
    public class SolutionListenerForBuildDependencyUpdate : SolutionListener
    {
        public SolutionListenerForBuildDependencyUpdate(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }
    }

    /// <summary>
    /// Would pass the solution's project events on to the projects; the V3S package listens to
    /// the solution itself (V3sProjectPackage), so none is passed on.
    /// </summary>
    public class SolutionListenerForProjectEvents : SolutionListener
    {
        public SolutionListenerForProjectEvents(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }
    }
}
