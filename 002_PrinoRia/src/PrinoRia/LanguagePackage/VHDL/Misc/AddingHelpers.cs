/*
 * Supports VHDL editing with number quick-info and parameter help. FloatLiteral parses a decimal
 * literal and formats its value as IEEE single and double bit patterns. VhdlMethods presents a
 * list of subroutine, entity or component symbols to the editor's parameter-help interface,
 * showing either their generics or their ports. Its static FindCaller scans tokens backward from
 * the caret to the innermost open parenthesis. It records the comma spans met on the way, then
 * hands the identifier before that parenthesis to GetSelectedName, which joins any dotted prefix
 * into the called name.
 */
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Types;

using Microsoft.VisualStudio.Package;
using TokenTriggers = Microsoft.VisualStudio.Package.TokenTriggers;

namespace PrinoRia.LanguagePackage.VHDL.Misc
{
    using Microsoft.VisualStudio.TextManager.Interop;

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Immutable once built; Value is computed once in the constructor.
    /// </summary>
    public class FloatLiteral
    {
        public FloatLiteral(double fraction, int exponent)
        {
            Fraction = fraction;
            Exponent = exponent;
            // Example: fraction 1000.5 and exponent -2 give 1000.5 * 10^-2 = 10.005. A large
            // exponent such as 400 makes Value infinity.
            Value = fraction * Math.Pow(10, exponent);
        }

        /// <summary>
        /// Group 1 is the signed integer part, group 2 the optional point with its digits, and
        /// group 3 the optional exponent. A literal such as "3." or ".5" does not match.
        /// </summary>
        public const string RegexStr = @"^([-+]?[0-9]+)(\.[0-9]+)?([eE][-+]?[0-9]+)?$";

        public static readonly Regex _regex = new Regex(RegexStr, RegexOptions.Compiled);

        public double Fraction { get; }
        public int Exponent { get; }
        /// <summary>
        /// Zero counts as positive.
        /// </summary>
        public int Sign => Fraction >= 0 ? 1 : -1;
        public double Value { get; }

        /// <summary>
        /// Builds a fresh formatter on every read, with three lines: the value narrowed to float,
        /// then as a double, then in invariant culture.
        /// </summary>
        public VhdlFormatter QuickinfoFormatter
        {
            get
            {
                VhdlFormatter fmt = new VhdlFormatter();

                fmt.AddNewLine(false);

                fmt.AddText("IEEE Float:  ");
                fmt.AddNumber(AsIeeeFloat((float)Value));

                fmt.AddNewLine(false);
                fmt.AddText("IEEE Double: ");
                fmt.AddNumber(AsIeeeDouble(Value));

                fmt.AddNewLine(false);
                fmt.AddText("Double: ");
                fmt.AddNumber(Value.ToString(CultureInfo.InvariantCulture));

                return fmt;
            }
        }

        public static string AsIeeeFloat(float value)
        {
            // BitConverter returns bytes in machine order; on a little-endian machine byte 3 is
            // the most significant one, so the shifts rebuild the 32-bit pattern.
            byte[] floatVals = BitConverter.GetBytes(value);
            var retVal = Convert.ToString((floatVals[3] << 24
                                                    | floatVals[2] << 16
                                                    | floatVals[1] << 8 | floatVals[0]), 2).PadLeft(32, '0');
            // PadLeft keeps leading zeros, so the split is always 1 sign bit, 8 exponent bits and
            // 23 mantissa bits.
            return retVal.Substring(0, 1) + " " + retVal.Substring(1, 8) + " " + retVal.Substring(9, 23);
        }

        public static string AsIeeeDouble(double value)
        {
            byte[] doubleVals = BitConverter.GetBytes(value);
            // Each half of the 64 bits is turned into text separately, because the int shifts only
            // hold 32 bits; the high half comes first.
            var retVal = Convert.ToString((doubleVals[7] << 24
                                                         | doubleVals[6] << 16
                                                         | doubleVals[5] << 8 | doubleVals[4]), 2).PadLeft(32, '0')
                        + Convert.ToString((doubleVals[3] << 24
                                                         | doubleVals[2] << 16
                                                         | doubleVals[1] << 8 | doubleVals[0]), 2).PadLeft(32, '0');

            // Splits as the IEEE double layout: 1 sign bit, 11 exponent bits and 52 mantissa bits.
            return retVal.Substring(0, 1) + " " + retVal.Substring(1, 11) + " " + retVal.Substring(12, 52);
        }

        public static bool TryParse(string text, out FloatLiteral value)
        {
            value = null;
            // Any exception, such as null text or an exponent too large for an int, is swallowed,
            // and the method returns false.
            try
            {
                // Underscores are VHDL digit separators, so they are removed before matching.
                Match match = _regex.Match(text.Replace("_", ""));
                if (match.Success)
                {
                    // Trace for "1_000.5e-2": group 1 is "1000", group 2 ".5" gives "5", group 3
                    // "e-2" gives -2, so Fraction is 1000.5 and Exponent is -2.
                    string fractStr = match.Groups[2].Value.Length > 0 ? match.Groups[2].Value.TrimStart('.') : "0";
                    int exponent = match.Groups[3].Value.Length > 0 ? Int32.Parse(match.Groups[3].Value.TrimStart(new[] { 'e', 'E' }), NumberStyles.AllowLeadingSign) : 0;
                    double fract = double.Parse(match.Groups[1].Value + "." + fractStr, CultureInfo.InvariantCulture);
                    value = new FloatLiteral(fract, exponent);
                    return true;
                }
            } catch
            {
            }

            return false;
        }
    }

    /// <summary>
    /// Index order follows the list given to the constructor; every index-based override returns an
    /// empty result for an index past the end.
    /// </summary>
    public class VhdlMethods : Methods
    {
            #region Private methods

            private readonly bool _useGenerics;
            private List<VhdlSymbolBase> _list = new List<VhdlSymbolBase>();
            public VhdlMethods(List<VhdlSymbolBase> routines,bool genericsOnly)
            {
                _list = routines;
                _list = routines.Select(x =>
                    {
                            if (x.TypeId == SymbolTypeID.Alias)
                                {
                                var resolvedPortSymbol = ((x as SymbolAlias)).GetResolvedAlias().Last();
                                resolvedPortSymbol = (resolvedPortSymbol as SymbolSubroutine)?.InstantiatedSubroutine ?? resolvedPortSymbol;
                                SymbolDummy portCopySymbol =
                                new SymbolDummy(x.Name, x.HdlCode(),
                                    x.GlyphIndex);
                                portCopySymbol.AddChildren(resolvedPortSymbol.Children);
                                return portCopySymbol;
                            }
                            else return x;
                        }).ToList();
                // When true, only generics are listed as parameters; when false, only non-generic
                // ports.
                _useGenerics = genericsOnly;
            }

            private List<SymbolSignal> GetParameters(int index)
            {
                if (index >= _list.Count)
                    return new List<SymbolSignal>();

                // Filters children by the generic mode, then keeps only signals that
                // IsPortOrGeneric accepts; the list is recomputed on each call.
                return ((_list[index] as SymbolSubroutine)?.InstantiatedSubroutine ?? _list[index]).Children
                    .Where(x => (_useGenerics && x.IsGeneric) || !_useGenerics && !x.IsGeneric)
                                                          .SelectNotNull(x => x as SymbolSignal)
                                                          .Where(x => x.IsPortOrGeneric())
                                                          .ToList();
            }

            #endregion

            #region abstract Methods impl.

            /// <summary>
            /// Get-only and never assigned here, so it is always 0.
            /// </summary>
            public override int DefaultMethod { get; }
            public override string OpenBracket => "(";
            public override string CloseBracket => ")";
            public override string Delimiter => ",";
            public override bool TypePrefixed => false;
            public override string TypePrefix => "";
            public override string TypePostfix => "";

            public override int GetCount()
            {
                return _list.Count;
            }

            public override string GetDescription(int index)
            {
                return "";
            }

            public override string GetName(int index)
            {
                return index < _list.Count ? _list[index].Name : "";
            }

            public override int GetParameterCount(int index)
            {
                if (index < _list.Count)
                    return GetParameters(index).Count;
                return 0;
            }

            public override void GetParameterInfo(int index, int parameter, out string name, out string display, out string description)
            {
                name = "";
                display = "";
                description = "";
                var parameters = GetParameters(index);
                if (index < _list.Count && parameter < parameters.Count)
                {
                    name = parameters[parameter].Name;
                    SymbolSignal signal = parameters[parameter];
                    // A parameter with an empty default gets no suffix; otherwise " := " plus the
                    // default is appended.
                    string appendix = signal?.DefaultValue?.IsEmpty() == true ? "" : (" := " + signal.DefaultValue.Value);

                    // Input mode is omitted. Example: an input named a of type integer with
                    // default 0 displays as " a: integer := 0".
                    string modifier = signal?.Modifier == SymbolSignal.SignalModifier.Input ? "" : (signal.Modifier.DisplayName + " ");
                    display = " " + parameters[parameter].Name + ": " + modifier +(signal != null? signal.Type?.Value:null) + appendix;

                }
            }

            public override string GetType(int index)
            {
                if (index < _list.Count)
                {
                    // Only subroutines with a return type give text, such as "return integer";
                    // other symbols give an empty string.
                    string type = (_list[index] as SymbolSubroutine)?.ReturnType.NullToEmpty();
                    return type.IsNullOrEmpty() ? "" : "return " + type;
                }
                return "";
            }

            #endregion

            /// <summary>
            /// Walks backward from the given token and prepends identifiers and dots, skipping any
            /// parenthesised group at depth 0. The name stops at the first other token, and its
            /// position is the leftmost token taken.
            /// </summary>
            private static V3sTokenInfo GetSelectedName(VhdlSource source, int line, int tokenIndex)
            {
                int parenthesesCount = 0;
                int column = 0;
                int startLine = 0;
                string name = "";
                for (int i = line; i > 0; i--)
                {
                    VhdlTokenList tokens = new VhdlTokenList(source.GetLine(i), i);
                    for (int j = (i == line ? tokenIndex : tokens.Count - 1); j >= 0; j--)
                    {
                        // Counting is reversed because the scan runs backward: a closing
                        // parenthesis opens a group.
                        if (tokens[j].Text == ")")
                            parenthesesCount++;
                        else if (tokens[j].Text == "(")
                            parenthesesCount--;
                        else if (parenthesesCount == 0)
                        {
                            if (tokens[j].V3sColor.IsIdentifier || tokens[j].Text == ".")
                            {
                                name = tokens[j].Text + name;
                                column = tokens[j].StartIndex;
                                startLine = tokens[j].Line;
                            }
                            else
                                return new V3sTokenInfo(name.ToDravotroCiString(), startLine, column, 0, TokenTriggers.None);
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Returns the name before the innermost unclosed "(" left of the caret, or null. The
            /// commas directly inside that call are returned in parameters, nearest first.
            /// startParameter holds the first "(" met while scanning back.
            /// </summary>
            public static V3sTokenInfo FindCaller(VhdlSource source, int line, int col, out bool isGeneric, out TextSpan startParameter, out List<TextSpan> parameters)
            {
                int parenthesesCount = 0;
                bool afterFinishedParenthesis = false;
                bool openingStarted = false;
                startParameter = new TextSpan();
                parameters = new List<TextSpan>();
                isGeneric = false;
                for (int i = line; i >= 0; i--)
                {
                    VhdlTokenList tokens = new VhdlTokenList(source.GetLine(i), i);
                    for (int j = tokens.Count - 1; j >= 0; j--)
                    {
                        // Tokens at or after the caret column on the caret line are ignored.
                        if (i == line && tokens[j].StartIndex >= col)
                            continue;

                        if (tokens[j].Text == ")")
                        {
                            // Reaching a ")" at depth 1 means a complete group sits before the
                            // current opening, as in a map clause followed by another one. Commas
                            // and the generic keyword found after that no longer count.
                            if (parenthesesCount == 1)
                                afterFinishedParenthesis = true;
                            parenthesesCount--;
                        }
                        else if (tokens[j].Text == "(")
                        {
                            // Depth 1 means the scan has passed the call's own opening
                            // parenthesis; in "f(g(|" the first "(" reached belongs to g, so g is
                            // the caller.
                            parenthesesCount++;
                            if (!openingStarted)
                            {
                                startParameter = tokens[j].GetTextSpan();
                                openingStarted = true;
                            }
                        }
                        else if (parenthesesCount == 0)
                        {
                            // At depth 0 the tokens are arguments of the current call, so each
                            // comma marks a parameter boundary.
                            if (tokens[j].Text == "," && !afterFinishedParenthesis)
                            {
                                TextSpan param = tokens[j].GetTextSpan();
                                parameters.Add(param);
                            }
                        }
                        else if (parenthesesCount == 1)
                        {
                            if (tokens[j].V3sColor.IsIdentifier)
                            {
                                // The first identifier just before the opening parenthesis names
                                // the caller; GetSelectedName extends it to the full dotted name.
                                return GetSelectedName(source, i, j);
                            }
                            // Meeting the keyword generic before the identifier marks the list as
                            // generics, so help shows generics rather than ports.
                            if (tokens[j].V3sColor.IsKeyword && (tokens[j].Text.Lower == "generic") && !afterFinishedParenthesis)
                                isGeneric = true;
                        }
                    }
                }
                return null;
            }
    }
}
