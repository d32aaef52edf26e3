// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// The icons of the project's nodes and their handles for the shell. The framework's own
    /// icon strip is not available, so its places (see ImageName) hold empty 16x16 images; the
    /// project adds its own icons after them.
    /// </summary>
    public class ImageHandler : IDisposable
    {
        private readonly Dictionary<int, IntPtr> iconHandles = new Dictionary<int, IntPtr>();

        public ImageHandler()
        {
            ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
            for (int i = 0; i < (int)ImageName.Count; i++)
            {
                ImageList.Images.Add(new Bitmap(16, 16));
            }
        }

        public ImageList ImageList { get; }

        /// <summary>
        /// Handle of the icon at the given place, made once per place; the shell may draw it as long
        /// as the process runs, so it is not destroyed.
        /// </summary>
        public object GetIconHandle(int iconIndex)
        {
            if (!iconHandles.TryGetValue(iconIndex, out IntPtr handle))
            {
                handle = ((Bitmap)ImageList.Images[iconIndex]).GetHicon();
                iconHandles[iconIndex] = handle;
            }
            return handle;
        }

        public void Dispose()
        {
            iconHandles.Clear();
            ImageList.Dispose();
        }
    }
}
