/*
 * Defines the hierarchy node for a VHDL library file and the properties object it exposes, plus a
 * static table of standard VHDL package files. The node adds no state of its own. It forwards its
 * file name and library name to the V3s base node, and later hands the inherited _library value to
 * a new VhdlLibraryFileNodeProperties whenever properties are created. The table pairs each
 * package name with its library, file extension and language.
 */
using System;
using System.Runtime.InteropServices;
using Dravotro.Core;
using Dravotro.Core.Types;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using OleConstants = Microsoft.VisualStudio.OLE.Interop.Constants;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// Adds no members: every property comes from V3sLibraryFileNodeProperties, and ComVisible
    /// exposes the type through COM.
    /// </summary>
    [ComVisible(true), System.CLSCompliant(false)]
    public class VhdlLibraryFileNodeProperties : V3sLibraryFileNodeProperties
    {
        /// <summary>
        /// The library name is passed to the base unchanged, so it matches the library of the node
        /// it describes.
        /// </summary>
        public VhdlLibraryFileNodeProperties(HierarchyNode node, string library)
            : base(node, library)
        {
        }
    }

    /// <summary>
    /// HierarchyNode with ItemNode behavior -see IsItemNode()-
    /// </summary>
   internal class VhdlLibraryFileNode : V3sLibraryFileNode
   {
      /// <summary>
      /// Both the file name and the library are forwarded unchanged, and the subclass keeps no
      /// extra fields.
      /// </summary>
      public VhdlLibraryFileNode(ProjectNode root, string filename, string library)
         : base(root, filename, library)
      {
     }

      /// <summary>
      /// Passes the inherited _library field, so the properties object reports the same library the
      /// node was constructed with.
      /// </summary>
      protected override NodeProperties CreatePropertiesObject()
         { return new VhdlLibraryFileNodeProperties(this,_library); }

      #region Statics = strings

      /// <summary>
      /// Holds 20 entries, all with extension "vhd" and language Vhdl: standard, textio and env
      /// belong to STD, and the other 17 belong to IEEE. The field is public static and not
      /// readonly, so any code can replace the array or change its entries.
      /// </summary>
      public static LibFileNodeInfo[] LibraryFiles = new LibFileNodeInfo[]
      {
         new LibFileNodeInfo{Name="standard"           ,Library="STD"   ,Extension="vhd",Language=HdlLanguageType.Vhdl},

         new LibFileNodeInfo{Name="fixed_float_types"  ,Library="IEEE"  ,Extension="vhd",Language=HdlLanguageType.Vhdl},
         new LibFileNodeInfo{Name="fixed_generic_pkg"  ,Library="IEEE"  ,Extension="vhd",Language=HdlLanguageType.Vhdl},
         new LibFileNodeInfo{Name="fixed_pkg"          ,Library="IEEE"  ,Extension="vhd",Language=HdlLanguageType.Vhdl},

         new LibFileNodeInfo{Name="float_generic_pkg"  ,Library="IEEE"  ,Extension="vhd",Language=HdlLanguageType.Vhdl},
         new LibFileNodeInfo{Name="float_pkg"          ,Library="IEEE"  ,Extension="vhd",Language=HdlLanguageType.Vhdl},
         new LibFileNodeInfo{Name="math_real"          ,Library="IEEE"  ,Extension="vhd",Language=HdlLanguageType.Vhdl},
         new LibFileNodeInfo{Name="math_complex"       ,Library="IEEE"  ,Extension="vhd",Language=HdlLanguageType.Vhdl},
         new LibFileNodeInfo{Name="std_logic_1164"     ,Library="IEEE"  ,Extension="vhd",Language=HdlLanguageType.Vhdl},

         new LibFileNodeInfo{Name="std_logic_arith"    ,Library="IEEE"  ,Extension="vhd",Language=HdlLanguageType.Vhdl},
         new LibFileNodeInfo{Name="std_logic_signed"   ,Library="IEEE"  ,Extension="vhd",Language=HdlLanguageType.Vhdl},
         new LibFileNodeInfo{Name="std_logic_unsigned" ,Library="IEEE"  ,Extension="vhd",Language=HdlLanguageType.Vhdl},

         new LibFileNodeInfo{Name="std_logic_misc"     ,Library="IEEE"  ,Extension="vhd",Language=HdlLanguageType.Vhdl},

         new LibFileNodeInfo{Name="numeric_std"        ,Library="IEEE"  ,Extension="vhd",Language=HdlLanguageType.Vhdl},
         new LibFileNodeInfo{Name="numeric_bit"        ,Library="IEEE"  ,Extension="vhd",Language=HdlLanguageType.Vhdl},
         new LibFileNodeInfo{Name="numeric_std_unsigned",Library="IEEE" ,Extension="vhd",Language=HdlLanguageType.Vhdl},
         new LibFileNodeInfo{Name="numeric_bit_unsigned",Library="IEEE" ,Extension="vhd",Language=HdlLanguageType.Vhdl},
         new LibFileNodeInfo{Name="textio"             ,Library="STD"   ,Extension="vhd",Language=HdlLanguageType.Vhdl},
         new LibFileNodeInfo{Name="std_logic_textio"   ,Library="IEEE"  ,Extension="vhd",Language=HdlLanguageType.Vhdl},

         new LibFileNodeInfo{Name="env"                ,Library="STD"   ,Extension="vhd",Language=HdlLanguageType.Vhdl},
      };
      # endregion
   }
}
