/*
 * Splash window that shows a web page and can hold the user for a countdown. The constructor picks
 * the page URL from the update flag and the license state. If a timeout is given, it starts a
 * one-second timer that counts down on the close button. Window_Closing cancels any close while
 * that button is disabled, so the countdown cannot be skipped. Only the splash and release-notes
 * pages stay in the embedded browser.
 */
#pragma warning disable 1591

namespace PrinoRia.ProjectPackage
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using System.ComponentModel;
    using WinForms = System.Windows.Forms;

    public partial class SplashScreen : Window
    {
        // Constructor
        public SplashScreen(int timeout, bool updated)
        {
            InitializeComponent();

            _splashTimer = timeout;

            // With a timeout of 0 or less no timer starts, and this constructor leaves the close
            // button as it is.
            if (_splashTimer > 0)
            {
                btnClose.IsEnabled = false;
                // The "#0" format prints whole seconds, so a timeout of 5 gives "Wait for 5s...".
                btnClose.Content = "Wait for " + _splashTimer.ToString("#0") + "s...";

                _timer.Interval = 1000;         // 1 second.
                _timer.Enabled = true;
                _timer.Tick += new EventHandler(this.OnTimerTick);
            }

            string url;

            if (updated)
            {
                url = Dravotro.Common.WebHelper.GetUpdatedUrl();
            }
            else if (Dravotro.Common.V3sCore.License.ExpiresInDays < 20 || Dravotro.Common.V3sCore.License.Data.IsTrialLicense)
            {
                // A license that expires in fewer than 20 days, or any trial license, passes its
                // real day count, for example 12.
                url = Dravotro.Common.WebHelper.GetSplashUrl(Dravotro.Common.V3sCore.License.ExpiresInDays);
            }
            else
            {
                // Every other license passes int.MinValue instead of a day count.
                url = Dravotro.Common.WebHelper.GetSplashUrl(int.MinValue);
            }

            // Uri(string) throws if the returned string is not an absolute URI.
            webMain.Source = new Uri(url);
        }

        // Display timeout.
        private WinForms.Timer _timer = new WinForms.Timer();

        private int _splashTimer;
       
        /// <summary>
        /// For a timeout of 3, the ticks show 2, then 1, then enable "Close" on the third tick.
        /// </summary>
        private void OnTimerTick(Object sender, EventArgs args)
        {
            // Keep counting.
            _splashTimer--;

            if (_splashTimer > 0)
            {
                btnClose.Content = "Wait for " + _splashTimer.ToString("#0") + "s...";
            }
            else
            {
                btnClose.IsEnabled = true;
                btnClose.Content = "Close";
                // Turning the timer off stops further ticks, so the counter does not go below
                // zero.
                _timer.Enabled = false;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnHomepage_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start hands the link to the shell, which opens it outside this window.
            System.Diagnostics.Process.Start(Dravotro.Common.WebHelper.LinkCollection.License);
        }

        private void webMain_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            string uriString = e.Uri.ToString();

            // Any other URL, such as a link clicked on the page, is cancelled here and opened by
            // the shell through Process.Start.
            if (!uriString.Contains("_splash.php") && !uriString.Contains("_release_notes.php"))
            {
                // Navigating to a different URL - cancel inline navigation and open the URL in the browser.
                e.Cancel = true;
                System.Diagnostics.Process.Start(e.Uri.ToString());
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The button's enabled state is the only "countdown finished" flag, so the title bar
            // close and Alt+F4 are blocked until the countdown ends.
            if (!btnClose.IsEnabled)
            {
                e.Cancel = true;
            }
        }
    }

}
#pragma warning restore 1591
