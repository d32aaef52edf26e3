/*
 * Symbol container that buckets symbols by the CompareValue of their name. The VHDL and Verilog
 * variants differ only in their symbol, list and string types. Adding puts a symbol into its
 * name's bucket without duplicates, and lookups return either a bucket or a freshly merged list of
 * all buckets.
 */
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;

namespace Dravotro.Core.Types {
    public class VhdlSymbolContainer : V3sSymbolContainer<Language.Vhdl.Parsing.VhdlSymbolBase, VhdlSymbolList, V3sCiString> {
        public VhdlSymbolContainer() {
        }
    }

    public class VerilogSymbolContainer : V3sSymbolContainer<Language.Verilog.Parsing.VerilogSymbolBase, VerilogSymbolList, V3sCsString> {
        public VerilogSymbolContainer() {
        }
    }

    public abstract class V3sSymbolContainer<TSym, TList, TStr> : IV3sSymbolContainer, IV3sConditional where TSym : class, IV3sSymbolBase where TList : class, IV3sSymbolList, new() where TStr : class, IV3sString {
        public V3sSymbolContainer() {
        }

        #region IV3sSymbolContainer Members

        public int ChangeCount { get; set; } = -1;

        IV3sSymbolList IV3sSymbolContainer.AllAsList => AllAsList;

        #endregion

        /// <summary>
        /// Builds a new list on every read by appending each bucket's symbols.
        /// </summary>
        public TList AllAsList {
            get {
                TList ret = new TList();
                _symbols.ForEach(x => ret.Add(x.Value.Symbols));
                return ret;
            }
        }

        public bool Contains(TStr name) {
            return (_symbols.ContainsKey(name.CompareValue));
        }

        /// <summary>
        /// A null or empty name returns everything. A known name returns the stored bucket itself,
        /// so changes to that list reach the container. An unknown name returns a new empty list.
        /// </summary>
        public TList FilterByName(TStr name) {
            if (name == null || name.IsEmpty()) {
                return AllAsList;
            }
            return _symbols.TryGetValue(name.CompareValue, out var ret) ? ret : new TList();
        }

        #region IV3sSymbolContainer Members

        /// <summary>
        /// Items are cast with as, so a sequence or symbol of another symbol type arrives as null
        /// and is ignored.
        /// </summary>
        void IV3sSymbolContainer.Add(IEnumerable<IV3sSymbolBase> list) {
            Add(list as IEnumerable<TSym>);
        }

        void IV3sSymbolContainer.Add(IV3sSymbolBase item) {
            Add(item as TSym);
        }
        /// <summary>
        /// Copies every symbol of another container; a null container adds nothing.
        /// </summary>
        public void Add(IV3sSymbolContainer cont) {
            ((IV3sSymbolContainer) this).Add(cont?.AllAsList.Symbols);
        }

        #endregion

        public void Add(TSym new_symbol) {
            if (new_symbol != null) {
                string name_id = new_symbol.Name.CompareValue;
                if (!_symbols.TryGetValue(name_id, out TList list)) {
                    list = new TList();
                    _symbols[name_id] = list;
                }
                list.AddDistinct(new_symbol);
            }
        }

        public void Add(IEnumerable<TSym> list) {
            if (list != null) {
                foreach (TSym Item in list) {
                    Add(Item);
                }
            }
        }

        public bool NeedsEvaluation() {
            // True when any symbol in any bucket reports that it needs evaluation.
            return _symbols.Any(x => ((IV3sSymbolList) x.Value)?.Symbols.Any(y => y?.NeedsEvaluation() == true) == true);
        }

        public override string ToString() {
            return $"{GetType().Name}: {_symbols.Count} Buckets";
        }

        protected readonly Dictionary<string, TList> _symbols = new Dictionary<string, TList>();
    }
}
