/*
 * Keeps two static tables of HDL file extensions with descriptions, one for VHDL and one for
 * Verilog, plus their concatenation. From these it derives file-dialog filter strings,
 * dot-prefixed extension lists and case-insensitive membership tests. The filter strings are built
 * once per instance in the constructor, while the lists are built anew on each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrinoRia.ProjectPackage.Preferences
{
    public class V3sFileExtensions
    {
        struct ExtensionInfo
        {
            public readonly string Description;
            public readonly string Extension;

            public ExtensionInfo(string ext, string desc)
            {
                Extension = ext;
                Description = desc;
            }
        }
        /// <summary>
        /// Extensions are stored in lower case without a leading dot; the order here is the order
        /// they take in the filters and lists.
        /// </summary>
        private static readonly List<ExtensionInfo> VhdlExtensions = new List<ExtensionInfo> {
            new ExtensionInfo("vhdl","VHDL File"),
            new ExtensionInfo("vhd","VHDL File"),
            new ExtensionInfo("ent","Entity File"),
            new ExtensionInfo("arc","Architecture File"),
            new ExtensionInfo("pkg","Package File"),
            new ExtensionInfo("cfg","Configuration File")
        };
        private static readonly List<ExtensionInfo> VerilogExtensions = new List<ExtensionInfo> {
            new ExtensionInfo("v","Verilog File"),
            new ExtensionInfo("vh","Verilog Header File"),
            new ExtensionInfo("sv","System Verilog File"),
            new ExtensionInfo("svh","System Verilog Header File"),
            new ExtensionInfo("verilog","Verilog File"),
            new ExtensionInfo("ver","Verilog File"),
            new ExtensionInfo("vlg","Verilog File"),
        };
        /// <summary>
        /// VHDL entries come first, then Verilog ones, so the combined list starts with vhdl and
        /// ends with vlg.
        /// </summary>
        private static readonly List<ExtensionInfo> AllExtensions = new List<ExtensionInfo>(new List<ExtensionInfo>(VhdlExtensions).Concat(VerilogExtensions));


        public V3sFileExtensions()
        {
            DialogStringVhdl = ToDialogString(VhdlExtensions);
            DialogStringVerilog = ToDialogString(VerilogExtensions);
            DialogStringAll = ToDialogString(AllExtensions);
        }

        /// <summary>
        /// Joins entries in dialog filter form, description (*.ext)|*.ext, separated by |. For
        /// example, vhdl followed by vhd gives "VHDL File (*.vhdl)|*.vhdl|VHDL File (*.vhd)|*.vhd",
        /// and an empty list gives "".
        /// </summary>
        private string ToDialogString(IEnumerable<ExtensionInfo> lst)
        {
            string ret = "";
            foreach(var ext in lst)
            {
                if (!string.IsNullOrEmpty(ret)) ret += "|";
                ret += ext.Description + " (*." + ext.Extension + ")|*." + ext.Extension;
            }
            return ret;
        }
        public bool IsVhdlExtension(string ext)
        {
            // Lower-cases the input and strips leading and trailing dots, so ".VHD" and "vhd" both
            // match; whitespace is not trimmed and ext must not be null.
            ext = ext.ToLowerInvariant().Trim(new char[] { '.' });
            foreach(var mext in VhdlExtensions)
            {
                if (mext.Extension.ToLowerInvariant() == ext)
                    return true;
            }
            return false;
        }
        public bool IsVerilogExtension(string ext)
        {
            // Same normalisation as IsVhdlExtension, checked against the Verilog table, so ".SV"
            // matches sv.
            ext = ext.ToLowerInvariant().Trim(new char[] { '.' });
            foreach (var mext in VerilogExtensions)
            {
                if (mext.Extension.ToLowerInvariant() == ext)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Each access re-enumerates the static list and prefixes a dot, giving for example ".vhd".
        /// </summary>
        public IEnumerable<string> Vhdl => VhdlExtensions.Select(m => "." + m.Extension);
        public IEnumerable<string> Verilog => VerilogExtensions.Select(m => "." + m.Extension);
        public IEnumerable<string> All => AllExtensions.Select(m => "." + m.Extension);
        public string DialogStringVhdl { get; private set; }
        public string DialogStringVerilog { get; private set; }
        public string DialogStringAll { get; private set; }
    }
}
