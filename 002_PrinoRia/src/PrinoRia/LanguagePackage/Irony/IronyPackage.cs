using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using Irony;
using Irony.Parsing;
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Parser;
using IronyLocation = Irony.Parsing.SourceLocation;
using IronySpan = Irony.Parsing.SourceSpan;
using SourceLocation = Dravotro.Core.Types.SourceLocation;
using SourceSpan = Dravotro.Core.Types.SourceSpan;
using TokenType = Microsoft.VisualStudio.Package.TokenType;
using TokenTriggers = Microsoft.VisualStudio.Package.TokenTriggers;

// Joins the Irony parser package to the names the VHDL front end uses. Irony counts a tab as
// several columns; the texts handed to it have each tab read as one space, so that every column
// is a character position.

namespace PrinoRia.LanguagePackage.Irony.Parsing.Parser
{
    /// <summary>
    /// Irony's parser under the name the VHDL front end uses.
    /// </summary>
    public class Parser : global::Irony.Parsing.Parser
    {
        public Parser(LanguageData language) : base(language)
        {
        }

        /// <summary>
        /// Parses the text and keeps, for each message, the text the parser was looking at.
        /// </summary>
        public new ParseTree Parse(string sourceText)
        {
            ParseTree tree = base.Parse(sourceText.Replace('\t', ' '));
            foreach (LogMessage msg in tree.ParserMessages)
            {
                Token input = tree.Tokens.LastOrDefault(t => t.Location.Position <= msg.Location.Position);
                IronyExtensions.Inputs.Remove(msg);
                IronyExtensions.Inputs.Add(msg, input?.Text ?? "...");
            }
            return tree;
        }
    }

    public static class IronyExtensions
    {
        internal static readonly ConditionalWeakTable<LogMessage, string> Inputs = new ConditionalWeakTable<LogMessage, string>();
        private static readonly ConcurrentDictionary<BnfTerm, V3sNodeID> NodeIDs = new ConcurrentDictionary<BnfTerm, V3sNodeID>();

        extension(ParseTree tree)
        {
            /// <summary>
            /// The number of nodes in the tree.
            /// </summary>
            public int TotalNodeCount => CountNodes(tree.Root);
        }

        extension(BnfTerm term)
        {
            /// <summary>
            /// The V3sNodeID of the same name; keyword terms are named with a leading '_', e.g. "_is".
            /// </summary>
            public V3sNodeID NodeID => NodeIDs.GetOrAdd(term, t =>
                Enum.TryParse(t.Name, out V3sNodeID id) || Enum.TryParse("_" + t.Name, out id) ? id : V3sNodeID.None);
        }

        extension(LogMessage msg)
        {
            /// <summary>
            /// The text the parser was looking at when the message arose.
            /// </summary>
            public string CurrentInput => Inputs.TryGetValue(msg, out string input) ? input : "...";
        }

        private static int CountNodes(ParseTreeNode node)
        {
            return node == null ? 0 : 1 + node.ChildNodes.Sum(CountNodes);
        }

        /// <summary>
        /// The editor span of the given length at this location.
        /// </summary>
        public static TextSpan Span(this IronyLocation location, int length)
        {
            return new TextSpan { iStartLine = location.Line, iStartIndex = location.Column, iEndLine = location.Line, iEndIndex = location.Column + length };
        }

        public static SourceSpan ToV3s(this IronySpan span)
        {
            return new SourceSpan(new SourceLocation(span.Location.Position, span.Location.Line, span.Location.Column), span.Length);
        }
    }
}

namespace PrinoRia.LanguagePackage.Irony.Parsing.Scanner
{
    public static class IronyScannerExtensions
    {
        /// <summary>
        /// Sets the text to scan, starting at offset, with its first line numbered line.
        /// </summary>
        public static void VsSetSource(this global::Irony.Parsing.Scanner scanner, string text, int offset, int line)
        {
            ParsingContext context = scanner.Parser.Context;
            context.Source = new SourceStream(text.Replace('\t', ' '), scanner.Parser.Language.Grammar.CaseSensitive, context.TabWidth, new IronyLocation(offset, line, 0));
        }

        public static V3sTokenInfo ToV3sTokenInfo(this Token token)
        {
            var info = token.EditorInfo ?? token.Terminal.EditorInfo;
            return new V3sTokenInfo(new V3sCiString(token.Text), token.Location.Line, token.Location.Column, token.Location.Column + Math.Max(token.Length, 1) - 1,
                VhdlGrammar.ColorOf(token), (TokenType)(int)(info?.Type ?? 0), (TokenTriggers)(int)(info?.Triggers ?? 0));
        }
    }
}
