/*
 * Keeps fixed tables of VHDL and Verilog file extensions, each with a description, and derives
 * file-dialog filter strings, dotted extension lists and extension tests from them. The
 * constructor builds the three filter strings once from the static tables. The combined table
 * holds the VHDL entries first, then the Verilog ones, so its order follows theirs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrinoRia.ProjectPackage.Preferences
{  
    public class V3sFileExtensions
    {
        static readonly List<ExtensionInfo> VhdlExtensions = new List<ExtensionInfo> {
			new ExtensionInfo("vhdl", "VHDL File"),
			new ExtensionInfo("vhd", "VHDL File"),
            new ExtensionInfo("ent", "Entity File"),
            new ExtensionInfo("arc", "Architecture File"),
            new ExtensionInfo("pkg", "Package File"),
            new ExtensionInfo("cfg", "Configuration File")
		};

        static readonly List<ExtensionInfo> VerilogExtensions = new List<ExtensionInfo> {
			new ExtensionInfo("v", "Verilog File"),
			new ExtensionInfo("vh", "Verilog Header File"),
            new ExtensionInfo("sv", "System Verilog File"),
            new ExtensionInfo("svh", "System Verilog Header File"),
			new ExtensionInfo("verilog", "Verilog File"),
			new ExtensionInfo("ver", "Verilog File"),
            new ExtensionInfo("vlg", "Verilog File")
		};

        /// <summary>
        /// The VHDL entries are copied into a new list and the Verilog entries are appended to it,
        /// giving thirteen entries in table order.
        /// </summary>
        static readonly List<ExtensionInfo> AllExtensions = new List<ExtensionInfo>(
            new List<ExtensionInfo>(VhdlExtensions).Concat(VerilogExtensions));

        public V3sFileExtensions()
        {
            DialogStringVhdl = ToDialogString(VhdlExtensions);
            DialogStringVerilog = ToDialogString(VerilogExtensions);
            DialogStringAll = ToDialogString(AllExtensions);
        }

        /// <summary>
        /// Builds a file dialog Filter string by joining "Description (*.ext)|*.ext" pairs with
        /// "|". For example, the first two VHDL entries give "VHDL File (*.vhdl)|*.vhdl|VHDL File
        /// (*.vhd)|*.vhd". An empty list gives "".
        /// </summary>
        private string ToDialogString(IEnumerable<ExtensionInfo> lst)
        {
            string ret = "";
            foreach (ExtensionInfo ei in lst)
            {
                // The separator is added only before the second and later entries, so the string
                // has no leading or trailing "|".
                if (!string.IsNullOrEmpty(ret)) ret += "|";
                ret += ei.Description + " (*." + ei.Extension + ")|*." + ei.Extension;
            }
            return ret;
        }

        public bool IsVhdlExtension(string ext)
        {
            // The argument may come with or without its dot and in any case: ".VHD" becomes "vhd"
            // and matches, while "sv" does not.
            ext = ext.ToLowerInvariant().Trim('.');
            foreach (ExtensionInfo info in VhdlExtensions)
            {
                if (info.Extension.ToLowerInvariant() == ext)
                    return true;
            }
            return false;
        }

        public bool IsVerilogExtension(string ext)
        {
            // This uses the same normalisation as the VHDL test, so ".SV" or "svh" returns true.
            ext = ext.ToLowerInvariant().Trim('.');
            foreach (ExtensionInfo info in VerilogExtensions)
            {
                if (info.Extension.ToLowerInvariant() == ext)
                    return true;
            }
            return false;           
        }

        /// <summary>
        /// Each property builds a new query every time it is enumerated and yields entries in table
        /// order, such as ".vhdl", ".vhd", ".ent".
        /// </summary>
        public IEnumerable<string> Vhdl { get { return VhdlExtensions.Select(m => ("." + m.Extension)); } }
        public IEnumerable<string> Verilog { get { return VerilogExtensions.Select(m => ("." + m.Extension)); } }
        public IEnumerable<string> All { get { return AllExtensions.Select(m => ("." + m.Extension)); } }

        public string DialogStringVhdl { get; private set; }
        public string DialogStringVerilog { get; private set; }
        public string DialogStringAll { get; private set; }

        struct ExtensionInfo
        {
            public readonly string Description;
            public readonly string Extension;

            /// <summary>
            /// The constructor takes the extension first and the description second.
            /// </summary>
            public ExtensionInfo(string ext, string desc)
            {
                Extension = ext;
                Description = desc;
            }
        }

    }
}
