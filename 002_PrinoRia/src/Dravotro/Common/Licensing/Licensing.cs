/*
 * Loads a license text from one of several origins, splits it at a marker into XML data and a
 * Base64 signature, deserializes the XML into a LicenseInfo, verifies the signature with an
 * embedded RSA public key, then evaluates the license's locks and its trial registry records. The
 * License constructor runs this chain once through Update, and each stage stops it at its first
 * failure and leaves a message in _messages. Valid combines the stored results of that run with an
 * expiry check made at each read, and SupportsFeature builds on Valid. LicenseInfo is the
 * serialized payload holding dates, type, serial, contact, locks and feature flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography.Xml;
using System.Windows.Forms;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Security.Permissions;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using System.Globalization;

namespace Dravotro.Common.Licensing
{
    /// <summary>
    /// State is set only by Update, which only the constructor calls, so reading a changed license
    /// source needs a new License instance.
    /// </summary>
    [Serializable()]
    public sealed class License
    {

        #region Life Cycle

        /// <summary>
        /// The meaning of additionalInfo depends on origin: a file path for ExternalFile and the
        /// license text itself for Registry; the InternalFile and IncludedTrial branches do not
        /// read it.
        /// </summary>
        public License(LicenseOrigin origin, string additionalInfo)
        {
            Origin = origin;
            _additionalInfo = additionalInfo;

            // --- License Authentication 
            Update();
        }

        #endregion

        #region Properties

        public LicenseOrigin Origin { get; private set; }

        public LicenseInfo Data { get; private set; }       

        /// <summary>
        /// Set to false at the start of Update and becomes true only when AuthenticateLicense
        /// accepts the signature.
        /// </summary>
        public bool Authentic { get; private set; }

        /// <summary>
        /// Compared with local time at every read, so a license valid at construction turns expired
        /// later without Update running; if parsing failed, Data is the default with
        /// DateTime.MinValue and this reads true.
        /// </summary>
        public bool Expired
        {
            get { return Data.ExpirationDate < DateTime.Now; }

        }
        /// <summary>
        /// Authentic and _valid come from the single Update run, while Expired is recomputed on
        /// each call.
        /// </summary>
        public bool Valid { get { return Authentic && !Expired && _valid; } }

        public ReadOnlyCollection<string> ErrorMessages { get { return _messages.AsReadOnly(); } }

        public string ErrorMessageStr
        {
            // An empty message list yields an empty string.
            get { return "" + string.Join(Environment.NewLine, _messages);
            }
        }

        public int ExpiresInDays
        {
            // TimeSpan.Days truncates toward zero, so 1 day 23 hours left gives 1, and after
            // expiry the value is zero or negative.
            get { return (Data.ExpirationDate - DateTime.Now).Days; }
        }

        #endregion

        #region Constants

        /// <summary>
        /// Marker between the XML part and the signature part; only its first occurrence is used by
        /// SplitLicenseData.
        /// </summary>
        internal const string SignatureToken = "--- SIGNATURE ---";
        /// <summary>
        /// Signature accepted without any RSA check, but only when the origin is IncludedTrial and
        /// the parsed type is IncludedTrial; it is compared with the signature after all whitespace
        /// has been removed.
        /// </summary>
        internal const string TrialSignature =
@"bBbBbBbBaAaAaAaAcCcCcCcCcCoOoOoOoOoO00112233445566778899pPpPpPpPmMmMmMmMmMnNnNnNnNnN01234567890123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZaAbBcCdDeEfFgGh=";
        /// <summary>
        /// RSA public key in the XML form read by FromXmlString, used for every signature other
        /// than the included trial one.
        /// </summary>
        const string PublicKeyStr =
@"<RSAKeyValue>
                <Modulus>
                    pKjaPAVg4SmYlcvsa6CuhoCfsGtEM5n5MlgTw3m9nnLa3PGW0qrJOGnREadCAqglFaX+0jPNjoZ8Mx1pLDF7U3N8k3PSVh3RWBr/RZnSCDz3pehIBkFTQai9Kbp+QQUcO+DsPTUHoNXNovRsb1i0J1fIh0wZXL43B/nMVtqzApE=
                </Modulus>
                <Exponent>
                    AQAB
                </Exponent>
            </RSAKeyValue>";

        #endregion

        #region Privates
     
        /// <summary>
        /// True only when every stage of Update passed, including the trial registry check.
        /// </summary>
        private bool _valid;

        private string _additionalInfo;

        private List<string> _messages = new List<string>();

        /// <summary>
        /// HasFlag needs every bit of the argument to be set, so a combination of flags requires
        /// all of them, and LicenseFeatures.None returns true for any valid license.
        /// </summary>
        public bool SupportsFeature(LicenseFeatures features)
        {
            if (Valid)
            {
                if (Data.Features.HasFlag(features))
                {
                    return true;
                }
               
            }

            return false;
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Resets all state first so messages and Data never carry over from a previous run; the
        /// order matters because ParseLicense fills the Data that AuthenticateLicense and
        /// CheckLocks read, and CheckTrialRegistryEntry relies on Authentic set by the step before.
        /// </summary>
        private void Update()
        {

            _messages.Clear();
            Data = new LicenseInfo();
            Authentic = false;
            _valid = false;

            // --- Get License's String
            string licString = GetLicenseString(true);

            string xmlData;
            string signature;

            // --- Splits the License's text into its data and signature part
            if (SplitLicenseData(licString, out xmlData, out signature))
            {
                // --- Parse the XML data into a string
                if (ParseLicense(xmlData))
                {
                    // --- Rebuild the Hash and compare it with the signature.
                    if (AuthenticateLicense(xmlData, signature))
                    {
                        // --- Check locks 
                        if (CheckLocks())
                        {
                            // --- Check if the license is a trial and - if externally installed - if a trial has been used before
                            //     this sub will also update and create the registry keys.
                            if (CheckTrialRegistryEntry())
                            {
                                _valid = true;
                            }                                
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exceptions while reading an external file are swallowed, so a missing or unreadable file
        /// leaves the result empty and SplitLicenseData then reports that no license was found.
        /// </summary>
        private string GetLicenseString(bool createKey)
        {
            string ret = "";
            switch (Origin)
            {
                case LicenseOrigin.ExternalFile:
                    try
                    {
                        if (!string.IsNullOrEmpty(_additionalInfo))
                        {
                            if (File.Exists(_additionalInfo))
                            {
                                ret = File.ReadAllText(_additionalInfo);
                            }
                        }
                    }
                    catch { }
                    break;
                case LicenseOrigin.InternalFile:
                    //  for beta only, pls
                    if (V3sCore.Version.Beta)
                    {
                        // Outside beta builds this origin yields an empty string.
                        ret = Utils.GetResourceFile<string>("beta_license");
                    }
                   
                    break;
                case LicenseOrigin.Registry:
                    ret = Utils.ToEmpty(_additionalInfo);
                    break;
                case LicenseOrigin.IncludedTrial:
                    // --- Included TRIAL is ALWAYS accepted, if the local date is smaller than the expiration date.
                    IncludedTrialRegistryEntry iReg = new IncludedTrialRegistryEntry(V3sConstants.Registry["KeyNameIncludedTrial"]);

                    // An existing record rebuilds the same trial license from its stored dates, so
                    // the trial period counts from the first run rather than from each start.
                    if (iReg.KeyExists)
                    {
                        ret = LicenseCreator.IncludedTrialLicense(iReg.ExpirationDate, iReg.CreationDate);
                    }
                    else
                    {
                        if (createKey)
                        {
                            iReg.CreationDate = DateTime.Now;
                            // On first use the record expires 31 days after creation, for example
                            // created at noon on one day it expires at noon 31 days later.
                            iReg.ExpirationDate = DateTime.Now + new TimeSpan(31, 0, 0, 0);
                            iReg.WriteKey();
                            ret = LicenseCreator.IncludedTrialLicense(iReg.ExpirationDate, iReg.CreationDate);
                        }
                    }
                    break;
            }
            // Surrounding spaces, tabs and line breaks are dropped so a marker or XML tag at the
            // edges is found regardless of padding.
            return ret.Trim(' ', '\n', '\r', '\t');
        }

        /// <summary>
        /// Each lock is first reduced to an ok flag and a failure message, then its condition is
        /// applied: MustBe fails on the first lock not met, MustNotBe fails on the first lock that
        /// is met, and CanBe locks together need at least one met. On success a status line with
        /// the remaining days is appended.
        /// </summary>
        private bool CheckLocks()
        {
            DateTime now = DateTime.Now;

            // --- Expiration Check
            if (now > Data.ExpirationDate)
            {
                _messages.Add("The license has expired on " + Data.ExpirationDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                return false;
            }


            // --- Validate License Locks
            int cond_lockscount = Data.Locks.Count(m => m.Condition == LockCondition.CanBe);
            int cond_cbe_ok = 0; // --- Counter for valid conditionals
            foreach (var lck in Data.Locks)
            {
                bool ok = false;
                string message="";
                switch (lck.Option)
                {
                    case LockOption.None:
                        ok = true;
                        break;
                    case LockOption.EmailAddress:
                        // These two options never set ok, so as MustBe locks they always fail and
                        // as CanBe locks they never count.
                        message = "EmailAddress is not yet available as lock-type.";
                        break;
                    case LockOption.HddSerial:
                        message = "HddSerial is not yet available as lock-type.";
                        break;
                    case LockOption.LoginName:
                        string LoginName = Environment.UserName;
                        // The comparison is case-sensitive and exact, so a differently cased login
                        // name does not match.
                        if (!string.IsNullOrEmpty(LoginName) && LoginName == lck.Value)
                        {
                            ok = true;
                        }
                        else message = "The current user's username does not match '" + lck.Value +"'.";
                        break;
                    case LockOption.MacAddress:
                        if (!string.IsNullOrEmpty(lck.Value))
                        {
                            // Physical addresses convert to uppercase hex without separators; both
                            // sides are lowercased and '-' and ':' are removed from the lock
                            // value, so "00-1A-2B-3C-4D-5E" matches "001a2b3c4d5e". An empty lock
                            // value leaves ok false.
                            foreach (string NIC_MAC in from nic in NetworkInterface.GetAllNetworkInterfaces()
                                                       select nic.GetPhysicalAddress().ToString().ToLower())
                            {
                                if (NIC_MAC == lck.Value.RemoveChars('-').RemoveChars(':').ToLower())
                                {
                                    ok = true;
                                    break;
                                }
                            }
                                
                             

                            message = "None of the found MAC addresses matches any of the addresses in the license.";

                        }

                        break;
                    case LockOption.BetaVersion:
                        // Any value other than "true" in any casing leaves ok false with an empty
                        // message.
                        if (lck.Value.ToLower() == "true")
                        {
                            if (V3sCore.Version.Beta)
                            {
                                ok = true;
                            }
                            else message = "This license only supports BETA versions of V3S.";
                        }
                        break;
                    case LockOption.Version:
                        // --- Rule users could define as Version numbers: "2.1.1.28113", "2...".
                        var strVals = lck.Value.Split('.');
                        var vals = V3sCore.Version.ToLongArray();
                        // Starting from true means a lock made only of "*" parts always passes.
                        ok = true;            // --- first assume soft lock
                        for (int i = 0; i < strVals.Length; i++)
                        {
                            if (strVals[i] != "*")
                            {
                                long val = 0;
                                long.TryParse(strVals[i], out val);
                                if (vals[i] > val)
                                {
                                    ok = false;
                                    message = "The current version (" + V3sCore.Version.ToString() + ") is greater that the version supported by your license.";
                                    break;
                                }
                                
                            }
                        }
                        break;
                }


                // --- Apply Conditional
                    if (lck.Condition == LockCondition.CanBe)
                    {
                        if (ok)
                        {
                            cond_cbe_ok++;
                        }
                    }
                    else if (lck.Condition == LockCondition.MustBe)
                    {
                        if (ok)
                        {
                            continue;
                        }
                        else
                        {
                            _messages.Add(message);
                            return false;
                        }
                    }
                    else if (lck.Condition == LockCondition.MustNotBe)
                    {
                        if (ok)
                        {
                            _messages.Add(message);
                            return false;
                        }
                        else
                        {
                            continue;
                        }
                    }
                   
 
            }

            // --- Check for 'Condition=BeCan' locks
            if (cond_lockscount > 0 && cond_cbe_ok == 0)
            {
                _messages.Add("None of the provided 'Lock' options has been fulfilled.");
                return false;
            }
            // The success line stays in _messages, so ErrorMessages is not empty even for a valid
            // license.
            _messages.Add("License is valid till " + Data.ExpirationDate.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + " (" + ExpiresInDays + " days remaining)");
            return true;

        }

        /// <summary>
        /// For trial types, a registry record keeps the latest trial expiry and a count: a trial
        /// passes if its expiry is not later than the recorded one, as the first extension (count 1
        /// becomes 2), or with count 2 once the recorded expiry is more than 180 days in the past.
        /// Paid licenses delete both trial records, and other types pass.
        /// </summary>
        private bool CheckTrialRegistryEntry()
        {
            // --- Trial Licenses NEED a manual installation via GUI-Dialog
            if (Authentic && !Expired)
            {
                // --- For Trial-licenses only
                if (Data.IsTrialLicense)
                {
                    // --- Check for existance of Registry key
                    TrialRegistryEntry reg = new TrialRegistryEntry(V3sConstants.Registry["KeyNameTrial"]);
                    // A missing record is created from this license, so the date comparison below
                    // then passes because both dates are equal.
                    if (!reg.KeyExists)
                    {
                        // --- Key does not exist -> Create it

                        reg.ExpirationDate = Data.ExpirationDate;
                        reg.TrialsCount = 1; // --- First Trial install
                        reg.WriteKey();
                    }

                    // --- If the stored license is LARGER than the new one, there's a problem with multiple installs.
                    if (reg.ExpirationDate >= Data.ExpirationDate)
                    {
                        return true;
                    }
                    else
                    {
                        // --- Read-outs are different -> Update expiration date, but only if this is the FIRST trial license update
                        if (reg.TrialsCount == 1)
                        {
                            // --- update the expiration date and remember the first update
                            reg.ExpirationDate = Data.ExpirationDate;
                            reg.TrialsCount = 2;
                            reg.WriteKey();

                            return true;
                        }
                        else if (reg.TrialsCount == 2 && reg.ExpirationDate < DateTime.Now - new TimeSpan(180, 0, 0, 0))
                        {
                            // --- update the expiration date, but override the 'trials count'
                            reg.ExpirationDate = Data.ExpirationDate;

                            reg.WriteKey();

                            return true;
                        }
                        // --- In all other cases fail the Trial install
                        _messages.Clear();
                        _messages.Add("Your last trial-license expired on " + reg.ExpirationDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ". You have to wait 180 days before you can install another trial-license. Please obtain a Professional/Private/Ultimate license.");
                        return false;
                    }
                }
                else if (Data.IsPaidLicense)
                {
                    // --- If a paid license was installed, DELETE eventually installed trials
                    new TrialRegistryEntry(V3sConstants.Registry["KeyNameTrial"]).DeleteKey();
                    new TrialRegistryEntry(V3sConstants.Registry["KeyNameIncludedTrial"]).DeleteKey();
                }
                // --- Others: always valid.
                return true;

            }
            return false;
        }

        /// <summary>
        /// Any exception from deserialization counts as a format error and leaves Data at the
        /// default set in Update.
        /// </summary>
        private bool ParseLicense(string data)
        {
            LicenseInfo licenseInfo;
            try
            {
                licenseInfo = Utils.FromXml<LicenseInfo>(data);
            }
            catch
            {
                _messages.Add("License file has invalid format. License data could not be parsed.");
                return false;
            }
            Data = licenseInfo;
            return true;
        }

        /// <summary>
        /// Included trials skip RSA by using the fixed token; all other licenses are verified as
        /// SHA-1 RSA signatures over the UTF-8 bytes of the XML, trying several whitespace
        /// normalizations in order and accepting the first one that verifies, so a license still
        /// passes after its line endings or indentation changed in transit.
        /// </summary>
        private bool AuthenticateLicense(string data, string signature)
        {

            if (Origin == LicenseOrigin.IncludedTrial && Data.Type == LicenseType.IncludedTrial && signature == TrialSignature)
            {
                Authentic = true;
                return true;
            }
            using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
            {
                Authentic = false;
                try
                {
                    // --- Various attempts to generate a hash and verify it against the provided signature.
                    List<Func<string, string>> del = new List<Func<string, string>>();
                    del.Add(m => m); // Action 1: nothing - apply unmodified text
                    // Blank lines are dropped and line endings become CRLF; the following variants
                    // differ in trimming each line and in using LF or no separator at all.
                    del.Add(m => RemoveEmptyLines(m).Replace("\r\n", "\n").Replace("\n", "\r\n"));  // Action 2: remove Empty Lines
                    del.Add(m => RemoveEmptyLines(m, true).Replace("\r\n", "\n").Replace("\n", "\r\n"));
                    del.Add(m => RemoveEmptyLines(m).Replace("\r\n", "\n"));
                    del.Add(m => RemoveEmptyLines(m).Replace("\r\n", "").Replace("\n", ""));
                    del.Add(m => RemoveEmptyLines(m, true, true).Replace("\r\n", "").Replace("\n", ""));
                    del.Add(m => RemoveEmptyLines(m, true, true).Replace("\r\n", "\n"));
                    // Removes every tab, line break and space, including those inside element
                    // values.
                    del.Add(m => m.RemoveChars("\t\r\n "));

                    // --- Init RSA with Public key
                    RSA.FromXmlString(PublicKeyStr);
                    // Invalid Base64 throws a FormatException, which the catch below reports as an
                    // authentication exception.
                    byte[] Signature = System.Convert.FromBase64String(signature);

                    foreach (var item in del)
                    { 

                        // This local shadows the Data property and holds the transformed text that
                        // is hashed.
                        var Data = item(data);
                        // ---1. Hash the data
                        byte[] Bytes = Encoding.UTF8.GetBytes(Data);


                        if (RSA.VerifyData(Bytes, new SHA1CryptoServiceProvider(), Signature))
                        {
                            Authentic = true;
                            return true;
                        }
                    
                    }
                    Authentic = false;
                    _messages.Add("The license's signature is invalid.");
                }
                catch (Exception)
                {
                    _messages.Add("License authentication failed with an exception.");
                }
                finally
                {
                    // Keeps the temporary key from being persisted in the machine's key container.
                    RSA.PersistKeyInCsp = false;
                }
            }
            return false;
        }

        /// <summary>
        /// Splits on '\r' and '\n' separately, so "a\r\nb" gives "a", "" and "b"; whitespace-only
        /// pieces are dropped and the rest joined with CRLF. Aggregate without a seed throws on
        /// all-blank input, which SplitLicenseData prevents by requiring non-empty trimmed XML.
        /// </summary>
        private string RemoveEmptyLines(string val, bool trimEnd = false, bool trimStart = false)
        {
            
            return val.Split(new [] { '\n','\r' }).ToList().Where(m => m.Trim().Length > 0).Select(m =>
            {
                string ret = m;
                if (trimEnd)
                    ret = ret.TrimEnd();
                if (trimStart)
                    ret = ret.TrimStart();
                return ret;
            }).Aggregate((result, nextVal) => result + "\r\n" + nextVal);
        }

        /// <summary>
        /// Text before the first marker becomes the trimmed XML, and everything after it loses all
        /// whitespace to form the Base64 signature; both parts must be non-empty or the license is
        /// reported as having no signature.
        /// </summary>
        private bool SplitLicenseData(string lic, out string xmlData, out string signature)
        {
            xmlData = "";
            signature = "";

            if (string.IsNullOrEmpty(lic))
            {
                _messages.Add("No license found. Please provide a valid license.");
                return false;
            }

            int signPos = lic.IndexOf(SignatureToken);
            if (signPos >= 0)
            {
                xmlData = lic.Substring(0, signPos).Trim(' ', '\n', '\r', '\t');
                signPos += SignatureToken.Length;
                signature = lic.Substring(signPos).RemoveChars("\t\r\n ");
                if (xmlData.Length > 0 && signature.Length > 0)
                {
                    return true;
                }
            }

            _messages.Add("License has invalid format. No signature found.");

            return false;
        }
        #endregion
    }

    /// <summary>
    /// As a struct, copies of LicenseInfo are independent values, but copies still share the same
    /// Locks list instance.
    /// </summary>
    [Serializable()]
    public struct LicenseInfo
    {
        public DateTime ExpirationDate { get; set; }

        public LicenseType Type { get; set; }

        /// <summary>
        /// Covers both downloaded and included trials, so both go through the trial registry check.
        /// </summary>
        public bool IsTrialLicense
        {
            get
            {
                return Type == LicenseType.Trial || Type==LicenseType.IncludedTrial;
            }
        }

        public bool IsTestLicense
        {
            get
            {
                return Type == LicenseType.Test;
            }
        }

        public bool IsBetaLicense
        {
            get
            {
                return Type == LicenseType.Beta;
            }
        }

        public bool IsPaidLicense
        {
            get
            {
                return Type == LicenseType.Professional || Type == LicenseType.Ultimate || Type==LicenseType.Private;
            }
        }

        public DateTime DateIssued { get; set; }
    
        private string _serial;
        public string SerialNumber
        {
            get { return _serial; }
            // Trim would throw on a null value, so a serial must be supplied when assigning.
            set { _serial = value.Trim(); }
        }

        public SerialNumber SerialNumberClass
        {
            // Builds a new SerialNumber from the current text at each read.
            get { return new SerialNumber(this.SerialNumber); }
        }

        public ContactInfo Contact { get; set; }

        public List<LockInfo> Locks { get; set; }

        public LicenseFeatures Features { get; set; }

        

        public LicenseInfo(LicenseOrigin origin, DateTime expires, DateTime issued, LicenseType type, string serial, ContactInfo contact, LicenseFeatures features=LicenseFeatures.None, List<LockInfo> locks = null)
        {
            // Assigning this first gives all fields their defaults so the auto-property setters
            // below may be called inside the struct constructor.
            this = new LicenseInfo();
            Locks = new List<LockInfo>();
            ExpirationDate = expires;
            DateIssued = issued;
            this.SerialNumber = serial;
            Contact = contact;
            Features = features;
            Type = type;
            if (locks != null)
                Locks = new List<LockInfo>(locks);
        }

        public void AddLock(LockInfo new_lock)
        {
 
            // Contains uses LockInfo equality, so an equal lock is not added twice.
            if (!(this.Locks.Contains(new_lock)))
            {
                Locks.Add(new_lock);

            }
        }

        public void AddFeature(LicenseFeatures feature)
        {
            // Bitwise OR adds the flag and keeps those already set.
            Features |= feature;
        }

    }


}
