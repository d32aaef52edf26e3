/*
 * Builds naming configuration text by replacing "{section}" placeholders in a template with
 * rendered sections; the default template holds the five categories, one per line. Sections can be
 * inserted in any order, and Reset restores the template. The result is available as plain text or
 * as Base64 of its UTF-8 bytes, the form the reader's FromBase64String decodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dravotro.Common;

namespace Dravotro.Core.Types {
	/// <summary>A simple writer that generates a naming configuration file from a template and a list of NamingTuples</summary>
	internal class V3sNamingConfigWriter {
		public static readonly string DEFAULT_TEMPLATE =
			"{" + V3sNamingTupleCategory.Types.ToDescription() + "}" + Environment.NewLine +
			"{" + V3sNamingTupleCategory.TypeSpec.ToDescription() + "}" + Environment.NewLine +
			"{" + V3sNamingTupleCategory.Directions.ToDescription() + "}" + Environment.NewLine +
			"{" + V3sNamingTupleCategory.Symbols.ToDescription() + "}" + Environment.NewLine +
			"{" + V3sNamingTupleCategory.IgnoredNames.ToDescription() + "}" + Environment.NewLine
			;

		private string _template;
		private string _result;
		private bool _comment;

		public string ConfigStr { get { return _result; } }
		public string ConfigStrBase64 { get { return Convert.ToBase64String(Encoding.UTF8.GetBytes(_result)); } }

		public V3sNamingConfigWriter(bool addComment) : this(DEFAULT_TEMPLATE, addComment) { }
		public V3sNamingConfigWriter(string template, bool addComment) {
			_template = template;
			_result = template;
			_comment = addComment;
		}

		public void Reset() {
			_result = _template;
		}

		public void Insert(V3sNamingTupleCategory section, IEnumerable<DravotroNamingTuple> values) {
			var txt = "";
			txt += "[" + section.ToDescription() + "]" + Environment.NewLine;
			// Names and values are padded to the longest in the list so "=" and comments line up:
			// names "a" and "abc" give "a   = " and "abc = ".
			var maxName = values.Count() > 0 ? values.Max(m => m.Name.Length) : 0;
			var maxValue = values.Count() > 0 ? values.Max(m => m.Value.Length) : 0;
			values.ForEach(m => {
				// don't align if list only contains names as there is no value
				if(section == V3sNamingTupleCategory.IgnoredNames) {
					txt += m.Name;
				} else {
					txt += m.Name.PadRight(maxName) + " = " + m.Value.PadRight(maxValue);
				}
				txt += (!string.IsNullOrEmpty(m.Description) && _comment) ? "  # " + m.Description : "";
				txt += Environment.NewLine;
			});

			// The section text ends with a newline and the template adds another, so sections are
			// separated by a blank line. Once replaced, the placeholder is gone, so a second
			// Insert for the same section changes nothing.
			_result = _result.Replace("{" + section.ToDescription() + "}", txt);
		}

		/// <summary>
		/// Writes the current result, replacing any existing file.
		/// </summary>
		public void WriteToFile(string filename) {
			System.IO.File.WriteAllText(filename, _result);
		}

	}
}
