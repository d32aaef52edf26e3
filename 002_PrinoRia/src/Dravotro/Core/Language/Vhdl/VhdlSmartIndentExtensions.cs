/*
 * Extension helpers over a list of VHDL tokens: they test whether the list starts with, ends with
 * or contains given words by their lowercase text, and turn a chosen token into its visual column
 * in the source line. The column helpers scan the list for the first wanted token, optionally step
 * back to a label before it, and then expand tabs in the line text up to that token's start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Types;


namespace Dravotro.Core.Language.Vhdl
{
    static class VhdlSmartIndentExtensions
    {
        /// <summary>
        /// Compares the last s.Length tokens in order with the words, which are lowercased first;
        /// e.g. tokens [end, if, ;] and ("IF", ";") give true.
        /// </summary>
        public static bool EndsWith(this List<V3sTokenInfo> self, params string[] s)
        {
            if (self.Count < s.Length) return false;

            for (int i = 0; i < s.Length; i++)
            {
                if (self[self.Count - s.Length + i].Text.Lower != s[i].ToLowerFast())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike EndsWith, the words are not lowercased, so they must already be lowercase to
        /// match; an empty list yields a null text that matches no ordinary word.
        /// </summary>
        public static bool EndsWithAny(this List<V3sTokenInfo> self, params string[] s)
        {
            return s.Contains(self.LastOrDefault()?.Text.Lower);
        }

        public static bool StartsWithAny(this List<V3sTokenInfo> self, params string[] s)
        {
            return s.Contains(self.FirstOrDefault()?.Text.Lower);
        }

        /// <summary>
        /// Checks the first s.Length tokens in order; more words than tokens returns false.
        /// </summary>
        public static bool StartsWith(this List<V3sTokenInfo> self, params string[] s)
        {
            if (self.Count < s.Length) return false;
            for (int i = 0; i < s.Length; i++)
            {
                if (self[i].Text.Lower != s[i].ToLowerFast())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Words are compared as given, without lowercasing; with no words at all this returns
        /// true.
        /// </summary>
        public static bool ContainsAll(this List<V3sTokenInfo> self, params string[] s)
        {
            return s.All(x => self.Any(y => y.Text.Lower == x));
        }
        /// <summary>
        /// Words are compared as given; with no words at all this returns false.
        /// </summary>
        public static bool ContainsAny(this List<V3sTokenInfo> self, params string[] s)
        {
            return s.Any(x => self.Any(y => y.Text.Lower == x));
        }

        /// <summary>
        /// Returns the column of the first token whose lowercase text MatchesAnyOf the lowercased
        /// words, or -1 when none does.
        /// </summary>
        public static int GetIndexOfFirst(this List<V3sTokenInfo> self, string line, int tabWidth, params string[] s)
        {
            V3sTokenInfo first = self.FirstOrDefault(it => 
                it.Text.Lower.MatchesAnyOf(s.Select(str =>
                    str.ToLowerFast()).ToArray()));
            return GetIndentOfToken(line, tabWidth, first);
        }

        /// <summary>
        /// Every tab counts a full tabWidth, not up to the next tab stop; e.g. line "\t  x" with
        /// tabWidth 4 and StartIndex 3 gives 4+1+1 = 6.
        /// </summary>
        static int GetIndentOfToken(string line, int tabWidth, V3sTokenInfo tk)
        {
            if (tk != null)
            {
                int indexOfFirst = 0;
                for (int i = 0; i < tk.StartIndex; i++)
                    if (line[i] == '\t')
                        indexOfFirst += tabWidth;
                    else
                        indexOfFirst++;

                return indexOfFirst;
            }
            return -1;
        }

        /// <summary>
        /// For "lbl : process" with "process" sought, the column of "lbl" is returned so the label
        /// lines up with the construct.
        /// </summary>
        public static int GetIndexOfLabelBeforeFirst(this List<V3sTokenInfo> self,string line, int tabWidth, params string[] s)
        {
            V3sTokenInfo first = self.FirstOrDefault(it =>
                it.Text.Lower.MatchesAnyOf(s.Select(str =>
                    str.ToLowerFast()).ToArray()));

            // With no match, first is null, IndexOf gives -1, the label test is skipped and the
            // result is -1.
            int index = self.IndexOf(first);

            if (index >= 2 && self[index - 1].Text == ":" 
                && self[index - 2].V3sColor.IsIdentifier)
            {
                first = self[index - 2];
            }
            return GetIndentOfToken(line, tabWidth, first);
        }
    }
}
