/*
 * Null-tolerant front for the library tool window. Show refreshes the control with updateTable set
 * before raising the frame, and Update reaches the control only while the frame is on screen.
 */
using PrinoRia.ProjectPackage;

// ReSharper disable CheckNamespace

namespace PrinoRia.ProjectPackage.ToolWindows {
    public class V3sLibraryToolwindowWrapper {
        private readonly V3sLibraryToolwindow _window;

        public V3sLibraryToolwindowWrapper(V3sLibraryToolwindow window) {
            _window = window;
        }

        public void SuspendLayout() {
            _window?.SuspendLayout();
        }

        public void Show() {
            // Refreshing happens before the frame is shown, so the window appears with current
            // content.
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
                _window?.UpdateGui(updateTable);
            }
        }

        public string TreeAsString() {
            return _window.TreeAsString();
        }

        public bool IsShowing {
            get {
                // Left at 0 when no window or frame is present, making IsShowing false.
                int isOnScreen = 0;
                (_window?.Frame as Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame)?.IsOnScreen(out isOnScreen);
                return isOnScreen != 0;
            }
        }
    }
}
