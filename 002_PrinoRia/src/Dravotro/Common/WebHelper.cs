/*
 * Sends GET requests for site information on a BackgroundWorker. Each result reaches a callback as
 * a WebHelperEventArgs holding the raw text, a failure flag and the elapsed time. The As methods
 * return fallback values instead of throwing, so CheckValue for the request type tells real
 * answers from fallbacks. Static helpers build site and documentation addresses from
 * LinkCollection and license data.
 */
using System;
using System.ComponentModel;
using System.Net;
using Dravotro.Common.Licensing;
using License = Dravotro.Common.Licensing.License;

namespace Dravotro.Common
{
	public class WebHelperEventArgs
	{
		public Action<WebHelperEventArgs> Callback { get; private set; }
		public string Url { get; private set; }
		public bool Timeout { get; private set; }
		public string Value { get; private set; }
		public WebHelper.RequestType Request { get; private set; }
		/// <summary>
		/// In args delivered to a callback this is elapsed milliseconds. The args SendRequest
		/// creates before starting hold the start time in ticks here instead.
		/// </summary>
		public long ResponseTimeMS { get; private set; }

		public WebHelperEventArgs(string url, bool timeout, string value, WebHelper.RequestType request, long responseTime, Action<WebHelperEventArgs> callback = null)
		{
			Url = url;
			Timeout = timeout;
			Value = value;
			Request = request;
			ResponseTimeMS = responseTime;
			Callback = callback;
		}

		/// <summary>
		/// None and unlisted types are never valid. CheckConnection and CheckLicense both expect
		/// text that bool.TryParse accepts.
		/// </summary>
		public bool CheckValue()
		{
			switch (Request)
			{
				case WebHelper.RequestType.CheckConnection:
					return IsBoolean();
				case WebHelper.RequestType.CheckLicense:
					return IsBoolean();
				case WebHelper.RequestType.GetDate:
					return IsDateTime();
				case WebHelper.RequestType.GetVersion:
					return IsV3sVersion();
				default:
					return false;
			}
		}

		public bool AsBool()
		{
			try
			{
				return bool.Parse(Value);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returns 0 both for "0" and for text that does not parse.
		/// </summary>
		public int AsInteger()
		{
			try
			{
				return int.Parse(Value);
			}
			catch
			{

			}
			return 0;
		}

		/// <summary>
		/// Expects year, month and day separated by slashes. On any failure, including a null Value
		/// after a failed request, the current time is returned.
		/// </summary>
		public DateTime AsDateTime()
		{
			try
			{
				string[] date = Value.Split('/');
				int year = int.Parse(date[0]);
				int month = int.Parse(date[1]);
				int day = int.Parse(date[2]);
				return new DateTime(year, month, day);
			}
			catch
			{
				return DateTime.Now;
			}
		}

		/// <summary>
		/// Unparsable text falls back to the running version from V3sCore.
		/// </summary>
		public V3sVersion AsV3sVersion()
		{
			try
			{
				return V3sVersion.Parse(Value);
			}
			catch
			{
				return V3sCore.Version;
			}
		}

		private bool IsBoolean()
		{
			if (bool.TryParse(Value, out _))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		private bool IsInteger()
		{
			if (int.TryParse(Value, out _))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Only checks for three integer fields. So "1/13/40" passes here, while AsDateTime rejects
		/// month 13 and returns the current time.
		/// </summary>
		private bool IsDateTime()
		{
			try
			{
				string[] date = Value.Split('/');
				int year = int.Parse(date[0]);
				int month = int.Parse(date[1]);
				int day = int.Parse(date[2]);
				return true;
			}
			catch
			{
				return false;
			}
		}

		private bool IsV3sVersion()
		{
			try
			{
				V3sVersion version = V3sVersion.Parse(Value);
				return true;
			}
			catch
			{
				return false;
			}
		}
	}

	public class WebHelper
	{
		public enum RequestType
		{
			None,
			CheckConnection,
			GetDate,
			GetVersion,
			CheckLicense
		};

		/// <summary>
		/// Every address is built on Homepage. Those ending in '=' expect a value appended, as
		/// SendRequest does with the serial for CheckLicense.
		/// </summary>
		public static class LinkCollection
		{
			public static readonly string Homepage = @"http://www.hdl-tools.example";
			public static readonly string Splash = Homepage + "/_splash.php";
			public static readonly string ReleaseNotes = Homepage + "/_release_notes.php";
			public static readonly string Download = Homepage + "/downloads.php";
			public static readonly string Version = Homepage + "/_hidden_info.php?type=version";
			public static readonly string Date = Homepage + "/_hidden_info.php?type=date";
			public static readonly string CheckLicense = Homepage + "/_hidden_info.php?type=checkLicense&serial=";
			public static readonly string CheckConnection = Homepage + "/_hidden_info.php?type=checkConnection";
			public static readonly string License = Homepage + "/license.php";
			public static readonly string ProlongLicense = Homepage + "/request.php";
			public static readonly string ChangeMac = Homepage + "/changemac.php";
			public static readonly string CheatSheet = Homepage + "/cheatsheet.php";
			public static readonly string Documentation = Homepage + "/documentation.php";
		}

		/// <summary>
		/// Topic numbers that GetDocumentationUrl puts into the query; VerilogFormatting shares the
		/// VHDL formatting topic.
		/// </summary>
		public static class Doc
		{
			public static readonly int All = 0;
			public static readonly int Rename = 257;
			public static readonly int Naming = 259;
			public static readonly int Coloring = 260;
			public static readonly int ErrorChecks = 262;
			public static readonly int LibraryView = 282;
			public static readonly int HierarchyView  = 283;
			public static readonly int CreateTestbench = 284;
			public static readonly int CodeFormatting = 286;
			public static readonly int Preferences = 1024;
			public static readonly int VhdlFormatting = 1028;
			public static readonly int VerilogFormatting = VhdlFormatting;
			public static readonly int Licensing = 1029;
			public static readonly int Version = 1031;
			public static readonly int PrefBasics = 1032;
			public static readonly int LangBasics = 1033;
			public static readonly int PrefTemplates = 1034;
		}

		// Seam for the Mono stand-in of the IDE, which has no browser: the host takes the address.
		public static Action<string> OpenInBrowser = url => System.Diagnostics.Process.Start(url);

		public static string GetDocumentationUrl(int topic) => LinkCollection.Documentation + string.Format("?topic={0}",topic);
		public static string GetProlongLicenseUrl(License license) 
		{ 
			string prolong = "?prolong=true";
			string serial = "&serial=" + license.Data.SerialNumber;
			return LinkCollection.ProlongLicense + prolong + serial; 
		}
		public static string GetChangeMacUrl(License license) => LinkCollection.ChangeMac + "?serial=" + license.Data.SerialNumber;

		/// <summary>
		/// The address comes from the request type. CheckLicense needs exactly one non-empty
		/// argument; otherwise an error is logged and callback is never called. For None, url stays
		/// null, so the download throws and callback gets a failed result.
		/// </summary>
		public static void SendRequest(WebHelper.RequestType request, Action<WebHelperEventArgs> callback, params string[] args)
		{
			string url = null;
			switch (request)
			{
				case WebHelper.RequestType.CheckConnection:
					url = LinkCollection.CheckConnection;
					break;
				case WebHelper.RequestType.CheckLicense:
					if(args.Length != 1 || string.IsNullOrEmpty(args[0]))
					{
						V3sCore.Log.WriteError("WebHelper.SendRequest(): Missing argument for CheckLicense!");
						return;
					}
					url = LinkCollection.CheckLicense + args[0];
					break;
				case WebHelper.RequestType.GetDate:
					url = LinkCollection.Date;
					break;
				case WebHelper.RequestType.GetVersion:
					url = LinkCollection.Version;
					break;
			}
			WebClient wc = new WebClient();
			// webArgs records the start time in ticks, which the worker subtracts to get the
			// elapsed time.
			WebHelperEventArgs webArgs = new WebHelperEventArgs(url, false, "", request, DateTime.Now.Ticks, callback);
			BackgroundWorker worker = new BackgroundWorker();
			worker.DoWork += (object sender, DoWorkEventArgs e) =>
			{
				WebHelperEventArgs resultArgs;
				try
				{
					string value = wc.DownloadString(new Uri(url));
					// TimeSpan turns the tick difference into milliseconds: 1,500,000 ticks of 100
					// ns are 150 ms.
					resultArgs = new WebHelperEventArgs(url, false, value, request, (long) new TimeSpan(DateTime.Now.Ticks - webArgs.ResponseTimeMS).TotalMilliseconds);
				}
				catch
				{
					// Any exception, whether from the network, an HTTP status or a bad address, is
					// reported as Timeout with a null Value.
					resultArgs = new WebHelperEventArgs(url, true, null, request, (long) new TimeSpan(DateTime.Now.Ticks - webArgs.ResponseTimeMS).TotalMilliseconds);
				}
				e.Result = resultArgs;
			};

			// RunWorkerCompleted runs on the synchronization context captured by RunWorkerAsync,
			// so a request started on the UI thread gets its callback there.
			worker.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs e) =>
			{
				WebHelperEventArgs resultArgs = e.Result as WebHelperEventArgs;
				callback(resultArgs);
			};
			worker.RunWorkerAsync();
		}

		public static string GetUpdatedUrl()
		{
			return LinkCollection.ReleaseNotes + "?version=" + Uri.EscapeDataString("2.4.1");
		}

		public static string GetSplashUrl(int expiresInDays = int.MinValue)
		{
			string url = LinkCollection.Splash;
			// A fixed default reference is sent unless the license has a serial number. In that
			// case the serial's type character and running ID replace it.
			string reference = "_00000000";
			if (V3sCore.License != null)
			{
				if(V3sCore.License.Data.SerialNumber != null)
				{
					SerialNumber serial = V3sCore.License.Data.SerialNumberClass;
					reference = serial.TypeChar() + serial.RunningID;
				}
			}
			url += "?reference=" + reference;
			// At most one action is added. It is nolicense without a license, or trial for trial
			// licenses, which sends expiresInDays even when it is left at int.MinValue. It is
			// renew only when a day count was passed; otherwise there is none.
			if (V3sCore.License == null)
			{
				url += "&action=nolicense";
			}
			else if (V3sCore.License.Data.IsTrialLicense)
			{
				url += "&action=trial" + "&info=" + expiresInDays.ToString();
			}
			else if (expiresInDays != int.MinValue)
			{
				url += "&action=renew" + "&info=" + expiresInDays.ToString();
			}
			url += "&version=" + Uri.EscapeDataString(V3sCore.Version.ToString());
			return url;
		}
	}
}
