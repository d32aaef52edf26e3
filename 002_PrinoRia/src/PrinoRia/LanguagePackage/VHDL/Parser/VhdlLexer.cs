/*
 * Turns VHDL text into V3sTokenInfo tokens using the Irony scanner in line-scan mode. SetSource
 * loads a range of lines and SetLine loads a single line; both position the scanner and set the
 * line bound. NextToken reads one token with caller-held scanner state and returns null at end of
 * file or past the end line. Tokenize drains NextToken into a list.
 */
using Ionic.Zip;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.Irony.Parsing.Scanner;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Scope;
using Irony.Parsing;
using PrinoRia.LanguagePackage.Irony.Parsing.Parser;

namespace PrinoRia.LanguagePackage.VHDL.Parser
{
    class VhdlLexer : ILangLexer
    {
        private readonly PrinoRia.LanguagePackage.Irony.Parsing.Parser.Parser _parser;
        private int _startLine, _endLine;
        private string _source;

        public VhdlLexer()
        {
            // Reuses the shared static grammar data from VhdlParser, so the grammar is not rebuilt
            // for each lexer.
            _parser = new PrinoRia.LanguagePackage.Irony.Parsing.Parser.Parser(VhdlParser.VhdlLanguageData);
            _parser.Context.Mode = ParseMode.VsLineScan;
        }
        public VhdlLexer(string source, int startLine = -1, int endLine = -1) : this()
        {
            SetSource(source, startLine, endLine);
        }
        public void SetSource(string source, int startLine = -1, int endLine = -1)
        {
            _startLine = startLine;
            _endLine = endLine;
            _source = source;
            // A start line of -1 means unbounded; the scanner's line numbering then starts at 0,
            // otherwise at startLine.
            _parser.Scanner.VsSetSource(_source.GetLines(_startLine, _endLine), 0, _startLine != -1 ? _startLine : 0);
        }

        public void SetLine(string lineStr, int offset, int line)
        {
            _source = lineStr;
            // Start and end are both set to this line, so NextToken stops at tokens reported on
            // any later line.
            _startLine = _endLine = line;
            _parser.Scanner.VsSetSource(lineStr, offset, line);
        }
        public V3sTokenInfo NextToken()
        {
            // Scanner state starts at 0 and is discarded after each call, so this overload does
            // not carry multi-line state between calls.
            int x = 0;
            return NextToken(ref x);
        }
        public V3sTokenInfo NextToken(ref int state)
        {
            try
            {
                var token = _parser.Scanner.VsReadToken(ref state);
                if (token != null && token.Terminal != _parser.Language.Grammar.Eof)
                {
                    // An end line of -1 means no limit; a token past the end line returns null,
                    // which ends Tokenize just as end of file does.
                    if (_endLine == -1 || token.Location.Line <= _endLine)
                    {
                        return token.ToV3sTokenInfo();
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                new V3sException(ex.Message, ex);
            }
            return null;
        }

        public IEnumerable<V3sTokenInfo> Tokenize()
        {
            List<V3sTokenInfo> tokens = new List<V3sTokenInfo>();
            V3sTokenInfo token;
            while ((token = NextToken()) != null)
            {
                tokens.Add(token);
            }
            return tokens;
        }
    }
}
