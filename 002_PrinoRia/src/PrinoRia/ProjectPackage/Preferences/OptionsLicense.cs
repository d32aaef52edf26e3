using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dravotro.Common;
using Dravotro.Common.Licensing;

namespace PrinoRia.ProjectPackage.Preferences
{
    /// <summary>
    /// Preferences page of the licence: shows the licence in force (V3sCore.License) and lets
    /// the user choose a licence file. The file is checked by License itself; only a valid
    /// licence is taken into the settings and put in force.
    /// </summary>
    public partial class OptionsLicense : UserControl
    {
        public OptionsLicense()
        {
            InitializeComponent();
            txtLicenseFile.Text = V3sCore.Settings.License.FilePath;
            UpdateGui();
        }

        /// <summary>
        /// Shows the licence in force with its messages. The data of a licence that could not be
        /// authenticated means nothing and is not shown.
        /// </summary>
        private void UpdateGui()
        {
            License license = V3sCore.License;
            bool authentic = license.Authentic;
            lblType.Text = authentic ? license.Data.Type.ToString() : "-";
            lblSerial.Text = authentic ? license.Data.SerialNumber : "-";
            lblExpires.Text = authentic ? license.Data.ExpirationDate.ToShortDateString() + (license.Expired ? " (expired)" : " (" + license.ExpiresInDays + " days left)") : "-";
            lblFeatures.Text = authentic ? GetFeatureNames(license.Data.Features) : "-";
            lblOrigin.Text = license.Origin.ToString();
            lblStatus.Text = license.Valid ? "Valid" : "Not valid";
            txtMessages.Text = license.ErrorMessageStr;
        }

        private static string GetFeatureNames(LicenseFeatures features)
        {
            var names = new List<string>();
            if (features.HasFlag(LicenseFeatures.VdhlSupport))
                names.Add("VHDL");
            if (features.HasFlag(LicenseFeatures.VerilogSupport))
                names.Add("Verilog/SystemVerilog");
            return names.Count > 0 ? string.Join(", ", names) : "none";
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = "Choose a V3S License File";
                dlg.Filter = "All Files (*.*)|*.*";
                dlg.FileName = txtLicenseFile.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    txtLicenseFile.Text = dlg.FileName;
                }
            }
        }

        /// <summary>
        /// Checks the chosen file as an external licence file. A valid licence is stored in the
        /// settings and put in force; otherwise the licence in force stays and the messages of
        /// the refused file are shown.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            string path = txtLicenseFile.Text.Trim();
            License license = new License(LicenseOrigin.ExternalFile, path);
            if (license.Valid)
            {
                V3sCore.Settings.License.FilePath = path;
                V3sCore.Settings.License.Origin = LicenseOrigin.ExternalFile;
                V3sCore.License = license;
                UpdateGui();
            }
            else
            {
                UpdateGui();
                txtMessages.Text = "The license file '" + path + "' was not accepted:" + Environment.NewLine + license.ErrorMessageStr;
            }
        }
    }
}
