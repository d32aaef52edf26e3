/*
 * Delegate for a custom match that returns a Token, given a terminal, parsing context and source
 * stream.
 */
using PrinoRia.LanguagePackage.Irony.Parsing.Parser;
using PrinoRia.LanguagePackage.Irony.Parsing.Scanner;

namespace PrinoRia.LanguagePackage.Irony.Parsing.Terminals {

    public delegate Token MatchHandler(Terminal terminal, ParsingContext context, ISourceStream source);
}
