/*
 * Defines four fixed values, Never, Format Selection, Format Document and Always, as static
 * instances of a V3sEnumBase-derived class, each given an internal name and a display name.
 */
using Dravotro.Common;
using Dravotro.Core.Types;
using Microsoft.VisualStudio.TextManager.Interop;
using EnvDTE80;


namespace PrinoRia.ProjectPackage.Preferences
{
    public class CodeFormatShowPopup : V3sEnumBase<CodeFormatShowPopup>
    {
        /// <summary>
        /// Only the four static fields carry names; this public parameterless constructor sets none
        /// and is the only way to create an instance from outside the class.
        /// </summary>
        public CodeFormatShowPopup() { }
        private CodeFormatShowPopup(string name) : base(name) { }
        private CodeFormatShowPopup(string name,string displayName) : base(name,displayName) { }
        public static readonly CodeFormatShowPopup Never = new CodeFormatShowPopup("Never", "Never");
        public static readonly CodeFormatShowPopup FormatSelection = new CodeFormatShowPopup("FormatSelection", "Format Selection");
        public static readonly CodeFormatShowPopup FormatDocument = new CodeFormatShowPopup("FormatDocument", "Format Document");
        public static readonly CodeFormatShowPopup Always = new CodeFormatShowPopup("Always", "Always");
    }
}
