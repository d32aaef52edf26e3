// The verbs of the Verilog/SystemVerilog front end: parse a .v/.sv file with the support on or
// off, and print its scopes and symbols, naming warnings and the Error List.
using System;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Scope;
using PrinoRia.LanguagePackage.Verilog.Parser;

namespace V3sHost
{
    public static partial class Verbs
    {
        /// <summary>
        /// verilog [--off] [--naming=RULE:PATTERN,...] FILE...: opens each document with the
        /// Verilog/SystemVerilog support on (off with --off; the first parse of a Verilog file may
        /// then ask to turn it on, answered by --answer), lets the parses finish, then prints the
        /// scopes with their symbols and the Error List. --naming turns the Verilog naming checks on
        /// with the given symbol rules (e.g. EntityPortSignal:%name_p). The settings are restored at
        /// the end.
        /// </summary>
        public static void Verilog(VsHost host, string[] args)
        {
            var general = V3sCore.Settings.General;
            var naming = V3sCore.Settings.Verilog.Naming;
            bool support = general.EnableSystemVerilog, namingOn = naming.NamingChecksEnabled;
            var rules = args.Where(a => a.StartsWith("--naming=")).SelectMany(a => a.Substring(9).Split(',')).ToList();
            try
            {
                general.EnableSystemVerilog = !args.Contains("--off");
                if (rules.Count > 0)
                {
                    naming.NamingChecksEnabled = true;
                    foreach (var rule in rules.Select(r => r.Split(new[] { ':' }, 2)))
                        naming.SymbolAffixes[rule[0]] = naming.SymbolAffixes[rule[0]].Clone(rule[1]);
                }
                // The IDE parses the active document, so each one is parsed before the next opens.
                var docs = args.Where(a => !a.StartsWith("--")).Select(path => { var doc = host.Ide.Open(path); host.Ide.Settle(); return doc; }).ToList();
                Console.WriteLine("verilog support: " + (general.EnableSystemVerilog ? "on" : "off"));
                foreach (var doc in docs)
                {
                    host.Ui.Invoke(() =>
                    {
                        if (V3sCore.ScopeTreeManager.TryGetFileScope(doc.Path, out VerilogFileScope file) && file.Tree?.Root != null)
                            PrintScope(file.Tree.Root, "");
                        else
                            Console.WriteLine(doc.Path + ": not parsed");
                    });
                }
                PrintErrors(host);
            }
            finally
            {
                general.EnableSystemVerilog = support;
                naming.NamingChecksEnabled = namingOn;
                naming.ReloadSettings();
            }
        }

        /// <summary>
        /// A scope as "scope TYPE NAME (lines FIRST-LAST)", then its symbols and child scopes indented.
        /// </summary>
        private static void PrintScope(VerilogCodeScope scope, string indent)
        {
            Console.WriteLine(indent + "scope " + scope.Type + " " + scope.Name + " (lines " + (scope.StartLocation.Line + 1) + "-" + (scope.EndLocation.Line + 1) + ")");
            foreach (var symbol in scope.Symbols.AllAsList.Symbols)
                Console.WriteLine(indent + "  symbol " + symbol.GetType().Name + " " + symbol.ShortSignature().Trim() + " (" + (symbol.Location.Line + 1) + "," + (symbol.Location.Column + 1) + ")");
            foreach (var child in scope.Children)
                PrintScope(child, indent + "  ");
        }
    }
}
