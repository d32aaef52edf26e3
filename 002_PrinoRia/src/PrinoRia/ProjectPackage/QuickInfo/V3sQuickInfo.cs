using System;
using System.Drawing;
using System.Windows.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using Dravotro.Core.Types;
using Window = System.Windows.Window;

namespace PrinoRia.ProjectPackage.QuickInfo
{
	/// <summary>
	/// Owns the tooltip window and hides it again once the mouse leaves the hovered span.
	/// </summary>
	public class V3sQuickInfo
	{
		private WpfQuickInfo _wpf;
		private System.Windows.Forms.Timer _timer;
		private Rectangle _activeRegion;

		private IVsTextView _view;

		/// <summary>
		/// The view this quickinfo belongs to, can be null!
		/// </summary>
		public IVsTextView View => _view;

		public bool IsHidden => _wpf == null || _wpf.IsVisible == false;

		public bool IsShowing => _wpf != null && _wpf.IsVisible;

		/// <summary>
		/// Holds the actual quickinfo text, raw unformatted for the formatted property!
		/// </summary>
		public V3sFormatter FormattedText { get; set; }

		/// <summary>
		/// Default ctor
		/// </summary>
		public V3sQuickInfo()
		{
			// Checks the cursor every 50 ms while useTimer is on.
			_timer = new System.Windows.Forms.Timer();
			_timer.Interval = 50;
			_timer.Enabled = false;
			_timer.Tick += OnTimerTick;
			// Starts with no window and no view, and the timer off.
			Hide();
		}

		/// <summary>
		/// Close and hides the Quickinfo Tooltip if it exists
		/// </summary>
		public void Hide()
		{
			_view = null;
			_timer.Enabled = false;
			if (_wpf != null)
			{
				_wpf.Close();
				_wpf = null;
			}
		}

		/// <summary>
		/// Display a QuickInfo Tooltip at the given location
		/// </summary>
		public void Show(IVsTextView view, TextSpan extents, bool useTimer)
		{
			_view = view;

			// Create a new one if there is no active yet
			if (_wpf == null)
			{
				// The owner handle ties the tooltip to the editor window.
				_wpf = new WpfQuickInfo();

				WindowInteropHelper wih = new WindowInteropHelper(_wpf)
				{
					Owner = view.GetWindowHandle()
				};

			}

			// Check if really need to show anything
			if (V3sCore.ToolWindows.QuickInfo.FormattedText == null)
			{
				Hide();
				return;
			}


			// Calculates the actual position and region
			view.GetLineHeight(out var LineHeight);
			var s = ToScreenCoordinates(view, extents.iStartLine, extents.iStartIndex);
			var e = ToScreenCoordinates(view, extents.iEndLine, extents.iEndIndex);
			// For example, a span on one line gives a height of one LineHeight.
			var size = new Size(e.X - s.X, (e.Y - s.Y) + LineHeight);

			// Only show when the current cursor is not inside this area, otherwise wait if user want's to hover the popup
			if (InsideVisibleArea(view, s) == false)
			{
				Hide();
				return;
			}


			// Show and position window, this HAS to be done if the window is not visible yet, 
			// because the WPF magically resizes it (we don't know the actual size!)
			_timer.Enabled = useTimer;

			// Set here in device pixels; ShowQuickinfo divides them by the DPI scale, so they must
			// be set fresh before every call.
			_wpf.Left = s.X - 4;
			_wpf.Top = s.Y + LineHeight - 4;
			_wpf.ShowQuickinfo(V3sCore.ToolWindows.QuickInfo.FormattedText);
			// Screen coordinates of the hovered span. The timer hides the tooltip once the cursor
			// leaves it.
			_activeRegion = new Rectangle(s, size);
		}

		/// <summary>
		/// Check if the passed position is inside visible range of the view window - otherwise the mouse
		/// position is out of range, and we need to hide the quickinfo tooltip
		/// </summary>
		private bool InsideVisibleArea(IVsTextView view, Point pos)
		{
			WindowWrapper.GetWindowRect(view.GetWindowHandle(), out var windowRect);

			var visibleArea = new Rectangle(windowRect.left, windowRect.top,
				windowRect.right - windowRect.left, windowRect.bottom - windowRect.top);

			return visibleArea.Contains(pos);
		}

		private Point ToScreenCoordinates(IVsTextView view, int line, int col)
		{
			POINT[] relativePos = new POINT[1];
			WindowWrapper.GetWindowRect(view.GetWindowHandle(), out var windowRect);
			view.GetPointOfLineColumn(line, col, relativePos);
			// Client point plus the window's top left corner gives screen coordinates.
			return new Point(relativePos[0].x + windowRect.left, relativePos[0].y + windowRect.top);
		}

		/// <summary>
		/// This timer hides the quickinfo window after some time, also checks for mouse positions
		/// </summary>
		private void OnTimerTick(object sender, EventArgs args)
		{
			if (IsShowing)
			{
				var cursor = System.Windows.Forms.Cursor.Position;

				if (_activeRegion.Contains(cursor) == false)
				{
					// Hide clears the window, so the next Show builds a new one.
					Hide();
					return;
				}
			}
			else
			{
				Hide();
			}
		}
	}
}
