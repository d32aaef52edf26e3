/*
 * Abstract base for components that answer symbol, token and scope queries at a line and column of
 * a source file. Each public constructor first stores the delimiter set through the private
 * constructor, then obtains an IVsTextLines buffer and keeps it for subclasses. Scope lookup is
 * static and reads the scope tree manager instead of the buffer.
 */
using PrinoRia;
using PrinoRia.LanguagePackage.VHDL.Parser;
using System.Linq;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Dravotro.Common;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;

namespace Dravotro.Core.Types
{
    public abstract class V3sCodeProcessor {

        protected IVsTextLines _buffer;
        protected string _delimiters;

        private V3sCodeProcessor(string delimiters)
        {
            _delimiters = delimiters;
        }

        public V3sCodeProcessor(string file, string delimiters) : this(delimiters)
        {
            // When the language service has no source for the file, _buffer stays null, so derived
            // code must allow for a missing buffer.
            var source = V3sCore.Lang.GetSource(file);
            if (source != null)
                _buffer = source.GetTextLines();
        }

        public V3sCodeProcessor(IVsTextLines buffer, string delimiters) : this(delimiters)
        {
            _buffer = buffer;
        }
        public V3sCodeProcessor(IVsTextView view, string delimiters) : this(delimiters)
        {
            view.GetBuffer(out _buffer);
        }

        public V3sCodeProcessor(V3sSource source, string delimiters) : this(delimiters)
        {
            _buffer = source.GetTextLines();
        }

		public abstract VhdlSymbolList GetSymbolsAtLocation(string filename, int line, int col);

        /// <summary>
        /// Returns the first symbol of the list the subclass produces, or null when that list is
        /// empty.
        /// </summary>
        public Dravotro.Core.Language.Vhdl.Parsing.VhdlSymbolBase GetFirstSymbolAtLocation(string filename, int line, int col)
        {
            var symbols = GetSymbolsAtLocation(filename, line, col);
            if (symbols.Count > 0)
                return symbols.First();
            return null;
        }

        public abstract string GetTokenAtLocation(int line, int col, out Microsoft.VisualStudio.TextManager.Interop.TextSpan wordSpan, out string selectedNamePrefix, out int listIndex);
        public abstract string GetTokenAtLocation(int line, int col);
        public abstract V3sTokenInfo GetTokenInfoAtLocation(int line, int col);

        /// <summary>
        /// Needs no buffer or instance; returns null when no VhdlFileScope is registered for the
        /// file, otherwise the scope that the file's scope tree maps the position to.
        /// </summary>
        public static VhdlCodeScope GetScopeAtLocation(string filename, int line, int col)
		{
            VhdlFileScope scope = null;
            if (!V3sCore.ScopeTreeManager.TryGetFileScope<VhdlFileScope>(filename, out scope))
                return null;
            return scope.Tree.GetScopeOfLocation(line, col);
		}
    }
}
