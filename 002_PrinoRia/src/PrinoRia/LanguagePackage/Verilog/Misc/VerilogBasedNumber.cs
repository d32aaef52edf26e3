/*
 * Parses a Verilog based literal such as 8'shFF into size, base, signedness and a 64-bit value,
 * and renders it as decimal, hex and binary for quick info. TryParse reads the regex groups and
 * sign-extends the digits, and the constructor then masks them back to the literal's width,
 * re-extending only when the literal is signed.
 */
using Dravotro.Common;
using System;
using System.Text.RegularExpressions;
using PrinoRia.ProjectPackage.Preferences;

namespace PrinoRia.LanguagePackage.Verilog.Misc
{
    public class VerilogBasedNumber
    {
        /// <summary>
        /// The groups are the optional size digits, an optional s, the base letter and the digits
        /// (with x, z and ?).
        /// </summary>
        public const string RegExStr = @"([0-9_]*)\s*\'([sS]?)([bBoOdDhH])\s*([0-9a-fA-FxXzZ_\?]+)";
        public static readonly Regex _regex = new Regex(RegExStr, RegexOptions.Compiled);

        public bool Signed { get; }
        public int Size { get; }
        public int Base { get; }
        public long Value { get; }

        public VerilogBasedNumber(int size, int radix, bool signed, long value)
        {
            this.Size = size;
            this.Base = radix;
            this.Signed = signed;
            // An example of the two steps: 8'hFF arrives from TryParse as -1, and masking to 8
            // bits gives 255 because it is unsigned. 8'shFF also masks to 255, but its top bit
            // then fills the upper bits and yields -1.
            this.Value = size >= 64 ? value : value & ((1L << size) - 1L);
            if (signed && size < 64 && (this.Value & (1L << (size - 1))) != 0)
            {
                this.Value |= ~((1L << size) - 1L);
            }
        }

        public VerilogFormatter QuickinfoFormatter
        {
            get
            {
                VerilogFormatter f = new VerilogFormatter();
                f.Add("Decimal: ", Dravotro.Core.Types.V3sTokenColor.Text);
                f.Add(Value.ToString(), Dravotro.Core.Types.V3sTokenColor.VhdlNumber);
                f.AddNewLine(false);

                // Hex and binary show the literal's own bits, without the sign extension.
                long bits = Size >= 64 ? Value : Value & ((1L << Size) - 1L);
                f.AddText("Hex: ");
                // Convert.ToString drops leading zeros, so 8'h0F shows 0xf and a 4-bit binary
                // string.
                f.AddNumber("0x" + Convert.ToString(bits, 16));
                f.AddNewLine(false);

                f.AddText("Binary: ");
                string s = Convert.ToString(bits, 2);
                f.AddNumber("\"" + s + "\" ");
                f.AddText("(" + s.Length.ToString() + " bits)");

                return f;
            }
        }

        public static bool TryParse(string text, out VerilogBasedNumber number)
        {
            number = null;
            try
            {
                // The match is not anchored, so the first based literal anywhere in the text is
                // used.
                Match m = _regex.Match(text.Replace("_", ""));
                if (m.Success)
                {
                    // A literal without a size counts as 32 bits.
                    int size = m.Groups[1].Value.Length > 0 ? int.Parse(m.Groups[1].Value) : 32;
                    bool signed = m.Groups[2].Value.ContainsAnyOf(new string[] { "S", "s" });
                    int radix = 10;
                    switch (m.Groups[3].Value.ToLowerFast())
                    {
                        case "b": radix = 2; break;
                        case "o": radix = 8; break;
                        case "d": radix = 10; break;
                        case "h": radix = 16; break;
                    }

                    // Unknown and high-impedance digits count as 0. A digit outside the radix or a
                    // value over 64 bits makes the conversion throw, and the catch turns that into
                    // false.
                    ulong value = Convert.ToUInt64(m.Groups[4].Value.ToLowerFast().Replace("x", "0").Replace("z", "0").Replace("?", "0"), radix);

                    number = new VerilogBasedNumber(size, radix, signed, SignExtend(value, size));

                    return true;
                }
            }
            catch { }
            return false;
        }

        private static long SignExtend(ulong value, int size)
        {
            if (size >= 64)
            {
                return (long)value;
            }
            // This extends whenever bit size-1 is set, even for unsigned literals. The
            // constructor's mask restores those.
            if ((value & (1ul << (size - 1))) != 0) // only if it is negative
            {
                //make sure the sign bit is one
                value = ulong.MaxValue - ((1ul << size) - 1) + value;
            }
            return (long)value;
        }
    }
}
