/*
 * Turns a V3sFormatter's lines into one styled WPF FormattedText and draws it inside a StackPanel.
 * SetFormattedText stores the formatter and runs PreRender, which walks the lines, applies each
 * span's font, size, weight, style, decorations and colour to its character range of the plain
 * text, and records separator and indent-guide positions. GetWindowSize and OnRender use the built
 * text, so both give nothing (zero size, no drawing) until a non-null formatter has been set.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.ProjectPackage.Preferences;

namespace PrinoRia.ProjectPackage.QuickInfo
{
	public class V3sFormattedTextPanel : StackPanel
	{
		private V3sFormattedText _formattedText;
		private V3sFormatter _formatter;

		/// <summary>
		/// Set the source string
		/// </summary>
		public void SetFormattedText(V3sFormatter f)
		{
			_formatter = f;
			PreRender();
		}

		/// <summary>
		/// Main formatting function follows here
		/// </summary>
		private void PreRender()
		{
			if (_formatter == null)
				return;

			_formatter.PrepareForRendering();
			_formatter.RemoveTrailingEmptyLines(false);

			var formatted = new V3sFormattedText(_formatter.GetText(FormatterOutputMode.Plain),
				CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
				new Typeface("Consolas"), Utils.PtToWpfFontSize(9), Brushes.Black);

			formatted.MaxTextWidth = 1024; //word wrap if to long
			formatted.MaxTextHeight = 768;

			// start is the running character offset into the plain text; the walk assumes each
			// line is laid out as its indent characters, then its span texts in order, then
			// Environment.NewLine.
			int start = 0, length = 0;
			var foreground = V3sColorInformation.PlainTextFgColor; // default
			foreach (var vLine in _formatter.Lines)
			{
				// Number of leading indent characters, e.g. IndentLevel 2 with TabSize 4 gives 8
				// characters.
				var tabSize = vLine.IndentLevel * V3sCore.Settings.Vhdl.TabSize;

				// show indentation levels?
				if (vLine.ShowReferenceArrow == true)
				{
					formatted.SetForegroundBrush(new SolidColorBrush(foreground), start, tabSize);
					formatted.SetFontWeight(FontWeights.Normal, start, tabSize);
					formatted.SetFontStyle(FontStyles.Normal, start, tabSize);
					formatted.SetFontSize(Utils.PtToWpfFontSize(9), start, tabSize);

					var margin = _formatter.GetIndentedLines(vLine.LineIdx);
					// A guide is drawn only when more than one line is indented under this one.
					if (margin > 1)
					{
						// The first character's highlight box gives the per-character width and
						// line height used below.
						var hgeom = formatted.BuildHighlightGeometry(new Point(0, 0), start, 1);
						var identIndent = (vLine.IndentLevel-1) * V3sCore.Settings.Vhdl.TabSize;
						if (hgeom != null)
						{
							var size = hgeom.Bounds;
							// The guide sits in the middle of the parent level's column, e.g.
							// IndentLevel 3 and TabSize 4 give (8 + 0.5) character widths.
							var indentPos = (identIndent+0.5) * size.Width;

							formatted?.AddIndentLine(size.X + indentPos, size.Bottom - 2, (margin - 1.3) * size.Height);
						}
					}
				}

				start += tabSize;

				foreach (var fragment in vLine.Spans)
				{
					// Clamps the range so it never runs past the end of the text.
					length = Math.Min(fragment.Text.Length, formatted.Text.Length - start);
					formatted.SetFontFamily(new FontFamily(fragment.FontFamilyName), start, length);
					formatted.SetFontSize(Utils.PtToWpfFontSize(fragment.SizePt), start, length);

					if (fragment.Decoration.HasFlag(V3sFontDecoration.Italic))
						formatted.SetFontStyle(FontStyles.Italic, start, length);

					// Bold takes precedence when both Bold and SuperBold are set.
					if (fragment.Decoration.HasFlag(V3sFontDecoration.Bold))
						formatted.SetFontWeight(FontWeights.Bold, start, length);
					else if (fragment.Decoration.HasFlag(V3sFontDecoration.SuperBold))
						formatted.SetFontWeight(FontWeights.ExtraBold, start, length);

					var decoration = new TextDecorationCollection();
					if (fragment.Decoration.HasFlag(V3sFontDecoration.Overline)) decoration.Add(TextDecorations.OverLine);
					if (fragment.Decoration.HasFlag(V3sFontDecoration.Underline)) decoration.Add(TextDecorations.Underline);
					if (fragment.Decoration.HasFlag(V3sFontDecoration.Strikeout)) decoration.Add(TextDecorations.Strikethrough);
					if (decoration.Count > 0)
						formatted.SetTextDecorations(decoration, start, length);

					formatted.SetForegroundBrush(new SolidColorBrush(fragment.ForeColor), start, length);

					start += length;
				}

				length = Environment.NewLine.Length;
				if (vLine.IsSeparatorLine)
				{
					// A separator line's newline is shrunk to size 4, and its horizontal rule is
					// placed at the vertical middle of that newline's box.
					formatted.SetFontSize(4, start, length);

					var hgeom = formatted.BuildHighlightGeometry(new Point(0, 0), start, length);
					if (hgeom != null)
					{
						formatted?.AddSeparatorLine(hgeom.Bounds.Top + (hgeom.Bounds.Height / 2));
					}
				}

				start += length;
			}
			_formattedText = formatted;
		}


		/// <summary>
		/// Returns the actual window size, including a 6 pixel offset in every direction 
		/// (FormattedText object has appox this difference in dimensions, centering the text
		/// doesn't work for some reason. Therefore we display the bounding box nearly exactly.
		/// </summary>
		/// <returns></returns>
		public Size GetWindowSize()
		{
			Size size = new Size(0, 0);
			if (_formattedText != null)
			{
				// Adds the 6-pixel render offset and 5 more on each side, e.g. text 200 by 50
				// gives 222 by 72.
				size.Width = _formattedText.Width + 2 * 6 + 2 * 5;
				size.Height = _formattedText.Height + 2 * 6 + 2 * 5;
			}
			return size;
		}

		/// <summary>
		/// WPF override
		/// </summary>
		protected override void OnRender(DrawingContext dc)
		{
			base.OnRender(dc);
			if (_formattedText != null)
				_formattedText.Render(dc, new Point(6, 6));
		}
	}
}
