/*
 * Checks symbol names against naming rules from V3sNamingSettings. The symbol kind selects an
 * affix rule, which builds a regular expression from direction, type-spec and type affixes, and
 * the name must match it. Subclasses implement CheckFile and fill _errors, which
 * AssignErrorsToScopeTree then copies to a scope tree depending on notification and severity
 * settings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Dravotro.Common;
using PrinoRia.ProjectPackage.Preferences;

namespace Dravotro.Core.Types {
	/// <summary>Holds the naming convention checker rules as well as features to apply the checks on an indexed file</summary>
	public abstract class V3sNamingChecker{
        protected V3sNamingSettings _rules;

		public V3sNamingChecker(V3sNamingSettings settings) {
			_rules = settings;
		}

        public abstract void CheckFile(IV3sFileScope file);

		/// <summary>
		/// Scans linearly using V3sCiString's == instead of the dictionary's key lookup, and
		/// returns "" when no key matches.
		/// </summary>
		private string GetAffixCaseInsenstive(Dictionary<string, DravotroNamingTuple> input, V3sCiString name) {
			foreach(var m in input) {
				if(name == m.Key) {
					return m.Value.Value;
				}
			}
			return "";
		}

		public bool CheckSymbol(V3sCiString name, V3sCiString symbol, V3sCiString symbolDirection, V3sCiString typeSpec, V3sCiString symbolType, out string hint) {
			return this.CheckSymbol(name, symbol, symbolDirection, typeSpec, new List<V3sCiString>(){ symbolType }, out hint);
		}
		/// <summary>
		/// Passes early when the symbol is empty, has no affix rule, or the name is ignored. A
		/// direction or type-spec without an affix gives "". An empty type list gets one "" entry,
		/// added to the caller's list. Any type with an empty pattern or a match passes; the check
		/// fails only when every type fails. The hint then reads like 'x', 'y'.
		/// </summary>
		public bool CheckSymbol(V3sCiString name, V3sCiString symbol, V3sCiString symbolDirection, V3sCiString typeSpec, List<V3sCiString> symbolTypes, out string hint) {
			hint = "";
			// ignore naming check if the symbol affix is not defined
			if(string.IsNullOrEmpty(symbol) || !_rules.SymbolAffixes.ContainsKey(symbol) || (_rules.IgnoredNames?.ContainsKey(name) ?? false)) { 
				return true;
			}
			var res = new List<string>();

			var dir = _rules.DirectionAffixes.ContainsKey(symbolDirection) ? _rules.DirectionAffixes[symbolDirection].Value : "";
			var typespec = _rules.TypeSpecAffixes.ContainsKey(typeSpec) ? _rules.TypeSpecAffixes[typeSpec].Value : "";

			// No type to check against
			if(symbolTypes.Count == 0) { symbolTypes.Add(""); }

			foreach(var st in symbolTypes) { 
				var typ = GetAffixCaseInsenstive(_rules.TypeAffixes, st);
				var reg = _rules.SymbolAffixes[symbol].GetRegex(dir, typespec, typ);
				if(string.IsNullOrEmpty(reg)) {
					return true;
				}
				if(Regex.IsMatch(name, reg)) {
					return true;
				}
				res.Add(_rules.SymbolAffixes[symbol].GetHint(dir, typespec, typ));
			}
			
			hint = string.Join(", ", res.Select(it => "'" + it + "'"));
			return false;
		}

		protected List<SinkError> _errors = new List<SinkError>();
		/// <summary>
		/// Acts only when checks are enabled and notifications are neither None nor
		/// SyntaxErrorsOnly. The tree's naming errors are then cleared and refilled only for All or
		/// Error/Fatal severity; otherwise they stay empty.
		/// </summary>
		public void AssignErrorsToScopeTree(IV3sScopeTree scopeTree, Dravotro.Common.NotificationOptionProperty notify) {
            if (_rules.NamingChecksEnabled && !notify.MatchesAnyOf(NotificationOptionProperty.None, NotificationOptionProperty.SyntaxErrorsOnly)) {
                scopeTree.NamingErrors.Clear();
                if (notify == NotificationOptionProperty.All 
                    || V3sCore.Settings.Vhdl.Naming.NamingChecksSeverity.MatchesAnyOf(CodeCheckSeverity.Error, CodeCheckSeverity.Fatal)) {
                    scopeTree.NamingErrors.AddRange(_errors);
                }
            }
        }
	}
}
