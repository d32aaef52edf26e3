// The start program: plays Visual Studio's part. It loads the package in the Visual Studio
// stand-in, then sends it the calls that the IDE makes for each verb and prints what comes back.
using System;
using System.IO;
using Dravotro.Common;

namespace V3sHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var host = new VsHost(Path.Combine(V3sConstants.RoamingFolder, "HostSettings.txt"));
            host.LoadPackages();
            Console.WriteLine("loaded: " + (host.LanguagePackage != null) + " settings: " + (V3sCore.Settings != null));
            Console.WriteLine("license: " + V3sCore.License.Valid + " " + V3sCore.License.Data.Type + " " + V3sCore.License.ExpiresInDays + " days");
            foreach (var e in host.ActivityLog.Entries) Console.WriteLine("log: " + e);
            if (args.Length > 0 && args[0] == "dbg")
            {
                var o = host.Ui.Invoke(() => ((IServiceProvider)host.LanguagePackage).GetService(typeof(Microsoft.VisualStudio.Shell.Package)));
                Console.WriteLine("GetService(Package): " + (o == null ? "null" : o.GetType().FullName + " " + System.Runtime.Remoting.RemotingServices.IsTransparentProxy(o)));
                Console.WriteLine(typeof(Microsoft.VisualStudio.Shell.Package).GUID);
            }
            if (args.Length > 1 && args[0] == "open")
            {
                var doc = host.Ide.Open(args[1]);
                var colours = host.Ide.Colorize(doc);
                for (int i = 0; i < colours.Count; i++) Console.WriteLine(i + ": " + string.Join(",", colours[i]));
                host.Ide.Settle();
                Console.WriteLine("providers: " + host.TaskList.Providers.Count + " file known: " + V3sCore.ScopeTreeManager.TryGetFile(doc.Path, out var fh) + " tree: " + (fh?.FileScope?.Tree != null));
                Console.WriteLine("parsing: " + doc.LanguageService.IsParsing + " lastactive: " + (doc.LanguageService.LastActiveTextView != null) + " firstparse: " + host.Ui.Invoke(() => doc.LanguageService.GetSource(doc.Buffer.Lines).CompletedFirstParse));
                foreach (var t in host.TaskList.Tasks) Console.WriteLine("error: " + t.Document + "(" + (t.Line + 1) + "," + (t.Column + 1) + "): " + t.Text);
            }
            return 0;
        }
    }
}
