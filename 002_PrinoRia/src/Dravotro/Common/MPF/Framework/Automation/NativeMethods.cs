// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Dravotro.Common.MPF.Automation
{
    /// <summary>
    /// Windows functions the project system and its callers use.
    /// </summary>
    internal static class NativeMethods
    {
        public const ushort CF_HDROP = 15;
        public const uint DROPEFFECT_NONE = 0;
        public const uint DROPEFFECT_COPY = 1;

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern uint DragQueryFile(IntPtr hDrop, uint iFile, StringBuilder lpszFile, uint cch);

        [DllImport("ole32.dll")]
        public static extern void ReleaseStgMedium(ref Microsoft.VisualStudio.OLE.Interop.STGMEDIUM pmedium);
    }
}
