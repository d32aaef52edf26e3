/*
 * Supplies extension methods used across the code: ASCII-only case mapping through precomputed
 * lookup tables, string slicing, trimming and newline helpers, null-to-empty conversions for plain
 * and project string types, LINQ-style helpers, symbol validity checks and small boolean
 * conveniences. Fast upper/lower conversion, capitalization and case-insensitive comparison all
 * read the two tables built once in the static constructor. Symbol lists and string wrappers are
 * built through private generic helpers that pick the concrete type from the type argument.
 * Several helpers accept null input and return an empty or default result instead.
 */
using System;
using System.Collections.Generic;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Types;
using PrinoRia;
using PrinoRia.ProjectPackage.Preferences;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Dravotro.Core.Language.Verilog.Parsing;
using Dravotro.Core.Scope;

namespace Dravotro.Common
{

    #region String Stuff

    public static class DravotroStringExtensions
    {
        /// <summary>
        /// Lookup tables indexed by a char's code. Every entry maps to itself except the ASCII
        /// letters, so non-ASCII letters keep their case.
        /// </summary>
        public static readonly char[] TO_LOWER_MAP;
        public static readonly char[] TO_UPPER_MAP;

        static DravotroStringExtensions()
        {
            // 65536 entries cover every UTF-16 code unit, so any char can be used as an index
            // without a range check.
            TO_LOWER_MAP = new char[65536];
            TO_UPPER_MAP = new char[65536];
            for (int i = 0; i < TO_LOWER_MAP.Length; i++)
            {
                TO_LOWER_MAP[i] = (char)i;
                TO_UPPER_MAP[i] = (char)i;
            }
            // Only 'A'..'Z' are remapped; for example 'C' (67) maps to 'a' + 2, which is 'c' (99).
            for (char ch = 'A'; ch <= 'Z'; ch++)
                TO_LOWER_MAP[ch] = (char)('a' + (ch - 'A'));
            for (char ch = 'a'; ch <= 'z'; ch++)
                TO_UPPER_MAP[ch] = (char)('A' + (ch - 'a'));
        }

        /// <summary>
        /// To lower the string on a copy, without altering the original
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static unsafe string ToLowerFast(this string self)
        {
            // The copy is changed in place through a pinned pointer so the caller's string is left
            // alone. The loop stops at the first zero char, which .NET places after the last
            // character of a string.
            string copy = string.Copy(self);
            fixed (char* copyPtr = copy)
            {
                for (char* ptr = copyPtr; *ptr != 0; ptr++)
                    *ptr = TO_LOWER_MAP[*ptr];
                return copy;
            }
        }

        public static unsafe string ToUpperFast(this string self)
        {
            string copy = string.Copy(self);
            fixed (char* copyPtr = copy)
            {
                for (char* ptr = copyPtr; *ptr != 0; ptr++)
                    *ptr = TO_UPPER_MAP[*ptr];
                return copy;
            }
        }

        public static int Count(this string self, string find, bool caseSensitive = true)
        {
            int count = 0;
            // Each search restarts one char past the previous match start, so overlapping matches
            // are counted: "aaa".Count("aa") gives 2. The for-loop has an empty body; the count
            // rises only in its step.
            for (int index = -1; (index = self.IndexOf(find, index + 1, caseSensitive ? System.StringComparison.InvariantCulture : System.StringComparison.InvariantCultureIgnoreCase)) >= 0; count++) ;
            return count;
        }

        public static string Capitalization(this string self, CodeFormatLibraryCapitalization rule)
        {
            // FirstCapital lowercases everything before raising the first letter, so "LIBRARY"
            // becomes "Library". Any other rule returns the input unchanged.
            if (rule == CodeFormatLibraryCapitalization.UpperCase)
                return self.ToUpperFast();
            else if (rule == CodeFormatLibraryCapitalization.LowerCase)
                return self.ToLowerFast();
            else if (rule == CodeFormatLibraryCapitalization.FirstCapital)
                return self.ToLowerFast().FirstToUpper();
            return self;
        }

        public static bool EqualsFastIgnoreCase(this string self, string other)
        {
            // Comparing nullable lengths sends null against non-null to false. Past this check,
            // either both strings are null and count as equal, or both have the same length.
            if (self?.Length != other?.Length)
                return false;
            if (self == null || other == null)
                return true;
            unsafe
            {
                fixed (char* aptr = self)
                fixed (char* bptr = other)
                {
                    char* pa = aptr, pb = bptr;
                    // With equal lengths both pointers reach their terminating zero together, so
                    // only the first one is tested.
                    while (*pa != 0)
                    {
                        if (TO_LOWER_MAP[*pa] != TO_LOWER_MAP[*pb])
                            return false;
                        pa++;
                        pb++;
                    }
                }
            }
            return true;
        }

        public static bool IsUpperCase(this char self)
        {
            return self >= 'A' && self <= 'Z';
        }

        public static bool IsLowerCase(this char self)
        {
            return self >= 'a' && self <= 'z';
        }

        public static string GetLines(this string self, int startLine, int endLine)
        {
            if (endLine < startLine)
                return "";
            var lines = self.Split('\n');
            for (int i = 0; i < lines.Length; i++)
                lines[i] = lines[i].TrimEnd('\r');
            startLine = startLine.ClampTo(0, lines.Length - 1);
            endLine = endLine.ClampTo(startLine, lines.Length - 1);
            return string.Join("\n", lines, startLine, endLine - startLine + 1);
        }

        /// <summary>
        /// Cut self off at maxChars characters with an ellipsis if we overflow
        /// If trimAtWhitespace
        /// </summary>
        public static string Ellipsis(this string self, int maxChars = 80, bool trimAtWhitespace = false, string ellipsis = "...")
        {
            if (!string.IsNullOrEmpty(self) && self.Length > maxChars)
            {
                if (trimAtWhitespace)
                {
                    // When trimming at whitespace, the cut moves back to the last space, tab or
                    // newline inside the first maxChars chars. With none found, it falls through
                    // to a hard cut. The ellipsis is appended after the cut, so the result can
                    // exceed maxChars.
                    self = self.Substring(0, maxChars);
                    int wsIdx = self.LastIndexOfAny(new char[] { ' ', '\t', '\r', '\n' });
                    if (wsIdx >= 0)
                        return self.Substring(0, wsIdx) + ellipsis;
                }
                return self.Substring(0, maxChars) + ellipsis;
            }
            return self;
        }

        public static string ToUnixNewlines(this string self)
        {
            return self.Replace("\r\n", "\n");
        }

        public static string ToWindowsNewlines(this string self)
        {
            // Normalising to '\n' first keeps existing "\r\n" pairs from becoming "\r\r\n".
            return self.Replace("\r\n", "\n").Replace("\n", System.Environment.NewLine);
        }

        public static int GetLineCount(this string self)
        {
            // Counts '\n' plus one, so an empty string has one line and a trailing newline adds an
            // empty final line.
            return self.Count(ch => ch == '\n') + 1;
        }

        public static V3sCsString NullToEmpty(this V3sCsString self)
        {
            return self ?? V3sCsString.Empty;
        }

        public static V3sCiString NullToEmpty(this V3sCiString self)
        {
            return self ?? V3sCiString.Empty;
        }

        /// <summary>
        /// Appends the separator only when there is text, so blank pieces add no stray separators
        /// when results are joined.
        /// </summary>
        public static string Separate(this string self, string sep = " ")
        {
            if (self.IsNullOrEmpty())
                return "";
            return self + sep;
        }

        public static string NullToEmpty(this string self)
        {
            return self ?? "";
        }

        public static bool IsNullOrEmpty(this string self)
        {
            return string.IsNullOrEmpty(self);
        }

        public static bool IsNullOrEmpty(this IV3sString self)
        {
            return (self == null) || (self.Length == 0);
        }

        public static string ValueOrElse(this IV3sString self, string other)
        {
            return self.IsNullOrEmpty() ? other : self.Value;
        }

        public static string ValueOrElse(this string self, string other)
        {
            return self.IsNullOrEmpty() ? other : self;
        }

        /// <summary>
        /// Only the case-sensitive type is tested; any other TStr gets the case-insensitive
        /// wrapper. Both public callers pass one of these two types.
        /// </summary>
        private static TStr ToDravotroString<TStr>(this string self) where TStr : V3sString
        {
            // we know we can only be one of the 2
            return (typeof(TStr) == typeof(V3sCsString)) ? new V3sCsString(self) as TStr : new V3sCiString(self) as TStr;
        }

        public static V3sCiString ToDravotroCiString(this string self)
        {
            return self.ToDravotroString<V3sCiString>();
        }

        public static V3sCsString ToDravotroCsString(this string self)
        {
            return self.ToDravotroString<V3sCsString>();
        }

        public static unsafe List<string> LineSplit(this string self, bool keepLineEndings = true)
        {
            int len = self.Length;
            int start = 0;
            var lines = new List<string>();
            fixed (char* ptr = self)
            {
                for (int i = 0; i < len; i++)
                {
                    // A line ends at each '\n' or at the last character, so text without a
                    // trailing newline still yields its final line, and an empty string yields an
                    // empty list. With keepLineEndings false, '\r' and '\n' are trimmed from each
                    // entry.
                    if (ptr[i] == '\n' || i == len - 1)
                    {
                        string entry = self.Substring(start, i - start + 1);
                        lines.Add(keepLineEndings ? entry : entry.TrimEnd('\r', '\n'));
                        start = i + 1;
                    }
                }
            }
            return lines;
        }

    }

    #endregion

    #region Linq Stuff

    public static class DravotroLinqExtensions
    {

        /// <summary>
        /// Unlike ForEachValue and ForEach, this does not return early on a null dictionary.
        /// </summary>
        public static void ForEachKey<TKey, TValue>(this IDictionary<TKey, TValue> self, Action<TKey> action)
        {
            foreach (var kvp in self)
                action(kvp.Key);
        }

        public static void ForEachValue<TKey, TValue>(this IDictionary<TKey, TValue> self, Action<TValue> action)
        {
            if (self == null)
                return;
            foreach (var kvp in self)
                action(kvp.Value);
        }

        public static void ForEach<T>(this IEnumerable<T> self, Action<T> action)
        {
            if (self == null)
                return;
            foreach (var value in self)
                action(value);
        }

        /// <summary>
        /// Returns the value returned by LINQ FirstOrDefault() if it is not null 
        /// Otherwise if the collection is empty, returns the second argument
        /// </summary>
        public static T FirstOrDefault<T>(this IEnumerable<T> self, T def_val) where T : class
        {
            // Because of the class constraint, the fallback is returned both for an empty sequence
            // and when the first element is itself null.
            return self.FirstOrDefault() ?? def_val;
        }

        public static T IfNotNull<T>(this T self, Action<T> action)
        {
            // Returning self lets these checks be chained inline.
            if (self != null)
                action(self);
            return self;
        }

        public static T IfNull<T>(this T self, Action action)
        {
            if (self == null)
                action();
            return self;
        }

        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> self)
        {
            return self.Where(x => x != null);
        }

        public static IEnumerable<TResult> SelectNotNull<T, TResult>(this IEnumerable<T> self, Func<T, TResult> selector)
        {
            return self.Select(selector).WhereNotNull();
        }

        private static T ToDravotroList<T>(this IEnumerable<IV3sSymbolBase> self) where T : class, IV3sSymbolList, new()
        {
            // Builds an empty list of the requested type and adds the whole sequence in a single
            // Add call.
            var ret = new T();
            ret.Add(self);
            return ret;
        }

        public static VhdlSymbolList ToVhdlList(this IEnumerable<VhdlSymbolBase> self)
        {
            return self.ToDravotroList<VhdlSymbolList>();
        }

        public static VerilogSymbolList ToVerilogList(this IEnumerable<VerilogSymbolBase> self)
        {
            return self.ToDravotroList<VerilogSymbolList>();
        }

    }

    #endregion

    #region Symbol Stuff
    public static class DravotroSymbolBaseExtension
    {
        /// <summary>
        /// To ensure we have a valid DravotroSymbolBase. Our current null check is for if it is null.
        /// Especially for when we get scope lookups, before we try to get a typing element, we check to see if it exists or
        /// if its just null. This methods will do the check for null first, if passed the existing behavior is what we want
        /// else something like a port won't have a typing element so we simply return an empty symbol.
        /// 
        /// this will also be nice cuz this solves it as an issue in every section of the code base
        /// </summary>
        public static bool IsValid(this IV3sSymbolBase self)
        {
            // Null counts as invalid, so a symbol from a scope lookup can be tested without a
            // separate null check.
            return (self != null) && self.IsValid;
        }

        public static TSym InvalidToNull<TSym>(this TSym self) where TSym : class, IV3sSymbolBase
        {
            return self.IsValid() ? self : null;
        }

        public static bool EvaluationRequired(this VhdlSymbolBase self)
        {
            // && binds tighter than ||. Evaluation is required when the symbol's file scope change
            // count is unavailable (read as -1). It is also required when the handler tracked for
            // its path reports a higher change count than the one the scope was built from: scope
            // count 3 with handler count 5 gives true.
            return (self?.Scope?.ScopeTree?.FileScope?.ChangeCount ?? -1) == -1
                || V3sCore.ScopeTreeManager.TryGetFile(self?.FullPath, out DravotroFileHandler fileHndlr)
                && fileHndlr.ChangeCount > self.Scope.ScopeTree.FileScope.ChangeCount;
        }
    }

    #endregion

    public static class DravotroCommonExtension
    {
        public static V3sLanguageService GetLs(this HdlLanguageType self)
        {
            return V3sCore.Lang.GetLanguageService(self);
        }

        /// <summary>
        /// Returns object, so callers cast the chosen value back to its type.
        /// </summary>
        public static object EitherOr(this bool self, object ifTrue, object ifFalse)
        {
            return self ? ifTrue : ifFalse;
        }

        public static void IfTrue(this bool self, Action action)
        {
            if (self)
                action();
        }

        public static void IfFalse(this bool self, Action action)
        {
            if (!self)
                action();
        }
    }
}
