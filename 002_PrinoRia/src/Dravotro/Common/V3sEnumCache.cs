using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dravotro.Common
{
    internal static class V3sEnumCache
    {
        static Dictionary<int, Tuple<string, string>> _table = new Dictionary<int, Tuple<string, string>>();

        public static string GetString(Enum value)
        {
            return GetTuple(value).Item1;
        }

        public static string GetDescription(Enum value)
        {
            return GetTuple(value).Item2;
        }

        private static Tuple<string, string> GetTuple(Enum value)
        {
            // The key mixes the type name hash and the value hash. Two different enum values could
            // collide, and then one would be given the other's cached strings.
            int key = value.GetType().Name.GetHashCode() * 31 + value.GetHashCode();
            // Not synchronized; calls from several threads at once can clash on Add.
            if (_table.ContainsKey(key))
                return _table[key];
            var val = new Tuple<string, string>(value.ToString(), GetEnumDescription(value));
            _table.Add(key, val);
            return val;
        }

        private static string GetEnumDescription(Enum value)
        {
            string result = value.ToString();
            // Uses the first DescriptionAttribute if present, otherwise the value's name. A value
            // that is not a named member, such as a combined flag, returns its ToString text.
            var field = value.GetType().GetField(result);
            if (field == null)
                return result;
            object[] attributes = field.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Length == 0)
                return result;

            // Return the description
            return ((DescriptionAttribute)attributes[0]).Description;
        }

    }
}
