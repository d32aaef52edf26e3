/*
 * Parses a VHDL decimal integer literal with an optional sign and underscore separators into a
 * long, and shows it as decimal, hex and binary in a quick-info tooltip.
 */
using System;
using System.Text.RegularExpressions;
using Dravotro.Common;
using Dravotro.Core.Types;

namespace PrinoRia.LanguagePackage.VHDL.Misc
{
    public class IntegerLiteral
    {
        private readonly long _value;

        public IntegerLiteral(long value)
        {
            _value = value;
        }
        public const string RegexStr = @"[+-]?([0-9](_?[0-9])*)";
        static readonly Regex _regex = new(RegexStr, RegexOptions.Compiled);

        public long Value => _value;

        public VhdlFormatter QuickinfoFormatter
        {
            get
            {
                VhdlFormatter format = new();
                format.Add("Decimal: ", V3sTokenColor.Text);
                format.Add(ToString(10), V3sTokenColor.VhdlNumber);
                format.AddNewLine(false);

                format.AddText("Hex: ");
                format.AddNumber("0x" + ToString(16));
                format.AddNewLine(false);

                format.AddText("Binary: ");
                string s = ToString(2);
                format.AddNumber("\"" + s + "\" ");
                format.AddText("(" + s.Length + " bits)");

                return format;
            }
        }

        /// <summary>
        /// The value goes through int, so Convert.ToString writes negative values as 32-bit two's
        /// complement in bases 2 and 16.
        /// </summary>
        public string ToString(int toBase)
        {
            return Convert.ToString((int)_value, toBase);
        }

        public static bool TryParse(string text, out IntegerLiteral value)
        {
            value = null;
            // A match only needs the digit pattern somewhere in the text. long.TryParse on the
            // separator-free text then rejects other extra characters and values outside the long
            // range.
            if(_regex.IsMatch(text))
            {
                text = text.RemoveChars('_');
                if (long.TryParse(text, out long tvalue))
                {
                    value = new IntegerLiteral(tvalue);
                    return true;
                }
            }
            return false;
        }
    }
}
