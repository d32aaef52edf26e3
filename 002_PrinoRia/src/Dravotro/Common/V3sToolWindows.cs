using PrinoRia.ProjectPackage.QuickInfo;
using PrinoRia.ProjectPackage.ToolWindows;

namespace Dravotro.Common
{
    /// <summary>
    /// The tool windows as V3sCore.ToolWindows. Each wrapper is created on first use; the tool
    /// window panes come from the language package.
    /// </summary>
    public class V3sToolWindows
    {
        private V3sFindSymbolsToolwindowWrapper _findSymbols;
        private V3sLibraryToolwindowWrapper _libraryView;
        private V3sHierarchyToolwindowWrapper _hierarchyView;
        private QuickSearchWrapper _quickSearch;
        private V3sQuickInfo _quickInfo;

        /// <summary>
        /// FindToolWindow is asked to create a missing pane. With no package, or a pane of another
        /// type, the wrapper gets null. It is still cached, so the lookup is never retried.
        /// </summary>
        public V3sFindSymbolsToolwindowWrapper FindSymbols =>
            _findSymbols ?? (_findSymbols = new V3sFindSymbolsToolwindowWrapper(V3sCore.Package?.FindToolWindow(typeof(V3sFindSymbolsToolwindow), 0, true) as V3sFindSymbolsToolwindow));

        public V3sLibraryToolwindowWrapper LibraryView =>
            _libraryView ?? (_libraryView = new V3sLibraryToolwindowWrapper(V3sCore.Package?.FindToolWindow(typeof(V3sLibraryToolwindow), 0, true) as V3sLibraryToolwindow));

        public V3sHierarchyToolwindowWrapper HierarchyView =>
            _hierarchyView ?? (_hierarchyView = new V3sHierarchyToolwindowWrapper(V3sCore.Package?.FindToolWindow(typeof(V3sHierarchyToolwindow), 0, true) as V3sHierarchyToolwindow));

        /// <summary>
        /// These two wrappers do not depend on the package.
        /// </summary>
        public QuickSearchWrapper QuickSearch => _quickSearch ?? (_quickSearch = new QuickSearchWrapper());

        public V3sQuickInfo QuickInfo => _quickInfo ?? (_quickInfo = new V3sQuickInfo());
    }
}
