/*
 * Declares Visual Studio COM interfaces for the property browser, the property grid and extended
 * key filtering so managed code can reach them by casting COM objects. Each GUID is the interface
 * ID used when the runtime queries for the interface, and the method order has to follow the
 * native interface layout.
 */
using System;
using System.Runtime.InteropServices;


using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Designer.Interfaces;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE80;
using EnvDTE;

namespace VelsaTo_VS15
{
    #region VisualStudio Interop

    #region Designer Interfaces

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("74946810-37A0-11D2-A273-00C04F8EF4FF")]
    public interface IVSMDPropertyBrowser
    {
        uint WindowGlyphResourceID { get; }
        /// <summary>
        /// The return value is marshalled as a COM interface pointer and wrapped as a managed
        /// object.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        IVSMDPropertyGrid CreatePropertyGrid();
    }
    #endregion
    #region Visual Studio Interfaces
    /// <summary>
    /// Declared with no members, so it serves only for type checks and casts on a COM object.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("A415AD43-6B9A-4FC6-8B61-22AB6B174E76")]
    public interface IVsPropertyGrid
    {

    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("5C599A41-6CEE-4A3A-9333-7D02932A6E04")]
    public interface IVsFilterKeys2
    {
        int TranslateAcceleratorEx(ref MSG pMsg, uint grfMods, uint dwAccelFlags);
    }
    #endregion

    #endregion
}
