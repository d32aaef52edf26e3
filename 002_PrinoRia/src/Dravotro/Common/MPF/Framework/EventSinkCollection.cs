// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// Objects by cookie: the item ids of the nodes and the cookies of the event sinks. Cookies
    /// start at 1 and are not used again after removal; an unknown cookie gives null.
    /// </summary>
    public class EventSinkCollection : IEnumerable
    {
        private readonly List<object> items = new List<object>();

        public uint Add(object item)
        {
            items.Add(item);
            return (uint)items.Count;
        }

        public void RemoveAt(uint cookie)
        {
            if (cookie >= 1 && cookie <= items.Count)
            {
                items[(int)cookie - 1] = null;
            }
        }

        public object this[uint cookie]
        {
            get { return cookie >= 1 && cookie <= items.Count ? items[(int)cookie - 1] : null; }
        }

        public IEnumerator GetEnumerator()
        {
            return items.Where(item => item != null).ToList().GetEnumerator();
        }
    }
}
