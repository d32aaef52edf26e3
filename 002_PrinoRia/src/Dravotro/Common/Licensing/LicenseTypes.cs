using System;
using System.ComponentModel;

namespace Dravotro.Common.Licensing
{
    public enum LicenseType
    {
        Trial,
        IncludedTrial,
        Test,
        Beta,
        Professional,
        Educational,
        Student,
        Ultimate,
        Private
    }

    [Flags]
    public enum LicenseFeatures
    {
        None = 0,
        VdhlSupport = 1,
        VerilogSupport = 2,
        All = VdhlSupport | VerilogSupport
    }

    /// <summary>
    /// Where a licence was read from. Stored by name in the settings.
    /// </summary>
    public enum LicenseOrigin
    {
        None,
        ExternalFile,
        InternalFile,
        Registry,
        IncludedTrial
    }

    public enum LockOption
    {
        [Description("None")]
        None,
        [Description("Version")]
        Version,
        [Description("Beta version")]
        BetaVersion,
        [Description("E-mail address")]
        EmailAddress,
        [Description("HDD serial")]
        HddSerial,
        [Description("Login name")]
        LoginName,
        [Description("MAC address")]
        MacAddress
    }

    public enum LockCondition
    {
        [Description("must be")]
        MustBe,
        [Description("can be")]
        CanBe,
        [Description("must not be")]
        MustNotBe
    }

    /// <summary>
    /// A serial number: one letter for the licence type followed by a running id, e.g.
    /// "P1234567".
    /// </summary>
    public class SerialNumber
    {
        private static readonly string TypeChars = "TIXBPESUV";

        public string Serial { get; }

        public string RunningID => Serial.Length > 1 ? Serial.Substring(1) : "";

        public SerialNumber(string serial)
        {
            Serial = serial ?? "";
        }

        /// <summary>
        /// Makes a new serial for the type; the running id comes from the current time.
        /// </summary>
        public SerialNumber(LicenseType type)
        {
            Serial = TypeChars[(int)type] + (DateTime.Now.Ticks / TimeSpan.TicksPerSecond % 10000000).ToString("D7");
        }

        public string TypeChar()
        {
            return Serial.Length > 0 ? Serial.Substring(0, 1) : "";
        }
    }
}
