/*
 * Looks up embedded images by name through a single ResourceManager, which is created on first use
 * and then reused.
 */
using System.Drawing;
using System.Resources;

namespace ProjectWizard.Properties
{
    /// <summary>
    /// The images of Resources.resx by name.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager => _resourceManager ?? (_resourceManager = new ResourceManager("ProjectWizard.Properties.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// Gives null when the resource table has no entry named "info".
        /// </summary>
        internal static Bitmap info => (Bitmap)ResourceManager.GetObject("info");
    }
}
