/*
 * Assembly attribute holding a major.minor.patch version, a beta flag, and a Revision that also
 * serves as the build date in ticks. Versions are built from numbers or parsed from strings such
 * as V1.2.3 Beta, and printed in a short or long form. The comparison operators look at major,
 * minor and patch only, in that order.
 */
using System;
using System.Linq;

namespace Dravotro.Common
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class V3sVersion : Attribute
    {
        public int Major { get; private set; }
        public int Minor { get; private set; }
        public int Patch { get; private set; }
        public long Revision { get; private set; }
        /// <summary>
        /// Revision is read as DateTime ticks; 0 gives year 1, which the long format leaves out.
        /// </summary>
        public DateTime BuildDate => new DateTime(Revision);
        public bool Beta { get; private set; }

        public V3sVersion() : this(0, 0, 0, false) { }
        public V3sVersion(int major, int minor, int patch, bool beta) : this(major, minor, patch, -1, beta) { }

        public V3sVersion(int major, int minor, int patch, long revision, bool beta)
        {
            Major = major;
            Minor = minor;
            Patch = patch;
            // The -1 passed by the four-number constructor is stored as 0.
            if (revision == -1) Revision = 0;
            else Revision = revision;
            Beta = beta;
        }

        /// <summary>
        /// An unparsable or null string leaves every part at its default, 0 and not beta, without
        /// throwing.
        /// </summary>
        public V3sVersion(string ver) : this()
        {
            if (TryParse(ver, out var res))
            {
                Major = res.Major;
                Minor = res.Minor;
                Patch = res.Patch;
                Revision = res.Revision;
                Beta = res.Beta;
            }
        }

        public long[] ToLongArray()
        {
            // Order is major, minor, patch, revision.
            return new[] { ((long)Major), Minor, Patch, Revision };
        }

        public override string ToString()
        {
            return ToString(false);
        }

        public string ToString(bool longFormat)
        {
            var ret = Major + "." + Minor+ "." + Patch + (Beta ? " Beta" : "");
            if (longFormat)
            {
                var ret2 = "V" + ret;
                // The date is appended only for years after 2010, in d. MMMM yyyy form with the
                // month name from the current culture.
                if(BuildDate.Year > 2010) 
                    ret2 += " from " + BuildDate.ToString("d. MMMM yyyy");
                return ret2;
            }
            return ret;
        }

        public static V3sVersion Parse(string s)
        {
            var beta = false;
            var maj = 0;
            var min = 0;
            var pat = 0;
            long rev = 0;
            // Lower-cases, strips whitespace and v from both ends, then a trailing beta. V1.2.3
            // Beta becomes 1.2.3 with Beta set.
            s = s.ToLower().Trim(' ', '\r', '\n', '\t', 'v', 'V');
            if (s.EndsWith("beta"))
            {
                beta = true;
                s = s.Substring(0, s.Length - 4).TrimEnd();
            }
            // Missing parts stay 0 and parts beyond four are ignored. A non-numeric part makes
            // Parse throw, which TryParse turns into false.
            var parts = s.Split('.');
            if (parts.Length >= 1) maj = int.Parse(parts[0]);
            if (parts.Length >= 2) min = int.Parse(parts[1]);
            if (parts.Length >= 3) pat = int.Parse(parts[2]);
            if (parts.Length >= 4) rev = long.Parse(parts[3]);
            return new V3sVersion(maj, min, pat, rev, beta);
        }

        public static bool TryParse(string s, out V3sVersion res)
        {
            res = null;
            try
            {
                res = Parse(s);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static bool operator >(V3sVersion v1, V3sVersion v2)
        {
            // A null on either side gives false for both > and <; equal versions are neither
            // greater nor smaller.
            if (v1 == null || v2 == null) return false;
            if (v1.Major > v2.Major) return true;
            if (v1.Major == v2.Major && v1.Minor > v2.Minor) return true;
            if (v1.Major == v2.Major && v1.Minor == v2.Minor && v1.Patch > v2.Patch) return true;
            return false;
        }
        public static bool operator <(V3sVersion v1, V3sVersion v2)
        {
            if (v1 == null || v2 == null) return false;
            if (v1.Major < v2.Major) return true;
            if (v1.Major == v2.Major && v1.Minor < v2.Minor) return true;
            if (v1.Major == v2.Major && v1.Minor == v2.Minor && v1.Patch < v2.Patch) return true;
            return false;
        }

        /// <summary>
        /// Only major, minor and patch are compared; Revision and Beta are ignored.
        /// </summary>
        public bool Equals(V3sVersion v2)
        {
            if (v2 == null)
                return false;
            return Major == v2.Major && Minor == v2.Minor && Patch == v2.Patch;
        }
    }
}
