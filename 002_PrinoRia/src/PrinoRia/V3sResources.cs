/*
 * Typed access to the bitmaps embedded with this assembly. One ResourceManager is created on first
 * use and shared by every property. Each property looks up the entry whose key is the property's
 * own name and casts the result to Bitmap.
 */
using System.Drawing;
using System.Resources;

namespace PrinoRia
{
    /// <summary>
    /// The images of V3sResources.resx by name. Files, snippets and other resources are read by
    /// name through Utils.GetResourceFile.
    /// </summary>
    internal class V3sResources
    {
        /// <summary>
        /// Null until ResourceManager is first read.
        /// </summary>
        private static ResourceManager _resourceManager;

        /// <summary>
        /// The base name must match the embedded resource's name, namespace plus resx name. If it
        /// does not, every lookup throws MissingManifestResourceException.
        /// </summary>
        internal static ResourceManager ResourceManager => _resourceManager ?? (_resourceManager = new ResourceManager("PrinoRia.V3sResources", typeof(V3sResources).Assembly));

        /// <summary>
        /// GetObject looks in the current UI culture first. It returns null for a missing key, and
        /// the cast passes that null through. An entry that is not a Bitmap throws
        /// InvalidCastException.
        /// </summary>
        internal static Bitmap sort_name => (Bitmap)ResourceManager.GetObject("sort_name");
        internal static Bitmap sort_type => (Bitmap)ResourceManager.GetObject("sort_type");
        internal static Bitmap sort_location => (Bitmap)ResourceManager.GetObject("sort_location");
        internal static Bitmap refresh_16x16 => (Bitmap)ResourceManager.GetObject("refresh_16x16");
        internal static Bitmap no_refresh_16x16 => (Bitmap)ResourceManager.GetObject("no_refresh_16x16");
        internal static Bitmap clear_16x16 => (Bitmap)ResourceManager.GetObject("clear_16x16");
        internal static Bitmap icon_help => (Bitmap)ResourceManager.GetObject("icon_help");
        internal static Bitmap icon_info16x16 => (Bitmap)ResourceManager.GetObject("icon_info16x16");
        internal static Bitmap icon_error16x16 => (Bitmap)ResourceManager.GetObject("icon_error16x16");
        internal static Bitmap icon_warning16x16 => (Bitmap)ResourceManager.GetObject("icon_warning16x16");
        internal static Bitmap icon_question16x16 => (Bitmap)ResourceManager.GetObject("icon_question16x16");
        internal static Bitmap icon_project => (Bitmap)ResourceManager.GetObject("icon_project");
        /// <summary>
        /// The property name is the lookup key, so renaming a property without renaming the resx
        /// entry makes it return null.
        /// </summary>
        internal static Bitmap details1 => (Bitmap)ResourceManager.GetObject("details1");
        internal static Bitmap details2 => (Bitmap)ResourceManager.GetObject("details2");
        internal static Bitmap details3 => (Bitmap)ResourceManager.GetObject("details3");
        internal static Bitmap show_std_libs => (Bitmap)ResourceManager.GetObject("show_std_libs");
        internal static Bitmap top => (Bitmap)ResourceManager.GetObject("top");
        internal static Bitmap crosshair => (Bitmap)ResourceManager.GetObject("crosshair");
    }
}
