/*
 * Gathers the small extension helpers the package relies on: list and integer utilities, Visual
 * Studio text-buffer and span helpers, creation of a VHDL or Verilog authoring scope for a file,
 * string word and character tests, a text format for dictionaries, JSON and XML output, enum and
 * flag tests, conversions between WPF and System.Drawing colors, point and size arithmetic, and
 * saving and restoring which WinForms tree nodes are expanded. The methods keep no state of their
 * own. Several build on each other: the word-boundary checks use IsV3sIdentifierChar, the
 * ScopeType tests use MatchesAnyOf, GetLine uses GetLineText, and the tree-state pair relies on
 * AllChildren and UniqueName so that names saved by one match names looked up by the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing; // For generic point/size
using WPoint = System.Windows.Point; // For WPF point
using WSize = System.Windows.Size; // For WPF size
using System.Windows.Media;
using System.Collections;

using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Package;

using Dravotro.Core.Language;
using WColor = System.Windows.Media.Color;
using SColor = System.Drawing.Color;
using System.Drawing.Printing;
using System.Windows.Controls;
using System.Text;
using System.Windows.Input;
using System.Windows.Forms;

using Dravotro.Core.Types;
using Dravotro.Core.Scope;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Language.Vhdl;
using Dravotro.Core.Language.Verilog.Parsing;

using PrinoRia.ProjectPackage;
using Preferences = PrinoRia.ProjectPackage.Preferences;

namespace Dravotro.Common
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Uses List.Contains, so equality is the element type's Equals and each call scans the
        /// whole list before adding.
        /// </summary>
        public static void AddDistinct<T>(this List<T> self, T obj)
        {
            if (!self.Contains(obj))
            {
                self.Add(obj);
            }
        }

        /// <summary>
        /// Both bounds are inclusive, and when min is greater than max no value can pass.
        /// </summary>
        public static bool IsInRange(this int self, int min, int max)
        {
            return ((self >= min) && (self <= max));
        }

        /// <summary>
        /// The lower bound is tested first, so with min 5 and max 3 an input of 4 gives 5 and an
        /// input of 9 gives 3.
        /// </summary>
        public static int ClampTo(this int self, int min, int max)
        {
            if (self < min)
                return min;

            if (self > max)
                return max;

            return self;
        }


        /// <summary>
        /// Lower bound is fixed at zero: -3.ClampTo(10) gives 0 and 12.ClampTo(10) gives 10.
        /// </summary>
        public static int ClampTo(this int self, int max)
        {
            return self.ClampTo(0, max);
        }


        #region [ AUTHORING ]

        /// <summary>
        /// Picks the authoring-scope class from the file's language. For any language other than
        /// VHDL or Verilog the result is null, and the null-conditional call skips SetRequest.
        /// </summary>
        public static V3sAuthoringScope GetAuthoringScope(this IV3sFileScope self, ParseReason reason)
        {
            V3sAuthoringScope oScope = null;

            if (self.LanguageService == HdlLanguageType.Vhdl)
                oScope = new PrinoRia.LanguagePackage.VHDL.VhdlAuthoringScope();
            if (self.LanguageService == HdlLanguageType.Verilog)
                oScope = new PrinoRia.LanguagePackage.Verilog.VerilogAuthoringScope();

            oScope?.SetRequest(new ParseRequest(0, 0, new TokenInfo(), "", self.FullPath, reason, null, null, true));

            return oScope;
        }

        public static string AsString(this TextSpan self)
        {
            // Formats as start line/start column - end line/end column, for example "3/4 - 5/0".
            return $"{self.iStartLine}/{self.iStartIndex} - {self.iEndLine}/{self.iEndIndex}";
        }

        /// <summary>
        /// Specialized method to get declarations of self / sub-liens by name at current
        /// code position.
        /// </summary>
        public static VhdlSymbolList GetSymbolListByName(this ExpansionFunction self, VhdlScopeTree scope, string name = "*")
        {
            var code = default(PrinoRia.LanguagePackage.VHDL.Parser.VhdlCodeScope);
            // GetSnippetSpan fills a caller-supplied array, so a one-element array receives the
            // active snippet's span; only its start line and column are used below.
            var snippeting = new TextSpan[1];
            self.ExpansionProvider.ExpansionSession.GetSnippetSpan(snippeting);
            if (scope != null)
            {
                if (scope.Root != null)
                {
                    // The primary tree's root is preferred; the alternate tree is consulted only
                    // when the primary root is null.
                    code = scope.Root.GetScopeOfLocation(new SourceLocation(0, snippeting[0].iStartLine, snippeting[0].iStartIndex));
                }
                else if (scope.AlternateScopeTree != null && scope.AlternateScopeTree.Root != null)
                {
                    code = scope.AlternateScopeTree.Root.GetScopeOfLocation(new SourceLocation(0, snippeting[0].iStartLine, snippeting[0].iStartIndex));
                }

                if (code != null)
                {
                    return new VhdlSymbolList(PrinoRia.LanguagePackage.VHDL.Parser.VhdlSymbolProcessor.GetAllElements
                        (code, name, true, true));

                }
            }
            // An empty list is returned when no scope tree is given, neither tree has a root, or
            // no code scope covers the snippet start.
            return new VhdlSymbolList();
        }

        public static string GetLineText(this IVsTextLines self, int line)
        {
            // The line length is read first so the text request runs from column 0 to the end of
            // that same line; the status codes of both calls are not checked.
            self.GetLengthOfLine(line, out int iLength);
            self.GetLineText(line, 0, line, iLength, out string text);
            return text;
        }

        public static bool IsSubroutine(this ScopeType self)
        {
            // True for procedures and functions, false for every other scope type.
            return self.MatchesAnyOf(ScopeType.Procedure, ScopeType.Function);
        }

        public static bool IsPackage(this ScopeType self)
        {
            // Package head and body both count as a package.
            return self.MatchesAnyOf(ScopeType.PackageBody, ScopeType.PackageHead);
        }

        public static bool IsProtectedType(this ScopeType self)
        {
            return self.MatchesAnyOf(ScopeType.ProtectedTypeBody, ScopeType.ProtectedTypeHead);
        }

        public static bool IsProtectedType(this SymbolType.TypeCategory self)
        {
            // Same test as the ScopeType overload, but for a symbol's type category.
            return self.MatchesAnyOf(SymbolType.TypeCategory.ProtectedBody, SymbolType.TypeCategory.ProtectedHead);
        }

        #endregion

        #region [ MICROSOFT VS ]
        public static string GetLine(this IVsTextView view, int line)
        {
            // Returns null when the view has no text buffer; otherwise the whole line's text from
            // GetLineText.
            view.GetBuffer(out IVsTextLines res);
            if (res == null)
            {
                return null;
            }

            return res.GetLineText(line);
        }
        #endregion

        public static bool IsV3sIdentifierChar(this char c, string additional = "")
        {
            // Letters, digits and underscore always count; any character in additional also
            // counts, and the default empty string adds none.
            return (char.IsLetterOrDigit(c) || c == '_' || additional.Contains(c));
        }

        public static Severity ToVsSeverity(this Preferences.CodeCheckSeverity option)
        {
            // Info becomes Hint; a value not listed in the switch also falls back to Hint.
            switch (option)
            {
                case Preferences.CodeCheckSeverity.Info: return Severity.Hint;
                case Preferences.CodeCheckSeverity.Warning: return Severity.Warning;
                case Preferences.CodeCheckSeverity.Error: return Severity.Error;
                case Preferences.CodeCheckSeverity.Fatal: return Severity.Fatal;
            }

            return Severity.Hint;
        }

        public static HashSet<T> ToHashSet<T>(this IEnumerable<T> self)
        {
            // Duplicate items collapse into one entry.
            return new HashSet<T>(self);
        }

        #region [ GENERIC TCL ]
        public static void Do<T>(this T self, Action<T> action)
        {
            // Calls the action once with the receiver and returns nothing.
            action(self);
        }

        public static bool MatchesAnyOf<T>(this T self, params T[] args)
        {
            // Each argument's Equals is called with the receiver; an empty argument list gives
            // false.
            return args.Any(it => it.Equals(self));
        }
        #endregion

        /// <summary>
        /// Orders spans by start line, then start column; end positions are ignored, so two spans
        /// with the same start compare as 0 even if their ends differ.
        /// </summary>
        public static int CompareTo(this TextSpan a, TextSpan b)
        {
            if (a.iStartLine > b.iStartLine)
                return 1;

            if (a.iStartLine < b.iStartLine)
                return -1;

            if (a.iStartIndex > b.iStartIndex)
                return 1;

            if (a.iStartIndex < b.iStartIndex)
                return -1;

            return 0;
        }

        public static bool Contains(this TextSpan self, int line, int col)
        {
            // For a span covering several lines, columns are tested only on the first and last
            // lines. Any column on a line strictly between them returns true, and both end columns
            // count as inside.
            if (line >= self.iStartLine && line <= self.iEndLine)
            {
                // A single-line span includes both end columns: for 2/4 - 2/9, column 9 is inside
                // and column 10 is not.
                if (self.iStartLine == self.iEndLine)
                {
                    if (col >= self.iStartIndex && col <= self.iEndIndex)
                        return true;
                }
                else
                {
                    // A line strictly between the start line and the end line is inside whatever
                    // the column.
                    if (line > self.iStartLine && line < self.iEndLine)
                        return true;
                    if (line == self.iStartLine && col >= self.iStartIndex)
                        return true;
                    if (line == self.iEndLine && col <= self.iEndIndex)
                        return true;
                }
            }

            return false;
        }

        #region [ STRING ]

        /// <summary>
        /// Only the last occurrence is removed: "a,b,c" with ',' gives "a,bc"; without the
        /// character the string comes back unchanged.
        /// </summary>
        public static string RemoveLastChar(this string self, char c)
        {
            var index = self.LastIndexOf(c);
            if (index >= 0)
                return self.Remove(index, 1);

            return self;
        }

        /// <summary>
        /// Characters come out in the order of the indices, and indices outside the string are
        /// skipped: "hello" with 4, 0, 9 gives "oh".
        /// </summary>
        public static string ExtractChars(this string self, params int[] idx)
        {
            var ret = "";
            foreach (var i in idx)
            {
                if (i >= 0 && i < self.Length)
                    ret += self[i];
            }
            return ret;
        }

        /// <summary>
        /// Builds a new string from every character that differs from c, so all occurrences are
        /// removed.
        /// </summary>
        public static string RemoveChars(this string str, char c)
        {
            var ret = "";
            for (var i = 0; i < str.Length; i++)
            {
                if (str[i] != c)
                {
                    ret += str[i];
                }
            }

            return ret;
        }

        public static string RemoveChars(this string str, params char[] chars)
        {
            string ret = str;
            // Applies the single-character removal once for each given character in turn.
            Array.ForEach(chars, c => ret = RemoveChars(ret, c));
            return ret;
        }

        public static string RemoveChars(this string str, string chars)
        {
            string ret = str;
            // Treats each character of chars as one character to remove, so "a-b_c" with "-_"
            // gives "abc".
            Array.ForEach(chars.ToCharArray(), c => ret = RemoveChars(ret, c));
            return ret;
        }

        /// <summary>
        /// Uses string.Contains, which is ordinal and case-sensitive; an empty sequence gives
        /// false, and an empty string in it always matches.
        /// </summary>
        public static bool ContainsAnyOf(this string src, IEnumerable<string> dst)
        {
            foreach (var el in dst)
            {
                if (src.Contains(el))
                    return true;
            }
            return false;
        }


        public static bool ContainsAnyOf(this string src, params string[] dst)
        {
            // The cast selects the IEnumerable overload instead of calling this method again.
            return src.ContainsAnyOf((IEnumerable<string>)dst);
        }


        public static string RemoveAttributeFromEnd(this string self)
        {
            // Cuts at the last apostrophe unless the character two places before it is also an
            // apostrophe, the shape of a quoted single character. "clk'event" gives "clk", while
            // "'a'" stays as it is.
            var pos = self.LastIndexOf('\'');
            if (pos >= 0)
            {
                // pos < 2 covers an apostrophe near the start, where there is no room for a quoted
                // character, so it always cuts.
                if (pos < 2 || (pos >= 2 && self[pos - 2] != '\''))
                {
                    return self.Substring(0, pos);
                }
            }
            return self;
        }

        public static int IndexOfFirstNoneWhitespace(this string str, int startPos = 0)
        {
            // Returns the index of the first non-whitespace character at or after startPos, or -1
            // when the rest is blank or startPos is at or past the end.
            for (var j = startPos; j < str.Length; j++)
            {
                if (!char.IsWhiteSpace(str[j]))
                {
                    return j;
                }
            }

            return -1;
        }

        public static bool StartsWithWord(this string str, string keyword)
        {
            // The keyword must be at index 0 and be followed by the end of the string or by a
            // non-identifier character: "end;" matches "end", "ends" does not.
            var index = str.IndexOf(keyword);
            if (index == 0)
            {
                var nextIndex = index + keyword.Length;
                if (nextIndex < str.Length)
                {
                    if (!str[nextIndex].IsV3sIdentifierChar())
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        public static bool EndsWithWord(this string str, string keyword)
        {
            // The last occurrence must end exactly at the string's end and be preceded by the
            // start of the string or a non-identifier character: "x end" matches "end", "my_end"
            // does not.
            var index = str.LastIndexOf(keyword);
            if (index >= 0 && index == str.Length - keyword.Length)
            {
                var nextIndex = index - 1;
                if (nextIndex >= 0)
                {
                    if (!str[nextIndex].IsV3sIdentifierChar())
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        public static bool ContainsWord(this string str, string keyword)
        {
            // Only the first occurrence is tested: for "sig_x sig" with keyword "sig" the result
            // is false, because that first match is followed by '_'.
            var index = str.IndexOf(keyword);
            if (index >= 0)
            {
                var prevIndex = index - 1;
                var nextIndex = index + keyword.Length;

                // Both neighbours must be non-identifier characters; a missing neighbour at either
                // end of the string counts as a boundary.
                var matched = true;
                if (prevIndex >= 0)
                {
                    matched = !str[prevIndex].IsV3sIdentifierChar();
                }
                if (nextIndex < str.Length)
                {
                    matched = matched && !str[nextIndex].IsV3sIdentifierChar();
                }

                return matched;
            }

            return false;
        }


        public static List<int> AllIndicesOf(this string self, string val, StringComparison comparison = StringComparison.InvariantCulture)
        {
            var ret = new List<int>();
            // An empty search value would make IndexOf return the start index each time and the
            // loop would never advance, so it returns an empty list at once.
            if (val.Length == 0)
            {
                return ret;
            }

            int start_index = 0;
            var found_index = 0;
            // Each search resumes after the previous match, so matches do not overlap: "aaaa" with
            // "aa" gives 0 and 2.
            for (; start_index < self.Length && (found_index = self.IndexOf(val, start_index, comparison)) >= 0; start_index = found_index + val.Length)
            {
                ret.Add(found_index);
            }
            return ret;
        }


        public static string FirstLine(this string self)
        {
            // Cuts at the first '\r' or '\n', so both Windows and Unix line endings end the first
            // line; text with no line break is returned whole.
            var pos = self.IndexOfAny(new char[] { '\r', '\n' });
            if (pos >= 0)
            {
                return self.Substring(0, pos);
            }

            return self;
        }


        public static string FirstToUpper(this string self)
        {
            // Only the first character goes through ToUpperFast; the rest is kept as is, and an
            // empty string is returned unchanged.
            if (self.Length == 1)
                return self.ToUpperFast();

            if (self.Length > 1)
                return self.Substring(0, 1).ToUpperFast() + self.Substring(1);

            return self;
        }

        public static string Replace(this string self, int startIndex, int length, string newValue)
        {
            // Removes length characters at startIndex and inserts newValue there:
            // "abcdef".Replace(2, 3, "X") gives "abXf".
            return self.Substring(0, startIndex) + newValue + self.Substring(startIndex + length);
        }

        public static string AsKeyword(this string self, Preferences.CodeFormatKeywordStyle style)
        {
            if (style == Preferences.CodeFormatKeywordStyle.FirstCapital)
            {
                // FirstCapital lowers the whole keyword first, then raises its first character, so
                // the input's original casing does not leak through.
                return self.ToLowerFast().FirstToUpper();
            }
            else if (style == Preferences.CodeFormatKeywordStyle.LowerCase)
            {
                return self.ToLowerFast();
            }
            else if (style == Preferences.CodeFormatKeywordStyle.UpperCase)
            {
                return self.ToUpperFast();
            }
            else
            {
                // Any other style keeps the keyword as written.
                return self;
            }
        }

        #endregion

        #region [ DICTIONARY ]

        public static string ConvertToString<TKey, TValue>(this Dictionary<TKey, TValue> dict)
        {
            var ret = "";
            foreach (var raw in dict)
            {
                // Produces "key:value" pairs joined by '|', with keys and values written by
                // ToString; the trailing '|' is trimmed, and an empty dictionary gives "".
                ret += raw.Key.ToString() + ":" + raw.Value.ToString() + "|";
            }
            return ret.TrimEnd('|');
        }

        public static Dictionary<TKey, TValue> Parse<TKey, TValue>(this Dictionary<TKey, TValue> dict, string value) where TKey : struct where TValue : struct
        {
            // The dictionary is cleared first, so its old content is gone even when the input is
            // empty or nothing parses.
            dict.Clear();

            if (string.IsNullOrEmpty(value))
            {
                return dict;
            }

            try
            {
                var pairs = value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var pair in pairs)
                {
                    // A pair with no ':' has no raw[1], so reading it throws and the inner catch
                    // skips that pair.
                    var raw = pair.Split(new char[] { ':' });
                    var val = default(TValue);
                    var key = default(TKey);

                    try
                    {
                        // Keys are parsed as enum names; Enum.TryParse throws when TKey is not an
                        // enum, which the inner catch also turns into a skipped pair.
                        if (Enum.TryParse(raw[0], out key))
                        {
                            // Values are parsed as an enum, a bool or a DravotroNamingTuple; any
                            // other value type, or a value that fails to parse, stays at its
                            // default.
                            if (typeof(TValue).IsEnum)
                            {
                                Enum.TryParse(raw[1], out val);
                            }
                            else if (typeof(TValue) == typeof(bool))
                            {
                                bool.TryParse(raw[1], out bool b); val = (TValue)(object)b;
                            }
                            else if (typeof(TValue) == typeof(DravotroNamingTuple))
                            {
                                DravotroNamingTuple.TryParse(raw[1], out DravotroNamingTuple b); val = (TValue)(object)b;
                            }
                        }
                    }
                    catch
                    {
                        continue;
                    }

                    // A key that fails to parse leaves key and value at their defaults and still
                    // reaches this point; for repeated keys the first pair wins.
                    if (!dict.ContainsKey(key))
                    {
                        dict.Add(key, val);
                    }
                }
            }
            catch
            {
                // Only failures outside a single pair, such as in splitting the input, land here;
                // they are logged, and the pairs added so far stay in the dictionary.
                V3sCore.Log.WriteError("Dictionary.Parse() (extension method) failed. Best guess is an invalid argument");
            }

            return dict;
        }

        #endregion

        #region [ ARRAY ]

        public static bool Any<T>(this Array self, Predicate<T> predicate)
        {
            for (var i = 0; i < self.Length; i++)
            {
                // Each element is cast to T, so an element of another type throws
                // InvalidCastException; an empty array gives false.
                var it = (T)self.GetValue(i);
                if (predicate(it))
                    return true;
            }
            return false;
        }

        public static bool All<T>(this Array self, Predicate<T> predicate)
        {
            for (var i = 0; i < self.Length; i++)
            {
                // Stops at the first element that fails the predicate; an empty array gives true.
                var it = (T)self.GetValue(i);
                if (!predicate(it))
                    return false;
            }
            return true;
        }

        #endregion

        #region [ JSON ]
        public static string ToJson<T>(this T self)
        {
            var mem = new System.IO.MemoryStream();
            // The serializer is built for the static type T, not for the runtime type of the
            // value.
            var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(T));
            ser.WriteObject(mem, self);
            // The stream is rewound to 0 so the reader starts at the beginning of the JSON just
            // written.
            mem.Position = 0;
            var reader = new System.IO.StreamReader(mem);
            return reader.ReadToEnd();
        }
        #endregion

        #region [ XML ]
        public static string ToXml<T>(this T self)
        {
            try
            {
                // Like ToJson, this serializes for the static type T.
                System.Xml.Serialization.XmlSerializer writer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                System.IO.StringWriter ret = new System.IO.StringWriter();
                writer.Serialize(ret, self);
                return ret.ToString();
            }
            catch
            { 
            }
            // Any serialization exception ends in an empty string.
            return "";
        }
        #endregion

        #region [ ENUM ]
        public static string Postfix(this ITypeDescriptorContext self)
        {
            // The attribute's Postfix is used only when the property carries exactly one
            // V3sPropertyFormatAttribute; none or several give "".
            var attrs = self.PropertyDescriptor.Attributes.OfType<V3sPropertyFormatAttribute>().ToList();
            if (attrs.Count == 1)
            {
                return attrs.First().Postfix;
            }
            return "";
        }


        public static string Prefix(this ITypeDescriptorContext self)
        {
            // Same single-attribute rule as Postfix, returning the attribute's Prefix.
            var attrs = self.PropertyDescriptor.Attributes.OfType<V3sPropertyFormatAttribute>().ToList();
            if (attrs.Count == 1)
            {
                return attrs.First().Prefix;
            }
            return "";
        }



        public static string ToDescription(this Enum self)
        {
            return V3sEnumCache.GetDescription(self);
        }

        public static string ToStringCached(this Enum self)
        {
            return V3sEnumCache.GetString(self);
        }

        public static bool HasAnyFlagOf(this Enum self, params Enum[] flags)
        {
            // An empty flag list gives false; Enum.HasFlag is true for a zero-valued flag, so
            // passing such a flag always matches.
            if (flags.Length == 0) return false;

            return flags.Any(m => self.HasFlag(m));
        }

        public static bool HasAllFlagsOf(this Enum self, params Enum[] flags)
        {
            // An empty list gives false here, unlike the Array All helper above, which gives true
            // for an empty array.
            if (flags.Length == 0) return false;

            return flags.All(m => self.HasFlag(m));
        }

        public static bool MatchesAnyOf(this Enum self, params Enum[] values)
        {
            if (values.Length == 0) return false;

            // Enum.CompareTo throws ArgumentException when a value is of a different enum type
            // than the receiver.
            return values.Any(m => self.CompareTo(m) == 0);
        }

        #endregion

        #region [ COLOR CONVERT ]
        public static string ToString(this WColor col, string format)
        {
            var ret = "";
            if (!string.IsNullOrEmpty(format))
            {
                if (format == "css")
                {
                    // "css" gives decimal rgb(r,g,b) with no alpha, for example rgb(18,52,171).
                    ret = $"rgb({col.R},{col.G},{col.B})";
                }
                else
                {
                    // Each format letter appends one channel as two hex digits; a lowercase letter
                    // gives lowercase hex, and other characters are ignored. With A=255, R=18,
                    // G=52, B=171, "RGB" gives "1234AB" and "rgba" gives "1234abff".
                    foreach (var spec in format)
                    {
                        switch (spec)
                        {
                            case 'r': ret += col.R.ToString("x2"); break;
                            case 'R': ret += col.R.ToString("X2"); break;
                            case 'g': ret += col.G.ToString("x2"); break;
                            case 'G': ret += col.G.ToString("X2"); break;
                            case 'b': ret += col.B.ToString("x2"); break;
                            case 'B': ret += col.B.ToString("X2"); break;
                            case 'a': ret += col.A.ToString("x2"); break;
                            case 'A': ret += col.A.ToString("X2"); break;
                        }
                    }
                }

                return ret;
            }
            else
            {
                // A null or empty format falls back to WPF's own Color.ToString.
                return col.ToString();
            }
        }

        public static uint ToArgb(this WColor self)
        {
            // Red sits in the lowest byte: R=0x12, G=0x34, B=0x56, A=0xFF packs to 0xFF563412.
            // ToColor reads the same layout back.
            return (uint)(((uint)((int)self.A << 24)) | ((uint)((int)self.B << 16)) | ((uint)((int)self.G << 8)) | (int)self.R);
        }


        public static string ToVsCodeColor(this WColor self)
        {
            // Alpha comes last, "#RRGGBBAA": the color above gives "#123456FF".
            return "#" + self.R.ToString("X2") + self.G.ToString("X2") + self.B.ToString("X2") + self.A.ToString("X2");
        }


        public static SColor ToWinColor(this WColor self)
        {
            // Copies the four channels unchanged into a System.Drawing color.
            return SColor.FromArgb(self.A, self.R, self.G, self.B);
        }


        public static WColor ToColor(this uint self, int alpha = -1)
        {
            // Unpacks the ToArgb layout: red from the lowest byte, green next, blue third. Alpha
            // comes from the top byte unless an explicit alpha is given; -1 is what selects the
            // top byte.
            return WColor.FromArgb(alpha != -1 ? ((byte)alpha) : (byte)(self >> 24), (byte)(self), (byte)(self >> 8), (byte)(self >> 16));
        }


        public static WColor ToMediaColor(this SColor self)
        {
            // Copies the four channels unchanged into a WPF color.
            return WColor.FromArgb(self.A, self.R, self.G, self.B);
        }


        public static int Brightness(this WColor self)
        {
            // Plain average of red, green and blue with integer division, alpha ignored: pure red
            // (255,0,0) gives 85.
            return ((int)self.R + (int)self.G + (int)self.B) / 3;
        }


        public static int Brightness(this SColor self)
        {
            // Same average as the WPF overload, for a System.Drawing color.
            return ((int)self.R + (int)self.G + (int)self.B) / 3;
        }
        #endregion

        #region [ GENERIC POINT/SIZE OPERATOR ]

        //---------------------------------------------
        // POINT -> Point
        //---------------------------------------------
        public static Point Add(this Point self, Point other)
        {
            // These Point and Size types are the integer System.Drawing ones; WPF types are
            // reached only through the WPoint and WSize aliases.
            return new Point(self.X + other.X, self.Y + other.Y);
        }

        public static Point Add(this Point self, Size other)
        {
            // A size is treated as an offset: width adds to X and height adds to Y.
            return new Point(self.X + other.Width, self.Y + other.Height);
        }

        public static Point Subtract(this Point self, Point other)
        {
            return new Point(self.X - other.X, self.Y - other.Y);
        }

        public static Point Subtract(this Point self, Size other)
        {
            return new Point(self.X - other.Width, self.Y - other.Height);
        }

        public static Point Multiply(this Point self, float fact)
        {
            // The scaled coordinates are cast to int, truncating toward zero: (3, 5) times 0.5
            // gives (1, 2), and -3 times 0.5 gives -1.
            return new Point((int)(self.X * fact), (int)(self.Y * fact));
        }

        //---------------------------------------------
        // SIZE -> Size
        //---------------------------------------------
        public static Size Multiply(this Size self, float fact)
        {
            // Truncates the same way as Point.Multiply.
            return new Size((int)(self.Width * fact), (int)(self.Height * fact));
        }

        public static Size Add(this Size self, Point other)
        {
            // A point is treated as an offset: X adds to the width and Y adds to the height.
            return new Size(self.Width + other.X, self.Height + other.Y);
        }

        public static Size Add(this Size self, Size other)
        {
            return new Size(self.Width + other.Width, self.Height + other.Height);
        }

        public static Size Subtract(this Size self, Point other)
        {
            // Subtracts the point's X from the width and its Y from the height.
            return new Size(self.Width - other.X, self.Height - other.Y);
        }

        public static Size Subtract(this Size self, Size other)
        {
            // Widths and heights are subtracted separately, so the result can be negative.
            return new Size(self.Width - other.Width, self.Height - other.Height);
        }

        #endregion

        public static HashSet<string> GetTreeViewState(this TreeNodeCollection self)
        {
            // Records the unique name of every expanded node at any depth, for SetTreeViewState to
            // use later.
            return self.AllChildren().Where(it => it.IsExpanded).Select(it => it.UniqueName()).ToHashSet();
        }


        public static void SetTreeViewState(this TreeNodeCollection self, HashSet<string> state)
        {
            // Expands each node whose name was saved; nodes not in the set are left as they are,
            // not collapsed.
            self.AllChildren().Where(it => state.Contains(it.UniqueName())).ForEach(it => it.Expand());
        }

        public static string UniqueName(this TreeNode self)
        {
            // A null node gives the text "null".
            if (self == null)
            {
                return "null";
            }

            if (self.Tag is Dravotro.Core.Scope.VhdlFileScope)
            {
                // The name is the parent chain joined by '|'. A root's parent is null, which
                // concatenates as empty, so a root "A" with child "B" gives "|A|B". A file node
                // uses its full path instead of its text.
                return self.Parent?.UniqueName() + "|" + (self.Tag as Dravotro.Core.Scope.VhdlFileScope).FullPath;
            }
            if (self.Tag is Dravotro.Core.Language.Vhdl.Parsing.VhdlSymbolBase)
            {
                var sym = self.Tag as Dravotro.Core.Language.Vhdl.Parsing.VhdlSymbolBase;
                // A symbol node uses its short signature followed by its name in parentheses.
                return self.Parent?.UniqueName() + "|" + sym.ShortSignature() + $"({sym.Name})";
            }
            return self.Parent?.UniqueName() + "|" + self.Text;
        }

        public static IEnumerable<TreeNode> AllChildren(this TreeNodeCollection self)
        {
            // Walks depth first, yielding each node before all of its descendants; entries that
            // are not TreeNode are skipped by OfType.
            foreach (var node in self.OfType<TreeNode>())
            {
                yield return node;

                foreach (var c in node.Nodes.AllChildren())
                {
                    yield return c;
                }
            }
        }
    }

}
