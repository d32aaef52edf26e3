/*
 * Hosts the find-symbols WinForms control inside a Visual Studio tool window and gives callers a
 * narrow API over it. Results go into the control's grid one row at a time as glyph, file name,
 * location and code cell, while a summary label and icon report the outcome. Clear empties both
 * the grid and the label text. SuspendLayout and ResumeLayout let a caller batch many AddItem
 * calls.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using Microsoft.VisualStudio.Shell;
using Dravotro.Core.Types;
using static Dravotro.Common.V3sCore.Glyphs;
using Microsoft.VisualStudio.Utilities;
// ReSharper disable LocalizableElement

namespace PrinoRia.ProjectPackage.ToolWindows {
    //****************************************************************************************************
    // Toolwindow nothing more than holder for control
    //****************************************************************************************************
    [Guid("BE91D186-F104-4D74-A4C7-C4F9115F9973")]
    public class V3sFindSymbolsToolwindow : ToolWindowPane {
        private readonly V3sFindSymbolsControl _control;

        private readonly IDisposable _dpi;

        public V3sFindSymbolsToolwindow() : base(null) {
            // Entered before the control is built so it is created system-DPI aware; the scope is
            // disposed once the control has been built.
            _dpi = DpiAwareness.EnterDpiScope(DpiAwarenessContext.SystemAware);

            try {
                // The try/finally leaves the DPI scope even when building the control throws, so
                // the thread does not stay in system-aware mode.
                _control = new V3sFindSymbolsControl();
                // A window takes its DPI awareness when its handle is made, so the handles are made here.
                _control.CreateControl();
            } finally {
                _dpi.Dispose();
            }
            Caption = "V3S Find Symbols";
        }

        /// <summary>
        /// Visual Studio shows this control as the pane's content.
        /// </summary>
        public override IWin32Window Window => _control;

        public void SuspendLayout() {
            _control.SuspendLayout();
        }

        public void ResumeLayout() {
            _control.ResumeLayout();
        }

        public void AddItem(int imgIndex, string filename, SourceLocation location, string code) {
            // Plain text is wrapped in a cell value with start and length both -1, for callers
            // with nothing to highlight.
            AddItem(imgIndex, filename, location, new DataGridHighlightedTextCell.HighlightedTextCellStruct(code, -1, -1));
        }

        public void AddItem(int imgIndex, string filename, SourceLocation location, DataGridHighlightedTextCell.HighlightedTextCellStruct code) {
            Bitmap bmp = null;
            // Any index outside the glyph list, such as -1 for text-only rows, leaves the bitmap
            // null, so the image cell is empty.
            if(imgIndex >= 0 && imgIndex < V3sGlyphs.Count) {
                bmp = V3sGlyphs[imgIndex];
            }
            // The object order must match the grid's column order: image, file, location, code.
            _control.gridSymbols.Rows.Add(new object[] { bmp, filename, location, code });
        }

        public void SetSummaryText(string txt, MessageBoxImage img) {
            _control.lblSummary.Text = txt;
            // Each case returns at once. None clears the icon, and any other value falls back to
            // the info icon.
            switch(img) {
                case MessageBoxImage.Error:
                    _control.pbIcon.Image = V3sResources.icon_error16x16;
                    return;
                case MessageBoxImage.Information:
                    _control.pbIcon.Image = V3sResources.icon_info16x16;
                    return;
                case MessageBoxImage.Warning:
                    _control.pbIcon.Image = V3sResources.icon_warning16x16;
                    return;
                case MessageBoxImage.Question:
                    _control.pbIcon.Image = V3sResources.icon_question16x16;
                    return;
                case MessageBoxImage.None:
                    _control.pbIcon.Image = null;
                    return;
                default:
                    _control.pbIcon.Image = V3sResources.icon_info16x16;
                    return;
            }
        }

        public void Clear() {
            _control.gridSymbols.Rows.Clear();
            // The summary icon is left as it was.
            _control.lblSummary.Text = "";
        }

        public void UpdateGui() {
            _control.UpdateGui();
        }
    }
}
