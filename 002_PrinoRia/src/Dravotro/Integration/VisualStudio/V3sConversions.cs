/*
 * Extension methods that convert token colors and text spans between this package's types and the
 * Visual Studio TextManager types.
 */
using Dravotro.Common;
using Dravotro.Core.Types;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;

namespace Dravotro.Integration.VisualStudio {
    public static class V3sConversions {
        public static TokenColor ToTokenColor(this V3sTokenColor self) {
            // Casts the integer Value straight to TokenColor, and ToV3sTokenColor looks the same
            // integer up with Get, so the two round-trip only where Value matches.
            return (TokenColor)self.Value;
        }
        public static V3sTokenColor ToV3sTokenColor(this TokenColor self) {
            return V3sTokenColor.Get((int)self);
        }
        public static TextSpan ToTextSpan(this V3sTextSpan self) {
            return new TextSpan { iStartLine = self.StartLine, iStartIndex = self.StartIndex, iEndIndex = self.EndIndex, iEndLine = self.EndLine };
        }
        public static V3sTextSpan ToV3sTextSpan(this TextSpan self) {
            return new V3sTextSpan(self.iStartLine, self.iStartIndex, self.iEndLine, self.iEndIndex);
        }
    }

}
