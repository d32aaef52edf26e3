/*
 * Tests of the package's core classes, run in the shared Host collection: the included trial
 * licence and its features, refusal of an unsigned licence file and of an expired trial, the log
 * file, and the progress window. The trial test changes the registry entry that the other licence
 * tests read, so it restores that entry afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dravotro.Common;
using Dravotro.Common.Licensing;
using PrinoRia.ProjectPackage.ProgressWindow;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit gives the tests of one collection a single HostFixture and runs them one at a time, so
    /// the registry and forms they touch are not shared with tests running in parallel.
    /// </summary>
    [Collection("Host")]
    public class CoreClassesTests
    {
        private readonly HostFixture _f;
        public CoreClassesTests(HostFixture f) { _f = f; }

        [Fact]
        public void IncludedTrialStartsWithAllFeatures()
        {
            Assert.Equal(LicenseType.IncludedTrial, V3sCore.License.Data.Type);
            Assert.True(V3sCore.License.SupportsFeature(LicenseFeatures.All));
            Assert.InRange(V3sCore.License.ExpiresInDays, 30, 31);
        }

        [Fact]
        public void LicenseFileWithoutValidSignatureIsRefused()
        {
            var path = Path.Combine(HostFixture.Files(), "license.lic");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            new LicenseCreator(path);
            var license = new License(LicenseOrigin.ExternalFile, path);
            Assert.False(license.Authentic);
            Assert.False(license.Valid);
            Assert.NotEmpty(license.ErrorMessages);
        }

        [Fact]
        public void ExpiredTrialIsRefused()
        {
            var entry = new IncludedTrialRegistryEntry(V3sConstants.Registry["KeyNameIncludedTrial"]);
            // Keeps the entry's current dates so the finally block can put them back; without
            // that, later tests would find the trial expired.
            var (expires, created) = (entry.ExpirationDate, entry.CreationDate);
            try
            {
                // Created 40 days ago and expired 9 days ago, so the trial is past its end.
                entry.CreationDate = DateTime.Now.AddDays(-40);
                entry.ExpirationDate = DateTime.Now.AddDays(-9);
                entry.WriteKey();
                var license = new License(LicenseOrigin.IncludedTrial, "");
                Assert.True(license.Expired);
                Assert.False(license.Valid);
            }
            finally
            {
                entry.CreationDate = created;
                entry.ExpirationDate = expires;
                entry.WriteKey();
            }
            // Checks that the restored entry makes the trial valid again.
            Assert.True(new License(LicenseOrigin.IncludedTrial, "").Valid);
        }

        [Fact]
        public void LogWritesToItsFile()
        {
            var text = "log line " + Guid.NewGuid();
            V3sCore.Log.WriteError(text);
            var file = Path.Combine(V3sConstants.RoamingFolder, "V3sLog.txt");
            Assert.Contains(text, File.ReadAllText(file));
        }

        [Fact]
        public void ProgressWindowShowsTextAndProgress()
        {
            Utils.ProgressWindow.Show("Parsing files");
            Utils.ProgressWindow.SetProgress(60);
            FormProgress form = null;
            // The window may not exist yet when Show returns, so this polls up to 100 times, 50 ms
            // apart, about 5 seconds in all.
            for (int i = 0; i < 100 && form == null; i++)
            {
                Thread.Sleep(50);
                form = Application.OpenForms.OfType<FormProgress>().FirstOrDefault();
            }
            Assert.NotNull(form);
            ProgressBar bar = null;
            // The bar is null on the first pass, so the loop always runs at least once; it is read
            // through Invoke on the form's own thread.
            for (int i = 0; i < 100 && bar?.Value != 60; i++)
            {
                Thread.Sleep(50);
                bar = (ProgressBar)form.Invoke(new Func<object>(() => form.Controls.Find("pbProgress", true).Single()));
            }
            Assert.Equal(60, bar.Value);
            Assert.Equal("Parsing files", form.Invoke(new Func<object>(() => form.Controls.Find("lblText", true).Single().Text)));
            Utils.ProgressWindow.Close();
            Assert.True(form.IsDisposed || !form.Visible);
        }
    }
}
