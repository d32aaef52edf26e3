/*
 * Null-tolerant front for the hierarchy tool window, which refreshes the tree before showing it
 * and only pushes updates while the frame is on screen.
 */
using PrinoRia.ProjectPackage;

// ReSharper disable CheckNamespace

namespace PrinoRia.ProjectPackage.ToolWindows {
    public class V3sHierarchyToolwindowWrapper {
        private readonly V3sHierarchyToolwindow _window;

        public V3sHierarchyToolwindowWrapper(V3sHierarchyToolwindow window) {
            _window = window;
        }

        public void SuspendLayout() {
            _window?.SuspendLayout();
        }

        public void Show() {
            _window?.UpdateGui(true);
            (_window?.Frame as Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame)?.Show();
        }

        public void Hide() {
            (_window?.Frame as Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame)?.Hide();
        }

        public void Clear() {
            _window?.Clear();
        }

        public void Update(bool updateTable) {
            if(IsShowing) {
                // Skipped when the window is hidden; the window itself also ignores the call while
                // its control is frozen.
                _window?.UpdateGui(updateTable);
            }
        }

        public string TreeAsString() {
            return _window.TreeAsString();
        }

        public bool IsShowing {
            get {
                // Stays 0 when there is no window or frame, so IsShowing reads false.
                int isOnScreen = 0;
                (_window?.Frame as Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame)?.IsOnScreen(out isOnScreen);
                return isOnScreen != 0;
            }
        }
    }
}
