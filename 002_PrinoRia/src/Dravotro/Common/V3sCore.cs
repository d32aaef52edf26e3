using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell.Interop;
using Dravotro.Common.Licensing;
using Dravotro.Core.Scope;
using Dravotro.Integration.VisualStudio;
using PrinoRia.Debug;
using PrinoRia.ProjectPackage.Preferences;

namespace Dravotro.Common
{
    /// <summary>
    /// The global service locator. The packages set Package, VsDTE and Settings while they
    /// initialise, V3sSettings sets License; the rest is created on first use.
    /// </summary>
    public static class V3sCore
    {
        private static V3sTextFileLogger _fileLogger;

        static V3sCore()
        {
            // Every log line also goes to a text file in the roaming folder.
            try
            {
                Directory.CreateDirectory(V3sConstants.RoamingFolder);
                _fileLogger = new V3sTextFileLogger(Path.Combine(V3sConstants.RoamingFolder, "V3sLog.txt"));
                V3sLogger.Singleton.Logger += _fileLogger.OnPrintMessage;
            }
            catch
            {
                _fileLogger = null;
            }
        }

        public static V3sSettings Settings { get; set; }
        public static V3sScopeManager ScopeTreeManager { get; } = new V3sScopeManager();
        public static V3sLogger Log => V3sLogger.Singleton;
        public static V3sLanguages Lang { get; } = new V3sLanguages();
        public static V3sToolWindows ToolWindows { get; } = new V3sToolWindows();

        public static DTE VsDTE { get; set; }
        public static DTE2 VsDTE2 => VsDTE as DTE2;

        /// <summary>
        /// Until a licence is detected this holds one from no origin, which is not valid.
        /// </summary>
        public static License License { get; set; } = new License(LicenseOrigin.None, "");
        public static V3sLanguagePackage Package { get; set; }
        public static IVsFontAndColorUtilities FontsAndColors => Package?.V3sGetService(typeof(SVsFontAndColorStorage)) as IVsFontAndColorUtilities;
        public static V3sVersion Version { get; } = new V3sVersion(2, 4, 1, false);
        internal static V3sConversionLogger ConversionLog { get; } = new V3sConversionLogger();

        public static V3sKeyboardHook KeyboardEvents { get; } = new V3sKeyboardHook();
        public static V3sMouseHook MouseEvents { get; } = new V3sMouseHook();

#if DEBUG
        public static bool DebugEnabled => true;
#else
        public static bool DebugEnabled => false;
#endif
        public static bool CodeCompletionActive { get; set; }
        public static bool SnippetsModeActive { get; set; }

        /// <summary>
        /// Called when the shell terminates: stops the hooks and closes the log.
        /// </summary>
        public static void Terminate()
        {
            KeyboardEvents.UnHook();
            MouseEvents.UnHook();
            Log.Close();
            _fileLogger?.Dispose();
            _fileLogger = null;
        }

        public static class Glyphs
        {
            private static List<Bitmap> _glyphs;

            /// <summary>
            /// The 16x16 symbol icons, cut from the glyph strip resource in order.
            /// </summary>
            public static List<Bitmap> V3sGlyphs
            {
                get
                {
                    if (_glyphs == null)
                    {
                        var glyphs = new List<Bitmap>();
                        Bitmap strip = Utils.GetResourceFile<Bitmap>("v3s_glyphs16x16");
                        for (int x = 0; x + 16 <= strip.Width; x += 16)
                        {
                            glyphs.Add(strip.Clone(new Rectangle(x, 0, 16, 16), strip.PixelFormat));
                        }
                        _glyphs = glyphs;
                    }
                    return _glyphs;
                }
            }
        }
    }
}
