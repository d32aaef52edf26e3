using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Utilities;

namespace PrinoRia.ProjectPackage.ToolWindows {
    //****************************************************************************************************
    // Toolwindow nothing more than holder for control
    //****************************************************************************************************
    [Guid("3D364298-0B53-416A-BABE-F6D3BCB27881")]
    public class V3sHierarchyToolwindow : ToolWindowPane {
        private readonly V3sHierarchyControl _control;

        /// <summary>
        /// DPI scope entered while the control is constructed; disposed once the control exists.
        /// </summary>
        private readonly IDisposable _dpi;

        public V3sHierarchyToolwindow() : base(null) {
            // Must come before creating the control so it is laid out under system DPI awareness.
            _dpi = DpiAwareness.EnterDpiScope(DpiAwarenessContext.SystemAware);

            try {
                _control = new V3sHierarchyControl();
                // A window takes its DPI awareness when its handle is made, so the handles are made here.
                _control.CreateControl();
            } finally {
                _dpi.Dispose();
            }
            Caption = "V3S Hierarchy";
        }

        public override IWin32Window Window => _control;

        public void SuspendLayout() {
            _control.SuspendLayout();
        }

        public void ResumeLayout() {
            _control.ResumeLayout();
        }

        public void UpdateGui(bool updateTable) {
            // While the control is frozen every refresh, including the one from Show, is dropped,
            // so the displayed tree stays as it was.
            if(_control.Freeze) {
                return;
            }

            // The second argument is always false from this path.
            _control.UpdateGui(updateTable, false);
        }

        public string TreeAsString() {
            return _control.TreeAsString();
        }

        public void Clear() {
            _control.Clear();
        }
    }
}
