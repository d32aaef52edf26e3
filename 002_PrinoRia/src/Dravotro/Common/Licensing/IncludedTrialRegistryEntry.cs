/*
 * Stores an included trial's expiration and creation dates in an encrypted registry value, using
 * the load, save and dictionary access inherited from CryptedRegistryEntry. Each date is kept as
 * its tick count written in decimal text.
 */
namespace Dravotro.Common.Licensing
{
    using System;

    public class IncludedTrialRegistryEntry : CryptedRegistryEntry
    {
        public IncludedTrialRegistryEntry(string keyName) : base(keyName) { }

        public DateTime ExpirationDate
        {
            get
            {
                long val;
                // A missing or unparsable value reads as DateTime(0), the minimum date, so callers
                // can tell an unset date from a real one.
                if (long.TryParse(GetValue("ExpirationDate"), out val))
                    return new DateTime(val);

                return new DateTime(0);
            }
            // The change stays in memory until WriteKey persists it.
            set { SetValue("ExpirationDate", value.Ticks.ToString()); }
        }
        public DateTime CreationDate
        {
            get
            {
                long val;
                if (long.TryParse(GetValue("CreationDate"), out val))
                    return new DateTime(val);
                return new DateTime(0);
            }
            set { SetValue("CreationDate", value.Ticks.ToString()); }
        }
    }
}
