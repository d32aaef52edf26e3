/*
 * Base scanner that feeds one buffer line at a time into a lexer. SetSourceLine records which line
 * comes next, and SetSource hands the text, offset and that line number to the lexer, so
 * SetSourceLine must be called first. Both methods clear the selected-name state. A subclass
 * assigns the lexer and does the token scanning.
 */
using System.Collections.Generic;
using Dravotro.Common;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Package;

namespace Dravotro.Core.Types {
    public abstract class V3sLineScanner : IScanner {
        #region Fields

        protected IVsTextLines _buffer;
        protected int _line;
        protected ILangLexer _lexer;
        protected string _selectedName;
        protected Stack<string> _selectedNameStack;

        #endregion

        public V3sLineScanner(IVsTextLines buffer) {
            _selectedName = "";
            _selectedNameStack = new Stack<string>();
            _buffer = buffer;
        }

        #region Properties

        protected string Filename => _buffer != null ? FilePathUtilities.GetFilePath(_buffer) : "";

        #endregion

        #region IScanner Members

        public void SetSource(string source, int offset) {
            _lexer.SetLine(source, offset, _line);
            _selectedName = "";
            _selectedNameStack.Clear();
        }

        public abstract bool ScanTokenAndProvideInfoAboutIt(TokenInfo tokenInfo, ref int state);

        #endregion

        #region Methods

        public void SetSourceLine(int line) {
            _line = line;
            _selectedName = "";
            _selectedNameStack.Clear();
        }

        #endregion
    }
}
