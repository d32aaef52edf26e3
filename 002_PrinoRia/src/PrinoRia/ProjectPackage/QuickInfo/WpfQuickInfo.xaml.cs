using PrinoRia.ProjectPackage;
using Dravotro.Common;
using Dravotro.Core.Types;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using PrinoRia.ProjectPackage.Preferences;

namespace PrinoRia.ProjectPackage.QuickInfo
{
	/// <summary>
	/// Interaction logic for WpfQuickInfo.xaml
	/// </summary>
	internal partial class WpfQuickInfo : Window // cannot make it not visible to COM if it's derived from System.Windows.UIElement
	{
		private readonly V3sFormattedTextPanel _panel;


		/// <summary>
		/// Default Ctor
		/// </summary>
		public WpfQuickInfo()
		{
			InitializeComponent();

			// Disable the hiding away of separate windows, set window properties
			AllowsTransparency = true;
			WindowStyle = WindowStyle.None;
			Background = Brushes.Transparent;
			FontSize = 16;
			Topmost = true;
			// The tooltip never takes focus from the editor.
			ShowActivated = false;
			ShowInTaskbar = false;

			Loaded += InvisibleWindow_Loaded;
			var color = V3sColorInformation.PlainTextBgColor;
			// A gradient is only set for dark backgrounds, where every channel is below 100. For
			// example, (40,40,40) runs from (80,80,80) at the top to (28,28,28) at the bottom.
			if (color.R<100 && color.G<100 && color.B<100)
			{
				var c1 = ColorMultiply(color, 2.0f);
				var c2 = ColorMultiply(color, 0.7f);
				pnlMain.Background = new LinearGradientBrush(c1,c2,new System.Windows.Point(0.5,0), new System.Windows.Point(0.5,1));				
			}

			_panel = new V3sFormattedTextPanel();
			pnlMain.Children.Add(_panel);
		}

		/// <summary>
		/// Return a color with the given multiplication factor, adjusting R G B channels, but not A
		/// </summary>
		private Color ColorMultiply(Color orig, float fact)
		{
			// Clamped before the byte cast so bright channels saturate instead of wrapping, e.g.
			// 200 * 2 = 400 becomes 255.
			var r = ((int)(orig.R * fact)).ClampTo(255);
			var g = ((int)(orig.G * fact)).ClampTo(255);
			var b = ((int)(orig.B * fact)).ClampTo(255);

			return Color.FromArgb(255, (byte)r, (byte)g, (byte)b);
		}

		/// <summary>
		/// Public access, set new text and show this window, so the caller
		/// don't have to know the internal controls structure
		/// </summary>
		public void ShowQuickinfo(V3sFormatter f)
		{
			_panel.SetFormattedText(f);
			var size = _panel.GetWindowSize(); // manually calculate panel size, working around the automatic window resizing
			// Converts device pixels to WPF units, e.g. 300 at scale 1.5 gives 200.
			Left /= Utils.DpiScale;
			Top /= Utils.DpiScale;
			Width = size.Width;
			Height = size.Height;
			Visibility = Visibility.Visible;

			// This forces the window to rerender, otherwise it doesn't the first time...
			_panel.InvalidateVisual();
		}

		/// <summary>
		/// Dont activate this window when clicking on the resize gripper
		/// </summary>
		private void InvisibleWindow_Loaded(object sender, RoutedEventArgs e)
		{
			var handle = new WindowInteropHelper(this).Handle;
			HwndSource.FromHwnd(handle)?.AddHook(WndProc);
		}

		private static System.IntPtr WndProc(System.IntPtr hwnd, int msg, System.IntPtr wParam, System.IntPtr lParam, ref bool handled)
		{
			// Only message 0x0021 is answered here, with 3 and handled set. All other messages
			// keep their default handling.
			if (msg == 0x0021)
			{
				handled = true;
				return new System.IntPtr(3);
			}
			return System.IntPtr.Zero;
		}
	}
}
