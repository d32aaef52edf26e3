/*
 * Read-only library files that a project shows as linked nodes. Each file's text comes from an
 * embedded resource and is written into the roaming folder by CreateLibraryFiles;
 * CheckLibrariesExist tells whether all listed files are present. The node refuses rename, delete
 * and every command. Its properties hide the parsing and timing fields, return fixed zero timings,
 * and make library and naming settings read-only. Subclasses pick the properties type through
 * CreatePropertiesObject.
 */
using Dravotro.Core.Types;
using System;
using System.ComponentModel;
using System.IO;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using System.Windows.Forms;
using System.Text;
using PrinoRia.ProjectPackage;
using PrinoRia.ProjectPackage.Preferences;

namespace Dravotro.Common.MPF
{
    [System.CLSCompliant(false), System.Runtime.InteropServices.ComVisible(true)]
    public abstract class V3sLibraryFileNodeProperties : FileNodeProperties
    {
        #region Browsables

        /// <summary>
        /// The four timing properties always return 0.00 ms and are hidden from the grid.
        /// </summary>
        [Browsable(false)]
        public string ParsingTime => "0.00 ms";

        [Browsable(false)]
        public string SymbolTime => "0.00 ms";

        [Browsable(false)]
        public string CheckingTime => "0.00 ms";

        [Browsable(false)]
        public string NameCheckingTime => "0.00 ms";

        [Browsable(false)]
        public new string LastParsedTime => base.LastParsedTime;

        [Browsable(false)]
        public new ContentTypeProperty ContentType
        {
            get { return base.ContentType; }
            set { base.ContentType = value; }
        }

        [ReadOnly(true)]
        public override string Library => base.Library;

        /// <summary>
        /// Capitalization comes from the global VHDL formatting setting, not from a per-file value.
        /// </summary>
        [ReadOnly(true)]
        public override CodeFormatLibraryCapitalization CapitalizationRule => V3sCore.Settings.Vhdl.CodeFormattingLibraryCapitalization;

        /// <summary>
        /// Naming checks are always reported as off for library files.
        /// </summary>
        [ReadOnly(true)]
        public override bool NamingCheck => false;

        [Browsable(false)]
        public new ParsingOptionProperty ParsingOptions => base.ParsingOptions;

        [Browsable(false)]
        public new NotificationOptionProperty NotificationLevel => base.NotificationLevel;

        [ReadOnly(true)]
        public override string FileName => base.FileName;

        [Browsable(true)]
        public override string FullPath => base.FullPath;

        [Browsable(false)]
        public new bool IsLink => base.IsLink;

        #endregion

        public V3sLibraryFileNodeProperties(HierarchyNode node, string library)
            : base(node)
        {
            // The library is assigned twice: once with the inherited EnableReparse state, then
            // once with it switched off. EnableReparse is turned back on afterwards.
            Library = library;
            EnableReparse = false;
            base.Library = library;
            EnableReparse = true;
        }
    }

    public abstract class V3sLibraryFileNode : FileNode
    {
        /// <summary>
        /// Describes one library file in the shared roaming Folder, named Name.Extension; Name std
        /// with Extension vhd gives Folder\std.vhd.
        /// </summary>
        public struct LibFileNodeInfo
        {
            public static string Folder
            {
                get
                {
                    return V3sConstants.RoamingFolder;
                }
            }

            public string Extension;
            public string Library;
            public string Name;
            public HdlLanguageType Language;
            public string FullPath => Path.Combine(Folder, Name + "." + Extension);
        }

        /// <summary>
        /// Library name handed to the properties object that subclasses create.
        /// </summary>
        protected string _library;
        protected abstract override NodeProperties CreatePropertiesObject();

        public V3sLibraryFileNode(ProjectNode root, string filename, string library)
            : base(root)
        {
            // The include is set to filename and the item is marked with Link metadata true.
            ItemNode.SetMetadata(ProjectFileConstants.Include, filename, true);
            ItemNode.SetMetadata(ProjectFileConstants.Link, "true", false);
            _library = library;
        }

        /// <summary>
        /// For every listed file, an existing copy is made writable and deleted, the resource text
        /// is written, and the file is set read-only. A failure on one file is dropped silently,
        /// and the loop goes on with the next.
        /// </summary>
        public static void CreateLibraryFiles(LibFileNodeInfo[] files)
        {
            Directory.CreateDirectory(LibFileNodeInfo.Folder);
            foreach (var n in files)
            {
                try
                {
                    if (File.Exists(n.FullPath))
                    {
                        File.SetAttributes(n.FullPath, FileAttributes.Normal);
                        File.Delete(n.FullPath);
                    }
                    // The resource is looked up by Name alone, without Extension.
                    var res = Utils.GetResourceFile<string>(n.Name);
                    File.WriteAllText(n.FullPath, res);
                    File.SetAttributes(n.FullPath, FileAttributes.ReadOnly);
                }
                catch
                { }
            }
        }

        /// <summary>
        /// True only when every file exists; an empty array gives true.
        /// </summary>
        public static bool CheckLibrariesExist(LibFileNodeInfo[] files)
        {
            foreach (var n in files)
            {
                if (!File.Exists(n.FullPath)) return false;
            }
            return true;
        }

        public override string GetEditLabel()
        {
            return null;
        }

        /// <summary>
        /// Accepts any label without changing anything.
        /// </summary>
        public override int SetEditLabel(string label)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Library nodes can never be deleted or removed.
        /// </summary>
        protected override bool CanDeleteItem(__VSDELETEITEMOPERATION deleteOperation)
        {
            return false;
        }

        protected override int QueryStatusOnNode(Guid cmdGroup, uint cmd, IntPtr pCmdText, ref QueryStatusResult result)
        {
            // Every command is reported as not supported.
            result = QueryStatusResult.NOTSUPPORTED;
            return VSConstants.S_OK;
        }

        protected internal override StringBuilder PrepareSelectedNodesForClipBoard()
        {
            return null;
        }
    }
}
