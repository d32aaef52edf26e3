/*
 * Verilog variant of the library file node. Its properties class only forwards to the shared
 * library properties, and the node creates that class with its stored library name. It also
 * carries its own static list of library files and a parameterless CreateLibraryFiles working on
 * that list.
 */
using Dravotro.Common;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using PrinoRia.ProjectPackage.Preferences;

namespace Dravotro.Common.MPF
{
    [System.CLSCompliant(false), System.Runtime.InteropServices.ComVisible(true)]
    public class VerilogLibraryFileNodeProperties : V3sLibraryFileNodeProperties
    {
        public VerilogLibraryFileNodeProperties(HierarchyNode node, string library)
            : base(node, library)
        {
        }
    }

    class VerilogLibraryFileNode : V3sLibraryFileNode
    {
        /// <summary>
        /// The array is empty, so passing it to CheckLibrariesExist gives true.
        /// </summary>
        public static LibFileNodeInfo[] LibraryFiles =
        {
        };

        /// <summary>
        /// Same steps as the base CreateLibraryFiles, applied to LibraryFiles; with the empty array
        /// it only ensures that the roaming folder exists.
        /// </summary>
        public static void CreateLibraryFiles()
        {
            Directory.CreateDirectory(LibFileNodeInfo.Folder);
            foreach (var n in LibraryFiles)
            {
                try
                {
                    if (File.Exists(n.FullPath))
                    {
                        File.SetAttributes(n.FullPath, FileAttributes.Normal);
                        File.Delete(n.FullPath);
                    }
                    var res = Utils.GetResourceFile<string>(n.Name);
                    File.WriteAllText(n.FullPath, res);
                    File.SetAttributes(n.FullPath, FileAttributes.ReadOnly);
                }
                catch
                { }
            }
        }

        public VerilogLibraryFileNode(ProjectNode root, string filename, string library)
            : base(root, filename, library)
        {
        }

        protected override NodeProperties CreatePropertiesObject()
        {
            // Passes the library name stored by the base constructor.
            return new VerilogLibraryFileNodeProperties(this, _library);
        }
    }
}
