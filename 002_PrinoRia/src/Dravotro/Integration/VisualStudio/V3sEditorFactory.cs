using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using PrinoRia;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Dravotro.Integration.VisualStudio {
	/// <summary>
	/// Opens the HDL files in a text buffer and code window that are bound to the VHDL or the
	/// Verilog language service, by the file's extension.
	/// </summary>
	[Guid("4f1c3a62-7d0e-4b8a-9c25-6e3b1d8f0a47")]
	public class V3sEditorFactory : IVsEditorFactory {
		private readonly Package _package;
		/// <summary>
		/// The site given by SetSite; new buffers are sited with it.
		/// </summary>
		private IOleServiceProvider _site;

		public V3sEditorFactory(Package package) {
			_package = package;
		}

		public int SetSite(IOleServiceProvider psp) {
			_site = psp;
			return VSConstants.S_OK;
		}

		public int Close() {
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Only the text view is offered.
		/// </summary>
		public int MapLogicalView(ref Guid rguidLogicalView, out string pbstrPhysicalView) {
			// The text views all map to the default physical view, null; any other view gives
			// E_NOTIMPL.
			pbstrPhysicalView = null;
			if(rguidLogicalView == VSConstants.LOGVIEWID_Primary || rguidLogicalView == VSConstants.LOGVIEWID_TextView ||
					rguidLogicalView == VSConstants.LOGVIEWID_Code || rguidLogicalView == VSConstants.LOGVIEWID_Debugging) {
				return VSConstants.S_OK;
			}
			return VSConstants.E_NOTIMPL;
		}

		public int CreateEditorInstance(uint grfCreateDoc, string pszMkDocument, string pszPhysicalView, IVsHierarchy pvHier, uint itemid, IntPtr punkDocDataExisting,
				out IntPtr ppunkDocView, out IntPtr ppunkDocData, out string pbstrEditorCaption, out Guid pguidCmdUI, out int pgrfCDW) {
			ppunkDocView = IntPtr.Zero;
			ppunkDocData = IntPtr.Zero;
			pbstrEditorCaption = "";
			// All outs are set first so every early return leaves them defined.
			pguidCmdUI = VSConstants.GUID_TextEditorFactory;
			pgrfCDW = 0;

			// Only open-file or silent creation is handled; any other request gives E_INVALIDARG.
			if((grfCreateDoc & (VSConstants.CEF_OPENFILE | VSConstants.CEF_SILENT)) == 0) {
				return VSConstants.E_INVALIDARG;
			}

			// An open document's buffer is reused; otherwise a new buffer is made, which the shell
			// then loads from the file.
			IVsTextLines buffer;
			if(punkDocDataExisting == IntPtr.Zero) {
				buffer = CreateInstance<IVsTextLines>(typeof(VsTextBufferClass).GUID);
				(buffer as IObjectWithSite)?.SetSite(_site);
			} else {
				// Existing doc data that is not a text buffer is refused with
				// VS_E_INCOMPATIBLEDOCDATA.
				buffer = Marshal.GetObjectForIUnknown(punkDocDataExisting) as IVsTextLines;
				if(buffer == null) {
					return VSConstants.VS_E_INCOMPATIBLEDOCDATA;
				}
			}
			if(buffer == null) {
				return VSConstants.E_FAIL;
			}

			// Any extension not taken as VHDL gets the Verilog service, including a file with no
			// extension.
			Guid languageService = V3sConstants.FileExtensions.IsVhdlExtension(Path.GetExtension(pszMkDocument) ?? "")
				? typeof(VhdlLanguageService).GUID
				: typeof(VerilogLanguageService).GUID;
			buffer.SetLanguageServiceID(ref languageService);

			IVsCodeWindow codeWindow = CreateInstance<IVsCodeWindow>(typeof(VsCodeWindowClass).GUID);
			if(codeWindow == null) {
				return VSConstants.E_FAIL;
			}
			codeWindow.SetBuffer(buffer);

			// Each GetIUnknownForObject adds a reference that passes to the caller.
			ppunkDocView = Marshal.GetIUnknownForObject(codeWindow);
			ppunkDocData = Marshal.GetIUnknownForObject(buffer);
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Creates a shell object through the local registry.
		/// </summary>
		private T CreateInstance<T>(Guid clsid) where T : class {
			var registry = ((System.IServiceProvider)_package).GetService(typeof(SLocalRegistry)) as ILocalRegistry;
			Guid iid = VSConstants.IID_IUnknown;
			// Asks for IUnknown. Any failure, including a missing registry service, gives null
			// instead of throwing.
			if(registry == null || registry.CreateInstance(clsid, null, ref iid, (uint)CLSCTX.CLSCTX_INPROC_SERVER, out IntPtr ptr) != VSConstants.S_OK || ptr == IntPtr.Zero) {
				return null;
			}
			try {
				return Marshal.GetObjectForIUnknown(ptr) as T;
			} finally {
				// Releases the reference CreateInstance returned once the runtime wrapper holds
				// its own; without this the object keeps one reference too many.
				Marshal.Release(ptr);
			}
		}
	}
}
