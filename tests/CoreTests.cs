/*
 * Checks the package's core services inside the shared host. It covers settings written to and
 * read back from the host's settings file, binding of opened VHDL and Verilog documents to their
 * language services and scope trees, and two main-menu commands. It also covers block comment and
 * uncomment with their undo steps, and recolorize work deferred until idle time. Each test
 * marshals calls that touch the static V3sCore onto the UI thread through Host.Ui.Invoke, and puts
 * back in a finally block whatever it changed, because every class in the "Host" collection shares
 * one host and one V3sCore.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia;
using PrinoRia.ProjectPackage.Preferences;
using V3sHost;
using Xunit;

namespace Tests
{
    [Collection("Host")]
    public class CoreTests
    {
        /// <summary>
        /// Set once by xUnit from the collection fixture; every test in the class reaches the host
        /// through it.
        /// </summary>
        private readonly HostFixture _f;
        public CoreTests(HostFixture f) { _f = f; }

        private VsHost Host => _f.Host;

        /// <summary>
        /// The value of a setting as a new run reads it: through a new settings manager over the
        /// host's settings file.
        /// </summary>
        private static string Stored(string name)
        {
            // A fresh SettingsManager over the same file shows what was actually written, not what
            // V3sCore.Settings holds in memory.
            new SettingsManager(Path.Combine(V3sConstants.RoamingFolder, "HostSettings.txt")).GetWritableSettingsStore(0, out IVsWritableSettingsStore store);
            // Values come back as strings, so a bool is read as "True" or "False".
            store.GetString("V3sSettings", name, out string value);
            return value;
        }

        [Fact]
        public void ChangedSettingIsReadBackInANewRunAndDefaultsRestoreIt()
        {
            // The undo point taken here is what UndoChanges in the finally block returns to, even
            // when an assertion below fails.
            Host.Ui.Invoke(() => V3sCore.Settings.CreateUndoPoint());
            try
            {
                Host.Ui.Invoke(() =>
                {
                    V3sCore.Settings.General.SmartIndentation = false;
                    // Without SaveToStore the file would keep the old value and Stored would not
                    // see the change.
                    V3sCore.Settings.SaveToStore();
                });
                Assert.Equal("False", Stored("SmartIndentation"));
                // A newly constructed V3sSettings reads the saved value, which is what a new run
                // would see.
                Assert.False(Host.Ui.Invoke(() => new V3sSettings().General.SmartIndentation));

                Host.Ui.Invoke(() =>
                {
                    // LoadDefauls resets only the in-memory settings; the file follows after
                    // SaveToStore, which the "True" read back below confirms.
                    V3sCore.Settings.LoadDefauls();
                    V3sCore.Settings.SaveToStore();
                });
                Assert.True(Host.Ui.Invoke(() => V3sCore.Settings.General.SmartIndentation));
                Assert.Equal("True", Stored("SmartIndentation"));
            }
            finally
            {
                // Undo, then drop the undo point, then save, so both memory and file end with the
                // values the test started from.
                Host.Ui.Invoke(() =>
                {
                    V3sCore.Settings.UndoChanges();
                    V3sCore.Settings.DiscardUndoPoint();
                    V3sCore.Settings.SaveToStore();
                });
            }
        }

        [Fact]
        public void DocumentsAreBoundToTheirLanguageServiceAndTheirScopeIsDroppedOnClose()
        {
            var dir = HostFixture.Files(("bind.vhd", "entity bind is\nend entity bind;\n"), ("bind.v", "module bind;\nendmodule\n"));
            // Each tuple gives the file, the language service type expected for it, and the class
            // names of its source and view filter.
            foreach (var (file, service, source, filter) in new[]
            {
                ("bind.vhd", typeof(VhdlLanguageService), "VhdlSource", "VhdlViewFilter"),
                ("bind.v", typeof(VerilogLanguageService), "VerilogSource", "VerilogViewFilter"),
            })
            {
                var path = Path.Combine(dir, file);
                var doc = Host.Ide.Open(path);
                // The checks below expect the binding, the source and the scope tree to exist once
                // Settle has returned.
                Host.Ide.Settle();
                Assert.IsType(service, doc.LanguageService);
                Assert.Equal(source, Host.Ui.Invoke(() => doc.LanguageService.GetSource(doc.View.View)?.GetType().Name));
                Assert.Contains(filter, doc.View.Filters.Select(x => x.GetType().Name));
                Assert.True(V3sCore.ScopeTreeManager.TryGetFile(path, out _));

                Host.Ide.Close(doc);
                // After Close the language service gives no source for the buffer's lines, and the
                // scope tree manager no longer knows the path.
                Assert.Null(Host.Ui.Invoke(() => doc.LanguageService.GetSource(doc.Buffer.Lines)));
                Assert.False(V3sCore.ScopeTreeManager.TryGetFile(path, out _));
            }
        }

        [Fact]
        public void MainMenuIsVisibleAndHelpOpensTheDocumentationOfItsTopic()
        {
            // The state string begins with the command's flags, so StartsWith checks visibility
            // and enablement alone.
            Assert.StartsWith("visible, enabled", Verbs.MenuCommandState(Host, 0x100));
            Assert.Equal(VSConstants.S_OK, Verbs.ExecMenuCommand(Host, 0x74));
            // The host records each URL the browser is asked to open; the last one must be the
            // documentation link with the topic query.
            Assert.Equal(WebHelper.LinkCollection.Documentation + "?topic=" + WebHelper.Doc.All, Host.Browser.Opened.Last());
        }

        [Fact]
        public void VerilogToggleFlipsTheSettingAndItsCheckMark()
        {
            // The shared settings may hold either value, so the test compares against before
            // rather than a fixed true or false.
            bool before = Host.Ui.Invoke(() => V3sCore.Settings.General.EnableSystemVerilog);
            try
            {
                Verbs.ExecMenuCommand(Host, 0x75);
                Assert.Equal(!before, Host.Ui.Invoke(() => V3sCore.Settings.General.EnableSystemVerilog));
                // The check mark is read from the command state text and must agree with the
                // setting after each execution.
                Assert.Equal(!before, Verbs.MenuCommandState(Host, 0x75).Contains("checked"));
                Verbs.ExecMenuCommand(Host, 0x75);
                Assert.Equal(before, Verbs.MenuCommandState(Host, 0x75).Contains("checked"));
            }
            finally
            {
                // Setting the value directly restores it even when an assertion stopped the test
                // before the second execution.
                Host.Ui.Invoke(() => V3sCore.Settings.General.EnableSystemVerilog = before);
            }
        }

        [Fact]
        public void CommentAndUncommentASelectionInOneUndoStepEach()
        {
            const string vhdl = "entity c is\nend entity c;\narchitecture rtl of c is\n\tsignal s : bit;\n\tsignal t : bit;\nbegin\nend architecture rtl;\n";
            const string verilog = "module c;\n\twire s;\n\twire t;\nendmodule\n";
            var dir = HostFixture.Files(("c.vhd", vhdl), ("c.v", verilog));
            foreach (var (file, text, first, prefix) in new[] { ("c.vhd", vhdl, 3, "--"), ("c.v", verilog, 1, "//") })
            {
                var doc = Host.Ide.Open(Path.Combine(dir, file));
                try
                {
                    Host.Ui.Invoke(() =>
                    {
                        // The selection runs from column 0 of the first line to the end of the
                        // second, that line's length being its end column.
                        doc.View.SetSelection(first, 0, first + 1, doc.Buffer.GetLine(first + 1).Length);
                        doc.View.Exec(VSConstants.VSStd2K, (uint)VSConstants.VSStd2KCmdID.COMMENT_BLOCK);
                    });
                    Assert.All(new[] { first, first + 1 }, l => Assert.StartsWith(prefix, doc.Buffer.GetLine(l).Trim()));
                    // Commenting both lines is a single undo step, not one per line.
                    Assert.Single(doc.Buffer.UndoSteps);

                    Host.Ui.Invoke(() =>
                    {
                        doc.View.SetSelection(first, 0, first + 1, doc.Buffer.GetLine(first + 1).Length);
                        doc.View.Exec(VSConstants.VSStd2K, (uint)VSConstants.VSStd2KCmdID.UNCOMMENT_BLOCK);
                    });
                    // Uncommenting restores the text exactly and adds the second step; undoing
                    // that step brings the comment prefixes back.
                    Assert.Equal(text, doc.Buffer.Text);
                    Assert.Equal(2, doc.Buffer.UndoSteps.Count);
                    doc.Buffer.Undo();
                    Assert.All(new[] { first, first + 1 }, l => Assert.StartsWith(prefix, doc.Buffer.GetLine(l).Trim()));
                }
                finally
                {
                    Host.Ide.Close(doc);
                }
            }
        }

        [Fact]
        public void IdleTimeRunsTheWorkScheduledOnTheMainThread()
        {
            var doc = Host.Ide.Open(Path.Combine(HostFixture.Files(("idle.vhd", "entity idle is\nend entity idle;\n")), "idle.vhd"));
            try
            {
                Host.Ide.Settle();
                // The count is taken after Settle, so requests made while the file was opening are
                // not counted.
                int before = doc.Buffer.RecolorizeRequests;
                Host.Ui.Invoke(() => ((V3sLanguageService)doc.LanguageService).ScheduleRecolorize((V3sSource)doc.LanguageService.GetSource(doc.View.View)));
                // Scheduling requests nothing at once; only Idle runs the scheduled work, adding
                // exactly one request.
                Assert.Equal(before, doc.Buffer.RecolorizeRequests);
                Host.Ide.Idle();
                Assert.Equal(before + 1, doc.Buffer.RecolorizeRequests);
            }
            finally
            {
                Host.Ide.Close(doc);
            }
        }
    }
}
