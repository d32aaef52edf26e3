// The start program: plays Visual Studio's part. It loads the package in the Visual Studio
// stand-in, then sends it the calls that the IDE makes for the verb and prints what comes back.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dravotro.Common;

namespace V3sHost
{
    public static class Program
    {
        /// <summary>
        /// V3sHost.exe [--answer=yes,no,...] [--solution=FILE] VERB [ARGUMENTS]: the answers are
        /// given to the message boxes the package shows, in order; the solution or project is
        /// opened before the verb runs.
        /// </summary>
        public static int Main(string[] args)
        {
            var host = new VsHost(Path.Combine(V3sConstants.RoamingFolder, "HostSettings.txt"));
            foreach (var answer in args.Where(a => a.StartsWith("--answer=")).SelectMany(a => a.Substring(9).Split(',')))
                host.Dialogs.Answer((DialogResult)Enum.Parse(typeof(DialogResult), answer, true));
            var solution = args.Where(a => a.StartsWith("--solution=")).Select(a => a.Substring(11)).LastOrDefault();
            args = args.Where(a => !a.StartsWith("--answer=") && !a.StartsWith("--solution=")).ToArray();
            host.LoadPackages();
            Console.WriteLine("loaded: language package " + (host.LanguagePackage != null) + ", project package " + (host.ProjectPackage != null) + ", settings " + (V3sCore.Settings != null));
            Console.WriteLine("license: " + V3sCore.License.Data.Type + (V3sCore.License.Valid ? ", valid, " + V3sCore.License.ExpiresInDays + " days left" : ", not valid"));
            if (solution != null)
                Verbs.OpenProject(host, solution);
            int rc = 0;
            var verb = args.Length == 0 ? null : typeof(Verbs).GetMethod(args[0].Replace("-", ""), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase, null, new[] { typeof(VsHost), typeof(string[]) }, null);
            if (verb == null)
            {
                Console.WriteLine("verbs: " + string.Join(", ", typeof(Verbs).GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly).Where(m => m.GetParameters().Select(p => p.ParameterType).SequenceEqual(new[] { typeof(VsHost), typeof(string[]) })).Select(m => m.Name.ToLowerInvariant())));
                rc = args.Length == 0 ? 0 : 2;
            }
            else
            {
                verb.Invoke(null, new object[] { host, args.Skip(1).ToArray() });
            }
            foreach (var shown in host.Dialogs.Shown)
                Console.WriteLine("dialog: " + shown);
            // The IDE's threads are not ended by the package; the process ends here.
            Environment.Exit(rc);
            return rc;
        }
    }
}
