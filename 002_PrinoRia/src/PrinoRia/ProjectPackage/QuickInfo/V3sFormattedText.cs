using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using PrinoRia.ProjectPackage.Preferences;

namespace PrinoRia.ProjectPackage.QuickInfo
{
	/// <summary>
	/// FormattedText that also draws extra separator and indent guide lines. All stored coordinates
	/// are relative to the text origin; Render adds the drawing offset.
	/// </summary>
	public class V3sFormattedText : FormattedText
	{
		/// <summary>
		/// Holds the y coordinates of where we want a separator line
		/// </summary>
		private List<double> _lines = new List<double>();

		/// <summary>
		/// Holds coord of the indent lines, x,y=top
		/// </summary>
		private List<TIndentLine> _indent = new List<TIndentLine>();
		private struct TIndentLine
		{
			public double x;
			public double y1;
			public double y2;
		}

		/// <summary>
		/// Public interface to FormattedText costructor
		/// </summary>
		public V3sFormattedText(string textToFormat, CultureInfo culture, FlowDirection flowDirection, Typeface typeface, double emSize, Brush foreground) : base(textToFormat, culture, flowDirection, typeface, emSize, foreground)
		{
		}

		public void AddSeparatorLine(double y)
		{
			_lines.Add(y);
		}

		/// <summary>
		/// The line is stored by its end points, e.g. y1 = 20 and height 30 give y2 = 50.
		/// </summary>
		public void AddIndentLine(double x, double y1, double height)
		{
			_indent.Add(new TIndentLine
			{
				x = x,
				y1 = y1,
				y2 = y1 + height,
			});
		}

		public void Render(DrawingContext dc, Point offset)
		{
			// Draw the text
			dc.DrawText(this, offset);

			// Draw horizontal line(s)
			var pen = new Pen(new SolidColorBrush(Colors.DarkGray), 1);
			// Separator lines run from the left offset to x = Width.
			foreach (var ypos in _lines)
			{
				var p1 = new Point(offset.X, offset.Y + ypos);
				var p2 = new Point(Width, offset.Y + ypos);
				dc.DrawLine(pen, p1, p2);
			}

			// Draw indentation line(s)
			pen = new Pen(new SolidColorBrush(V3sColorInformation.PlainTextFgColor), 1)
			{
				DashStyle = DashStyles.Dot
			};
			// Each guide is a dotted vertical line from y1 to y2, ending in a 5 px horizontal tick
			// at the bottom.
			foreach (var ypos in _indent)
			{
				var p1 = new Point(offset.X + ypos.x, offset.Y + ypos.y1);
				var p2 = new Point(offset.X + ypos.x, offset.Y + ypos.y2);

				dc.DrawLine(pen, p1, p2);
				dc.DrawLine(pen, p2, new Point(p2.X + 5, p2.Y));
			}

		}
	}
}
