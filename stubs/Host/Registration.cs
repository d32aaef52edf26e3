// Stand-in for the registration that installing a package does: its registration attributes
// write their keys below the IDE's registry root in the current user's hive, where the shell and
// the language services read them.
using System;
using System.IO;
using Microsoft.VisualStudio.Shell;
using Microsoft.Win32;

namespace V3sHost
{
    public class PackageRegistration : RegistrationAttribute.RegistrationContext
    {
        public const string Root = @"Software\Microsoft\VisualStudio\17.0";

        private PackageRegistration(Type package) { ComponentType = package; }

        /// <summary>
        /// Applies every registration attribute of the package type.
        /// </summary>
        public static void Register(Type package)
        {
            var context = new PackageRegistration(package);
            foreach (RegistrationAttribute attribute in package.GetCustomAttributes(typeof(RegistrationAttribute), true))
                attribute.Register(context);
        }

        public override string ComponentPath => Path.GetDirectoryName(ComponentType.Assembly.Location);
        public override Type ComponentType { get; }
        public override string InprocServerPath => ComponentType.Assembly.Location;
        public override string CodeBase => ComponentType.Assembly.Location;
        public override string RootFolder => AppDomain.CurrentDomain.BaseDirectory;
        public override RegistrationMethod RegistrationMethod => RegistrationMethod.CodeBase;
        /// <summary>
        /// Whatever the registration attributes log is thrown away here.
        /// </summary>
        public override TextWriter Log => TextWriter.Null;
        public override RegistrationAttribute.Key CreateKey(string name) => new HiveKey(Registry.CurrentUser.CreateSubKey(Root + "\\" + name));
        public override void RemoveKey(string name) => Registry.CurrentUser.DeleteSubKeyTree(Root + "\\" + name, false);
        public override void RemoveValue(string keyname, string valuename) => Registry.CurrentUser.OpenSubKey(Root + "\\" + keyname, true)?.DeleteValue(valuename, false);
        /// <summary>
        /// This body does nothing, so a key whose values and subkeys were all removed stays in the
        /// hive instead of being deleted.
        /// </summary>
        public override void RemoveKeyIfEmpty(string name) { }
        public override string EscapePath(string str) => str;

        private class HiveKey : RegistrationAttribute.Key
        {
            private readonly RegistryKey _key;
            public HiveKey(RegistryKey key) { _key = key; }
            public override void Close() => _key.Close();
            public override RegistrationAttribute.Key CreateSubkey(string name) => new HiveKey(_key.CreateSubKey(name));
            public override void SetValue(string valueName, object value) => _key.SetValue(valueName ?? "", value is int || value is string ? value : Convert.ToString(value));
        }
    }
}
