// The Visual Studio stand-in that all tests share: the package's core is static, so one host loads
// the package once for the whole run, and the tests run one after another.
using System.IO;
using Dravotro.Common;
using V3sHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }

    public class HostFixture
    {
        public VsHost Host { get; }

        public HostFixture()
        {
            Host = new VsHost(Path.Combine(V3sConstants.RoamingFolder, "HostSettings.txt"));
            Host.LoadPackages();
        }

        /// <summary>
        /// Writes the files into a new folder and returns the folder.
        /// </summary>
        public static string Files(params (string name, string text)[] files)
        {
            var dir = Path.Combine(Path.GetTempPath(), "v3s-" + Path.GetRandomFileName());
            foreach (var f in files)
            {
                var path = Path.Combine(dir, f.name);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, f.text);
            }
            return dir;
        }
    }
}
