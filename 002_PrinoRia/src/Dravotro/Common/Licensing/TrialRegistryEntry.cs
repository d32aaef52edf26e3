/*
 * Stores a trial's expiration date, as tick-count text, and a trial counter in an encrypted
 * registry value. Property setters change only the in-memory values until WriteKey is called.
 */
namespace Dravotro.Common.Licensing
{
    using System;

    public class TrialRegistryEntry : CryptedRegistryEntry
    {
        public TrialRegistryEntry(string keyName) : base(keyName) { }

        public DateTime ExpirationDate
        {
            get
            {
                long val;
                if (long.TryParse(GetValue("ExpirationDate"), out val))
                    return new DateTime(val);

                return new DateTime(0);
            }
            set { SetValue("ExpirationDate", value.Ticks.ToString()); }
        }

        public int TrialsCount
        {
            get
            {
                int val;
                // A missing or non-numeric count reads as 0.
                if (int.TryParse(GetValue("TrialsCount"), out val))
                    return val;

                return 0;
            }
            // Every int, including zero and negatives, is stored, since its text is never empty
            // and so passes SetValue's check.
            set { SetValue("TrialsCount", value.ToString()); }
        }
    }
}
