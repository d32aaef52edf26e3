/*
 * Uses the Visual Studio UI shell to show a message box and a folder-browse dialog, each owned by
 * the shell's dialog owner window. Shell must be assigned first. While it is null, ShowMessageBox
 * returns DialogResult.None and ShowSelectFolderDialog returns false with folder set to "".
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Dravotro.Common
{
    internal static class ShellHelper
    {
        public static  IVsUIShell Shell { get; set; }

        /// <summary>
        /// Null whenever Shell is null or does not implement IVsUIShell2, because of the as cast.
        /// </summary>
        public static IVsUIShell2 Shell2 => Shell as IVsUIShell2;

        public static DialogResult ShowMessageBox(string title, string message, MessageBoxIcon icon = MessageBoxIcon.Error, MessageBoxButtons buttons = MessageBoxButtons.YesNo)
        {
            if (Shell == null) { return DialogResult.None; }

            IntPtr hwnd;
            Shell.GetDialogOwnerHwnd(out hwnd);
            return MessageBox.Show(Control.FromHandle(hwnd), message, title, buttons, icon);
        }

        public static bool ShowSelectFolderDialog(string initDir, out string folder)
        {
            folder = "";

            if (Shell == null) { return false; }

            VSBROWSEINFOW[] browseInfo = new VSBROWSEINFOW[1];
            // The unmanaged buffer holds the chosen folder name. It is allocated as 2048 wide
            // characters, matching nMaxDirName of 2048. It is freed in the finally, whatever the
            // outcome.
            IntPtr dirPointer = Marshal.AllocCoTaskMem(2048 * sizeof(char));
            browseInfo[0].dwFlags = 0;
            // The shell needs the marshaled size of the struct in lStructSize to read it.
            browseInfo[0].lStructSize = (uint)Marshal.SizeOf(typeof(VSBROWSEINFOW));
            browseInfo[0].pwzDlgTitle = "Choose a folder";
            browseInfo[0].pwzInitialDir = initDir;
            browseInfo[0].nMaxDirName = 2048;
            browseInfo[0].pwzDirName = dirPointer;

            Shell.GetDialogOwnerHwnd(out browseInfo[0].hwndOwner);
            try
            {
                int hr = Shell.GetDirectoryViaBrowseDlg(browseInfo);
                // Any other HRESULT, such as the one for a cancelled dialog, falls through to
                // return false with folder still "".
                if (hr == VSConstants.S_OK)
                {
                    // Reads the null-terminated name that the dialog wrote into the buffer, before
                    // the finally frees that buffer.
                    folder = Marshal.PtrToStringAuto(browseInfo[0].pwzDirName);
                    return true;
                }
            }
            finally
            {
                if (dirPointer != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(dirPointer);

            }
            return false;
        }
    }
}
