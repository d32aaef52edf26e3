/*
 * Base package that owns the solution listeners for the project system. Initialize creates four
 * listeners bound to this package and calls Init on each in order. Dispose disposes them and the
 * shared UIThread instance before the base package is disposed. Subclasses supply
 * ProductUserContext.
 */
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections.Generic;

namespace Dravotro.Common.MPF
{
    [System.CLSCompliant(false), System.Runtime.InteropServices.ComVisible(true)]
    public abstract class MpfProjectPackage : Microsoft.VisualStudio.Shell.Package
    {
        /// <summary>
        /// Filled in Initialize; Dispose walks the same list.
        /// </summary>
        private List<SolutionListener> solutionListeners = new List<SolutionListener>();

        protected internal System.Collections.Generic.IList<SolutionListener> SolutionListeners
        {
            get { return this.solutionListeners; }
        }

        public abstract string ProductUserContext { get; }

        protected override void Initialize()
        {
            base.Initialize();


            // All four listeners are in the list before the first Init call.
            solutionListeners.Add(new SolutionListenerForProjectReferenceUpdate(this));
            solutionListeners.Add(new SolutionListenerForProjectOpen(this));
            solutionListeners.Add(new SolutionListenerForBuildDependencyUpdate(this));
            solutionListeners.Add(new SolutionListenerForProjectEvents(this));

            foreach (SolutionListener solutionListener in solutionListeners)
            {
                solutionListener.Init();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The finally block makes base.Dispose run even when a listener's Dispose throws.
            try
            {
                if (disposing)
                {
                    foreach (SolutionListener solutionListener in solutionListeners)
                    {
                        solutionListener.Dispose();
                    }

                    UIThread.Instance.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
