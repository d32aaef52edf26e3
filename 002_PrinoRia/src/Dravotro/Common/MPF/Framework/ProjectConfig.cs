// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// The configurations of a project for the solution build manager: the project has one, named
    /// after the project file's Configuration property.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ConfigProvider : IVsCfgProvider
    {
        /// <summary>
        /// Gives the solution build manager a single configuration, named from the project's
        /// Configuration property or "Debug", and builds it through the project's BuildAsync. The
        /// ProjectConfig hands out one BuildableProjectConfig, which keeps build status callbacks
        /// by cookie. On StartBuild or StartClean it lets every callback veto the build, then
        /// passes the target name to BuildAsync. A building flag is set before that call and
        /// cleared in the completion callback. QueryStatus and the QueryStart methods read this
        /// flag, so the configuration reports not ready while a build runs.
        /// </summary>
        private readonly ProjectConfig config;

        public ConfigProvider(ProjectNode project)
        {
            // The fallback to "Debug" applies only when the property is null; an empty string is
            // kept as the name.
            config = new ProjectConfig(project, project.GetProjectProperty("Configuration") ?? "Debug");
        }

        public int GetCfgs(uint celt, IVsCfg[] a, uint[] pcActual, uint[] prgfFlags)
        {
            // Only the first slot is filled, and only when the caller asks for at least one
            // configuration.
            if (a != null && celt > 0)
            {
                a[0] = config;
            }
            // The count is 1 whatever celt is, so a caller that passes celt 0 and a null array
            // still learns how many there are.
            if (pcActual != null && pcActual.Length > 0)
            {
                pcActual[0] = 1;
            }
            return VSConstants.S_OK;
        }
    }

    /// <summary>
    /// A configuration of the project; building it goes to the project's BuildAsync.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ProjectConfig : IVsProjectCfg
    {
        private readonly BuildableProjectConfig buildable;

        public ProjectConfig(ProjectNode project, string configName)
        {
            ProjectMgr = project;
            ConfigName = configName;
            // The buildable part is made once and points back to this config, so
            // get_BuildableProjectCfg and its get_ProjectCfg return the same pair every time.
            buildable = new BuildableProjectConfig(this);
        }

        public ProjectNode ProjectMgr { get; }

        public string ConfigName { get; }

        public int get_DisplayName(out string pbstrDisplayName) { pbstrDisplayName = ConfigName; return VSConstants.S_OK; }
        public int get_IsDebugOnly(out int pfIsDebugOnly) { pfIsDebugOnly = 0; return VSConstants.S_OK; }
        public int get_IsReleaseOnly(out int pfIsReleaseOnly) { pfIsReleaseOnly = 0; return VSConstants.S_OK; }
        public int EnumOutputs(out IVsEnumOutputs ppIVsEnumOutputs) { ppIVsEnumOutputs = null; return VSConstants.E_NOTIMPL; }
        public int OpenOutput(string szOutputCanonicalName, out IVsOutput ppIVsOutput) { ppIVsOutput = null; return VSConstants.E_NOTIMPL; }
        public int get_ProjectCfgProvider(out IVsProjectCfgProvider ppIVsProjectCfgProvider) { ppIVsProjectCfgProvider = null; return VSConstants.E_NOTIMPL; }
        public int get_BuildableProjectCfg(out IVsBuildableProjectCfg ppIVsBuildableProjectCfg) { ppIVsBuildableProjectCfg = buildable; return VSConstants.S_OK; }
        public int get_CanonicalName(out string pbstrCanonicalName) { pbstrCanonicalName = ConfigName; return VSConstants.S_OK; }
        public int get_Platform(out Guid pguidPlatform) { pguidPlatform = Guid.Empty; return VSConstants.E_NOTIMPL; }
        public int get_IsPackaged(out int pfIsPackaged) { pfIsPackaged = 0; return VSConstants.S_OK; }
        public int get_IsSpecifyingOutputSupported(out int pfIsSpecifyingOutputSupported) { pfIsSpecifyingOutputSupported = 0; return VSConstants.S_OK; }
        public int get_TargetCodePage(out uint puiTargetCodePage) { puiTargetCodePage = 0; return VSConstants.E_NOTIMPL; }
        public int get_UpdateSequenceNumber(Microsoft.VisualStudio.OLE.Interop.ULARGE_INTEGER[] puliUSN) => VSConstants.E_NOTIMPL;
        public int get_RootURL(out string pbstrRootURL) { pbstrRootURL = ProjectMgr.ProjectFolder; return VSConstants.S_OK; }
    }

    /// <summary>
    /// Starts the build of a configuration and tells the build manager's callbacks when it
    /// begins and ends.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BuildableProjectConfig : IVsBuildableProjectCfg
    {
        private readonly ProjectConfig config;
        /// <summary>
        /// Keyed by the cookie that AdviseBuildStatusCallback returns; unadvising an unknown cookie
        /// does nothing, because Dictionary.Remove just returns false.
        /// </summary>
        private readonly Dictionary<uint, IVsBuildStatusCallback> callbacks = new Dictionary<uint, IVsBuildStatusCallback>();
        /// <summary>
        /// Cookies start at 1 and grow by one with each advise, so the first two callbacks get 1
        /// and 2, and a removed cookie is not handed out again.
        /// </summary>
        private uint nextCookie = 1;
        private bool building;

        public BuildableProjectConfig(ProjectConfig config)
        {
            this.config = config;
        }

        public int AdviseBuildStatusCallback(IVsBuildStatusCallback pIVsBuildStatusCallback, out uint pdwCookie)
        {
            pdwCookie = nextCookie++;
            callbacks[pdwCookie] = pIVsBuildStatusCallback;
            return VSConstants.S_OK;
        }

        public int UnadviseBuildStatusCallback(uint dwCookie)
        {
            callbacks.Remove(dwCookie);
            return VSConstants.S_OK;
        }

        public int get_ProjectCfg(out IVsProjectCfg ppIVsProjectCfg) { ppIVsProjectCfg = config; return VSConstants.S_OK; }

        public int QueryStartBuild(uint dwOptions, int[] pfSupported, int[] pfReady) => QueryStart(pfSupported, pfReady);
        public int QueryStartClean(uint dwOptions, int[] pfSupported, int[] pfReady) => QueryStart(pfSupported, pfReady);
        public int QueryStartUpToDateCheck(uint dwOptions, int[] pfSupported, int[] pfReady) => QueryStart(pfSupported, pfReady);

        public int QueryStatus(out int pfBuildDone)
        {
            // 0 means a build is still running and 1 means it is done.
            pfBuildDone = building ? 0 : 1;
            return VSConstants.S_OK;
        }

        public int StartBuild(IVsOutputWindowPane pIVsOutputWindowPane, uint dwOptions) => Start(pIVsOutputWindowPane, dwOptions, "Build");
        public int StartClean(IVsOutputWindowPane pIVsOutputWindowPane, uint dwOptions) => Start(pIVsOutputWindowPane, dwOptions, "Clean");
        public int StartUpToDateCheck(IVsOutputWindowPane pIVsOutputWindowPane, uint dwOptions) => VSConstants.E_NOTIMPL;
        public int Stop(int fSync) => VSConstants.S_OK;
        public int Wait(uint dwMilliseconds, int fTickWhenMessageQNotEmpty) => VSConstants.E_NOTIMPL;

        private int QueryStart(int[] pfSupported, int[] pfReady)
        {
            if (pfSupported != null && pfSupported.Length > 0)
            {
                pfSupported[0] = 1;
            }
            if (pfReady != null && pfReady.Length > 0)
            {
                // Start is reported as supported for every kind of start, but ready only when no
                // build is running.
                pfReady[0] = building ? 0 : 1;
            }
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Tells the callbacks the build begins; unless one of them stops it, the project builds
        /// the target and calls back on the UI thread when it is done.
        /// </summary>
        private int Start(IVsOutputWindowPane output, uint options, string target)
        {
            // The flag passes by ref through each callback in turn, so the value left by the last
            // one decides. If any callback clears it and none sets it back, the build is skipped.
            int continueBuild = 1;
            // The callbacks are copied into a list first, so an advise or unadvise made from
            // inside a callback does not change the dictionary while it is being enumerated.
            foreach (IVsBuildStatusCallback callback in new List<IVsBuildStatusCallback>(callbacks.Values))
            {
                callback.BuildBegin(ref continueBuild);
            }
            if (continueBuild == 0)
            {
                // A vetoed start still returns S_OK and never sets building, so no BuildEnd
                // follows.
                return VSConstants.S_OK;
            }
            // The flag is set before BuildAsync, so a query made while the build runs sees it
            // busy.
            building = true;
            config.ProjectMgr.BuildAsync(options, config.ConfigName, output, target, (result, buildTarget) =>
            {
                // The flag is cleared before BuildEnd goes out, so a callback that queries the
                // status sees the configuration ready again.
                building = false;
                foreach (IVsBuildStatusCallback callback in new List<IVsBuildStatusCallback>(callbacks.Values))
                {
                    // Only MSBuildResult.Successful is reported as success (1); every other result
                    // is reported as 0.
                    callback.BuildEnd(result == MSBuildResult.Successful ? 1 : 0);
                }
            });
            return VSConstants.S_OK;
        }
    }
}
