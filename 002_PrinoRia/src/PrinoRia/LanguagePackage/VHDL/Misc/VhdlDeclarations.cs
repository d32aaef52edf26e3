/*
 * Supplies the Visual Studio managed package framework with a VHDL completion list. Callers fill
 * an internal list of tDeclaration entries with Add or AddRange. The overridden Get methods then
 * serve description, display text, glyph and name by index, returning empty text or glyph 0 for an
 * index out of range. GetInitialExtent widens the text to be replaced to the identifier, keyword
 * or attribute under the caret, and the other overrides defer to the base Declarations class.
 */
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Types;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using System.Collections.ObjectModel;

namespace PrinoRia.LanguagePackage.VHDL.Misc
{
    internal class VhdlDeclarations : Declarations
    {
        /// <summary>
        /// The order of entries here is the index that the framework passes to the Get methods.
        /// </summary>
        private List<tDeclaration> _declarations = new List<tDeclaration>();

        public struct tDeclaration
        {
            public V3sCiString Description;
            public V3sCiString DisplayText;
            public V3sCiString Name;
            public int Glyph;
        }

        /// <summary>
        /// Guards every Get method so that a stale or negative index returns a default instead of
        /// throwing.
        /// </summary>
        private bool CheckIndex(int index)
        {
            return index < _declarations.Count && index >= 0;
        }

        /// <summary>
        /// The second argument becomes DisplayText, and the third becomes Name, the value GetName
        /// returns.
        /// </summary>
        public void Add(V3sCiString desc , V3sCiString name, V3sCiString txt , int glyph)
        {
            tDeclaration decl;
            decl.Description = desc;
            decl.DisplayText = name;
            decl.Glyph = glyph;
            decl.Name = txt;

            _declarations.Add(decl);
        }

        public void Add( tDeclaration decl)
        {
            _declarations.Add(decl);
        }

        public void AddRange( IEnumerable<tDeclaration> decls)
        {
            _declarations.AddRange(decls);
        }

        public override int GetCount()
        {
            return _declarations.Count;
        }

        public override string GetDescription(int index)
        {
            if(CheckIndex(index))
            {
                return _declarations[index].Description;
            }
            return "";
        }

        public override string GetDisplayText(int index)
        {
            if (CheckIndex(index))
            {
                return _declarations[index].DisplayText;
            }
            return "";
        }

        public override int GetGlyph(int index)
        {
            if (CheckIndex(index))
            {
                return _declarations[index].Glyph;
            }
            return 0;
        }

        public override string GetName(int index)
        {
            if (CheckIndex(index))
            {
                return _declarations[index].Name;
            }
            return "";
        }

        /// <summary>
        /// A read-only view over the live list, so entries added later show up through it.
        /// </summary>
        public ReadOnlyCollection<tDeclaration> Declarations => _declarations.AsReadOnly();

        public override char OnAutoComplete(IVsTextView textView, string committedText, char commitCharacter, int index)
        {
            return base.OnAutoComplete(textView, committedText, commitCharacter, index);
        }

        public override string OnCommit(IVsTextView textView, string textSoFar, char commitCharacter, int index, ref TextSpan initialExtent)
        {
            return base.OnCommit(textView, textSoFar, commitCharacter, index, ref initialExtent);
        }

        public override bool GetInitialExtent(IVsTextView textView, out int lineIdx, out int startIdx, out int endIdx)
        {
            // The base call only fills the out values. All three are then replaced by an empty
            // span at the caret.
            base.GetInitialExtent(textView, out lineIdx, out startIdx, out endIdx);

            textView.GetCaretPos(out int line, out int col);
            
            textView.GetBuffer(out IVsTextLines textLines);

            lineIdx = line;
            startIdx = col;
            endIdx = col;
            // Tokenizes the caret line to find the token under the caret.
            var result = V3sCore.Lang.Vhdl.Scanner.TokenizeLine(textLines, lineIdx);
            var token = V3sCore.Lang.Vhdl.Scanner.GetTokenAtPosition(result.ToList(), col, out int _);
            if(token != null)
            {
                // Only identifiers, keywords and attributes widen the span to the whole token, so
                // committing replaces the whole word. For example, a caret at column 6 inside a
                // token starting at 2 with length 5 gives startIdx 2 and endIdx 7. Otherwise the
                // empty caret span stays, and the method still returns true.
                if (token.V3sColor.IsIdentifier || token.V3sColor.IsKeyword || token.V3sColor.MatchesAnyOf(V3sTokenColor.VhdlAttribute))
                {
                    startIdx = token.StartIndex;
                    endIdx = startIdx + token.Length;
                    return true;
                }
            }
            
            return true;
        }

        public override bool IsMatch(string textSoFar, int index)
        {
            return base.IsMatch(textSoFar, index);
        }

        public override bool IsPerfectMatch(string textSoFar, int index)
        {
            return base.IsPerfectMatch(textSoFar, index);
        }

        public override void GetBestMatch(string value, out int index, out bool uniqueMatch)
        {
            base.GetBestMatch(value, out index, out uniqueMatch);
        }
    }
}
