/*
 * Builds a formatted text block piece by piece for symbol descriptions, tracking a current indent
 * and whether any non-empty text was added. Typed helpers map a token kind to colors and boldness
 * from the settings color table, then append a span to the last line, opening the first line if
 * none exists. New lines take the current indent, and SetIndent also re-indents the last line.
 * Another formatter's lines can be merged in, shifted by this one's indent. Output goes through
 * the block's ToString with outer line breaks trimmed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Dravotro.Common;
using PrinoRia.ProjectPackage.Preferences;
using TM = Microsoft.VisualStudio.TextManager.Interop;

namespace Dravotro.Core.Types {
	/// <summary>Implementation of IV3sFormatter to generate symbol descriptions (V3sFormattedTextBlock)</summary>
	public abstract class V3sFormatter {
		private V3sFormattedTextBlock _block;
		private bool _containsText;
		private int _indent;

		public IEnumerable<V3sFormattedTextLine> Lines { get { return _block.Lines; } }
		public bool ContainsText { get { return _containsText; } }
		/// <summary>
		/// A trailing empty line carrying the reference arrow acts as a placeholder: it is removed
		/// and its arrow moves to the first merged line. The merged line objects are the other
		/// formatter's own, so their indent is changed in place and both formatters then hold them.
		/// </summary>
		public void Add(V3sFormatter f) {
			var addRefArrow = false;
			if(_block.Lines.Count > 0 && _block.Lines.Last().Empty && _block.Lines.Last().ShowReferenceArrow == true) {
				addRefArrow = true;
				_block.Lines.RemoveAt(_block.Lines.Count - 1);
			}

			_containsText |= f.ContainsText;
			var otherLines = f.Lines;
			otherLines.ForEach(m => {
				m.SetIndent(m.IndentLevel + _indent);
			});
			if(addRefArrow) {
				otherLines.First().ShowReferenceArrow = true;
			}
			_block.Lines.AddRange(otherLines);
		}

		private void Add(string text, System.Windows.Media.Color fg, System.Windows.Media.Color bg,
			V3sFontFamily family, float size, V3sFontDecoration deco) {
			if(_containsText == false && !string.IsNullOrEmpty(text)) {
				_containsText = true;
			}
			var span = new V3sFormattedTextSpan(text, fg, bg, deco, size, family);
			if(_block.Lines.Count == 0)
				AddNewLine();
			_block.AddToLine(span);
		}

		public abstract void AddAuto(string text, IV3sSymbolBase symbol = null);
		public virtual void AddKeyword(string text) {
			Add(text, V3sTokenColor.VhdlKeywordSet1);
		}
		/// <summary>
		/// Plain text is shown in identifier colors. Automatic colors become black on transparent,
		/// and only the bold font flag carries over, at 9 pt monospace.
		/// </summary>
		public void Add(string text, V3sTokenColor colorType) {
			if(colorType == V3sTokenColor.Text) {
				colorType = V3sTokenColor.VhdlIdentifier;
			}
			var col = GetColor(colorType);
			var deco = col.FontFlags.HasFlag(TM.FONTFLAGS.FF_BOLD) ? V3sFontDecoration.Bold : V3sFontDecoration.Normal;
			Add(text, col.AutomaticFg ? System.Windows.Media.Colors.Black : col.ForeColor,
				col.AutomaticBg ? System.Windows.Media.Colors.Transparent : col.BackColor,
				V3sFontFamily.Monospace, 9f, deco);
		}
		public void AddType(string text) {
			Add(text, V3sTokenColor.VhdlType);
		}
		public void AddText(string text) {
			Add(text, V3sTokenColor.Text);
		}
		public void AddNumber(string text) {
			Add(text, V3sTokenColor.VhdlNumber);
		}
		public void AddIdentifier(string text) {
			Add(text, V3sTokenColor.VhdlIdentifier);
		}
		public void AddSymbol(string text) {
			Add(text, V3sTokenColor.VhdlDelimiter);
		}
		/// <summary>
		/// With keepSeparator, removal stops at an empty separator line so that line survives.
		/// </summary>
		public void RemoveTrailingEmptyLines(bool keepSeparator = false) {
			if(_block.Lines.Count > 0) {
				while(_block.Lines.Count > 0 && _block.Lines.Last().Empty && (!keepSeparator || !_block.Lines.Last().IsSeparatorLine)) {
					_block.Lines.RemoveAt(_block.Lines.Count - 1);
				}
			}
		}
		/// <summary>
		/// Ordinary lines take the current indent, whereas separator lines are always at level 0.
		/// </summary>
		public void AddNewLine(bool showReferenceArrow = false) {
			_block.NewLine(_indent, false, showReferenceArrow);
		}
		public void AddSeparatorLine() {
			_block.NewLine(0, true, false);
        }

        /// <summary>
        /// Description text uses sans-serif on a transparent background, with the plain-text
        /// foreground unless a color is given.
        /// </summary>
        public void AddDescription(string text, Color? col = null, bool italic = false, bool bold = false) {
            var fg = col.HasValue ? col.Value : V3sColorInformation.PlainTextFgColor;
            var font = V3sFontDecoration.Normal;
            if(italic == true)
                font |= V3sFontDecoration.Italic;
            if(bold == true)
                font |= V3sFontDecoration.Bold;
            Add(text, fg, Colors.Transparent, V3sFontFamily.SansSerif, 9f, font);
        }

        public V3sFormatter() {
			Clear();
		}
		public void Clear() {
			_indent = 0;
			_containsText = false;
			_block = new V3sFormattedTextBlock();
		}
		public string GetText(FormatterOutputMode mode = FormatterOutputMode.Plain) {
			var ret = "";
			if(_block != null) {
				ret = _block.ToString(mode);
			}
			// Only CR and LF are trimmed, so plain output loses its final Environment.NewLine.
			return ret.Trim('\r', '\n');
		}
		/// <summary>
		/// Because the last line is re-indented, an indent change made before adding text applies
		/// to the line being built.
		/// </summary>
		public void SetIndent(int level) {
			if(level < 0) { level = 0; }
			_indent = level;
			if(_block.Lines.Count > 0) {
				_block.Lines.Last().SetIndent(_indent);
			}
		}
		public void IncIndent(int level = 1) {
			SetIndent(_indent + level);
		}
		public void DecIndent(int level = 1) {
			SetIndent(_indent - level);
		}
		/// <summary>
		/// Returns "" when no non-empty text was added, even if lines exist.
		/// </summary>
		public override string ToString() {
			return ContainsText ? GetText() : "";
		}
		/// <summary>
		/// Counts the start line plus the following lines until one is less indented, or equally
		/// indented with a reference arrow. Example: indents 0,1,1,0 from index 0 give 3. With no
		/// such line, it counts to the end; an index out of range gives 0.
		/// </summary>
		public int GetIndentedLines(int lineIdx) {
			if(lineIdx >= 0 && lineIdx < _block.Lines.Count) {
				var start = _block.Lines[lineIdx].IndentLevel;
				for(var i = lineIdx + 1; i < _block.Lines.Count; i++) {
					if(_block.Lines[i].IndentLevel < start || (_block.Lines[i].IndentLevel == start && _block.Lines[i].ShowReferenceArrow == true)) {
						return i - lineIdx;
					}
				}
				return _block.Lines.Count - lineIdx;
			}
			return 0;
		}

		/// <summary>
		/// Call before rendering so each line's LineIdx matches its position.
		/// </summary>
		public void PrepareForRendering() {
			_block.UpdateLineIndices();
		}
		private V3sColorInformation GetColor(V3sTokenColor col) {
			return V3sCore.Settings.ColorTable[col.Value];
		}
	}
}
