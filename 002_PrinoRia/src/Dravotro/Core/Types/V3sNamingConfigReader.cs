/*
 * Parses INI-like naming configuration text with "[section]" headers, "name = value" entries and
 * "#" comments. Each GetValues call rescans the whole text for one section, and problems
 * accumulate in Errors across calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Dravotro.Common;

namespace Dravotro.Core.Types {
	/// <summary>A simple reader capable of parsing the V3s naming configuration file with sections of NamingTuples</summary>
	public class V3sNamingConfigReader {

		private List<string> _errors = new List<string>();
		public ReadOnlyCollection<string> Errors { get { return _errors.AsReadOnly(); } }

		private string _text;

		public V3sNamingConfigReader(string text) {
			_text = text;
		}

		public static V3sNamingConfigReader FromBase64String(string encoded) {
			return new V3sNamingConfigReader(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(encoded)));
		}

		public Dictionary<string, DravotroNamingTuple> GetValues(V3sNamingTupleCategory section) {
			var ret = new Dictionary<string, DravotroNamingTuple>();

			// Blank lines are removed before counting, so i numbers only the non-blank lines.
			var lines = _text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			var startFound = false;

			var i = 0;
			foreach(var m in lines) {
				i++;
				var ln = m.Trim();
				if(ln.StartsWith("#") || ln.Length == 0) { continue; }
				if(ln.StartsWith("[")) {
					// The next header ends the section, and returning here skips the "not found"
					// error.
					if(startFound) { return ret; }
					if(ln == "[" + section.ToDescription() + "]") {
						startFound = true;
					}
				} else {
					if(startFound) {
						var ignoreComment = ln.IndexOf('#');
						ln = ignoreComment >= 0 ? ln.Substring(0, ignoreComment) : ln;
						// A value containing '=' splits into more than two parts and counts as
						// invalid, except in IgnoredNames, where the whole line becomes the name.
						// A repeated name makes Dictionary.Add throw.
						var spl = ln.Split('=');
						if(spl.Length == 2) {
							var name = spl[0].Trim();
							var val = spl[1].Trim();
							ret.Add(name, new DravotroNamingTuple(name, "", "", val, false));
						} else if(section == V3sNamingTupleCategory.IgnoredNames) {
							var name = ln.Trim();
							ret.Add(name, new DravotroNamingTuple(name, "", "", "", false));
						} else {
							_errors.Add("Invalid format in line " + i.ToString() + ". Expected: name = value");
						}
					}
				}
			}
			if(!startFound) {
				_errors.Add("Could not find specified section [" + section.ToDescription() + "]");
			}

			return ret;
		}
	}
}
