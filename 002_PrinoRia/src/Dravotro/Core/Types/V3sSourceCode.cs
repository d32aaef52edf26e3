/*
 * Splits a source text into lines and records, for each, its index and the character offset where
 * it starts, so a single line can be read back by number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;

namespace Dravotro.Core.Types {
    internal class V3sSourceCode {

        [Flags]
        private enum CommentFlags {
            Undefined = 0x00,
            StartsWithComment = 0x01,
            EndsWithComment   = 0x02,
            CommentLine       = 0x04,
            Parsed            = 0x80,
        }

        private struct LineInfoType {
            public int LineNr;
            public string Text;
            public int StartPosition;
            public CommentFlags Flags;
            public LineInfoType(int lineNr, string text, int pos, CommentFlags flags) {
                LineNr = lineNr;
                Text = text;
                StartPosition = pos;
                Flags = flags;
            }
        }
        public string Text { get; }

        private List<LineInfoType> _lines = new List<LineInfoType>();
        public V3sSourceCode(string code) {
            // Text is never null; a null code gives an empty Text and no lines.
            Text = code.NullToEmpty();
            if (!string.IsNullOrEmpty(code)) {
                var codeLines = code.LineSplit(true);
                int pos = 0;
                for (int i = 0; i < codeLines.Count; i++) {
                    _lines.Add(new LineInfoType(i, codeLines[i], pos, CommentFlags.Undefined));
                    // Each start offset is the sum of the earlier line lengths: with lines
                    // "ab\r\n" and "c", the second starts at 4, which matches its position in Text
                    // only if the split lines keep their endings.
                    pos += _lines.Last().Text.Length;
                }
            }
        }
        public string GetLine(int line) {
            // Out-of-range numbers give an empty string; trailing CR and LF are trimmed from the
            // returned text.
            return line >= 0 && line < _lines.Count ? _lines[line].Text.TrimEnd('\r','\n') : "";
        }

    }
}
