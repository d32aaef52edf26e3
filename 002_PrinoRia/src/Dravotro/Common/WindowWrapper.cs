using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.OLE.Interop;

namespace Dravotro.Common
{
    /// <summary>
    /// A native window handle as the IWin32Window owner of the extension's dialogs.
    /// </summary>
    public class WindowWrapper : IWin32Window
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeGetWindowRect(IntPtr hWnd, out RECT lpRect);

        public WindowWrapper(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }

        /// <summary>
        /// The screen rectangle of a window; empty where it cannot be read.
        /// </summary>
        public static bool GetWindowRect(IntPtr hWnd, out RECT rect)
        {
            try
            {
                return NativeGetWindowRect(hWnd, out rect);
            }
            catch (Exception)
            {
                rect = new RECT();
                return false;
            }
        }

        /// <summary>
        /// The location that centres the form on this window, moved down by offsetY pixels.
        /// </summary>
        public Point SetFormToCenterOfWindow(Form form, int offsetY)
        {
            GetWindowRect(Handle, out RECT rect);
            return new Point(rect.left + (rect.right - rect.left - form.Width) / 2,
                             rect.top + (rect.bottom - rect.top - form.Height) / 2 + offsetY);
        }

        /// <summary>
        /// As above, with the offset given as a fraction of the window's height.
        /// </summary>
        public Point SetFormToCenterOfWindow(Form form, float offsetY)
        {
            GetWindowRect(Handle, out RECT rect);
            return SetFormToCenterOfWindow(form, (int)((rect.bottom - rect.top) * offsetY));
        }
    }
}
