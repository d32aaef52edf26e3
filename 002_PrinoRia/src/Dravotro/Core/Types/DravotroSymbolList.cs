/*
 * Stores result sets of language symbols in a List<TSym>, exposed both typed and through the
 * untyped IV3sSymbolList interface. Add ignores null items, while First, Last and the indexer
 * return null instead of throwing on an empty list or a bad index. LocationEqualityComparer treats
 * symbols as equal by file and position alone.
 */
using System.Collections.Generic;
using Dravotro.Core.Types;
using Dravotro.Common;
using System;
using System.Linq;

namespace Dravotro.Core.Types
{
    /// <summary>
    /// Implementation of a language symbol list. This is used to store result lists of language
    /// elements.
    /// </summary>
    public class DravotroSymbolList<TList, TSym> : IV3sSymbolList, IV3sConditional, IEnumerable<TSym>, System.Collections.IEnumerable
        where TList : class, IV3sSymbolList, new()
        where TSym : class, IV3sSymbolBase
    {
        IEnumerable<IV3sSymbolBase> IV3sSymbolList.Symbols => Symbols;
        public IEnumerable<TSym> Symbols => _symbols;
        protected readonly List<TSym> _symbols = new List<TSym>();
        public int Count => _symbols.Count;

        /// <summary>
        /// The interface members cast with as, so an item that is not a TSym becomes null and Add
        /// ignores it.
        /// </summary>
        void IV3sSymbolList.Add(IV3sSymbolBase item) => Add(item as TSym);
        bool IV3sSymbolList.AddDistinct(IV3sSymbolBase item) => AddDistinct(item as TSym);
        /// <summary>
        /// This cast succeeds only when the sequence itself is an IEnumerable of TSym or a derived
        /// type. Otherwise it yields null and nothing is added.
        /// </summary>
        void IV3sSymbolList.Add(IEnumerable<IV3sSymbolBase> items) => Add(items as IEnumerable<TSym>);

        public int IndexOf(TSym item) => _symbols.IndexOf(item);
        public void Clear() => _symbols.Clear();

        public bool HasSymbols => Count > 0;


        public IEnumerable<T> Filter<T>() where T : class, TSym => 
            _symbols.SelectNotNull(x => x as T);

        public DravotroSymbolList()
        {
        }

        public DravotroSymbolList(TSym sym)
        {
            if (sym != null)
                Add(sym);
        }

        /// <summary>
        /// Unlike Add, AddRange copies the entries as given, so null entries are kept.
        /// </summary>
        public DravotroSymbolList(IEnumerable<TSym> list)
        {
            if (list != null)
                _symbols.AddRange(list);
        }

        /// <summary>
        /// When code is given, it is stored on the symbol via SetCodeline before the symbol is
        /// appended.
        /// </summary>
        public void Add(TSym item, string code = null)
        {
            if (item != null)
            {
                if (code != null)
                    item.SetCodeline(code);
                _symbols.Add(item);
            }
        }


        public void Add(IEnumerable<TSym> items)
        {
            if (items != null) items.ForEach(it => Add(it));
        }

        /// <summary>
        /// Membership is decided by the symbols' Equals. Returns true when the item was not already
        /// in the list.
        /// </summary>
        public bool AddDistinct(TSym item)
        {
            if (!_symbols.Contains( item))
            {
                Add(item);
                return true;
            }
            return false;
        }

        public void AddDistinct(IEnumerable<TSym> list)
        {
            if (list != null) list.ForEach(it => AddDistinct(it));
        }

        public void Remove(IV3sSymbolBase item)
        {
            _symbols.Remove(item as TSym);
        }
        public void Remove(IEnumerable<IV3sSymbolBase> list) { if (list != null) list.ForEach(x => _symbols.Remove(x as TSym)); }

        public TSym Last()
        {
            if (_symbols.Count > 0)
                return _symbols[_symbols.Count - 1];
            return default(TSym);
        }

        public TSym First()
        {
            if (_symbols.Count > 0)
                return _symbols[0];
            return default(TSym);
        }

        /// <summary>
        /// An out-of-range index yields null rather than an exception.
        /// </summary>
        public TSym this[int index]{get { if (index >= 0 && index < _symbols.Count) return _symbols[index]; else return default(TSym); }}

        public void SortByName() => _symbols.Sort((e1, e2) => e1.Name.CompareValue.CompareTo(e2.Name.CompareValue));

        public void Sort(Comparison<TSym> comp) => _symbols.Sort(comp);

        /// <summary>
        /// Returns zero for an empty list, where Max would throw.
        /// </summary>
        public int GetMaxNameLength()
        {
            if (_symbols.Count == 0) return 0;
            return _symbols.Max(x => x.Name.Length);
        }

        /// <summary>
        /// True when at least one contained symbol needs evaluation; false for an empty list.
        /// </summary>
        public bool NeedsEvaluation() => this.Any(x => x.NeedsEvaluation());
       
        public override string ToString()=> $"{typeof(TList).Name}: {Count} Items";


        /// <summary>
        /// Comparer used during interaction with visual studio's find references tool window
        /// </summary>
        public class LocationEqualityComparer : IEqualityComparer<TSym>
        {
            /// <summary>
            /// Two symbols are equal when line, column and file name match, whatever their names or
            /// kinds.
            /// </summary>
            public bool Equals(TSym x, TSym y) => x.Location.Line == y.Location.Line &&
                x.Location.Column == y.Location.Column && x.Filename == y.Filename;
            /// <summary>
            /// The hash mixes the same three values with the constants 17 and 23, in unchecked
            /// arithmetic so that overflow wraps instead of throwing.
            /// </summary>
            public int GetHashCode(TSym obj) => unchecked(((17 * 23 + obj.Location.Line.GetHashCode()) * 23 +
                obj.Location.Column.GetHashCode()) * 23 + obj.Filename.GetHashCode());
        }

        #region IEnumerable<TSym>

        public IEnumerator<TSym> GetEnumerator() => _symbols.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion







    }



}
