/*
 * Declares the contracts linking lexing, parsing, scopes and symbols for HDL source. A lexer is
 * given text through SetSource or SetLine and then yields tokens through Tokenize or NextToken,
 * while a parser reports syntax errors. Parsed results form an IV3sScopeTree whose Root leads to a
 * tree of IV3sCodeScope nodes tied to an IV3sFileScope. Each IV3sSymbolBase links to its scope,
 * parent and children. Symbols, symbol lists and containers all extend IV3sConditional, so each
 * can be asked whether it needs evaluation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Core.Scope;
using V3sFlatTreeNode = PrinoRia.LanguagePackage.ScopeTree.V3sFlatTreeNode;

namespace Dravotro.Core.Types
{
    public interface ILangLexer
    {
        IEnumerable<V3sTokenInfo> Tokenize();
        /// <summary>
        /// startLine and endLine default to -1, so callers may omit a line range.
        /// </summary>
        void SetSource(string source, int startLine = -1, int endLine = -1);
        void SetLine(string lineStr, int offset, int line);
        /// <summary>
        /// The scanner state is passed by reference, so the implementation can both read it and
        /// update it between calls.
        /// </summary>
        V3sTokenInfo NextToken(ref int state);
        V3sTokenInfo NextToken();
    }

    public interface ILangParser
    {
        IEnumerable<SinkError> GetSyntaxErrors();
        bool HasParseTree { get; }
        bool HasSyntaxErrors { get; }
    }

    public interface IV3sCodeScope
    {
        bool IsParentOf(IV3sCodeScope scope);
        bool IsChildOf(IV3sCodeScope scope);
        /// <summary>
        /// Takes a predicate over TScope and a search depth that defaults to 1; TScope must be a
        /// reference type implementing IV3sCodeScope.
        /// </summary>
        IEnumerable<TScope> FindScopes<TScope>(Func<TScope, bool> filter, int search_depth = 1) where TScope : class, IV3sCodeScope;
        IV3sCodeScope GetScopeOfLocation(SourceLocation location);
        IV3sSymbolBase AssociatedSymbol { get; }
        IV3sString Name { get; }
        IV3sString Label { get; }
        IV3sCodeScope Parent { get; }
        IV3sFileScope FileScope { get; }
        IEnumerable<IV3sCodeScope> Children { get; }
        string FullPath { get; }
        string Library { get; }
        ScopeType Type { get; }
        /// <summary>
        /// Nullable, so a scope may have no hidden region.
        /// </summary>
        NewHiddenRegion? HiddenRegion { get; }
    }

    public interface IV3sConditional
    {
        bool NeedsEvaluation();
    }

    public interface IV3sFileScope
    {
        IV3sScopeTree Tree { get; }
        IV3sScopeTree LastTree { get; }
        string FullPath { get; }
        string Filename { get; }
        string Library { get; }
        DateTime ParseTime { get; }
        int ChangeCount { get; }
        HdlLanguageType LanguageService { get; }
    }

    public interface IV3sScopeTree
    {
        void SetAlternateScopeTree(IV3sScopeTree tree);
        void SetFileScope(IV3sFileScope fileScope);
        IV3sCodeScope Root { get; }
        IV3sFileScope FileScope { get; }
        IV3sScopeTree AlternateScopeTree { get; }
        /// <summary>
        /// IsCurrentScope and AuthoringScope are the only properties on the tree with setters; the
        /// alternate tree and the file scope change only through the two Set methods above.
        /// </summary>
        bool IsCurrentScope { get; set; }
        /// <summary>
        /// The three error collections are exposed as List instances, so callers can modify them
        /// directly.
        /// </summary>
        List<SinkError> Errors { get; }
        List<SinkError> SyntaxErrors { get; }
        List<SinkError> NamingErrors { get; }
        V3sAuthoringScope AuthoringScope { get; set; }
        V3sFlatTreeNode FlatTreeRoot { get; }
        DateTime ParseTime { get; }
    }

    public interface IV3sSmartIndent
    {
        int CalculateIndent(int line);
        bool NeedsIndentation(int line, int col);
    }

    public interface IV3sString
    {
        string Value { get; }
        string Lower { get; }
        string CompareValue { get; }
        int Length { get; }
        bool IsEmpty();
        string GetValue(bool asLower);
    }

    public interface IV3sSymbolBase : IV3sConditional
    {
        void SetCodeline(string line);
        void SetScope(IV3sCodeScope scope);
        void SetAssociatedScope(IV3sCodeScope scope);
        void SetParent(IV3sSymbolBase parent);
        /// <summary>
        /// Both HdlCode and ShortSignature take an options word that defaults to 0.
        /// </summary>
        string HdlCode(uint options = 0);
        string ShortSignature(uint options = 0);
        IV3sString Name { get; }
        IV3sSymbolBase Parent { get; }
        IV3sSymbolList Children { get; }
        IV3sCodeScope Scope { get; }
        IV3sCodeScope AssociatedScope { get; }
        bool IsValid { get; }
        string CodeLine { get; }
        HdlLanguageType Language { get; }
        V3sFlatTreeNode TreeNode { get; }
        SourceLocation Location { get; }
        TextSpan Span { get; }
        SymbolFlags Flags { get; }
        Bitmap Glyph { get; }
        bool HasChildren { get; }
        int GlyphIndex { get; }
        bool EnableQuickinfo { get; }
        SymbolTypeID TypeId { get; }
        V3sTokenColor TokenColorIndex { get; }
        string Filename { get; }
        string FullPath { get; }
    }

    public interface IV3sSymbolContainer : IV3sConditional
    {
        void Add(IV3sSymbolBase item);
        void Add(IEnumerable<IV3sSymbolBase> list);
        void Add(IV3sSymbolContainer cont);
        IV3sSymbolList AllAsList { get; }
    }

    public interface IV3sSymbolList : IV3sConditional
    {
        void Add(IV3sSymbolBase item);
        void Add(IEnumerable<IV3sSymbolBase> list);
        /// <summary>
        /// Unlike Add, this returns a bool.
        /// </summary>
        bool AddDistinct(IV3sSymbolBase item);
        int Count { get; }
        bool HasSymbols { get; }
        IEnumerable<IV3sSymbolBase> Symbols { get; }
    }
}
