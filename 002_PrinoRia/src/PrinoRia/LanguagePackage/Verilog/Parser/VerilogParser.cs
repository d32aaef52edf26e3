/*
 * Parses source text once, in the constructor, with an ANTLR lexer and parser, keeping the
 * resulting parse tree and routing each syntax error into a private listener that turns it into a
 * SinkError with an editor span. Callers then read the collected errors or ask for a tree parser,
 * which is built on first request and reused.
 */
using System;
using System.Collections.Generic;

using System.Collections;
using System.Collections.Generic;
using System.IO;

using Antlr4.Runtime;
using Antlr4.Runtime.Atn;

using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using IServiceProvider = System.IServiceProvider;
using Dravotro.Core.Types;

namespace PrinoRia.LanguagePackage.Verilog.Parser
{
    internal class VerilogParser : ILangParser
    {
        private string _filename;
        private VerilogTreeParser _treeParser;
        private VerilogErrorListener _errors;

        private SV2012Parser.Source_textContext _tree;
        private SV2012Parser _parser;
        private SV2012Lexer _lexer;

        public bool HasParseTree => _tree != null;
        public bool HasSyntaxErrors => _errors.ErrorCount > 0;

        public VerilogParser(string source, string filename)
        {
            _filename = filename;
            _errors = new VerilogParser.VerilogErrorListener(_filename);

            _lexer = new SV2012Lexer(new AntlrInputStream(source));
            _parser = new SV2012Parser(new CommonTokenStream(_lexer));
            // Drops the parser's default listeners so syntax errors are reported only to _errors.
            _parser.RemoveErrorListeners();
            _parser.AddErrorListener(_errors);
            // The full parse runs here, so errors are already collected when the constructor
            // returns.
            _tree = _parser.source_text();
        }

        public IEnumerable<SinkError> GetSyntaxErrors()
        {
            return _errors.Messages;
        }

        public VerilogTreeParser GetTreeParser()
        {
            // Built at most once, and only when a tree exists; returns null when HasParseTree is
            // false.
            if (_treeParser == null && HasParseTree)
            {
                _treeParser = new VerilogTreeParser(_parser, _tree, _filename);
            }
            return _treeParser;
        }
        private class VerilogErrorListener : BaseErrorListener
        {
            private string _filename;

            public int ErrorCount => _messages.Count;

            public IEnumerable<SinkError> Messages => _messages;

            private List<SinkError> _messages = new List<SinkError>();

            public VerilogErrorListener(string filename)
            {
                _filename = filename;
            }

            public override void SyntaxError(TextWriter output, IRecognizer recognizer, IToken offendingSymbol, int line,
                int charPositionInLine, string msg, RecognitionException e)
            {
                var span = new TextSpan();
                span.iEndLine = span.iStartLine = line - 1;
                span.iStartIndex = charPositionInLine;
                // The span covers the offending token's text, e.g. a 4-character token at column
                // 10 ends at index 14.
                span.iEndIndex = span.iStartIndex + offendingSymbol.Text.Length;

                var m = new SinkError(msg, _filename, Severity.Error, span);
                _messages.Add(m);
            }
        }
    }
}
