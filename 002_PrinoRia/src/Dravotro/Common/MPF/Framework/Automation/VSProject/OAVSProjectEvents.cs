// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.Runtime.InteropServices;

namespace Dravotro.Common.MPF.Automation
{
    /// <summary>
    /// Events of a VSProject. V3S projects have no references and no imports and make no
    /// design-time output, so none of the event sources exists.
    /// </summary>
    [ComVisible(true)]
    public class OAVSProjectEvents : VSLangProj.VSProjectEvents
    {
        private readonly VSLangProj.VSProject vsProject;

        public OAVSProjectEvents(VSLangProj.VSProject vsProject)
        {
            this.vsProject = vsProject;
        }

        public virtual VSLangProj.BuildManagerEvents BuildManagerEvents => null;

        public virtual VSLangProj.ImportsEvents ImportsEvents => null;

        public virtual VSLangProj.ReferencesEvents ReferencesEvents => null;
    }
}
