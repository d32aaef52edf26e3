using System;
using System.IO;
namespace ProjectWizard.Source
{
    /// <summary>
    /// One Content or Folder entry written into the generated v3s project file.
    /// </summary>
    internal class CodeFileInfo
    {

        #region Public Properties

        /// <summary>
        /// Gets the type of the code.
        /// </summary>
        /// <value>The type of the code.</value>
        public ContentTypeProperty CodeType { private set; get; }

        /// <summary>
        /// The linked folder where the physical file exists.
        /// This item is given by the folder that the item supplied in the constructor
        /// is in.
        /// </summary>
        /// <value>The linked folder.</value>
        public string LinkedFolder { get; set; }

        /// <summary>
        /// The virtual folder representing the location of the file (Optional)
        /// </summary>
        /// <value>The virtual folder.</value>
        public string VirtualFolder { get; set; }

        /// <summary>
        /// If the file is linked (prefer external = true and project folder does 
        /// not encompass the linked folder)
        /// </summary>
        /// <value><c>true</c> if link; otherwise, <c>false</c>.</value>
        public bool Link { get; set; }

        /// <summary>
        /// Whether the path of the file is expressed as
        /// an external path or relative path.
        /// </summary>
        /// <value><c>true</c> if external; otherwise, <c>false</c>.</value>
        public bool External { private set; get; }

        /// <summary>
        /// Gets a value indicating whether code formatting is needed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance needs code formatting; otherwise, <c>false</c>.
        /// </value>
        public bool NeedsCodeFormatting { get; private set; }

        /// <summary>
        /// Gets the flags given by the xml file
        /// </summary>
        /// <value>The flags.</value>
        public UInt32 Flags { get; set; }

        /// <summary>
        /// Gets a value indicating whether the object is a folder.
        /// </summary>
        /// <value><c>true</c> if this instance is folder; otherwise, <c>false</c>.</value>
        public bool IsFolder { get; private set; }

        /// <summary>
        /// This is the full path of the file or folder
        /// </summary>
        /// <value>The filename.</value>
        public string Filename { get; private set; }


        /// <summary>
        /// Gets the include path - relative to the project folder
        /// unless the path is external or a folder.
        /// </summary>
        /// <value>The include path.</value>
        public string IncludePath
        {
            get
            {
                // External paths and folders are written exactly as given; other files become
                // relative to Helper.ProjectFolder.
                if (External || IsFolder)
                {
                    return Filename;
                }
                else
                {
                    try
                    {
                        // For file C:\Proj\src\a.c with project folder C:\Proj\ this yields
                        // src\a.c.
                        return Path.Combine(Source.Helper.RelativePath(Path.GetDirectoryName(Filename)),
                                            Path.GetFileName(Filename));
                    }
                    catch
                    {
                        // Any failure building the relative path falls back to the full path, so
                        // an entry is still written.
                        return Filename;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the name of the library the code is in.
        /// </summary>
        /// <value>The name of the library.</value>
        public string Library { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeFileInfo"/> class.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="lib">The lib.</param>
        /// <param name="type">The type.</param>
        /// <param name="needsFormatting">if set to <c>true</c> [needs formatting].</param>
        /// <param name="external">if set to <c>true</c> the path is to be expressed externally.</param>
        public CodeFileInfo(string file, string lib, ContentTypeProperty type, bool needsFormatting, bool external)
        {
            Filename = file;
            Library = lib;
            CodeType = type;
            LinkedFolder = "";
            VirtualFolder = "";
            NeedsCodeFormatting = needsFormatting;
            External = external;
            Link = false;
            IsFolder = false;
        }

        /// <summary>
        /// Only Filename and IsFolder are set here; Library, VirtualFolder and LinkedFolder stay
        /// null, which ToV3sProjString never reads for folders.
        /// </summary>
        public CodeFileInfo(string folder)
        {
            Filename = folder;
            IsFolder = true;
        }
       

        #endregion

        /// <summary>
        /// Returns partial xml for a v3s file.
        /// </summary>
        /// <returns>The xml partial string.</returns>
        public string ToV3sProjString()
        {
            if (IsFolder)
            {
                // Values are concatenated without XML escaping, so a quote or ampersand in a path
                // ends up unescaped in the output.
                return "  <Folder Include=\"" + Filename + "\" />" + Environment.NewLine;
            }
            else
            {
                string output = "";
                // Elements are optional: each one is written only when its value differs from the
                // default set in the constructor.
                output += "  <Content Include=\"" + IncludePath + "\">" + Environment.NewLine;
                output += "    <SubType>Content</SubType>" + Environment.NewLine;
                if (NeedsCodeFormatting)
                    output += "    <NeedsCodeFormatting>true</NeedsCodeFormatting>" + Environment.NewLine;
                if (CodeType != ContentTypeProperty.Undefined)
                    output += "    <ContentTypeProperty>" + CodeType.ToString() + "</ContentTypeProperty>" + Environment.NewLine;
                if (Library != "")
                    output += "    <LibraryName>" + Library + "</LibraryName>" + Environment.NewLine;
                // VirtualFolder wins; LinkedFolder is written only when no virtual folder is set.
                if (VirtualFolder != "")
                    output += "    <VirtualFolder>" + VirtualFolder + "</VirtualFolder>" + Environment.NewLine;
                else if (LinkedFolder != "")
                    output += "    <LinkedFolder>" + LinkedFolder + "</LinkedFolder>" + Environment.NewLine;
                if (Link)
                    output += "    <Link>true</Link>" + Environment.NewLine;
                output += "  </Content>" + Environment.NewLine;
                return output;

            }
        }
    }

}
