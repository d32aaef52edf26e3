/*
 * Fills the editor's two navigation drop-downs for a VHDL file: the first lists the packages,
 * entities and architectures in the parsed scope tree, and the second lists subroutines,
 * processes, instances, components, blocks and generates inside the selected one. On each caret
 * move, OnSynchronizeDropdowns rebuilds the first list only when the file has been reparsed or the
 * list is empty. It rebuilds the second list only when the first was rebuilt or the selected entry
 * changed. VhdlNavigationBarComparer sorts both lists by symbol kind, then subroutine sub-type,
 * then name.
 */
using System;
using System.Collections;

using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;

using V3sCore = Dravotro.Common.V3sCore;

namespace PrinoRia.LanguagePackage.VHDL.Features
{
    using Dravotro.Core;

    using Microsoft.VisualStudio.TextManager.Interop;

    /// <summary>
    /// Sorts drop-down entries so symbols of the same kind stay together, with names in
    /// case-insensitive order within each kind.
    /// </summary>
    public class VhdlNavigationBarComparer : IComparer
    {
        #region IComparer

        public int Compare(object x, object y)
        {
            int xOrder;
            int yOrder;

            // Anything that is not a V3sDropDownMember counts as equal, so mixed lists keep no
            // defined order for such items.
            if (x is V3sDropDownMember memberX && y is V3sDropDownMember memberY)
            {
                Nullable<SymbolTypeID> xType = memberX.VhdlSymbol?.TypeId;
                Nullable<SymbolTypeID> yType = memberY.VhdlSymbol?.TypeId;

                // The comparisons are on nullable values, so if either symbol is missing, both <
                // and > are false and the name comparison decides.
                if (xType < yType)
                    return -1;
                if (xType > yType)
                    return 1;
                // Two subroutines of the same kind are grouped further by SubType before they are
                // compared by name.
                if (memberX.VhdlSymbol?.TypeId == SymbolTypeID.Subroutine)
                {
                    SymbolSubroutine xMethod = memberX.VhdlSymbol as SymbolSubroutine;
                    SymbolSubroutine yMethod = memberY.VhdlSymbol as SymbolSubroutine;

                    if (xMethod.SubType < yMethod.SubType)
                        return -1;
                    if (xMethod.SubType > yMethod.SubType)
                        return 1;
                }

                // Ordinal and case-insensitive, so "Clk" and "clk" compare equal; String.Compare
                // puts a null name before any real name.
                return String.Compare(memberX.VhdlSymbol?.Name.Value, memberY.VhdlSymbol?.Name.Value, StringComparison.OrdinalIgnoreCase);
            }
            return 0;
        }

        #endregion IComparer
    }

    /// <summary>
    /// The drop-down lists themselves belong to the caller; this class fills and clears them in
    /// place.
    /// </summary>
    public class VhdlNavigationBar(VhdlLanguageService lang) : V3sNavigationBar(lang)
    {
        #region Private Field Definitions

        /// <summary>
        /// Parse time of the tree last used to build the type list; a differing ParseTime triggers
        /// a rebuild.
        /// </summary>
        private DateTime _lastUpdated = new DateTime(0);
        private ArrayList _listMembers;
        private ArrayList _listTypes;

        #endregion Private Field Definitions

        #region abstract V3sLanguageNavigationBarBase implementation

        public override bool OnSynchronizeDropdowns(Microsoft.VisualStudio.Package.LanguageService languageService, Microsoft.VisualStudio.TextManager.Interop.IVsTextView textView, int line, int col, ArrayList dropDownTypes, ArrayList dropDownMembers, ref int selectedType, ref int selectedMember)
        {
            Microsoft.VisualStudio.Package.Source source = languageService.GetSource(textView);

            bool isNew = false;

            _listTypes = dropDownTypes;
            _listMembers = dropDownMembers;

            // If no file scope is registered for the path, nothing is touched and the method still
            // returns true.
            if (V3sCore.ScopeTreeManager.TryGetFileScope(source.GetFilePath(), out VhdlFileScope fS))
            {
                // Falls back to the previous tree while the current parse has no root, so the bar
                // keeps showing entries during an incomplete parse.
                var tree = fS.Tree?.Root != null ? fS.Tree : fS.LastTree;
                if (tree == null)
                    return false;
                if (tree.GetScopeOfLocation(line, col) != null && tree.Root != null && tree.FileScope != null)
                {

                    // Rebuilds on a new parse, or when the list is empty, for example on the first
                    // call or after the else branch below cleared it.
                    if (_lastUpdated != tree.FileScope?.ParseTime || dropDownTypes.Count == 0)
                    {
                        _lastUpdated = tree.FileScope.ParseTime;

                        var fileSymbols = tree.Root.Symbols.AllAsList;
                        dropDownTypes.Clear();
                        // isNew forces the member list to be rebuilt too, because its entries
                        // point at symbols from the old tree.
                        isNew = true;
                        foreach (var sym in fileSymbols)
                        {
                            // Only these three design units become top-level entries; all other
                            // file-level symbols are left out.
                            if (sym.TypeId is SymbolTypeID.Package or SymbolTypeID.Entity or SymbolTypeID.Architecture)
                            {
                                V3sDropDownMember member = new V3sDropDownMember(sym.ShortSignature(), sym.AssociatedScope.Span, sym.GlyphIndex, DROPDOWNFONTATTR.FONTATTR_PLAIN, sym);
                                dropDownTypes.Add(member);
                            }
                        }
                        dropDownTypes.Sort(new VhdlNavigationBarComparer());
                    }
                    // Find the DropDown types
                    int tempType = selectedType;
                    selectedType = -1;
                    foreach (V3sDropDownMember member in dropDownTypes)
                    {
                        // A ContainsLocation result of 0 counts as the caret lying inside the
                        // unit's scope; the first match in sorted order wins.
                        if (member.VhdlSymbol?.AssociatedScope.ContainsLocation(line, col) == 0)
                        {
                            selectedType = dropDownTypes.IndexOf(member);
                            break;
                        }
                    }

                    if (selectedType != -1)
                    {
                        // If no unit contains the caret, the member list is left as it was, and
                        // the search below runs over it unchanged.
                        if (isNew || tempType != selectedType)
                        {
                            var content = ((dropDownTypes[selectedType] as V3sDropDownMember)).VhdlSymbol?.AssociatedScope.Symbols.AllAsList;
                            dropDownMembers.Clear();
                            foreach (var sym in content)
                            {
                                if (sym.TypeId is SymbolTypeID.Subroutine or SymbolTypeID.Process or SymbolTypeID.Instance or SymbolTypeID.Component or SymbolTypeID.Block or SymbolTypeID.Generate)
                                {
                                    // Members without their own scope are skipped, because the
                                    // entry needs a span to jump to and to test the caret against.
                                    if (sym.AssociatedScope != null)
                                    {
                                        V3sDropDownMember member = new V3sDropDownMember(sym.ShortSignature(), sym.AssociatedScope.Span, sym.GlyphIndex, DROPDOWNFONTATTR.FONTATTR_PLAIN, sym);
                                        dropDownMembers.Add(member);
                                    }
                                }
                            }
                            dropDownMembers.Sort(new VhdlNavigationBarComparer());
                        }
                    }

                    // Reset before searching, so -1 means the caret is in no listed member.
                    selectedMember = -1;
                    foreach (V3sDropDownMember member in dropDownMembers)
                    {
                        if (member.VhdlSymbol?.AssociatedScope.ContainsLocation(line, col) == 0)
                        {
                            selectedMember = dropDownMembers.IndexOf(member);
                            break;
                        }
                    }
                }
                else
                {
                    // The caret lies outside every scope, or the tree is incomplete: both lists
                    // are emptied and nothing is selected.
                    selectedMember = -1;
                    selectedType = -1;
                    dropDownMembers.Clear();
                    dropDownTypes.Clear();
                }
            }

            return true;
        }

        #endregion abstract V3sLanguageNavigationBarBase implementation
    }
}
