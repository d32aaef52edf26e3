/*
 * Parses VHDL bit string literals such as 8X"FF", UB"1010" or a plain "0101" into a 32-bit integer
 * with a bit width and a prefix, and formats them for a quick-info tooltip. TryParse tries the
 * prefixed form first, then a bare binary string, and stores the prefix in lower case.
 * IsSignedValue later reads that prefix, and any prefix without 'u' counts as signed. SignedValue
 * sign-extends from the top bit of the width, and ToString pads or cuts digits to the width so
 * signed and unsigned views show the same pattern length.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Dravotro.Common;
using Dravotro.Core.Types;

namespace PrinoRia.LanguagePackage.VHDL.Misc
{
    public class BitStringLiteral
    {
        private readonly string _prefix;
        private readonly int _value;
        /// <summary>
        /// Bit count, at most 32 because the value is held in an int.
        /// </summary>
        private readonly int _width;

        public BitStringLiteral(int width, string prefix, int value)
        {
            _width = width;
            if (_width > 32)
                _width = 32;
            _prefix = prefix;
            _value = value;
        }
        public const string RegexStr = @"([0-9](_?[0-9])*)?(B|O|X|UO|UB|UX|SB|SO|SX|D)""([0-9a-zA-Z_]*)""";
        static readonly Regex _regex1 = new(RegexStr, RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public const string RegexStr1 = @"""([01_]*)""";
        static readonly Regex _regex2 = new(RegexStr1, RegexOptions.Compiled);

        /// <summary>
        /// Relies on the lower-cased prefix from TryParse, so X, B, O, D and the S forms all read
        /// as signed.
        /// </summary>
        public bool IsSignedValue => !_prefix.Contains("u");//unsigned
        public uint UnsignedValue => (uint)_value;
        public int SignedValue
        {
            get
            {
                if (_value < 0)
                    return _value;

                // Sign extension. For width 4 and value 10 (1010), sign is 16, the top-bit test 10
                // & 8 is non-zero, and 10 | ~15 gives -6. For width 32, C# masks the shift count
                // to 0, so the test mask is 0; values with bit 31 set were already returned as
                // negative above.
                uint sign = (uint)1 << _width;
                int res = _value & (int)(sign >> 1);

                sign--;
                if (res != 0)
                    return _value | ~(int)sign;
                return _value;
            }
        }
        public VhdlFormatter QuickinfoFormatter
        {
            get
            {
                VhdlFormatter format = new();

                format.AddText("Decimal, signed: ");
                format.AddNumber(ToString(10, true));
                format.AddText("; unsigned: ");
                format.AddNumber(ToString(10, false));
                format.AddNewLine(false);

                format.AddText("Hex: ");
                format.AddNumber("0x" + ToString(16).ToUpperFast());
                format.AddNewLine(false);

                string s = ToString(2);
                format.AddText("Binary: ");
                format.AddNumber("\"" + s + "\" ");
                format.AddText("(" + s.Length + " bits)");

                return format;
            }
        }

        public string ToString(int toBase , bool signed)
        {
            string val = "";
            // Hex always shows the unsigned pattern.
            if (toBase == 16)
                signed = false;

            if (!signed)
                val = Convert.ToString(UnsignedValue, toBase);
            else
                val = Convert.ToString(SignedValue, toBase);

            if (toBase != 10)
            {
                // For bases other than 10 the text is fitted to ceil(width / bits per digit)
                // digits. Shorter results get leading zeros, and the 32-digit two's-complement
                // text of a negative value keeps only its low digits, so -6 at width 4 becomes
                // "1010".
                int log = BaseToLog(toBase);
                int len = (_width + log - 1) / log;
                val = val.PadLeft(len, '0');
                val = val.Substring(val.Length - len, len);
            }

            return val;
        }
        public string ToString(int toBase)
        {
            return ToString(toBase, IsSignedValue);
        }
        /// <summary>
        /// Bits per digit, used for width estimates. Base 10 counts as 4 bits per digit and unknown
        /// bases as 1.
        /// </summary>
        public static int BaseToLog(int fromBase)
        {
            int cnt = 1;
            switch (fromBase)
            {
                case 2: cnt = 1; break;
                case 8: cnt = 3; break;
                case 16: cnt = 4; break;
                case 10: cnt = 4; break;
            }
            return cnt;
        }

        public static bool TryParse(string text, out BitStringLiteral value)
        {
            value = null;


            try
            {

                // Underscores are dropped before matching, so the regexes never see separators.
                text = text.RemoveChars('_');
                Match m1 = _regex1.Match(text);
                if (m1.Success)
                {
                    // An absent width parses to 0 and is replaced below by the digit count times
                    // the bits per digit.
                    int.TryParse(m1.Groups[1].Value, out int width);

                    string sbase = m1.Groups[3].Value.ToLowerInvariant();
                    string svalue = m1.Groups[4].Value;

                    int fromBase = 10;

                    // Prefixes are tested by letter, so UB, SB and B all give base 2. A D with no
                    // other letter gives base 10.
                    if (sbase.Contains('b'))
                        fromBase = 2;
                    else if (sbase.Contains('o'))
                        fromBase = 8;
                    else if (sbase.Contains('x'))
                        fromBase = 16;
                    else if (sbase.Contains('d'))
                        fromBase = 10;

                    // Convert.ToInt32 throws on digits outside the base, on an empty value and on
                    // values beyond 32 bits, and each of these ends in false through the catch. In
                    // bases 8 and 16 a full-width value such as FFFFFFFF comes back as -1.
                    int tvalue = Convert.ToInt32(svalue, fromBase);

                    // X"F" gives 1 * 4 = 4 bits, so SignedValue reads it as -1 and UnsignedValue
                    // as 15.
                    if (width == 0)
                        width = svalue.Length * BaseToLog(fromBase);

                    value = new BitStringLiteral(width, sbase, tvalue);

                    return true;
                }
                else
                {
                    // Fallback for a quoted string of only 0 and 1, treated as binary with a width
                    // equal to its length and prefix b, so it counts as signed. An empty string
                    // yields false.
                    Match m2 = _regex2.Match(text);
                    if (m2.Success)
                    {
                        string svalue = m2.Groups[1].Value;
                        if (!string.IsNullOrEmpty(svalue))
                        {
                            int tvalue = Convert.ToInt32(svalue, 2);
                            value = new BitStringLiteral(svalue.Length, "b", tvalue);
                            return true;
                        }
                    }
                }
                return false;
            }
            catch 
            {
                
            }

            return false;
        }
    }
}
