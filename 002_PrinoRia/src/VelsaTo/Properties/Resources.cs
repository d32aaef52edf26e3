/*
 * Typed access to this assembly's embedded bitmaps, by the same lazy shared-manager pattern: each
 * property fetches the entry named like itself.
 */
using System.Drawing;
using System.Resources;

namespace VelsaTo.Properties
{
    /// <summary>
    /// The images of Resources.resx by name (the node icons of GenericTreeView).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager _resourceManager;

        /// <summary>
        /// The base name must match the embedded Resources manifest resource of this class's
        /// assembly.
        /// </summary>
        internal static ResourceManager ResourceManager => _resourceManager ?? (_resourceManager = new ResourceManager("VelsaTo.Properties.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// A key missing from the resx gives null here.
        /// </summary>
        internal static Bitmap Class => (Bitmap)ResourceManager.GetObject("Class");
        internal static Bitmap Method => (Bitmap)ResourceManager.GetObject("Method");
        internal static Bitmap Variable => (Bitmap)ResourceManager.GetObject("Variable");
        internal static Bitmap Concept => (Bitmap)ResourceManager.GetObject("Concept");
        internal static Bitmap Type => (Bitmap)ResourceManager.GetObject("Type");
    }
}
