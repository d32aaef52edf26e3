// The verbs of the package's core: its settings, the binding of documents to the language
// services, and the commands of its menu and editor.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Package;
using Dravotro.Common;
using PrinoRia;

namespace V3sHost
{
    public static partial class Verbs
    {
        /// <summary>
        /// The commands of the package's main menu that the verb menu knows by name.
        /// </summary>
        private static readonly Dictionary<string, uint> MenuCommandIds = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            ["main"] = 0x100,
            ["help"] = 0x74,
            ["verilog"] = 0x75,
        };

        /// <summary>
        /// settings [NAME | NAME=VALUE | defaults]...: reads or changes the package's settings by
        /// their property path, e.g. General.SmartIndentation=false, and saves them to the store;
        /// "defaults" loads the default of every setting. Each NAME is printed with its value.
        /// </summary>
        public static void Settings(VsHost host, string[] args)
        {
            host.Ui.Invoke(() =>
            {
                foreach (var arg in args)
                {
                    if (arg.Equals("defaults", StringComparison.OrdinalIgnoreCase))
                    {
                        V3sCore.Settings.LoadDefauls();
                        V3sCore.Settings.SaveToStore();
                        Console.WriteLine("defaults loaded");
                        continue;
                    }
                    var parts = arg.Split(new[] { '=' }, 2);
                    object owner = V3sCore.Settings;
                    var path = parts[0].Split('.');
                    PropertyInfo property = null;
                    for (int i = 0; i < path.Length; i++)
                    {
                        property = owner.GetType().GetProperty(path[i]) ?? throw new ArgumentException("no setting " + parts[0]);
                        if (i < path.Length - 1)
                            owner = property.GetValue(owner);
                    }
                    if (parts.Length == 2)
                    {
                        property.SetValue(owner, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(parts[1]));
                        V3sCore.Settings.SaveToStore();
                    }
                    Console.WriteLine(parts[0] + ": " + property.GetValue(owner));
                }
            });
        }

        /// <summary>
        /// bind FILE...: opens each document, prints the language service, source, colorizer and
        /// view filter it is bound to, closes it again and prints whether its scope was cleaned up.
        /// </summary>
        public static void Bind(VsHost host, string[] args)
        {
            foreach (var path in args.Select(Path.GetFullPath))
            {
                var doc = host.Ide.Open(path);
                host.Ide.Settle();
                host.Ui.Invoke(() =>
                {
                    var source = doc.LanguageService.GetSource(doc.View.View);
                    Console.WriteLine(Path.GetFileName(path) + ": language service " + doc.LanguageService.Name + ", source " + source?.GetType().Name
                        + ", colorizer " + source?.GetColorizer()?.GetType().Name + ", view filter " + doc.View.Filters.OfType<ViewFilter>().FirstOrDefault()?.GetType().Name
                        + ", scope " + (V3sCore.ScopeTreeManager.TryGetFile(path, out _) ? "parsed" : "none"));
                });
                host.Ide.Close(doc);
                host.Ui.Invoke(() => Console.WriteLine(Path.GetFileName(path) + " closed: source " + (doc.LanguageService.GetSource(doc.Buffer.Lines) == null ? "released" : "kept")
                    + ", scope " + (V3sCore.ScopeTreeManager.TryGetFile(path, out _) ? "kept" : "removed")));
            }
        }

        /// <summary>
        /// menu [main | help | verilog]...: sends each named command of the package's main menu as
        /// the IDE does when the user clicks it, then prints the state of every named command
        /// (visible, enabled, checked) and the addresses opened in the browser.
        /// </summary>
        public static void Menu(VsHost host, string[] args)
        {
            foreach (var name in args)
            {
                int hr = ExecMenuCommand(host, MenuCommandIds[name]);
                Console.WriteLine(name + ": " + (hr == VSConstants.S_OK ? "done" : "failed " + hr));
            }
            foreach (var command in MenuCommandIds)
                Console.WriteLine(command.Key + " (0x" + command.Value.ToString("x") + "): " + MenuCommandState(host, command.Value));
            foreach (var url in host.Browser.Opened)
                Console.WriteLine("browser: " + url);
        }

        /// <summary>
        /// The state of a main menu command as the IDE queries it before showing the menu.
        /// </summary>
        public static string MenuCommandState(VsHost host, uint id)
        {
            return host.Ui.Invoke(() =>
            {
                var group = V3sGuids.GuidV3sMenuCommands;
                var cmds = new[] { new OLECMD { cmdID = id } };
                int hr = ((IOleCommandTarget)host.MenuCommands).QueryStatus(ref group, 1, cmds, IntPtr.Zero);
                if (hr != VSConstants.S_OK)
                    return "unknown";
                var f = (OLECMDF)cmds[0].cmdf;
                return string.Join(", ", new[] { f.HasFlag(OLECMDF.OLECMDF_INVISIBLE) ? "hidden" : "visible", f.HasFlag(OLECMDF.OLECMDF_ENABLED) ? "enabled" : "disabled" }
                    .Concat(f.HasFlag(OLECMDF.OLECMDF_LATCHED) ? new[] { "checked" } : new string[0]));
            });
        }

        public static int ExecMenuCommand(VsHost host, uint id)
        {
            return host.Ui.Invoke(() =>
            {
                var group = V3sGuids.GuidV3sMenuCommands;
                return ((IOleCommandTarget)host.MenuCommands).Exec(ref group, id, 0, IntPtr.Zero, IntPtr.Zero);
            });
        }

        /// <summary>
        /// comment FILE FIRST LAST: selects the lines FIRST to LAST (from 1) and sends Comment
        /// Selection, then Uncomment Selection, printing the lines and the undo steps after each.
        /// </summary>
        public static void Comment(VsHost host, string[] args)
        {
            var doc = host.Ide.Open(args[0]);
            int first = int.Parse(args[1]) - 1, last = int.Parse(args[2]) - 1;
            foreach (var command in new[] { VSConstants.VSStd2KCmdID.COMMENT_BLOCK, VSConstants.VSStd2KCmdID.UNCOMMENT_BLOCK })
            {
                host.Ui.Invoke(() =>
                {
                    doc.View.SetSelection(first, 0, last, doc.Buffer.GetLine(last).Length);
                    doc.View.Exec(VSConstants.VSStd2K, (uint)command);
                });
                Console.WriteLine(command + ", undo steps " + doc.Buffer.UndoSteps.Count + ":");
                for (int line = first; line <= last; line++)
                    Console.WriteLine((line + 1) + ": " + doc.Buffer.GetLine(line));
            }
            host.Ide.Close(doc);
        }

        /// <summary>
        /// idle FILE: opens the document, lets its language service schedule a recolouring of it
        /// and prints the recolouring requests the buffer got before and after the IDE's idle time.
        /// </summary>
        public static void Idle(VsHost host, string[] args)
        {
            var doc = host.Ide.Open(args[0]);
            host.Ide.Settle();
            host.Ui.Invoke(() => ((V3sLanguageService)doc.LanguageService).ScheduleRecolorize((Dravotro.Core.Types.V3sSource)doc.LanguageService.GetSource(doc.View.View)));
            Console.WriteLine("scheduled, recolourings " + doc.Buffer.RecolorizeRequests);
            host.Ide.Idle();
            Console.WriteLine("after idle, recolourings " + doc.Buffer.RecolorizeRequests);
            host.Ide.Close(doc);
        }
    }
}
