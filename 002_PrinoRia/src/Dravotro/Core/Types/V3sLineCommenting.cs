/*
 * Adds and removes the source's line-comment marker across a span of lines. Also defines
 * SinkError, the immutable message record that error reporting passes to the sink. Both commenting
 * methods return the span widened to whole lines, from column 0 to the end of the last line.
 */
using System.Linq;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;

namespace Dravotro.Core.Types {
    public class V3sLineCommenting {
        #region Static Methods

        public static TextSpan CommentLines(TextSpan span, V3sSource source) {
            CommentInfo info = source.GetCommentFormat();
            if (span.iEndLine > span.iStartLine && span.iEndIndex == 0) {
                span.iEndLine--;
            }
            // Markers go at the smallest first-text column among non-blank lines, so lines
            // indented 4 and 8 both get the marker at column 4. A span of only blank lines uses
            // column 0, and blank lines are never changed.
            int min = Enumerable.Range(span.iStartLine, span.iEndLine - span.iStartLine + 1)
                                .Where(i => source.GetLine(i).Trim().Length > 0)
                                .Select(i => source.ScanToNonWhitespaceChar(i))
                                .DefaultIfEmpty(0)
                                .Min();
            for (int i = span.iStartLine; i <= span.iEndLine; i++) {
                if (source.GetLine(i).Trim().Length > 0) {
                    source.SetText(i, min, i, min, info.LineStart);
                }
            }
            span.iStartIndex = 0;
            span.iEndIndex = source.GetLineLength(span.iEndLine);
            return span;
        }

        public static TextSpan UncommentLines(TextSpan span, V3sSource source) {
            CommentInfo info = source.GetCommentFormat();
            for (int i = span.iStartLine; i <= span.iEndLine; i++) {
                string line = source.GetLine(i);
                // Only lines whose text begins with the marker after leading whitespace are
                // changed, and only the first marker on each such line is removed.
                if (line.Trim().StartsWith(info.LineStart)) {
                    int start = line.IndexOf(info.LineStart);
                    source.SetText(i, start, i, start + info.LineStart.Length, "");
                }
            }
            span.iStartIndex = 0;
            span.iEndIndex = source.GetLineLength(span.iEndLine);
            return span;
        }

        #endregion
    }

    public class SinkError {
        #region Fields

        private readonly string _path;
        private readonly Severity _severity;
        private readonly string _text;
        private readonly TextSpan _textspan;

        #endregion

        public SinkError(string text, string path, Severity severity, TextSpan textspan) {
            _text = text;
            _path = path;
            _severity = severity;
            _textspan = textspan;
        }

        #region Properties

        public string Text => _text;

        public string Path => _path;

        public Severity MsgSeverity => _severity;

        public TextSpan Span => _textspan;

        #endregion

        #region Overrides

        public override string ToString() {
            return $"{System.IO.Path.GetFileName(Path)} [{MsgSeverity}]: {Text} at {Span.AsString()}";
        }

        #endregion
    }
}
