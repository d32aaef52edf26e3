/*
 * Two V3sString variants that differ in the string type passed to the base and in what
 * CompareValue returns. The case-sensitive one compares by Value, the case-insensitive one by
 * Lower. Each converts implicitly from string, and each converts to the other, passing both Value
 * and Lower across.
 */
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;

namespace Dravotro.Common
{
    public class V3sCsString : V3sString
    {
        /// <summary>
        /// Passes null for lower, leaving the base to handle the lowercase form.
        /// </summary>
        public V3sCsString(string s)
            : this(s, null)
        { }

        public V3sCsString(string value, string lower)
            : base(V3sStringType.CaseSensitive, value, lower)
        { }

        public static readonly V3sCsString Empty = new V3sCsString("", "");

        public override string CompareValue => Value;

        public static implicit operator V3sCsString(string s)
        {
            return new V3sCsString(s);
        }

        public V3sCiString ToCiString()
        {
            return new V3sCiString(Value, Lower);
        }
    }

    public class V3sCiString : V3sString
    {
        public V3sCiString(string s)
            : this(s, null)
        { }

        public V3sCiString(string value, string lower)
            : base(V3sStringType.CaseInsensitive, value, lower)
        { }

        public static readonly V3sCiString Empty = new V3sCiString("", "");

        public override string CompareValue => Lower;

        public static implicit operator V3sCiString(string s)
        {
            return new V3sCiString(s);
        }

        public V3sCsString ToCsString()
        {
            return new V3sCsString(Value, Lower);
        }
    }
}
