/*
 * Holds formatted text as a block of lines, where each line is a list of spans sharing color,
 * size, decoration and font family, and renders that block as plain text, HTML or RTF. A block's
 * ToString walks its lines. Each line writes its indent, then each of its spans, then a line break
 * for the chosen mode. For RTF, the block first gathers the distinct colors of all spans into a
 * color table, so that spans can refer to their foreground color by index. Add caps lines at 1000
 * spans and blocks at 500 lines, appending a single "..." entry once a cap is reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;
using PrinoRia.ProjectPackage.Preferences;
using TM = Microsoft.VisualStudio.TextManager.Interop;
using System.Windows.Media;

namespace Dravotro.Core.Types {
	/// <summary>V3s formatted text span - basically any chunk of text sharing the same formatting</summary>
	public class V3sFormattedTextSpan {
		/// <summary>
		/// A missing foreground becomes black and a missing background becomes transparent; size
		/// defaults to 9 points and family to monospace.
		/// </summary>
		public V3sFormattedTextSpan(string text, Color?  fgColor = null, Color? bgColor = null, 
			V3sFontDecoration deco = V3sFontDecoration.Normal, float sizePt = 9, V3sFontFamily family = V3sFontFamily.Monospace) {
			Text = text;
			ForeColor = fgColor.HasValue ? fgColor.Value : Colors.Black;
			BackColor = bgColor.HasValue ? bgColor.Value : Colors.Transparent;
			Decoration = deco;
			SizePt = sizePt;
			Family = family;
		}
		public Color ForeColor { get; private set; }
        public Color BackColor { get; private set; }
		public V3sFontDecoration Decoration { get; private set; }
		public float SizePt { get; private set; }
		public V3sFontFamily Family { get; private set; }

		public string FontFamilyName {
			get {
				switch(Family) {
					case V3sFontFamily.Monospace: return "Consolas";
					case V3sFontFamily.SansSerif: return "Arial";
					case V3sFontFamily.Serif: return "Times";
                    default: return "Consolas";
				}
			}
		}

		public string Text { get; private set; }

		public string ToString(FormatterOutputMode mode, List<Color> colors = null) {
            switch(mode) {
				case FormatterOutputMode.Html:
                    // The text is HTML-encoded, and the bold tag wraps the italic tag, so the
                    // closing tags are written in reverse order.
                    return $"<span style=\"color:{ ForeColor.ToString("css") };backcolor:{ BackColor.ToString("css") };\">" +
						$"{ (Decoration.HasFlag(V3sFontDecoration.Bold) ? "<b>" : "") }" +
						$"{ (Decoration.HasFlag(V3sFontDecoration.Italic) ? "<i>" : "") }" +
						$"{ System.Net.WebUtility.HtmlEncode(Text) }" +
						$"{ (Decoration.HasFlag(V3sFontDecoration.Italic) ? "</i>" : "") }" +
						$"{ (Decoration.HasFlag(V3sFontDecoration.Bold) ? "</b>" : "") }" +
						"</span>";
				case FormatterOutputMode.Rtf: {
					string opt = "";
					// RTF color indices start at 1 because the table written by the block begins
					// with an empty default entry. A color at list position 0 gives \cf1. A null
					// list, or a color not found (IndexOf -1 plus 1 = 0), writes no \cf, so the
					// default color stays.
					var fgIdx = colors != null ? colors.IndexOf(ForeColor) + 1 : 0;
					if(fgIdx > 0) {
						opt += "\\cf" + fgIdx.ToString();
                    }
					// RTF sizes are in half-points, so 9 pt gives \fs18; the cast truncates, so
					// 9.3 pt also gives 18.
					opt += "\\fs" + ((int)(SizePt * 2.0f)).ToString();
					// Italic and bold are written as on or off for every span ("\i" or "\i0"), so
					// a previous span's state does not carry over.
					opt += "\\i" + (Decoration.HasFlag(V3sFontDecoration.Italic) ? "" : "0");
					opt += "\\b" + (Decoration.HasFlag(V3sFontDecoration.Bold) ? "" : "0");
					// Index 1 is the monospace entry and 0 the sans-serif entry in the block's
					// font table, so serif spans also use font 0.
					opt += "\\f" + (Family == V3sFontFamily.Monospace ? "1" : "0");
					// The space ends the last control word so the text is not read as part of it.
					return opt + " " + Text;
				}
				default: {
					return Text;
				}
			}
		}
	}

	/// <summary>V3s formatted text line</summary>
	public class V3sFormattedTextLine {
		/// <summary>
		/// LineIdx stays -1 until the owning block's UpdateLineIndices numbers the lines.
		/// </summary>
		public V3sFormattedTextLine(int indent, bool separator, bool reference) {
			SetIndent(indent);
			Spans = new List<V3sFormattedTextSpan>();
			IsSeparatorLine = separator;
			ShowReferenceArrow = reference;
			LineIdx = -1;
			IsTruncated = false;
		}
		public bool IsTruncated { get; private set; }
		public int IndentLevel { get; private set; }
		public int LineIdx { get; set; }
		public bool Empty { get { return Spans.Count == 0; } }
		public bool IsSeparatorLine { get; private set; }
		public bool ShowReferenceArrow { get; set; }
		public List<V3sFormattedTextSpan> Spans { get; private set; }
		
		/// <summary>
		/// After 1000 spans, the next span is replaced by a single "..." span and every later one
		/// is dropped, so a truncated line holds 1001 spans.
		/// </summary>
		public void Add(V3sFormattedTextSpan span) {
			if(Spans.Count < 1000) {
				Spans.Add(span);
			} else if(IsTruncated == false) {
				IsTruncated = true;
				Spans.Add(new V3sFormattedTextSpan("...", null, null, V3sFontDecoration.Normal, 9f, V3sFontFamily.Monospace));
			}
		}

		public void SetIndent(int indent) {
			if(indent >= 0) { 
				IndentLevel = indent;
			} else {
				IndentLevel = 0;
			}
		}

        public string ToString(FormatterOutputMode mode, List<Color> colors) {
            var ret = "";
			ret += AddIndent(IndentLevel, mode);
			Spans.ForEach(m => { ret += m.ToString(mode, colors); });
			ret += AddNewline(mode);
			return ret;
        }

        public override string ToString() {
			return ToString(FormatterOutputMode.Plain, null);
        }

        private string AddNewline(FormatterOutputMode mode) {
            switch(mode) {
				case FormatterOutputMode.Html: return "</br>";
				case FormatterOutputMode.Rtf: return "\\line ";
				default: return Environment.NewLine;
			}
		}

		/// <summary>
		/// Plain and HTML indents use level × tab size single units, while RTF uses one \tab per
		/// level. With the reference arrow, "+" padded to tab size goes last and its length is
		/// subtracted. Example: level 2, tab size 4 gives 8 − 4 = 4 spaces, then "+   ". In RTF,
		/// the same case gives 2 − 4 &lt; 0, so only "+   " is written.
		/// </summary>
		private string AddIndent(int level, FormatterOutputMode mode) {
			var r = "";
			var num = level * V3sCore.Settings.Vhdl.TabSize;
			if(ShowReferenceArrow) {
				r = "+".PadRight(V3sCore.Settings.Vhdl.TabSize);
			}
			string tab;
			switch (mode) {
				case FormatterOutputMode.Html: tab = "&nbsp;"; break;
				case FormatterOutputMode.Rtf: { num = level; tab = "\\tab "; }break;
				default: tab = " "; break;
			}
			var txt = "";
			num = num - r.Length;
			while(num > 0) {
				txt += tab;
				num--;
			}
			return txt + r;
		}
	}

	/// <summary>Collection of V3sFormattedTextLine</summary>
	public class V3sFormattedTextBlock {
		public V3sFormattedTextBlock() {
			Lines = new List<V3sFormattedTextLine>();
			IsTruncated = false;
		}
		public List<V3sFormattedTextLine> Lines { get; set; }
		public bool IsTruncated { get; private set; }

		/// <summary>
		/// Each span's foreground and background both enter the color table, but spans reference
		/// only their foreground. The header sets default tab stops to 360 twips and declares f0 as
		/// sans-serif and f1 as monospace, matching the \f choice in spans.
		/// </summary>
		public string ToString(FormatterOutputMode mode) {
			var ret = "";
            switch(mode) {
				case FormatterOutputMode.Rtf: {
					var colors = new List<Color>();
					Lines.ForEach(m => {
						m.Spans.ForEach(mm => {
							colors.Add(mm.ForeColor);
							colors.Add(mm.BackColor);
                        });
                    });
					colors = colors.Distinct().ToList();
					var ct = "";
					colors.ForEach(m => {
						ct += $"\\red{m.R.ToString()}\\green{m.G.ToString()}\\blue{m.B.ToString()};";
					});
					// The same colors list is used for the table text and for each span's lookup,
					// so the indices agree.
					Lines.ForEach(m => { ret += m.ToString(mode, colors); });
					return $"{{\\rtf1\\ansi\\deftab360{{\\colortbl;{ct}}}{{\\fonttbl" +
						$"{{\\f0 {V3sFontFamily.SansSerif.ToDescription()};}}" +
						$"{{\\f1 {V3sFontFamily.Monospace.ToDescription()};}}}}" + ret + "}";
				}
				default: {
					Lines.ForEach(m => { ret += m.ToString(mode, null); });
					break;
				}
            }

			return ret;
        }

        /// <summary>
        /// After 500 lines, one "..." line is added and later lines are dropped. NewLine adds its
        /// line directly without this limit.
        /// </summary>
        public void Add(V3sFormattedTextLine line) {
			if(Lines.Count < 500) {
				Lines.Add(line);
				return;
			}
			if(IsTruncated == false) {
				IsTruncated = true;
				var n = new V3sFormattedTextLine(0, false, false);
				n.Add(new V3sFormattedTextSpan("...", null, null, V3sFontDecoration.Normal, 9f, V3sFontFamily.Monospace));
				Lines.Add(n);
			}
		}
		/// <summary>
		/// A span is dropped when the block has no line yet, so callers must create a line first.
		/// </summary>
		public void AddToLine(V3sFormattedTextSpan span) {
			if(Lines.Count == 0) { return; }
			Lines.Last().Add(span);
		}
		public void NewLine(int indent, bool separator, bool reference) {
			Lines.Add(new V3sFormattedTextLine(indent, separator, reference));
		}

		/// <summary>
		/// Sets each line's LineIdx to its list position; this has to be run again after lines are
		/// inserted or removed.
		/// </summary>
		public void UpdateLineIndices() {
			var i = 0;
			foreach(var line in Lines) {
				line.LineIdx = i;
				i++;
			}
		}
	}
}
