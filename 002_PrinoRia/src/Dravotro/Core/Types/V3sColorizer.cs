/*
 * Abstract colorizer that only forwards the language service, text buffer and scanner to the
 * platform Colorizer.
 */
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;

namespace Dravotro.Core.Types {
    public abstract class V3sColorizer : Colorizer {
        protected V3sColorizer(LanguageService srv, IVsTextLines buffer, IScanner scanner) : base(srv, buffer, scanner) {
        }
    }
}
