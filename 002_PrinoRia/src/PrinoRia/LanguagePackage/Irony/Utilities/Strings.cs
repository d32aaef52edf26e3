/*
 * Shared string and collection helpers for the parser: character-set constants for scanning, a
 * join helper, and named collection subclasses. StringList and StringSet format themselves through
 * JoinStrings, and CharHashSet can fold case by storing both forms of each added letter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PrinoRia.LanguagePackage.Irony.Parsing.Data;

namespace PrinoRia.LanguagePackage.Irony.Utilities
{
    public static class Strings
    {
        /// <summary>
        /// These constants are membership sets, not ordered sequences; HexDigits holds both letter
        /// cases, so a plain Contains check needs no case folding.
        /// </summary>
        public const string AllLatinLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        public const string DecimalDigits = "1234567890";
        public const string OctalDigits = "12345670";
        public const string HexDigits = "1234567890aAbBcCdDeEfF";
        public const string BinaryDigits = "01";

        /// <summary>
        /// Copies the values into a StringList and then into an array before calling string.Join;
        /// the result equals joining the sequence directly, and an empty sequence gives an empty
        /// string.
        /// </summary>
        public static string JoinStrings(string separator, IEnumerable<string> values)
        {
            var stringListA = new StringList();
            stringListA.AddRange(values);
            var strArray = new string[stringListA.Count];
            stringListA.CopyTo(strArray, 0);
            return string.Join(separator, strArray);
        }
    }

    public class StringDictionary : Dictionary<string, string> { }
    public class CharList : List<char> { }

    public class CharHashSet : HashSet<char>
    {
        bool _caseSensitive;
        public CharHashSet(bool caseSensitive = true)
        {
            _caseSensitive = caseSensitive; 
        }

        /// <summary>
        /// The new modifier hides HashSet.Add instead of overriding it, so only calls made through
        /// a CharHashSet reference fold case; calls through HashSet&lt;char&gt;, ISet&lt;char&gt;
        /// or UnionWith store the character as given.
        /// </summary>
        public new void Add(char ch)
        {
            if (_caseSensitive)
            {
                base.Add(ch);
            }
            else
            {
                // Example: with caseSensitive false, Add('a') stores both 'a' and 'A', while a
                // character without case, such as '1', is stored once.
                base.Add(ch.ToString().ToLowerInvariant()[0]);
                base.Add(ch.ToString().ToUpperInvariant()[0]);
            }
        }
    }

    public class TypeList : List<Type>
    {
        public TypeList()
        {
        }

        public TypeList(params Type[] types)
          : base((IEnumerable<Type>)types)
        {
        }
    }

    public class StringSet : HashSet<string>
    {
        public StringSet()
        {
        }
        public StringSet(StringComparer comparer) : base (comparer) {
        }
        public override string ToString()
        {
            return ToString(" ");
        }

        /// <summary>
        /// UnionWith ignores items that are already present, so duplicates are dropped without
        /// notice.
        /// </summary>
        public void AddRange(params string[] items)
        {
            UnionWith(items);
        }

        public string ToString(string separator)
        {
            return Strings.JoinStrings(separator, this);
        }
    }

    public class StringList : List<string>
    {
        public StringList()
        {
        }
        public StringList(params string[] args)
        {
            AddRange(args);
        }

        public override string ToString()
        {
            return ToString(" ");
        }
        public string ToString(string separator)
        {
            return Strings.JoinStrings(separator, this);
        }

        /// <summary>
        /// Orders longer strings before shorter ones: ("abc", "ab") gives -1, equal strings give 0,
        /// and every other pair gives 1.
        /// </summary>
        public static int LongerFirst(string x, string y)
        {
            try
            {
                if (x.Length > y.Length)
                    return -1;
            }
            catch (Exception ex)
            {
                // Creating the exception only writes a DEBUG log entry; it is not thrown, so
                // execution continues to the comparison below.
                new IronyException(ex.Message, ex);
            }
            if (x == y)
                return 0;
            return 1;
        }
    }

}
