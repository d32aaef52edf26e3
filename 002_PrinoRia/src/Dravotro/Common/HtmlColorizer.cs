using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;

using Dravotro.Core.Types;
using Dravotro.Core.Language.Vhdl;

using Dravotro.Core.Language.Vhdl.Parsing;
using PrinoRia.ProjectPackage;
using PrinoRia.ProjectPackage.Preferences;
using Dravotro.Common;

namespace Dravotro.Common
{
	internal class HtmlColorizer
	{
		private List<V3sColorInformation> _colors;
		private Color _background = V3sColorInformation.PlainTextBgColor;
		private V3sTokenColor _highlightColor = V3sTokenColor.InvalidNull;
		private string _html;
		public void SetHtml(string html) => _html = html;
		public void SetColorinformation(List<V3sColorInformation> colors) => _colors = colors;
		public void SetBackgroundColor(Color color) => _background = color;
		public void SetHightlightColor(V3sTokenColor col) => _highlightColor = col;
		public string GetHtmlPage()
		{
			return "<html><head><style>\n" +
					$"body {{font-family: Consolas, Fixed, Courier New, Courier, monospace; font-size:10pt; white-space:nowrap; background-color:{_background.ToString("css")};}}\n" +
					GetCss() +
					"\n</style></head><body>\n" +
					_html+
					"</body></html>";
		}

		public string GetCss()
		{
			string result = "";
			if (_colors == null)
			{
				_colors = OptionsColoring.NormalColorPreset;
			}
			foreach (V3sColorInformation info in _colors)
			{
				string weight = info.FontFlags == Microsoft.VisualStudio.TextManager.Interop.FONTFLAGS.FF_BOLD ? "bold" : "normal";
				string fore = info.ForeColor.ToString("css");
				string back = info.BackColor.ToString("css");
				string highlight = "";
				if(info.AutomaticBg || info.BackColor == Colors.Transparent)
				{
					back = "transparent";
				}
				if (_highlightColor == info.ColorIndex)
				{
					highlight = @"box-sizing:border-box; -webkit-box-sizing:border-box; border: 1px solid red;";
				}
				result += $".{info.ColorIndex.ToString()} {{color:{fore}; font-weight:{weight}; background-color:{back}; {highlight} }}\n";
			}

			return result;
		}
	}
}
