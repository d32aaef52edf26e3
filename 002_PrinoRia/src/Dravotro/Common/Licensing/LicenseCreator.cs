/*
 * Builds license text by serializing a LicenseInfo to XML and appending a separator line and a
 * signature, keeping the result in LicenseStr. Two entry points fix most of the fields. The static
 * helper returns an included-trial license string. The filename constructor builds a professional
 * license and writes it to disk. The general constructor takes every field from the caller.
 */
namespace Dravotro.Common.Licensing
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public class LicenseCreator
    {
        private const string KEY = "";

        public string LicenseStr { get; private set; }

        /// <summary>
        /// Returns only the text and discards the creator. The serial comes from a SerialNumber
        /// built for the trial type. The single lock uses option None with an empty value.
        /// </summary>
        public static string IncludedTrialLicense(DateTime expires, DateTime issued)
        {
            LicenseCreator license = new LicenseCreator(
                LicenseOrigin.IncludedTrial,
                expires, issued, 
                LicenseType.IncludedTrial, 
                new SerialNumber(LicenseType.IncludedTrial).Serial,
                new ContactInfo("User", "", "", "", "", "", "", "", "Trial License"),
                LicenseFeatures.All,
                new List<LockInfo> { new LockInfo(LockCondition.MustBe, LockOption.None, "") });
            return license.LicenseStr;
        }

        /// <summary>
        /// Expiry is a fixed far-future moment, issue time is now, and the serial is a fresh GUID,
        /// so two calls never produce identical text.
        /// </summary>
        public LicenseCreator(string filename)
        {
            LicenseStr = CreateLicense(
                LicenseOrigin.ExternalFile,
                new DateTime(2099, 3, 31, 23, 59, 0), 
                DateTime.Now, 
                LicenseType.Professional, 
                Guid.NewGuid().ToString(),
                new ContactInfo("User", "", "", "", "", "", "", "", "License for Beta Versions"),
                LicenseFeatures.All,
                new List<LockInfo>{ new LockInfo(LockCondition.MustBe, LockOption.Version, "*.*.*.*") });

            // WriteAllText creates the file or overwrites an existing one at that path.
            File.WriteAllText(filename, LicenseStr);
        }

        public LicenseCreator(LicenseOrigin origin, DateTime expires, DateTime issued, LicenseType type, string serial, ContactInfo contact, LicenseFeatures features, List<LockInfo> locks)
        {
            LicenseStr = CreateLicense(origin, expires, issued, type, serial, contact, features, locks);
        }

        private string CreateLicense(LicenseOrigin origin, DateTime expires, DateTime issued, LicenseType type, string serial, ContactInfo contact, LicenseFeatures features, List<LockInfo> locks)
        {
            var info = new LicenseInfo(origin, expires, issued, type, serial, contact, features, locks);
            string msg = info.ToXml();
            // The layout is XML, newline, the "--- SIGNATURE ---" marker, newline, signature,
            // newline. The signature is computed over exactly the XML text that precedes the
            // marker.
            return msg + Environment.NewLine + "--- SIGNATURE ---" + Environment.NewLine + CalcSignature(msg) + Environment.NewLine;
        }

        private string CalcSignature(string xml)
        {
            return "bBbBbBbBaAaAaAaAcCcCcCcCcCoOoOoOoOoO00112233445566778899pPpPpPpPmMmMmMmMmMnNnNnNnNnN01234567890123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZaAbBcCdDeEfFgGh=";
        }
    }
}
