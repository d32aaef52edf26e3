/*
 * Base for class-based enumerations. Each member created through a name constructor takes the next
 * number from a counter and registers itself in a static dictionary. Lookups search that
 * dictionary by value, Name or DisplayName. InvalidNull is the sentinel returned when a lookup
 * fails and is left out of every listing. A constructor that rejects a member rolls the counter
 * back before throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravotro.Common
{
    public class V3sEnumBase<T> : IComparable<T> where T : V3sEnumBase<T>, new()
    {
        /// <summary>
        /// Static per closed generic type, so each enumeration T numbers its members from 0.
        /// </summary>
        private static int AutoIncrementer = 0;
        private static readonly Dictionary<int, T> _enums = new Dictionary<int, T>();

        /// <summary>
        /// Built by T's parameterless constructor with value int.MinValue and registered in _enums
        /// like any member.
        /// </summary>
        public static readonly T InvalidNull = new T();

        protected V3sEnumBase()
            : this(int.MinValue, "InvalidNull", "InvalidNull")
        {
        }

        protected V3sEnumBase(string name)
            : this(name, name)
        {
        }

        protected V3sEnumBase(string name, string displayName)
            : this(AutoIncrementer++, name, displayName)
        {
        }

        /// <summary>
        /// Value is set before the checks, so a rejected member has already consumed a number, and
        /// the decrement gives it back. Members A and B take 0 and 1; a repeated B takes 2, throws,
        /// and the counter returns to 2.
        /// </summary>
        private V3sEnumBase(int value, string name, string displayName)
        {
            Value = value;
            Name = name;
            DisplayName = displayName;
            if (String.IsNullOrEmpty(name))
            {
                --AutoIncrementer;
                throw new ArgumentException("Parameter name must not be empty!");
            }
            if (_enums.ContainsKey(value))
            {
                --AutoIncrementer;
                throw new ArgumentException(String.Format("Cannot add {0} to the enumeration as the given key ({1}) already exists!", name, value));
            }
            if (TryGet(name, out var _))
            {
                --AutoIncrementer;
                throw new ArgumentException("An enumeration value with name '" + name + "' already exists!");
            }
            _enums.Add(value, this as T);
        }

        public int Value { get; }
        public string Name { get; }
        public string DisplayName { get; }

        public bool IsValid => !ReferenceEquals(this, InvalidNull);

        public override string ToString()
        {
            return Name;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        /// <summary>
        /// Compares by Value. A null other becomes a null int?, and any Value compares greater than
        /// that, so the result is 1.
        /// </summary>
        public int CompareTo(T other)
        {
            return Value.CompareTo((other as V3sEnumBase<T>)?.Value);
        }

        public T OrElse(T default_value)
        {
            if (!IsValid) return default_value;
            return this as T;
        }

        /// <summary>
        /// This and the next three listings skip the sentinel by reference.
        /// </summary>
        public static IEnumerable<int> GetValues()
        {
            foreach (var e in _enums.Where(it => !ReferenceEquals(it.Value, InvalidNull)))
                yield return e.Key;
        }

        public static IEnumerable<string> GetNames()
        {
            foreach (var e in _enums.Where(it => !ReferenceEquals(it.Value, InvalidNull)))
                yield return e.Value.Name;
        }

        public static IEnumerable<string> GetDisplayNames()
        {
            foreach (var e in _enums.Where(it => !ReferenceEquals(it.Value, InvalidNull)))
                yield return e.Value.DisplayName;
        }

        public static IEnumerable<T> GetAll()
        {
            foreach (var e in _enums.Where(it => !ReferenceEquals(it.Value, InvalidNull)))
                yield return e.Value;
        }

        public static T GetByDisplayName(string name)
        {
            return TryGetByDisplayName(name, out var res) ? res : InvalidNull;
        }

        public static T Get(int value)
        {
            return TryGet(value, out var res) ? res : InvalidNull;
        }

        public static T Get(string name)
        {
            return TryGet(name, out var res) ? res : InvalidNull;
        }

        public static bool TryGetByDisplayName(string name, out T result)
        {
            // Linear search in which the first exact DisplayName match wins; InvalidNull is
            // returned when nothing matches.
            result = _enums.Where(it => it.Value.DisplayName.Equals(name)).Select(it => it.Value).FirstOrDefault(InvalidNull);
            return !ReferenceEquals(result, InvalidNull);
        }

        public static bool TryGet(int value, out T result)
        {
            if (_enums.ContainsKey(value))
            {
                result = _enums[value];
                return true;
            }

            result = InvalidNull;
            return false;
        }

        public static bool TryGet(string name, out T result)
        {
            // Name match is case-sensitive. Searching for InvalidNull finds the sentinel itself
            // and still returns false.
            result = _enums.Where(it => it.Value.Name.Equals(name)).Select(it => it.Value).FirstOrDefault(InvalidNull);
            return !ReferenceEquals(result, InvalidNull);
        }

        public static string ToDbgString()
        {
            string ret = "";
            // One line per member in the form value: Name ('DisplayName'). The join starts from an
            // empty string, so the result begins with a newline.
            GetAll().ForEach(it => ret = string.Join("\n", ret, $"{it.Value}: {it.Name} ('{it.DisplayName}')"));
            return ret;
        }

        /// <summary>
        /// InvalidNull casts to int.MinValue.
        /// </summary>
        public static explicit operator int(V3sEnumBase<T> obj)
        {
            return obj.Value;
        }
    }
}
