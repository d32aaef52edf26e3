using System;
using System.Drawing;
using System.Windows.Forms;
using Dravotro.Common;

namespace PrinoRia.ProjectPackage.ToolWindows
{
    /// <summary>
    /// A <see cref="DataGridView"/> cell that draws a highlighted version of the given text.
    /// </summary>
    public class DataGridHighlightedTextCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Cell object to display the highlighted area.
        /// </summary>
        public class HighlightedTextCellStruct
        {
            private string _text;
            private int _highlightStartIdx;
            private int _highlightLen;

            /// <summary>
            /// Default ctor.
            /// </summary>
            /// <param name="txt">Text to show.</param>
            /// <param name="start">Begin of highlighted area.</param>
            /// <param name="len">Length of caracters to highlight.</param>
            public HighlightedTextCellStruct(String txt, int start, int len)
            {
                _text = txt;
                _highlightLen = len;
                _highlightStartIdx = start;
            }

            /// <summary>
            /// Text in the cell.
            /// </summary>
            public string Text
            {
                // Leading whitespace is dropped for display, so the highlight index must be
                // shifted by the same amount (see HighlightStartIndex).
                get { return _text.TrimStart(); }
            }

            /// <summary>
            /// The start index of highlited area (relative to the beginning of the trimmed string).
            /// </summary>
            public int HighlightStartIndex
            {
                // Rebases the stored index onto the trimmed text. Example: for "  abc" with start
                // 3, two characters are trimmed, so the index becomes 1. A start of -1 stays
                // negative after the shift.
                get { return _highlightStartIdx - TrimmedChars; }
            }

            /// <summary>
            /// Length to highlight.
            /// </summary>
            public int HighlightLength
            {
                get { return _highlightLen; }
            }

            /// <summary>
            /// Number of trimmed non-hightlighted characters before the text begins.
            /// </summary>
            public int TrimmedChars
            {
                // Counts only the leading characters, because Text trims only the start. Example:
                // "  abc" has length 5 and trims to length 3, so this returns 2.
                get { return _text.Length - Text.Length; }
            }

            /// <summary>
            /// Overrides the ToString methods and returns the Text property.
            /// </summary>
            /// <returns>The trimmed text.</returns>
            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// Construct the cell.
        /// </summary>
        public DataGridHighlightedTextCell()
        {
        }

        /// <summary>
        /// Returns a substring of the given <paramref name="txt"/> with at most a horizontal width of <paramref name="maxWidth"/>.
        /// </summary>
        /// <param name="dc">The text drawing context (e.g. graphics object of a form).</param>
        /// <param name="txt">Input string.</param>
        /// <param name="font">Font to use.</param>
        /// <param name="maxWidth">Maximum width in pixels.</param>
        /// <param name="addDots">If true, appends "..." to the output string if the text was cut of.</param>
        /// <param name="height">The height of the text.</param>
        /// <returns>The maximum text, which fits into the given forms.</returns>
        private string GetMaxText(IDeviceContext dc, String txt, Font font, int maxWidth, bool addDots, out int height)
        {
            // Stays 0 when no dots are wanted, so the width test below reduces to the text width
            // alone.
            int dotsLength = 0;
            if (addDots)
                dotsLength = TextRenderer.MeasureText(dc, "...", font, new Size(int.MaxValue, int.MaxValue),
                        TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding).Width;

            height = 0;
            String txt2 = txt;
            // Drops characters from the right until the text plus the dots fit, so the longest
            // prefix that fits wins. The cost grows with the text length, since every candidate is
            // measured again.
            for (int i = txt.Length; i > 0; i--)
            {
                txt2 = txt.Substring(0, i);
                Size s = TextRenderer.MeasureText(dc, txt2, font, new Size(int.MaxValue, int.MaxValue),
                                                  TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
                // The height is the largest value among the measured prefixes, and the caller uses
                // it for vertical centring.
                height = Math.Max(height, s.Height);
                // The comparison is strict, so a text exactly maxWidth wide is still cut.
                if (s.Width + dotsLength < maxWidth)
                {
                    // Dots are appended only when characters were removed. The dots width was
                    // reserved even when the full text fits.
                    return txt2 + (addDots && i < txt.Length ? "..." : "");
                }
            }
            // Returned when the text is empty or not even one character fits. In that case height
            // stays 0 for empty input.
            return "";
        }

        /// <summary>
        ///  Gets the <see cref="Rectangle"/> containing the highlighted area.
        /// </summary>
        /// <param name="dc">The text drawing context (e.g. graphics object of a form).</param>
        /// <param name="txt">Full string to draw.</param>
        /// <param name="font">Font to use.</param>
        /// <param name="bounds">Boundary within the highlited area must lie.</param>
        /// <param name="height">Height of string.</param>
        /// <param name="startIdx">Start index of highligthed string.</param>
        /// <param name="len">Length of highlited string.</param>
        /// <returns>The actual rectangle to highlight.</returns>
        private Rectangle GetSelection(IDeviceContext dc, String txt, Font font, Rectangle bounds, int height, int startIdx, int len)
        {
            // A start or length of -1 means there is no highlight.
            if (startIdx < 0 || len == -1)
                return Rectangle.Empty;

            // The width of the text before the match gives the highlight's x offset. The 2 is
            // added here and subtracted again in the rectangle, so the bounds test below is made
            // against the padded value.
            int textBefore = TextRenderer.MeasureText(dc, txt.Substring(0, startIdx), font, new Size(int.MaxValue, int.MaxValue),
                                                  TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding).Width + 2;
            int textWithin = TextRenderer.MeasureText(dc, txt.Substring(startIdx, len), font, new Size(int.MaxValue, int.MaxValue),
                                                  TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding).Width;
            // If the match begins beyond the cell width, nothing is highlighted.
            if (textBefore < bounds.Width)
            {
                // The rectangle is clipped to the cell's right edge. It is 2 pixels taller than
                // the text and starts 1 pixel above it, so it frames the glyphs.
                return new Rectangle(textBefore + bounds.Left - 2, bounds.Top + (bounds.Height - height) / 2 - 1,
                                        Math.Min(textWithin, bounds.Width - textBefore), height + 2);
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Fills the given rectangle with a solid colour.
        /// </summary>
        private static void FillRect(Graphics graphics, Color color, Rectangle rect)
        {
            using (SolidBrush brush = new SolidBrush(color))
                graphics.FillRectangle(brush, rect);
        }

        /// <summary>
        /// Called when the owner DataGridView needs to paint the cell.
        /// </summary>
        /// <param name="graphics">Graphics context used for drawing.</param>
        /// <param name="clipBounds">Rectangle defining boundary for drawing.</param>
        /// <param name="cellBounds">Rectangle defining boundary for drawing.</param>
        /// <param name="rowIndex">The index of the row with this cell is contained.</param>
        /// <param name="cellState">The selection index of the row containing the cell.</param>
        /// <param name="value">The data associated with the cell.</param>
        /// <param name="formattedValue">The default string representation of the passed value object.</param>
        /// <param name="errorText">Description of the error specific to the target cell.</param>
        /// <param name="cellStyle">The style applicable to the target cell.</param>
        /// <param name="advancedBorderStyle">The border style of the target cell.</param>
        /// <param name="paintParts">Specifies which parts of the cell need to be painted.</param>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
                                      DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
                                      DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
                                      DataGridViewPaintParts paintParts)
        {
            if (value is HighlightedTextCellStruct v)
            {
                int height;
                // A monospace font of the style's size is used, so the measured prefix widths
                // match the drawn text.
                Font font = new Font(FontFamily.GenericMonospace, cellStyle.Font.Size, cellStyle.Font.Style, cellStyle.Font.Unit);
                // The 2 pixels are held back from the width so the text stays inside the cell
                // border.
                String maxText = GetMaxText(graphics, v.Text, font, cellBounds.Width - 2, true, out height);
                Point textPt = new Point(cellBounds.Left, cellBounds.Top + (cellBounds.Height - height) / 2);

                // The selected look is applied only to the first selected row.
                if (DataGridView.SelectedRows.Count > 0 && DataGridView.SelectedRows[0].Index == rowIndex)
                {
                    // The highlight colour is a yellowish tone that darkens as the foreground gets
                    // brighter. Example: with a brightness of 200, the colour is (155,155,2).
                    int bright = cellStyle.SelectionForeColor.Brightness();  // Grayscale of color
                    // Draw background
                    FillRect(graphics, cellStyle.SelectionBackColor, cellBounds);
                    // Draw highlight:
                    FillRect(graphics, Color.FromArgb((255 - bright / 2).ClampTo(255), (255 - bright / 2).ClampTo(255),
                                           (102 - bright / 2).ClampTo(255)),
                            GetSelection(graphics, v.Text, font, cellBounds, height, v.HighlightStartIndex, v.HighlightLength));
                    // Draw text:
                    TextRenderer.DrawText(graphics, maxText, font, textPt, cellStyle.SelectionForeColor,
                                          TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
                }
                else
                {
                    int bright = Preferences.V3sColorInformation.PlainTextFgColor.Brightness();  // Grayscale of color
                    // The theme lookup can throw. When it does, the tool-tip background colour is
                    // used instead.
                    try
                    {
                        FillRect(graphics, ThemeColorizer.GetColor(ThemeColorizer.V3sColorKeys.ToolWindowContentGridColorKey), cellBounds);   // Draw background
                    }
                    catch
                    {
                        FillRect(graphics, Preferences.V3sColorInformation.ToolTipBgColor.ToWinColor(), cellBounds);   // Draw background
                    }
                    // Draw highlight:
                    FillRect(graphics, Color.FromArgb((255 - bright / 2).ClampTo(255), (255 - bright / 2).ClampTo(255),
                                           (102 - bright / 2).ClampTo(255)),
                            GetSelection(graphics, v.Text, font, cellBounds, height, v.HighlightStartIndex, v.HighlightLength));
                    // Draw text:
                    TextRenderer.DrawText(graphics, maxText, font, textPt, Preferences.V3sColorInformation.PlainTextFgColor.ToWinColor(),
                                          TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
                }
                font.Dispose();
            }
        }
    }
}
