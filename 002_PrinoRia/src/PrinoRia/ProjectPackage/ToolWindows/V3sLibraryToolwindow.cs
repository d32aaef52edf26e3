using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Utilities;

namespace PrinoRia.ProjectPackage.ToolWindows {
    //****************************************************************************************************
    // Toolwindow nothing more than holder for control
    //****************************************************************************************************
    [Guid("B71102A8-66AD-42F8-A175-B1972CD13965")]
    public class V3sLibraryToolwindow : ToolWindowPane {
        private readonly V3sLibraryControl _control;

        /// <summary>
        /// Holds the DPI scope entered in the constructor; it is disposed once the control is built.
        /// </summary>
        private readonly IDisposable _dpi;

        public V3sLibraryToolwindow() : base(null) {
            // The scope is entered before the control is built so the control is created
            // system-DPI aware.
            _dpi = DpiAwareness.EnterDpiScope(DpiAwarenessContext.SystemAware);

            _control = new V3sLibraryControl();
            // A window takes its DPI awareness when its handle is made, so the handles are made here.
            _control.CreateControl();
            _dpi.Dispose();
            Caption = "V3S Libraries";
        }

        /// <summary>
        /// Visual Studio hosts this Windows Forms control as the pane content.
        /// </summary>
        public override IWin32Window Window => _control;

        public void SuspendLayout() {
            _control.SuspendLayout();
        }

        /// <summary>
        /// Pairs with SuspendLayout, which the wrapper exposes without a matching resume.
        /// </summary>
        public void ResumeLayout() {
            _control.ResumeLayout();
        }

        public void UpdateGui(bool updateTable) {
            _control.UpdateGui(updateTable);
        }

        public string TreeAsString() {
            return _control.TreeAsString();
        }

        public void Clear() {
            _control.Clear();
        }
    }
}
