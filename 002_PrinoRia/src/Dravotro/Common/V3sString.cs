using Dravotro.Core.Types;

namespace Dravotro.Common
{
    public enum V3sStringType
    {
        CaseSensitive,
        CaseInsensitive
    }

    /// <summary>
    /// Base of V3sCsString and V3sCiString: a string with its lower-case form, compared through
    /// CompareValue. Verilog names compare case-sensitively, VHDL names case-insensitively.
    /// </summary>
    public abstract class V3sString : IV3sString
    {
        private string _lower;

        /// <summary>
        /// A null lower is computed on first use.
        /// </summary>
        protected V3sString(V3sStringType type, string value, string lower)
        {
            Type = type;
            Value = value ?? "";
            _lower = lower;
        }

        public V3sStringType Type { get; }
        public string Value { get; }
        public string Lower => _lower ?? (_lower = Value.ToLowerInvariant());
        public abstract string CompareValue { get; }
        public int Length => Value.Length;

        public bool IsEmpty() => Value.Length == 0;
        public bool IsNotEmpty() => Value.Length > 0;
        public string GetValue(bool asLower) => asLower ? Lower : Value;
        public V3sCiString AsCiString() => this as V3sCiString ?? new V3sCiString(Value, _lower);
        public V3sCsString AsCsString() => this as V3sCsString ?? new V3sCsString(Value, _lower);

        public static V3sString Empty => V3sCiString.Empty;

        /// <summary>
        /// The empty string of the given kind.
        /// </summary>
        public static TStr ToEmpty<TStr>() where TStr : class, IV3sString
        {
            return typeof(TStr) == typeof(V3sCsString) ? V3sCsString.Empty as TStr : V3sCiString.Empty as TStr;
        }

        public static implicit operator string(V3sString s) => s?.Value;

        /// <summary>
        /// Against a plain string, the string is compared in the way of this kind of string.
        /// </summary>
        public static bool operator ==(V3sString a, string b)
        {
            if (ReferenceEquals(a, null) || b == null)
                return ReferenceEquals(a, null) && b == null;
            return a.CompareValue == (a.Type == V3sStringType.CaseInsensitive ? b.ToLowerInvariant() : b);
        }
        public static bool operator !=(V3sString a, string b) => !(a == b);
        public static bool operator ==(string a, V3sString b) => b == a;
        public static bool operator !=(string a, V3sString b) => !(b == a);
        public static bool operator ==(V3sString a, V3sString b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return ReferenceEquals(a, b);
            return a.CompareValue == b.CompareValue;
        }
        public static bool operator !=(V3sString a, V3sString b) => !(a == b);

        public override bool Equals(object obj)
        {
            if (obj is V3sString s)
                return CompareValue == s.CompareValue;
            if (obj is string str)
                return this == str;
            return false;
        }

        public override int GetHashCode() => CompareValue.GetHashCode();

        public override string ToString() => Value;
    }
}
