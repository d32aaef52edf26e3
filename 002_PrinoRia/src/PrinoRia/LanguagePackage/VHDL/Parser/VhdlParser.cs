/*
 * Parses a whole VHDL source once, at construction, into an Irony parse tree built from the shared
 * grammar. GetTreeParser lazily creates a VhdlTreeParser on first use when a tree exists.
 * GetSyntaxErrors converts parser messages into SinkError entries once and caches the list.
 */
using Ionic.Zip;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using EnvDTE;
using Dravotro.Common;
using Dravotro.Core.Types;
using Dravotro.Core.Language.Vhdl.Parsing;
using PrinoRia.ProjectPackage.Preferences;
using Severity = Microsoft.VisualStudio.Package.Severity;
using Irony.Parsing;
using PrinoRia.LanguagePackage.Irony.Parsing.Parser;
using Irony;

namespace PrinoRia.LanguagePackage.VHDL.Parser
{
    class VhdlParser : ILangParser
    {
        /// <summary>
        /// Static, so grammar analysis runs once per process and is shared with VhdlLexer.
        /// </summary>
        private static LanguageData _vhdlLangData = new LanguageData(new VhdlGrammar());

        public static LanguageData VhdlLanguageData => _vhdlLangData;

        private readonly string _filename;
        private List<SinkError> _syntaxErrors;
        private VhdlTreeParser _treeParser;
        private ParseTree _tree;
        public bool HasParseTree => _tree != null;
        /// <summary>
        /// Calls GetSyntaxErrors, so it also fills the error cache; with VHDL notifications off it
        /// reports false even when the tree has errors.
        /// </summary>
        public bool HasSyntaxErrors => GetSyntaxErrors().Count() > 0;

        public VhdlParser(string source, string filename = "")
        {
            _filename = filename;
            PrinoRia.LanguagePackage.Irony.Parsing.Parser.Parser p = new PrinoRia.LanguagePackage.Irony.Parsing.Parser.Parser(VhdlLanguageData);
            _tree = p.Parse(source);
        }

        public VhdlTreeParser GetTreeParser()
        {
            if (_treeParser == null && HasParseTree)
            {
                _treeParser = new VhdlTreeParser(_tree, _filename);
            }
            return _treeParser;
        }

        public IEnumerable<SinkError> GetSyntaxErrors()
        {
            // create syntax errors and pass them to microsoft code sink
            if (_syntaxErrors == null)
            {
                _syntaxErrors = new List<SinkError>();
                // The list is cached even when left empty, so later changes to notification or
                // severity settings do not affect this instance.
                if (_tree.HasErrors() && V3sCore.Settings.Vhdl.NotificationsEnabled)
                {
                    Severity tSeverity = V3sCore.Settings.Vhdl.GetCheckSeverity(CodeCheckType.SyntaxErrors).ToVsSeverity();
                    foreach (LogMessage y in _tree.ParserMessages)
                    {
                        // Parser messages name terminals such as semi, comma and dot; these are
                        // rewritten as the quoted punctuation the user actually types.
                        string tText = y.Message.Replace("semi", "';'").Replace("comma", "','").Replace("dot", "'.'");
                        _syntaxErrors.Add(new SinkError(tText, _filename, tSeverity, y.Location.Span(y.CurrentInput.Length)));
                    }
                }
            }
            return _syntaxErrors;
        }
    }
}
