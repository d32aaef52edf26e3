using System.ComponentModel.Design;
using Dravotro.Common;
using Xunit;

namespace Tests
{
    [Collection("Host")]
    public class PackageTests
    {
        private readonly HostFixture _f;
        public PackageTests(HostFixture f) { _f = f; }

        [Fact]
        public void PackageLoadRegistersServicesAndReadsSettings()
        {
            var host = _f.Host;
            Assert.Single(host.Registrations.EditorFactories);
            Assert.NotNull(V3sCore.Lang.Vhdl.LangService);
            Assert.NotNull(V3sCore.Lang.Verilog.LangService);
            Assert.NotNull(host.MenuCommands.FindCommand(new CommandID(V3sGuids.GuidV3sMenuCommands, 0x70)));
            Assert.NotNull(V3sCore.Settings);
            Assert.True(V3sCore.License.Valid);
            Assert.Equal(30, V3sCore.License.ExpiresInDays);
        }
    }
}
