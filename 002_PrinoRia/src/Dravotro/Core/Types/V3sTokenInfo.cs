/*
 * Extends the editor's TokenInfo with the token's text and line number, and converts its column
 * range into a TextSpan or SourceLocation. StartIndex and EndIndex are both inclusive, so the
 * TextSpan conversion adds one to the end.
 */
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using Dravotro.Integration.VisualStudio;

namespace Dravotro.Core.Types
{
    public class V3sTokenInfo : TokenInfo
    {
        public V3sTokenInfo()
        {
            // Text starts empty and the line is set to -1.
            SetText(V3sString.Empty, -1);
        }

        public V3sTokenInfo(TokenInfo info) : this(info, V3sString.Empty, -1)
        { 
        }

        public V3sTokenInfo(V3sString text, int line, int startIdx, int endIdx, V3sTokenColor color,
            TokenType type, TokenTriggers triggers = TokenTriggers.None)
        {
            StartIndex = startIdx;
            EndIndex = endIdx;
            // The color is converted through its numeric value.
            Color = (TokenColor)color.Value;
            Type = type;
            Trigger = triggers;
            SetText(text, line);
        }

        /// <summary>
        /// Color and Type are left at the base class defaults.
        /// </summary>
        public V3sTokenInfo(V3sString text, int line, int startIdx, int endIdx,
            TokenTriggers triggers)
        {
            StartIndex = startIdx;
            EndIndex = endIdx;
            Trigger = triggers;
            SetText(text, line);
        }

        /// <summary>
        /// Copies every TokenInfo field from the given token, then attaches text and line.
        /// </summary>
        public V3sTokenInfo(TokenInfo info, V3sString text, int line)
        {
            Color = info.Color;
            EndIndex = info.EndIndex;
            StartIndex = info.StartIndex;
            Token = info.Token;
            Trigger = info.Trigger;
            Type = info.Type;
            SetText(text, line);
        }

        public int Line { get; private set; }
        public V3sString Text { get; private set; }
        /// <summary>
        /// Length comes from the stored text, not from the index range.
        /// </summary>
        public int Length { get { return Text.Length; } }
        public V3sTokenColor V3sColor
        {
            get { return V3sConversions.ToV3sTokenColor(Color); }
        }

        public void SetText(V3sString text, int line)
        {
            Text = text;
            Line = line;
        }

        public TextSpan GetTextSpan()
        {
            // The span end is exclusive: a token covering indexes 2 to 4 gives iStartIndex 2 and
            // iEndIndex 5.
            return new TextSpan() { iEndLine = Line, iStartLine = Line, iStartIndex = StartIndex, iEndIndex = EndIndex + 1 };
        }

        public SourceLocation GetSourceLocation()
        {
            // The first argument is 0, so only the line and start column are filled.
            return new SourceLocation(0, Line, StartIndex);
        }

        /// <summary>
        /// Both ends are inclusive: a token from 2 to 4 contains columns 2, 3 and 4.
        /// </summary>
        public bool ContainsColumn(int col)
        {
            return StartIndex <= col && EndIndex >= col;
        }
        public override string ToString()
        {
            return $"{Text}: {V3sColor.DisplayName}";
        }
    }
}
