// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.Runtime.InteropServices;

namespace Dravotro.Common.MPF.Automation
{
    /// <summary>
    /// Design-time build output of a VSProject; V3S projects have custom tools for no file, so
    /// there is none.
    /// </summary>
    [ComVisible(true)]
    public class OABuildManager : VSLangProj.BuildManager
    {
        private readonly ProjectNode project;

        public OABuildManager(ProjectNode project)
        {
            this.project = project;
        }

        public virtual string BuildDesignTimeOutput(string bstrOutputMoniker)
        {
            throw new NotImplementedException();
        }

        public virtual EnvDTE.Project ContainingProject => project.GetAutomationObject() as EnvDTE.Project;

        public virtual EnvDTE.DTE DTE => (EnvDTE.DTE)project.Site.GetService(typeof(EnvDTE.DTE));

        public virtual object DesignTimeOutputMonikers => new string[0];

        public virtual object Parent => project.GetAutomationObject();
    }
}
