/*
 * Gathers static helpers: cached screen DPI, timestamp file names, JSON and XML deserialization,
 * and registry values under the folder named by V3sConstants.Registry. It also covers timing,
 * resources and a file-lock probe. The nested ProgressWindow keeps one dialog in static fields:
 * SetProgress records a target and a duration, and a 50 ms timer moves the shown value toward it.
 * The timer runs only between Show and Close.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Xml.Serialization;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Dravotro.Common.Licensing;
using PrinoRia.ProjectPackage;
using PrinoRia.ProjectPackage.ProgressWindow;
using Window = System.Windows.Window;

namespace Dravotro.Common
{
	public class Utils
	{
		/// <summary>
		/// Zero means not yet measured. The first read of Dpi measures the desktop's horizontal DPI
		/// and keeps it for the rest of the process.
		/// </summary>
		private static int _dpi = 0;

		public static int Dpi
		{
			get
			{
				if (_dpi == 0)
				{
					using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
					{
						_dpi = (int) graphics.DpiX;
					}
				}
				return _dpi;
			}
		}
		/// <summary>
		/// 96 DPI is scale 1.0, so a 144 DPI screen gives 1.5.
		/// </summary>
		public static double DpiScale      => Dpi / 96.0;

		/// <summary>
		/// Writes year, month, day, an underscore, then hour, minute and second, all zero-padded.
		/// The result is fifteen characters and sorts in time order.
		/// </summary>
		public static string DateToFilename(DateTime date) => $"{date.Year:0000}" + $"{date.Month:00}" + $"{date.Day:00}" + "_" + $"{date.Hour:00}" + $"{date.Minute:00}" + $"{date.Second:00}";

		/// <summary>
		/// Whatever obj held before is discarded and replaced by a new T read from the UTF-8 bytes
		/// of json.
		/// </summary>
		public static void FromJson<T>(ref T obj, string json)
		{
			MemoryStream stream          = new MemoryStream(Encoding.UTF8.GetBytes(json));
			DataContractJsonSerializer s = new DataContractJsonSerializer(typeof(T));
			obj                          = (T) s.ReadObject(stream);
			stream.Close();
		}

		public static class ProgressWindow
		{
			private static readonly Stopwatch _watch     = new Stopwatch();
			private static readonly Stopwatch _hideWatch = new Stopwatch();
			private static readonly System.Timers.Timer _timer;

			private static FormProgress _activeDlg = null;

			/// <summary>
			/// _new_progress is the target, _old_progress is where the current animation started,
			/// and _cur_progress is what is drawn, all as percentages.
			/// </summary>
			private static int _new_progress  = 0;
			private static int _old_progress  = 0;
			private static int _cur_progress  = 0;
			/// <summary>
			/// Animation length in milliseconds; 0 makes the next tick jump straight to the target.
			/// </summary>
			private static int _time          = 0;
			private static string _text;
			private static int _autoHideTimeMS;

			private static object _lock = new object();

			static ProgressWindow()
			{
				_timer = new System.Timers.Timer(50.0);
				_timer.Elapsed += TimerTick;
			}

			private static void TimerTick(object sender, EventArgs args)
			{
				if (_time > 0)
				{
					// Linear interpolation: with old 20, new 60, _time 400 and 100 ms elapsed, q
					// is 0.25 and the bar shows 30.
					float q = (float) _watch.ElapsedMilliseconds / (float) _time;
					if (q >= 1.0f)
					{
						q             = 1.0f;
						_cur_progress = _new_progress;
						_old_progress = _new_progress;
						_time         = 0;
						_watch.Stop();
					}
					else
					{
						_cur_progress = (int) (_old_progress + (q * (_new_progress - _old_progress)));
					}
				}
				else
				{
					_old_progress = _new_progress;
					_cur_progress = _new_progress;
					_watch.Stop();
				}

				UpdateProgress();
			}

			public static void Show(string text, int autoHideTimeMS = 0)
			{
				lock (_lock)
				{
					if (_activeDlg == null)
					{
						// An existing dialog is reused, so a second Show only resets the text and
						// progress.
						_activeDlg = FormProgress.RunInThread(DteHelper.GetMainWindowWrapper());
					}
					_timer.Start();
					_text            = text;
					_old_progress    = 0;
					_cur_progress    = 0;
					_new_progress    = 0;
					_time            = 0;
					_autoHideTimeMS  = autoHideTimeMS;
				}
			}

			public static void Close()
			{
				lock (_lock)
				{
					_activeDlg?.CloseForm();
					_activeDlg = null;
					_timer.Stop();
				}
			}

			/// <summary>
			/// A value outside 0 to 100 leaves the target alone, but the duration still applies.
			/// Starting from _cur_progress lets a new animation continue from the drawn position
			/// without jumping back. A positive time restarts the stopwatch from this call.
			/// </summary>
			public static void SetProgress(int progress, int time)
			{
				if (progress >= 0 && progress <= 100)
				{
					_new_progress = progress;
					_old_progress = _cur_progress;
				}
				_time = time;
				if (time > 0)
				{
					_watch.Stop();
					_watch.Reset();
					_watch.Start();
				}
			}
			public static void SetProgress(int progress) => SetProgress(progress, 0);
			public static void SetProgress(string text) => _text = text;
			public static void SetProgress(string text, int progress)
			{
				SetProgress(text);
				SetProgress(progress);
			}

			private static void UpdateProgress()
			{
				lock (_lock)
				{
					_activeDlg?.UpdateGui(_text, _text, _cur_progress);
				}
				// The first tick at 100 starts _hideWatch. The first tick after more than
				// _autoHideTimeMS closes the dialog: with 1000 ms and 50 ms ticks, that is about
				// 21 ticks later.
				if (_autoHideTimeMS > 0)
				{
					if (_cur_progress >= 100 && !_hideWatch.IsRunning)
					{
						_hideWatch.Reset();
						_hideWatch.Start();
					}
					if (_cur_progress >= 100 && _hideWatch.ElapsedMilliseconds > _autoHideTimeMS)
					{
						_hideWatch.Stop();
						Close();
					}
				}
			}
		}
		public static class StatusBar
		{
			public static void SetText(string text, bool highlight = false)
			{
				V3sCore.VsDTE2.StatusBar.Text = text;
				V3sCore.VsDTE2.StatusBar.Highlight(highlight);
			}
			public static void Clear() => V3sCore.VsDTE2.StatusBar.Clear();
		}

		/// <summary>
		/// Deletes a named value, not a key. CreateSubKey opens the folder or creates it, and any
		/// failure, such as a missing value, is ignored.
		/// </summary>
		public static void DeleteRegistryKey(string name)
		{
			try
			{
				Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software").CreateSubKey(V3sConstants.Registry["FolderName"]).DeleteValue(name);
			}
			catch
			{ }
		}

		public static string GetRegistryValue(string name)
		{
			object value = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software").CreateSubKey(V3sConstants.Registry["FolderName"]).GetValue(name);
			if (value == null)
			{
				return ""; 
			}
			else
			{
				return value.ToString();
			}
		}

		public static void SetRegistryValue(string name, string value)
		{
			Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software").CreateSubKey(V3sConstants.Registry["FolderName"]).SetValue(name, value);
		}
		public class Watch
		{
			public enum TimeUnit
			{
				sec = 1,
				ms  = 1000,
				us  = 1000000,
				ns  = 1000000000
			}
			readonly Stopwatch _watch = new Stopwatch();

			public Watch() => Start();
			public void Start()
			{
				_watch.Reset();
				_watch.Start();
			}
			/// <summary>
			/// Ticks divided by Stopwatch.Frequency give seconds, which are then scaled by the enum
			/// value. For example, 2,500,000 ticks at a frequency of 10,000,000 is 0.25 s, which
			/// returns 250 with the default unit.
			/// </summary>
			public float Stop(TimeUnit unit = TimeUnit.ms)
			{
				_watch.Stop();
				return (float) _watch.ElapsedTicks / (float) Stopwatch.Frequency * (int) unit;
			}
			public string StopStr(TimeUnit unit = TimeUnit.ms)
			{
				float num = Stop(unit);
				// Uses group separators and two decimals in the current culture, followed by the
				// unit name, as in 1,234.50ms.
				return $"{num:0,0.00}" + unit.ToString();
			}
		}

		public static void PrintTime(string msg)
		{
			// TickCount counts milliseconds since system start, so only the difference between two
			// calls means anything.
			string str = msg + ": " + Environment.TickCount;
			V3sCore.Log.WritePlain(str);
		}

		public static void BusyWait(int timeMS)
		{
			Stopwatch watch = new Stopwatch();
			watch.Reset();
			watch.Start();

			// Spins without yielding, keeping the thread and a CPU core busy for the whole wait.
			do
			{ } while (watch.ElapsedMilliseconds < timeMS);
		}

		public static int LoadTimeRegistryMS
		{
			set => Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software").CreateSubKey(V3sConstants.Registry["FolderName"]).SetValue("ServiceLoadTimeMS", value, Microsoft.Win32.RegistryValueKind.DWord);
			get
			{
				// Read as a DWORD, defaulting to 5000 when absent, then clamped to 2000..10000. A
				// stored 500 reads as 2000.
				int val = (int) Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software").CreateSubKey(V3sConstants.Registry["FolderName"]).GetValue("ServiceLoadTimeMS", 5000);
				if (val < 2000)
				{
					val = 2000;
				}
				else if (val > 10000)
				{
					val = 10000;
				}
				return val;
			}
		}

		private static ResourceManager _resManager;
		public static T GetResourceFile<T>(string name)
		{
			if (_resManager == null)
			{
				_resManager = new ResourceManager("PrinoRia.V3sResources", typeof(PrinoRia.V3sResources).Assembly);
			}
			return (T) _resManager.GetObject(name);
		}

		public static T FromXml<T>(string data)
		{
			// Any deserialization error yields default(T), which is null for reference types.
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				return (T) serializer.Deserialize(new StringReader(data));
			}
			catch
			{ }
			return default(T);
		}

		public static T FromXmlFile<T>(string file)
		{
			// Errors reading the file reach the caller; only parse failures fall back to
			// default(T).
			return FromXml<T>(System.IO.File.ReadAllText(file));
		}
		/// <summary>
		/// One point is 4/3 of a WPF unit, so 12 pt becomes 16.
		/// </summary>
		public static double PtToWpfFontSize(double size) => size * (4.0/3.0);
		public static int ClampNegative(int val) => (val < 0) ? 0 : val;

		/// <summary>
		/// How far two texts differ: the positions whose characters differ, case counting, plus
		/// the difference in length. Equal texts give 0, "Clk" and "clk" give 1.
		/// </summary>
		public static int CalculateEquality(string a, string b)
		{
			// Null counts as empty, so null against "abc" gives 3. "abc" against "abXde" gives 2
			// for the length difference plus 1 mismatch, so 3.
			a = ToEmpty(a);
			b = ToEmpty(b);
			int diff = Math.Abs(a.Length - b.Length);
			for (int i = 0; i < Math.Min(a.Length, b.Length); i++)
			{
				if (a[i] != b[i])
					diff++;
			}
			return diff;
		}

		public static string ToEmpty(string str) => string.IsNullOrEmpty(str) ? "" : str;
		public static bool IsFileLocked(string filename)
		{
			FileStream stream = null;
			try
			{
				// An exclusive read-write open fails while another handle is open. Any failure,
				// including a missing file or denied access, reports the file as locked.
				stream = new FileInfo(filename).Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
			}
			catch
			{
				return true;
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}

			//file is not locked
			return false;
		}
	}
}
