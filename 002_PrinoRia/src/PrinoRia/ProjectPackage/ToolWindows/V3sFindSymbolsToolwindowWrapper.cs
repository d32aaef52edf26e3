/*
 * Passes find-symbols results from VHDL symbol lists into the tool window, turning each symbol
 * into a row with its glyph, full path, location and code line. Calls are skipped when the wrapper
 * holds no window, and Show refreshes the control before raising the frame.
 */
using System;
using System.Windows;
using Dravotro.Core.Types;
using Dravotro.Core.Language.Vhdl.Parsing;
using static Dravotro.Common.V3sCore.Glyphs;
using static Dravotro.Common.DravotroStringExtensions;

// ReSharper disable CheckNamespace

namespace PrinoRia.ProjectPackage.ToolWindows {
    public class V3sFindSymbolsToolwindowWrapper {
        private readonly V3sFindSymbolsToolwindow _window;

        public V3sFindSymbolsToolwindowWrapper(V3sFindSymbolsToolwindow window) {
            _window = window;
        }

        public void SuspendLayout() {
            _window?.SuspendLayout();
        }

        public void Show() {
            if(_window != null) {
                _window.UpdateGui();
                (_window.Frame as Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame).Show();
            }
        }

        public void Hide() {
            if(_window != null) {
                (_window.Frame as Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame).Hide();
            }
        }

        public void ClearList() {
            _window?.Clear();
        }

        public void AddItems(VhdlSymbolList list, bool highligh) {
            foreach(VhdlSymbolBase s in list) {
                if(highligh) {
                    // Highlights only when the lowercased name is found first at the symbol's
                    // column; otherwise the row is added plain. For example, code "signal clk :
                    // bit;" with name clk at column 7 highlights 3 characters from 7.
                    if(s.CodeLine.ToLowerFast().IndexOf(s.Name.Lower) != s.Location.Column) {
                        AddItem(s);
                    } else {
                        // The untrimmed code line is passed so the column still points at the
                        // name.
                        AddItem(s, s.CodeLine, s.Location.Column, s.Name.Length);
                    }
                } else {
                    AddItem(s);
                }
            }
        }

        /// <summary>
        /// A row with text only, such as a note on the list.
        /// </summary>
        public void AddItem(SymbolTypeID type, string text) {
            // Glyph index -1 gives an empty image cell, and the file and location cells stay
            // blank.
            _window?.AddItem(-1, "", new SourceLocation(), text);
        }

        public void AddItem(VhdlSymbolBase symbol) {
            if(_window != null) {
                // Rows without a highlight show the code line with surrounding whitespace trimmed.
                AddItem(symbol, symbol.CodeLine.Trim());
            }
        }

        public void AddItem(VhdlSymbolBase symbol, string code) {
            if(_window != null) {
                AddItem(symbol.GlyphIndex, symbol.FullPath, symbol.Location, code);
            }
        }

        public void AddItem(VhdlSymbolBase symbol, string code, int highlightStart, int highlightLen) {
            if(_window != null) {
                // Only a dummy symbol whose Specifics holds false drops the highlight; other
                // symbols keep the given start and length.
                object onlySingleDefinition = (symbol as SymbolDummy)?.Specifics;
                if(onlySingleDefinition != null && !(bool)onlySingleDefinition) {
                    _window.AddItem(symbol.GlyphIndex, symbol.FullPath, symbol.Location, new DataGridHighlightedTextCell.HighlightedTextCellStruct(code, -1, -1));
                } else {
                    _window.AddItem(symbol.GlyphIndex, symbol.FullPath, symbol.Location, new DataGridHighlightedTextCell.HighlightedTextCellStruct(code, highlightStart, highlightLen));
                }
            }
        }

        public void AddItem(int imgIndex, string filename, SourceLocation location, string code) {
            _window?.AddItem(imgIndex, filename, location, code);
        }

        public void SetSummaryText(string txt, MessageBoxImage img) {
            _window?.SetSummaryText(txt, img);
        }
    }
}
