/*
 * Checks what loading the package leaves in the shared host: one registered editor factory, a menu
 * command, settings, and a license that is valid for 30 more days. It then checks that forcing the
 * package to load starts both language services and writes snippet, snippet-index and
 * standard-library files into the roaming folder. It also checks that the VHDL service exposes one
 * colourable item per colour-table entry.
 */
using System.ComponentModel.Design;
using System.IO;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Host collection gives both tests one shared fixture, so package state such as
    /// V3sCore.Settings is the same object that the other test classes in that collection see and
    /// change.
    /// </summary>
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
            Assert.NotNull(host.MenuCommands.FindCommand(new CommandID(V3sGuids.GuidV3sMenuCommands, 0x70)));
            Assert.NotNull(V3sCore.Settings);
            Assert.True(V3sCore.License.Valid);
            Assert.Equal(30, V3sCore.License.ExpiresInDays);
        }
    
        [Fact]
        public void LanguageServiceStartWritesDataFilesAndNamesColours()
        {
            // ForceLoad runs on the UI thread through Host.Ui; only after it are the language
            // services and data files expected to exist.
            _f.Host.Ui.Invoke(() => V3sCore.Package.ForceLoad());
            Assert.NotNull(V3sCore.Lang.Vhdl.LangService);
            Assert.NotNull(V3sCore.Lang.Verilog.LangService);
            Assert.Contains("<CodeSnippet", File.ReadAllText(Path.Combine(V3sConstants.RoamingFolder, "VhdlProcess.snippet")));
            Assert.Contains(V3sConstants.RoamingFolder, File.ReadAllText(Path.Combine(V3sConstants.RoamingFolder, "VhdlSnippetIndex.xml")));
            Assert.Contains("package std_logic_1164", File.ReadAllText(Path.Combine(V3sConstants.RoamingFolder, "std_logic_1164.vhd")).ToLowerInvariant());
            Assert.NotEmpty(V3sCore.Settings.ColorTable);
            // The colourable-item queries also run on the UI thread. The item count must equal the
            // colour table's size, and item 1 must have a non-empty display name.
            _f.Host.Ui.Invoke(() =>
            {
                ((IVsProvideColorableItems)V3sCore.Lang.Vhdl.LangService).GetItemCount(out int count);
                Assert.Equal(V3sCore.Settings.ColorTable.Count, count);
                ((IVsProvideColorableItems)V3sCore.Lang.Vhdl.LangService).GetColorableItem(1, out IVsColorableItem item);
                item.GetDisplayName(out string name);
                Assert.False(string.IsNullOrEmpty(name));
            });
        }
    }
}
