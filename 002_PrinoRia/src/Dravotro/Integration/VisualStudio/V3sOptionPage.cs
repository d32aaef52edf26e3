using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;

using PrinoRia.ProjectPackage.Preferences;

namespace Dravotro.Integration.VisualStudio {
	/// <summary>
	/// The "V3S Settings / General" page of Tools | Options. The settings are kept in V3sSettings
	/// and edited in the V3S preferences dialog, so the page holds no values of its own and only
	/// offers a button that opens that dialog.
	/// </summary>
	[Guid("e16060ef-110a-47fc-85ef-c072515ebc04")]
	public class V3sOptionPage : DialogPage {
		private Panel _panel;

		/// <summary>
		/// Built on first use; the options dialog shows it and disposes it with the page.
		/// </summary>
		protected override IWin32Window Window {
			get {
				if (_panel == null) {
					var label = new Label();
					label.AutoSize = true;
					label.Location = new Point(3, 3);
					label.Text = "The V3S settings are edited in the V3S preferences dialog.";

					var button = new Button();
					button.AutoSize = true;
					button.Location = new Point(3, 26);
					button.Text = "Open V3S Preferences...";
					button.Click += OnOpenPreferences;

					_panel = new Panel();
					_panel.Controls.Add(label);
					_panel.Controls.Add(button);
				}
				return _panel;
			}
		}

		/// <summary>
		/// The preferences dialog is modal to the options dialog that shows this page.
		/// </summary>
		private void OnOpenPreferences(object sender, EventArgs e) {
			FormPreferences f = new FormPreferences(_panel);
			f.ShowDialog();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && _panel != null) {
				_panel.Dispose();
				_panel = null;
			}
			base.Dispose(disposing);
		}
	}
}
