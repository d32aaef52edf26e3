/*
 * Snippet expansion functions that compute field values while a code snippet expands. Two of them
 * only reformat snippet arguments: an end label and a capitalized string. The others offer pick
 * lists of entity, signal or type names, drawn from the shared scope tree manager or from a given
 * VHDL scope tree. Each list is built on the first request and cached for the life of the function
 * object. The signal and type functions use the first list entry as both the current and the
 * default value.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Scope;
using Microsoft.VisualStudio.Package;
using PrinoRia;
using PrinoRia.ProjectPackage;
using Dravotro.Common;
using Preferences = PrinoRia.ProjectPackage.Preferences;

#endregion

namespace Dravotro.Core.Types {
    #region Nested Types

    public class SnippetFuncEntityList : ExpansionFunction {
        #region Fields

        private string[] _entities;

        #endregion

        public SnippetFuncEntityList(ExpansionProvider provider) : base(provider) { }

        #region Overrides

        public override string[] GetIntellisenseList() {
            if (_entities == null) {
                // Names of every entity known to the manager, sorted by completion name;
                // duplicates are kept.
                _entities = V3sCore.ScopeTreeManager.GetAllSymbols(sym => sym.TypeId == SymbolTypeID.Entity).OrderBy(it => it.CodeCompletionName).Select(it => it.CodeCompletionName).ToArray();
            }
            return _entities;
        }

        public override string GetCurrentValue() => null;

        #endregion
    }

    public class SnippetFuncEndLabel : ExpansionFunction {
        public SnippetFuncEndLabel(ExpansionProvider provider) : base(provider) { }

        #region Overrides

        public override string GetCurrentValue() {
            string ret = "";
            Preferences.CodeFormatType formatType = Preferences.CodeFormatType.EndIdentifierProcess;
            if (ExpansionProvider?.ExpansionSession != null) {
                ret = GetArgument(0).Trim();
                // Argument 0 is the label and argument 1 names a format type. A name that does not
                // parse leaves the enum's zero value, not EndIdentifierProcess.
                Enum.TryParse(GetArgument(1), out formatType);
            }
            // For label p1 this gives " p1;" when that format type is enabled, and just ";"
            // otherwise.
            if (ret.Length > 0 && V3sCore.Settings.Vhdl.GetCodeFormatting(formatType)) {
                return " " + ret + ";";
            }
            return ";";
        }

        #endregion
    }

    public class SnippetFuncCapitalizedString : ExpansionFunction {
        public SnippetFuncCapitalizedString(ExpansionProvider provider) : base(provider) { }

        #region Overrides

        public override string GetCurrentValue() {
            string ret = "";
            if (ExpansionProvider?.ExpansionSession != null) {
                ret = GetArgument(0).Trim();
            }
            // Without an active session, the empty string is passed through the library
            // capitalization setting.
            return ret.Capitalization(V3sCore.Settings.Vhdl.CodeFormattingLibraryCapitalization);
        }

        #endregion
    }

    public class SnippetFuncNamedSignals : ExpansionFunction {
        public SnippetFuncNamedSignals(ExpansionProvider provider, System.Collections.Generic.List<string> names, VhdlScopeTree scope) : base(provider) {
            _names = names;
            _scope = scope;
        }

        #region Overrides

        public override string[] GetIntellisenseList() {
            if (_entities == null) {
                VhdlSymbolList list = null;
                // Starts from every symbol visible in the scope through the * name, and falls back
                // to every signal in the manager when the scope yields nothing.
                list = this.GetSymbolListByName(_scope, "*");
                if (list.Count == 0) {
                    list = new VhdlSymbolList(V3sCore.ScopeTreeManager.GetAllSymbols(sym => sym.TypeId == SymbolTypeID.Signal));
                }
                // Keeps ordinary and port signals whose lower-cased name contains any of the given
                // fragments; every other symbol kind is dropped.
                list = list.Where(m => {
                           if (m.TypeId == SymbolTypeID.Signal) {
                               return ((m as SymbolSignal).Category == SymbolSignal.SignalCategory.Signal || (m as SymbolSignal).Category == SymbolSignal.SignalCategory.PortSignal) && m.Name.Lower.ContainsAnyOf(_names);
                           }
                           return false;
                       }).ToVhdlList();

                list.SortByName();
                _entities = new string[list.Count];
                int i = 0;
                foreach (VhdlSymbolBase s in list) {
                    _entities[i] = (string)s.Name;
                    i++;
                }
                // Duplicates are removed after sorting, so the first occurrence of each name keeps
                // its sorted place.
                _entities = _entities.Distinct().ToArray();
            }
            return _entities;
        }

        public override string GetCurrentValue() {
            string[] list = GetIntellisenseList();
            // Returns null when no signal matches, leaving the field without a current value.
            if (list.Length == 0) {
                return null;
            }
            return list[0];
        }

        public override string GetDefaultValue() {
            string[] list = GetIntellisenseList();
            // Falls back to the base default when the list is empty.
            if (list.Length == 0) {
                return base.GetDefaultValue();
            }
            return list[0];
        }

        #endregion

        #region Fields

        private readonly System.Collections.Generic.List<string> _names;

        private readonly VhdlScopeTree _scope;

        private String[] _entities;

        #endregion
    }

    public class SnippetFuncTypeList : ExpansionFunction {
        public SnippetFuncTypeList(ExpansionProvider provider, VhdlScopeTree scope) : base(provider) {
            _scope = scope;
        }

        #region Overrides

        public override string[] GetIntellisenseList() {
            if (_entities == null) {
                VhdlSymbolList list = null;
                // Uses the same scope-then-manager fallback as the signal list, but keeps only
                // types, sorted and deduplicated by completion name.
                list = this.GetSymbolListByName(_scope, "*");
                if (list.Count == 0) {
                    list = new VhdlSymbolList(V3sCore.ScopeTreeManager.GetAllSymbols(sym => sym.TypeId == SymbolTypeID.Type));
                }
                _entities = list.Where(m => m.TypeId == SymbolTypeID.Type).OrderBy(it => it.CodeCompletionName).Select(it => it.CodeCompletionName).Distinct().ToArray();
            }
            return _entities;
        }

        public override string GetCurrentValue() {
            string[] list = GetIntellisenseList();
            if (list.Length == 0) {
                return null;
            }
            return list[0];
        }

        public override string GetDefaultValue() {
            string[] list = GetIntellisenseList();
            if (list.Length == 0) {
                return base.GetDefaultValue();
            }
            return list[0];
        }

        #endregion

        #region Fields

        private readonly VhdlScopeTree _scope;

        private string[] _entities;

        #endregion
    }

    #endregion
}
