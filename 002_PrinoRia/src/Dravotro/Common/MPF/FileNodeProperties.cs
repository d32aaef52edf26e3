/*
 * Property objects for project hierarchy nodes: files, dependent files, physical folders, virtual
 * folders, linked folders and linked subfolders. Each class wraps the HierarchyNode passed to its
 * constructor and exposes attributed properties for the properties window. Values come either
 * straight from the node (Caption, Url, ItemNode) or from GetProperty/SetProperty keyed by
 * V3sNodeProperties entries. FileNodeProperties stores enum-like settings by their Name strings
 * and rebuilds them with each type's Get method; its CopyFrom overloads hold reparsing off while
 * copying, then ask the scope tree to reparse the file once. Most classes wrap descriptors of
 * non-member items in ReadOnlyDesignPropertyDescriptor so those items show as read-only.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Diagnostics;
using System.Globalization;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Dravotro.Core;
using PrinoRia.ProjectPackage.PropertyPages;
using Dravotro.Core.Types;
using PrinoRia.ProjectPackage.Preferences;

namespace Dravotro.Common.MPF
{
    #region V3s Specific Properties

    //==============================================================
    [System.CLSCompliant(false), ComVisible(true)]
    public class FileNodeProperties : NodeProperties
    {
        #region Performance info properties

        /// <summary>
        /// The performance values are kept as ready-formatted strings, not numbers, and default to
        /// "0.00 ms" when nothing has been stored. Browsable(false) keeps them out of the grid, but
        /// code can still read them.
        /// </summary>
        [Category("Performance Info")]
        [DisplayName("Parsing Time")]
        [ReadOnly(true)]
        [Browsable(false)]
        [Description("The plain parsing time in [ms]")]
        public string ParsingTime
        {
            get { return GetProperty(V3sNodeProperties.ParsingTime, "0.00 ms"); }
        }

        [Category("Performance Info")]
        [DisplayName("Symbol Time")]
        [ReadOnly(true)]
        [Browsable(false)]
        [Description("The time in [ms] for extracting all symbols")]
        public string SymbolTime
        {
            get { return GetProperty(V3sNodeProperties.SymbolTime, "0.00 ms"); }
        }

        [Category("Performance Info")]
        [DisplayName("Checking Time")]
        [ReadOnly(true)]
        [Browsable(false)]
        [Description("The time in [ms] for checking errors & warnings")]
        public string CheckingTime
        {
            get { return GetProperty(V3sNodeProperties.CheckingTime, "0.00 ms"); }
        }

        [Category("Performance Info")]
        [DisplayName("Name Checking Time")]
        [ReadOnly(true)]
        [Browsable(false)]
        [Description("The time in [ms] for checking naming conventions")]
        public string NameCheckingTime
        {
            get { return GetProperty(V3sNodeProperties.NameCheckingTime, "0.00 ms"); }
        }

        [Category("Performance Info")]
        [DisplayName("Last Parsed")]
        [ReadOnly(true)]
        [Description("Date & Time of last parsing operation")]
        [Browsable(false)]
        public string LastParsedTime
        {
            // The fallback is DateTime tick 0 in the "yyyy-MM-dd HH:mm" format, which gives
            // "0001-01-01 00:00" for a file that has never been parsed.
            get { return GetProperty(V3sNodeProperties.LastParsed, new DateTime(0).ToString("yyyy-MM-dd HH:mm")); }
        }

        #endregion

        #region V3s Specific Properties

        [Category("VHDL Specific")]
        [DisplayName("Content Type")]
        [Description("Defines the content type of the file")]
        [PropertyPageTypeConverter(typeof(EnumToStringUsingDescription<ContentTypeProperty>))]
        public ContentTypeProperty ContentType
        {
            // The setting is stored as the Name string of a ContentTypeProperty and turned back
            // into an instance with ContentTypeProperty.Get; the default is the Name of Undefined.
            // The constructor replaces Undefined with a type derived from the file extension.
            get { return ContentTypeProperty.Get(GetProperty(V3sNodeProperties.ContentTypeProperty, ContentTypeProperty.Undefined.Name)); }
            // Only value.Name is stored, so the round trip depends on Get resolving that same name
            // back to the instance.
            set { SetProperty(V3sNodeProperties.ContentTypeProperty, value.Name); }
        }

        [Category("VHDL Specific")]
        [DisplayName("Library")]
        [Description("Defines the library to which the file belongs")]
        [PropertyPageTypeConverter(typeof(LibraryStringConverter))]
        public virtual string Library
        {
            // The default library name "work" is passed to GetProperty, and the constructor passes
            // the same default when it first sets the library.
            get { return GetProperty(V3sNodeProperties.LibraryName, "work"); }
            set
            {
                SetProperty(V3sNodeProperties.LibraryName, value);
            }
        }

        [Category("VHDL Specific")]
        [DisplayName("Parsing Options")]
        [Description("Defines the editor's parsing options for the file")]
        [PropertyPageTypeConverter(typeof(EnumToStringUsingDescription<ParsingOptionProperty>))]
        public ParsingOptionProperty ParsingOptions
        {
            // Stored by Name like ContentType; FullParse is the fallback when no option is stored.
            get { return ParsingOptionProperty.Get(GetProperty(V3sNodeProperties.ParsingOptions, ParsingOptionProperty.FullParse.Name)); }
            set { SetProperty(V3sNodeProperties.ParsingOptions, value.Name); }
        }

        [Category("VHDL Specific")]
        [DisplayName("Naming Checks")]
        [Description("Defines whether naming rules shall be checked or not")]
        public virtual bool NamingCheck
        {
            // The getter uses an exact, case-sensitive compare with "True". The setter writes
            // bool.ToString(), which gives "True" or "False", so values it wrote read back
            // correctly, but a stored "true" would read as false. The getter's default is "False",
            // while the constructor passes "True" as its default.
            get { return GetProperty(V3sNodeProperties.NamingCheck, "False") == "True"; }
            set { SetProperty(V3sNodeProperties.NamingCheck, value.ToString()); }
        }

        [Category("VHDL Specific")]
        [DisplayName("Notification Level")]
        [Description("Defines the level of errors/warnings shown in the Error Window")]
        [PropertyPageTypeConverter(typeof(EnumToStringUsingDescription<NotificationOptionProperty>))]
        public NotificationOptionProperty NotificationLevel
        {
            // Stored by Name; with no stored level the getter returns All.
            get { return NotificationOptionProperty.Get(GetProperty(V3sNodeProperties.NotificationLevel, NotificationOptionProperty.All.Name)); }
            set { SetProperty(V3sNodeProperties.NotificationLevel, value.Name); }
        }


        [Category("VHDL Specific")]
        [DisplayName("Capitalization Rule")]
        [Description("Defines the capitalization rule of symbols when inserted by CodeCompletion or Code Snippets.")]
        [PropertyPageTypeConverter(typeof(EnumToStringUsingDescription<CodeFormatLibraryCapitalization>))]
        public virtual CodeFormatLibraryCapitalization CapitalizationRule
        {
            // Stored by Name like the other settings; the fallback is the Name of
            // CodeFormatLibraryCapitalization.AsDefined.
            get { return CodeFormatLibraryCapitalization.Get(GetProperty(V3sNodeProperties.CapitalizationRule, PrinoRia.ProjectPackage.Preferences.CodeFormatLibraryCapitalization.AsDefined.Name)); }
            set { SetProperty(V3sNodeProperties.CapitalizationRule, value.Name); }
        }
        #endregion

        #region Code statistics

        [Category("Code Statistics")]
        [DisplayName("Total Lines")]
        [ReadOnly(true)]
        [Description("Total number of lines in the file")]
        public string TotalLines
        {
            // The line counts are read-only strings that default to "0". This class only reads
            // them and never computes them.
            get { return GetProperty(V3sNodeProperties.TotalLines, "0"); }
        }

        [Category("Code Statistics")]
        [DisplayName("Comment Lines")]
        [ReadOnly(true)]
        [Description("Total number of comment lines in the file")]
        public string CommentLines
        {
            get { return GetProperty(V3sNodeProperties.CommentLines, "0"); }
        }

        [Category("Code Statistics")]
        [DisplayName("Empty Lines")]
        [ReadOnly(true)]
        [Description("Total number of empty lines in the file")]
        public string EmptyLines
        {
            // The key read here is V3sNodeProperties.EmtyLines, spelled as the key is declared.
            get { return GetProperty(V3sNodeProperties.EmtyLines, "0"); }
        }

        [Category("Code Statistics")]
        [DisplayName("Code Lines")]
        [ReadOnly(true)]
        [Description("Total number of code lines in the file")]
        public string CodeLines
        {
            get { return GetProperty(V3sNodeProperties.CodeLines, "0"); }
        }
        #endregion
        #region General file info properties

        [Category("General")]
        [DisplayName("Filename")]
        [Description("The filename of the selected file")]
        public virtual string FileName
        {
            // The file name is the node caption, not a stored property. Setting it passes the new
            // name to the node's SetEditLabel.
            get { return Node.Caption; }
            set { Node.SetEditLabel(value); }
        }

        [Category("General")]
        [DisplayName("Size")]
        [Description("The size of the file in [kb]")]
        [PropertyPageTypeConverter(typeof(FloatTypeConverter))]
        [V3sPropertyFormat("", "kb")]
        public virtual float FileSize
        {
            // Gives the size in kilobytes as a float. For example, a 1536-byte file gives 1536 /
            // 1024.0 = 1.5; a path that does not exist on disk gives 0.
            get
            {
                if (File.Exists(this.FullPath))
                {
                    FileInfo file = new FileInfo(this.FullPath);
                    // The 1024.0f literal forces floating-point division, so sizes below 1 kb keep
                    // their fraction instead of becoming 0.
                    return file.Length / 1024.0f;
                }
                return 0;
            }
        }

        [Category("General")]
        [DisplayName("Full Path")]
        [ReadOnly(true)]
        [Description("Full path of the selected file")]
        public virtual string FullPath
        {
            // The full path is the node Url; FileSize uses it to find the file on disk.
            get { return Node.Url; }
        }

        [Category("General")]
        [DisplayName("Link to File")]
        [ReadOnly(true)]
        [Description("Defines whether the project file is only a LINK to a physical file or not")]
        public bool IsLink
        {
            // The file counts as a link when its project item has non-empty Link metadata; a
            // missing or empty value means a normal file.
            get { return !String.IsNullOrEmpty(this.Node.ItemNode.GetMetadata(ProjectFileConstants.Link)); }
        }

        [Browsable(false)]
        public string VirtualFolder
        {
            // A plain auto-property with no backing in GetProperty. It is only carried over by
            // CopyFrom(NodeProperties), not by CopyFrom(ProjectElement).
            get; set;
        }

        #endregion

        #region Other

        [Browsable(false)]
        public string Extension
        {
            get
            {
                // Path.GetExtension keeps the leading dot, so "top.vhd" gives ".vhd"; a caption
                // with no extension gives an empty string.
                return Path.GetExtension(Node.Caption);
            }
        }

        [SRCategoryAttribute(SR.Advanced)]
        [LocDisplayName(SR.BuildAction)]
        [SRDescriptionAttribute(SR.BuildActionDescription)]
        [Browsable(false)]
        public virtual BuildAction BuildAction
        {
            // Reads the build action from the project item name. An empty or null name maps to
            // BuildAction.None. Any other text goes through Enum.Parse, which is case-sensitive
            // and throws if the name is not a BuildAction member.
            get
            {
                string action = Node.ItemNode.ItemName;
                if (String.IsNullOrEmpty(action))
                    return BuildAction.None;

                return (BuildAction)Enum.Parse(typeof(BuildAction), action);
            }
            set
            {
                // Writes the enum member name, so values set here always parse back in the getter.
                Node.ItemNode.ItemName = value.ToString();
            }
        }

        [Browsable(false)]
        public bool EnableReparse
        {
            // Gates Reparse. The constructor and CopyFrom turn it on; CopyFrom turns it off only
            // for the duration of its copy block.
            get; set;
        }

        /// <summary>
        /// Asks V3sCore.ScopeTreeManager for the parsed file with this node's Url and calls
        /// Reparse(false) on it. Nothing happens when reparsing is disabled or the scope tree does
        /// not know the file.
        /// </summary>
        private void Reparse()
        {
            if (this.EnableReparse == false)
                return;
            var f = V3sCore.ScopeTreeManager.GetFile(Node.Url);
            if (f != null)
                f.Reparse(false);
        }
        #endregion

        #region ctors

        public FileNodeProperties(HierarchyNode node)
            : base(node)
        {
            try
            {
                // Reparsing is enabled first, before any setter runs.
                this.EnableReparse = true;
                // Each setting is read with its key Name and a default, then written back through
                // its setter, so the default goes to SetProperty when nothing was stored.
                this.Library = GetProperty(V3sNodeProperties.LibraryName.Name, "work");
                this.ContentType = ContentTypeProperty.Get(GetProperty(V3sNodeProperties.ContentTypeProperty.Name, ContentTypeProperty.Undefined.Name));
                // bool.Parse accepts "True"/"False" in any case but throws on other text. A throw
                // here lands in the catch below and skips the remaining settings.
                this.NamingCheck = bool.Parse(GetProperty(V3sNodeProperties.NamingCheck.Name, "True"));
                this.ParsingOptions = ParsingOptionProperty.Get(GetProperty(V3sNodeProperties.ParsingOptions.Name, ParsingOptionProperty.FullParse.Name));
                this.NotificationLevel = NotificationOptionProperty.Get(GetProperty(V3sNodeProperties.NotificationLevel.Name, NotificationOptionProperty.All.Name));
                // When no content type is known, it is inferred from the extension of the caption.
                // VHDL extensions give Vhdl, Verilog extensions give Verilog, and anything else,
                // including no extension, gives Other, so Undefined is not left in place.
                if (this.ContentType == ContentTypeProperty.Undefined)
                {
                    string extension = Path.GetExtension(this.FileName);
                    if (V3sConstants.FileExtensions.IsVhdlExtension(extension))
                    {
                        ContentType = ContentTypeProperty.Vhdl;
                    }
                    else if (V3sConstants.FileExtensions.IsVerilogExtension(extension))
                    {
                        ContentType = ContentTypeProperty.Verilog;
                    }
                    else
                        ContentType = ContentTypeProperty.Other;
                }
            }
            catch (Exception e)
            {
                // Any failure is wrapped in a V3sException whose reference is discarded. Nothing
                // is rethrown, so construction completes with whatever settings were applied
                // before the failure.
                _ = new V3sException(e.Message, e);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies the settings of another file node. NamingCheck is not among the copied values.
        /// </summary>
        public override void CopyFrom(NodeProperties src)
        {
            FileNodeProperties p = src as FileNodeProperties;
            // Reparsing is held off while properties are copied. The finally block turns it back
            // on even if a setter throws, but in that case the exception skips the Reparse call
            // below.
            this.EnableReparse = false;
            try
            {
                this.ContentType = p.ContentType;
                this.Library = p.Library;
                this.ParsingOptions = p.ParsingOptions;
                this.NotificationLevel = p.NotificationLevel;
                this.VirtualFolder = p.VirtualFolder;

            }
            finally
            {
                this.EnableReparse = true;
            }
            // Runs once after all values are copied, so the file is reparsed with the complete new
            // settings.
            Reparse();
        }

        /// <summary>
        /// Loads the four settings from a project element's metadata, keyed by the same
        /// V3sNodeProperties names used for GetProperty. VirtualFolder and NamingCheck are not read
        /// here.
        /// </summary>
        public override void CopyFrom(ProjectElement src)
        {
            // Uses the same disable, copy, restore, then reparse order as the NodeProperties
            // overload.
            this.EnableReparse = false;
            try
            {
                this.ContentType = ContentTypeProperty.Get(src.GetMetadata(V3sNodeProperties.ContentTypeProperty.Name));
                this.Library = src.GetMetadata(V3sNodeProperties.LibraryName.Name);
                this.ParsingOptions = ParsingOptionProperty.Get(src.GetMetadata(V3sNodeProperties.ParsingOptions.Name));
                this.NotificationLevel = NotificationOptionProperty.Get(src.GetMetadata(V3sNodeProperties.NotificationLevel.Name));
            }
            finally
            {
                this.EnableReparse = true;
            }
            Reparse();
        }

        public override string GetClassName()
        {
            // The class name shown in the properties window comes from the localized resources for
            // the current UI culture.
            return SR.GetString(SR.FileProperties, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Creates a design time property descriptor. Properties of items that are not
        /// members of the project are shown read only.
        /// </summary>
        /// <param name="propertyDescriptor"></param>
        /// <returns></returns>
        public override DesignPropertyDescriptor CreateDesignPropertyDescriptor(PropertyDescriptor propertyDescriptor)
        {
            // Every path below dereferences Node, so a properties object must be created with a
            // node.
            Debug.Assert(this.Node != null, "No current hierarchy node set for this properties object");

            // Items present on disk but not part of the project get a read-only wrapper for every
            // property; project members use the base descriptor.
            if (this.Node.IsNonMemberItem)
            {
                return new ReadOnlyDesignPropertyDescriptor(propertyDescriptor);
            }

            return base.CreateDesignPropertyDescriptor(propertyDescriptor);
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            // Starts from the base descriptor set and only ever removes entries from it.
            PropertyDescriptorCollection result = base.GetProperties();

            // Hide the build action property for items that are not members of the project
            if (this.Node.IsNonMemberItem)
            {
                // The search passes ignoreCase true, so a property whose name differs only in case
                // would also match.
                PropertyDescriptor buildActionProp = result.Find("BuildAction", true);
                if (buildActionProp != null)
                    result.Remove(buildActionProp);
            }
            return result;
        }

        /// <summary>
        /// Same filtering as the parameterless overload, applied to the attribute-filtered set.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection result = base.GetProperties(attributes);

            // Hide the build action property for items that are not members of the project
            if (this.Node.IsNonMemberItem)
            {
                PropertyDescriptor buildActionProp = result.Find("BuildAction", true);
                if (buildActionProp != null)
                    result.Remove(buildActionProp);
            }
            return result;
        }
        #endregion
    }
    #endregion
    /// <summary>
    /// Represents a property descriptor that is read only. All it's properties, 
    /// such as category, description, etc are bubbled up from the inner property descriptor.
    /// </summary>
    public class ReadOnlyDesignPropertyDescriptor : DesignPropertyDescriptor
    {
        /// <summary>
        /// Passes the inner descriptor to the base class and adds no state; only the two overrides
        /// below change behaviour.
        /// </summary>
        public ReadOnlyDesignPropertyDescriptor(PropertyDescriptor propertyDescriptor)
            : base(propertyDescriptor)
        {
        }

        public override bool IsReadOnly
        {
            get
            {
                // Always read-only, whatever the wrapped descriptor reports.
                return true;
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Always reports that the value need not be serialized.
            return false;
        }
    }


    #region Standard Properties

    //==============================================================
    [System.CLSCompliant(false), ComVisible(true)]
    public class DependentFileNodeProperties : NodeProperties
    {
        #region Properties

        [SRCategoryAttribute(SR.Advanced)]
        [LocDisplayName(SR.BuildAction)]
        [SRDescriptionAttribute(SR.BuildActionDescription)]
        public virtual BuildAction BuildAction
        {
            get
            {
                // Same mapping as in FileNodeProperties: an empty item name means None, and other
                // names must match a BuildAction member or Enum.Parse throws.
                string action = this.Node.ItemNode.ItemName;

                if (String.IsNullOrEmpty(action))
                    return BuildAction.None;

                return (BuildAction)Enum.Parse(typeof(BuildAction), action);
            }
            set
            {
                // Stores the enum member name as the project item name.
                this.Node.ItemNode.ItemName = value.ToString();
            }
        }

        [SRCategoryAttribute(SR.Misc)]
        [LocDisplayName(SR.FileName)]
        [SRDescriptionAttribute(SR.FileNameDescription)]
        public virtual string FileName
        {
            get
            {
                // Read-only here: there is no setter, so a dependent file cannot be renamed
                // through this object.
                return this.Node.Caption;
            }
        }

        [SRCategoryAttribute(SR.Misc)]
        [LocDisplayName(SR.FullPath)]
        [SRDescriptionAttribute(SR.FullPathDescription)]
        public string FullPath
        {
            get
            {
                return this.Node.Url;
            }
        }
        #endregion

        #region ctors

        /// <summary>
        /// Adds nothing beyond the base constructor; all values are read from the node on demand.
        /// </summary>
        public DependentFileNodeProperties(HierarchyNode node)
            : base(node)
        {
        }

        #endregion

        #region Methods

        public override string GetClassName()
        {
            // Uses the same localized class name as FileNodeProperties.
            return SR.GetString(SR.FileProperties, CultureInfo.CurrentUICulture);
        }

        #endregion
    }


    #region Folder Node

    //==================================================================
    [System.CLSCompliant(false), ComVisible(true)]
    public class FolderNodeProperties : NodeProperties
    {
        #region standard properties (overridden)
        /// <summary>
        /// Folder name shown in the grid. AutomationBrowsable(false) hides it from automation,
        /// where FileName below exposes the same caption.
        /// </summary>
        [SRCategoryAttribute(SR.Misc)]
        [LocDisplayName(SR.FolderName)]
        [SRDescriptionAttribute(SR.FolderNameDescription)]
        [AutomationBrowsable(false)]
        public string FolderName
        {
            get
            {
                return this.Node.Caption;
            }
            set
            {
                // After SetEditLabel the caption element is redrawn explicitly, so the new name
                // shows in the hierarchy.
                this.Node.SetEditLabel(value);
                this.Node.ReDraw(UIHierarchyElement.Caption);
            }
        }
        /// <summary>
        /// Hidden from the grid but visible to automation. Unlike FolderName, its setter does not
        /// redraw the caption.
        /// </summary>
        [Browsable(false)]
        [AutomationBrowsable(true)]
        public string FileName
        {
            get
            {
                return this.Node.Caption;
            }
            set
            {
                this.Node.SetEditLabel(value);
            }
        }


        [Browsable(true)]
        [SRCategoryAttribute(SR.Misc)]
        [DisplayName("Full Path")]
        [Description("Full path of the selected folder")]
        [AutomationBrowsable(true)]
        public string FullPath
        {
            get
            {
                // Uses the node's moniker document path, not Url. An empty or null path shows as
                // "n/a"; otherwise a separator is added when missing, so "C:\proj\src" becomes
                // "C:\proj\src\", and a path already ending in one is returned unchanged.
                string filePath = this.Node.GetMkDocument();
                if (string.IsNullOrEmpty(filePath))
                    return "n/a";
                else
                    return (filePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) ? filePath : filePath + Path.DirectorySeparatorChar);
            }
        }
        #endregion

        #region ctors
        /// <summary>
        /// No extra state; every value is read from the node when requested.
        /// </summary>
        public FolderNodeProperties(HierarchyNode node)
            : base(node)
        {
        }
        #endregion

        #region overridden methods
        public override string GetClassName()
        {
            // Uses the localized folder class name, unlike the literal strings in the virtual and
            // linked folder classes.
            return SR.GetString(SR.FolderProperties, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Creates a design time property descriptor. Properties of items that are not
        /// members of the project are shown read only.
        /// </summary>
        /// <param name="propertyDescriptor"></param>
        /// <returns></returns>
        public override DesignPropertyDescriptor CreateDesignPropertyDescriptor(PropertyDescriptor propertyDescriptor)
        {
            Debug.Assert(this.Node != null, "No current hierarchy node set for this properties object");

            // Non-member folders get read-only descriptors, as in FileNodeProperties.
            if (this.Node.IsNonMemberItem)
            {
                return new ReadOnlyDesignPropertyDescriptor(propertyDescriptor);
            }

            return base.CreateDesignPropertyDescriptor(propertyDescriptor);
        }
        #endregion
    }
    #endregion
    #region Virtual Folder Node

    /// <summary>
	/// VirtualFolderNodeProperties implements the properties displayed in explorer for this
	/// node type
	/// </summary>
	[CLSCompliant(false), ComVisible(true)]
    public class VirtualFolderNodeProperties : NodeProperties
    {
        /// <summary>
        /// Renaming a virtual folder only changes its caption and redraws it; the setter touches
        /// nothing on disk.
        /// </summary>
        [Category("VHDL Specific")]
        [DisplayName("Caption")]
        [Description("Defines the name of the Virtual Folder")]
		[ReadOnly(false)]
        [Browsable(true)]
        public string FolderName
        {
            get
            {
                return this.Node.Caption;
            }
            set
            {
                this.Node.SetEditLabel(value);
                this.Node.ReDraw(UIHierarchyElement.Caption);
            }
        }

        [Category("VHDL Specific")]
        [DisplayName("Full Virtual Path")]
        [Description("Defines the full path of the Virtual Folder. Notice that Virtual Folders do NOT physically exist on your disk.")]
        [ReadOnly(true)]
        [Browsable(true)]
        public string FullPath
        {
            // Shows the node Url read-only; for a virtual folder this is a path in the project
            // tree, as the Description notes.
            get { return Node.Url; }
        }

		#region ctor
		/// <summary>
		/// Constructor for the VirtualFolderNodeProperties
		/// </summary>
		public VirtualFolderNodeProperties(HierarchyNode node)
			: base(node)
		{
		}
		#endregion

		#region overridden methods

		/// <summary>
		/// Returns the class name to display in the properties window
		/// </summary>
		/// <returns>The class name</returns>
		public override string GetClassName()
		{
            // Returns a fixed, non-localized class name.
            return "Virtual Folder Properties"; ;
        }
        /// <summary>
		/// Creates a design time property descriptor. Properties of items that are not
		/// members of the project are shown read only.
        /// </summary>
        /// <param name="propertyDescriptor"></param>
        /// <returns></returns>
		public override DesignPropertyDescriptor CreateDesignPropertyDescriptor(PropertyDescriptor propertyDescriptor)
        {
            Debug.Assert(this.Node != null, "No current hierarchy node set for this properties object");

            // Non-member virtual folders get read-only descriptors.
            if (this.Node.IsNonMemberItem)
            {
                return new ReadOnlyDesignPropertyDescriptor(propertyDescriptor);
            }

            return base.CreateDesignPropertyDescriptor(propertyDescriptor);
        }
		#endregion
    }
    #endregion

    #region Linked Folder Node

    /// <summary>
	/// LinkedFolderNodeProperties implements the properties displayed in explorer for this
	/// node type
	/// </summary>
	[CLSCompliant(false), ComVisible(true)]
    public class LinkedFolderNodeProperties : NodeProperties
    {
        /// <summary>
        /// Renaming a linked folder first asks for confirmation, because the message box states
        /// that the physical folder is renamed as well.
        /// </summary>
        [Category("VHDL Specific")]
        [DisplayName("Folder Name")]
        [Description("Shows the name of the Linked Folder")]
        [ReadOnly(false)]
        [Browsable(true)]
        public string FolderName
        {
            get
            {
                return this.Node.Caption;
            }
            set
            {
                // Only a Yes answer applies the rename and redraw. Any other answer returns
                // without changing the node, so the grid keeps the old name.
                if (ShellHelper.ShowMessageBox("Confirmation", "This action will also rename the physical folder on your disk. Proceed?",
                     MessageBoxIcon.Exclamation, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    this.Node.SetEditLabel(value);
                    this.Node.ReDraw(UIHierarchyElement.Caption);
                }
            }
        }


        /// <summary>
        /// Editable through ChangeFolderEditor as the UITypeEditor; the value shown is the node
        /// Url.
        /// </summary>
        [Category("VHDL Specific")]
        [DisplayName("Full Path")]
        [Description("Defines the full path to the target folder on your disk")]
        [ReadOnly(false)]
        [Browsable(true)]
        [Editor(typeof(ChangeFolderEditor), typeof(UITypeEditor))]
        public virtual string FolderUrl
        {
            get
            {
                return (Node.Url);
            }
            // The new path goes to SetNewUrl on the node taken as a LinkedFolderNode, rather than
            // to a stored property.
            set
            {
                (this.Node as LinkedFolderNode).SetNewUrl(value);
            }
        }

        #region ctor
        /// <summary>
        /// Constructor for the LinkedFolderNodeProperties
        /// </summary>
        public LinkedFolderNodeProperties(HierarchyNode node)
            : base(node)
        {
        }
        #endregion

        #region overridden methods

        /// <summary>
        /// Returns the class name to display in the properties window
        /// </summary>
        /// <returns>The class name</returns>
        public override string GetClassName()
        {
            // Fixed, non-localized class name, like VirtualFolderNodeProperties.
            return "Linked Folder Properties"; ;
        }
        /// <summary>
        /// Creates a design time property descriptor. Properties of items that are not
        /// members of the project are shown read only.
        /// </summary>
        /// <param name="propertyDescriptor"></param>
        /// <returns></returns>
        public override DesignPropertyDescriptor CreateDesignPropertyDescriptor(PropertyDescriptor propertyDescriptor)
        {
            Debug.Assert(this.Node != null, "No current hierarchy node set for this properties object");

            // Non-member linked folders get read-only descriptors.
            if (this.Node.IsNonMemberItem)
            {
                return new ReadOnlyDesignPropertyDescriptor(propertyDescriptor);
            }

            return base.CreateDesignPropertyDescriptor(propertyDescriptor);
        }
        #endregion
    }
    #endregion

    #region Linked Subfolder Node

    /// <summary>
    /// LinkedSubFolderNodeProperties implements the properties displayed in explorer for this
    /// node type
    /// </summary>
    [CLSCompliant(false), ComVisible(true)]
    public class LinkedSubFolderNodeProperties : LinkedFolderNodeProperties
    {
        #region ctor
        /// <summary>
        /// Constructor for the LinkedSubFolderNodeProperties
        /// </summary>
        public LinkedSubFolderNodeProperties(HierarchyNode node)
            : base(node)
        {
        }
        #endregion

        /// <summary>
        /// Hides the inherited editable FolderUrl with a getter-only, non-browsable property that
        /// returns the same Url.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public new string FolderUrl
        {
            get
            {
                return (Node.Url);
            }
        }

        /// <summary>
        /// Shows the node Url under the "Full Path" display name as read-only, without the folder
        /// editor attribute the base FolderUrl carries.
        /// </summary>
        [Category("VHDL Specific")]
        [DisplayName("Full Path")]
        [Description("Defines the full path to the target folder on your disk")]
        [ReadOnly(true)]
        [Browsable(true)]
        public virtual string FolderUrl1
        {
            get
            {
                return (Node.Url);
            }
        }
    }


    #endregion

    #endregion
}
