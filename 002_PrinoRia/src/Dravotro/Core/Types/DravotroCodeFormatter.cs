/*
 * Base for formatters over a V3sSource: subclasses implement tokenizing a text span and recasing
 * keywords and symbols, sharing the source, token and span fields, and GetSpanOffset converts a
 * span relative to another span into absolute coordinates.
 */
using Microsoft.VisualStudio.TextManager.Interop;
using System.Collections.Generic;
using PrinoRia.ProjectPackage.Preferences;

namespace Dravotro.Core.Types
{
    public abstract class DravotroCodeFormatter
    {
        protected V3sSource _source;
        protected IEnumerable<V3sTokenInfo> _tokens;
        protected TextSpan _span;

        public abstract void Tokenize(TextSpan span);
        public abstract void FormatKeywords(CodeFormatKeywordStyle style);
        public abstract void FormatSymbols(CodeFormatLibraryCapitalization libStyle, CodeFormatLibraryCapitalization customStyle);
        public DravotroCodeFormatter(V3sSource source)
        {
            _source = source;
        }
        /// <summary>
        /// Lines of offset are added to original's start line. A column is shifted by original's
        /// start column only when it is on the relative first line. Example: original starting at
        /// 5:4 and offset 0:2–1:3 gives 5:6–6:3.
        /// </summary>
        protected TextSpan GetSpanOffset(TextSpan original, TextSpan offset)
        {
            return new TextSpan
            {
                iStartLine = original.iStartLine + offset.iStartLine,
                iEndLine = original.iStartLine + offset.iEndLine,
                iStartIndex = offset.iStartLine == 0 ? original.iStartIndex + offset.iStartIndex : offset.iStartIndex,
                iEndIndex = offset.iEndLine == 0 ? original.iStartIndex + offset.iEndIndex : offset.iEndIndex,
            };
        }
    }
}
