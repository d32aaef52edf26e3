/*
 * Caches token colors by position, and empties the cache whenever a caller reports a change count
 * above the last one it saw.
 */
using System.Collections.Generic;
using Dravotro.Core.Types;

namespace PrinoRia.LanguagePackage.Common
{
    public class V3sColorCache
    {
        private int _changeCount;
        private SortedList<int, V3sTokenColor> _list = new SortedList<int, V3sTokenColor>();

        public void ClearIfNewer(int newChangeCount)
        {
            // An equal or lower count keeps the entries, so stored 5 and passed 5 keeps them,
            // while passed 6 clears them.
            if (newChangeCount > _changeCount)
            {
                _changeCount = newChangeCount;
                _list.Clear();
            }
        }

        public void Add(int position, V3sTokenColor color)
        {
            // The indexer overwrites an entry already at this position instead of throwing on a
            // duplicate key.
            _list[position] = color;
        }

        public bool TryGet(int position, out V3sTokenColor color)
        {
            return _list.TryGetValue(position, out color);
        }

    }
}
