// Stand-in for the frame the shell puts a package's tool window pane in (IVsUIShell.CreateToolWindow
// makes it): showing the frame puts the pane's WinForms control in a plain form, as the docked
// tool window would hold it.
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;

namespace V3sHost
{
    public class ToolWindowFrame
    {
        private readonly Dictionary<int, object> _properties = new Dictionary<int, object>();

        public ToolWindowFrame(object pane, string caption) { Pane = pane; Caption = caption; }

        public object Pane { get; }
        public string Caption { get; }
        public bool Visible { get; private set; }

        /// <summary>
        /// The form holding the pane's control, made when the frame is first shown.
        /// </summary>
        public Form Form { get; private set; }

        public int Show()
        {
            if (Form == null && (Pane as WindowPane)?.Window is Control control)
            {
                Form = new Form { Text = Caption, Width = 640, Height = 400, ShowInTaskbar = false };
                control.Dock = DockStyle.Fill;
                Form.Controls.Add(control);
                // Disposed before the process ends, as WinForms on Mono would otherwise finalize
                // the tool strip's text boxes after the window system is gone.
                var form = Form;
                System.AppDomain.CurrentDomain.ProcessExit += (s, e) => form.Invoke((System.Action)form.Dispose);
            }
            Form?.Show();
            Visible = true;
            return VSConstants.S_OK;
        }

        public int Hide()
        {
            Form?.Hide();
            Visible = false;
            return VSConstants.S_OK;
        }

        public int IsOnScreen(out int pfOnScreen) { pfOnScreen = Visible ? 1 : 0; return VSConstants.S_OK; }
        public int SetProperty(int propid, object var) { _properties[propid] = var; return VSConstants.S_OK; }
        public int GetProperty(int propid, out object pvar) { return _properties.TryGetValue(propid, out pvar) ? VSConstants.S_OK : VSConstants.E_NOTIMPL; }
        public int Advise(object pNotify, out uint pdwCookie) { pdwCookie = 1; return VSConstants.S_OK; }
    }
}
