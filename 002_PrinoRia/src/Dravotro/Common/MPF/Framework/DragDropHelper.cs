// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.VisualStudio;
using Dravotro.Common.MPF.Automation;
using Microsoft.VisualStudio.OLE.Interop;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// Reads the files of a drag-and-drop from the shell.
    /// </summary>
    public static class DragDropHelper
    {
        /// <summary>
        /// The paths in the data object for the clipboard format (CF_HDROP = 15 for files from
        /// Explorer); an empty array with DropDataType.None if it holds none.
        /// </summary>
        public static string[] GetDroppedFiles(ushort format, IDataObject dataObject, out DropDataType ddt)
        {
            ddt = DropDataType.None;
            var files = new List<string>();
            FORMATETC[] fmt = { new FORMATETC { cfFormat = format, ptd = IntPtr.Zero, dwAspect = (uint)tagDVASPECT.DVASPECT_CONTENT, lindex = -1, tymed = (uint)TYMED.TYMED_HGLOBAL } };
            if (format != NativeMethods.CF_HDROP || dataObject == null || dataObject.QueryGetData(fmt) != VSConstants.S_OK)
            {
                return files.ToArray();
            }
            STGMEDIUM[] medium = new STGMEDIUM[1];
            dataObject.GetData(fmt, medium);
            try
            {
                IntPtr hDrop = medium[0].unionmember;
                uint count = NativeMethods.DragQueryFile(hDrop, 0xFFFFFFFF, null, 0);
                for (uint i = 0; i < count; i++)
                {
                    uint length = NativeMethods.DragQueryFile(hDrop, i, null, 0);
                    var name = new StringBuilder((int)length + 1);
                    NativeMethods.DragQueryFile(hDrop, i, name, length + 1);
                    files.Add(name.ToString());
                }
                ddt = DropDataType.Shell;
            }
            finally
            {
                NativeMethods.ReleaseStgMedium(ref medium[0]);
            }
            return files.ToArray();
        }
    }
}
