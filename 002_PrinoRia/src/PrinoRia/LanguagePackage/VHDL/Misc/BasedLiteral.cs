/*
 * Parses VHDL based literals such as 16#FF# or 2#1.01#E3 into a single float and shows them in a
 * quick-info tooltip. TryParse checks the text against RegexStr, splits it at the first and last
 * '#', accumulates the integer and fraction digits in the given base, and builds the instance
 * through the private constructor, which sets the value once. QuickinfoFormatter and ToString then
 * read only that value. Whole numbers are shown in decimal, hex and binary, and other values as
 * IEEE forms and a plain decimal.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Dravotro.Common;
using Dravotro.Core.Types;

namespace PrinoRia.LanguagePackage.VHDL.Misc
{
    public class BasedLiteral
    {
        /// <summary>
        /// Holds (integer part + fraction) scaled by base^exponent. Because it is a float, not
        /// every whole number above 2^24 is exact.
        /// </summary>
        private readonly float _value;
        private int _base, _comma, _decimal, _exponent;

        public BasedLiteral(int iBase,int iDecimal, int iComma, int iExponent)
        {
            _base = iBase;
            _decimal = iDecimal;
            _comma = iComma;
            _exponent = iExponent;

            // Turns the fraction digits into a fraction by dividing by the base until the result
            // is below one. For example, with base 10, iDecimal 3, iComma 25 and iExponent 1, 25
            // becomes 2.5 and then 0.25, so the value is (3 + 0.25) * 10 = 32.5. With iComma 0 the
            // divisor stays 0.
            float divisor = _comma;
            while(divisor>=1f)
                divisor /= _base;

            _value = 1f*(_decimal + divisor) * (float)Math.Pow(_base, _exponent);
        }

        /// <summary>
        /// Lets TryParse pass the fraction digit count. For 16#F.08# the integer is 15 and the
        /// fraction is 8 over 2 digits, giving 15 + 8/256 = 15.03125; the public constructor's
        /// divide-until-below-one rule alone would give 15.5.
        /// </summary>
        private BasedLiteral(int iBase, int iDecimal, int iComma, int iExponent, int iFractionDigits)
            : this(iBase, iDecimal, iComma, iExponent)
        {
            // Scales the fraction by the number of fraction digits, so leading zero digits count.
            _value = 1f*(_decimal + _comma / (float)Math.Pow(_base, iFractionDigits)) * (float)Math.Pow(_base, _exponent);
        }

        public const string RegexStr = @"([0-9](_?[0-9])*)?#([0-9a-zA-Z][0-9a-zA-Z_]*)(\.([0-9a-zA-Z][0-9a-zA-Z_]*))?#([eE][+-]?[0-9]+)?";
        static readonly Regex _regex = new(RegexStr, RegexOptions.Compiled);

        public float Value => _value;

        /// <summary>
        /// True when the float has no fractional part. This picks between the integer view and the
        /// float view in QuickinfoFormatter and ToString.
        /// </summary>
        public bool IsInteger => Math.Ceiling(_value) == _value;
        /// <summary>
        /// Builds the tooltip. Integer values appear as decimal, 0x-prefixed hex and quoted binary
        /// with its bit count. Other values appear as FloatLiteral's IEEE single and double texts
        /// plus the invariant-culture decimal.
        /// </summary>
        public VhdlFormatter QuickinfoFormatter
        { 
            get 
            {
                VhdlFormatter format = new();

                if (IsInteger) 
                {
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
                }
                else
                {
                    format.AddText("IEEE Float:  ");
                    format.AddNumber(FloatLiteral.AsIeeeFloat(Value));
                    format.AddNewLine(false);

                    format.AddText("IEEE Double: ");
                    format.AddNumber(FloatLiteral.AsIeeeDouble(Value));
                    format.AddNewLine(false);

                    format.AddText("Double: ");
                    format.AddNumber(Value.ToString(CultureInfo.InvariantCulture));

                    return format;
                }

                return format;
            } 
        }

        /// <summary>
        /// Whole values go through int and Convert.ToString, which accepts only bases 2, 8, 10 and
        /// 16 and writes negative numbers in two's complement outside base 10. Other values ignore
        /// toBase and print with at least one digit on each side of the point and up to twelve
        /// fraction digits.
        /// </summary>
        public string ToString(int toBase)
        {
            if (IsInteger)
                return Convert.ToString((int)_value, toBase);
            else
                return _value.ToString("############0.0###########", NumberFormatInfo.InvariantInfo);
        }

        public static bool TryParse(string text, out BasedLiteral value)
        {
            value = null;

            try
            {
                if (_regex.IsMatch(text))
                {
                    // Underscores are digit separators, so they are dropped before the '#'
                    // positions are taken.
                    text = text.RemoveChars('_');
                    int hash1 = text.IndexOf('#');
                    // Everything before the first '#' is the base. An empty base makes int.Parse
                    // throw, and the catch turns that into false.
                    string sbase = text.Substring(0, hash1);

                    int hash2 = text.LastIndexOf('#');
                    // The digit part, including any '.', sits between the first and last '#'. Only
                    // the exponent, such as E-2, remains after the last '#'.
                    string decimalPart = text.Substring(hash1 + 1, hash2 - hash1 - 1);
                    string exp = text.Substring(hash2 + 1);

                    int _base = int.Parse(sbase);

                    int _exponent = 0;
                    int integerValue = 0;
                    int fractionValue = 0;
                    int fractionDigits = 0;
                    bool isComma = false;

                    // Skipped when there is no exponent. Substring(1) drops the 'E' or 'e', and
                    // int.Parse reads the sign.
                    if (exp.Length > 1)
                        _exponent = int.Parse(exp.Substring(1));

                    for (int i = 0; i < decimalPart.Length; i++)
                    {
                        if (decimalPart[i] == '.')
                            isComma = true;
                        else
                        {
                            // Each digit is read as a single hex digit, so 0-9 and a-f in either
                            // case are accepted. Any other letter throws, which ends in false.
                            int tval = int.Parse(decimalPart.Substring(i, 1), NumberStyles.HexNumber);
                            if (isComma)
                            {
                                // Horner step. For 2#1010.1#E2 the integer becomes 10 and the
                                // fraction 1 over one digit, so the value is (10 + 0.5) * 2^2 =
                                // 42.
                                fractionValue = fractionValue * _base + tval;
                                fractionDigits++;
                            }
                            else
                                integerValue = integerValue * _base + tval;
                        }
                    }

                    // The integer part goes to iDecimal and the fraction to iComma.
                    value = new BasedLiteral(_base, integerValue, fractionValue, _exponent, fractionDigits);
                    return true;
                }
            }
            catch
            {

            }
            // Reached when the text does not match or a parse step threw; value is null here.
            return false;
        }
    }
}
