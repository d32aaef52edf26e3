/*
 * Answers the editor's VHDL queries at a line and column: parameter help for calls, quick info on
 * hover, completion lists, and Go To Definition and Go To Declaration. Each feature gets the
 * current scope tree with GetCurrentTree and looks up the scope at the position. IsProcOrFuncCall
 * classifies the call site by walking the parse tree, and FilterSubprogramCall then drops
 * subprograms of the other kind. The parameter-help constructor fills _methods, which GetMethods
 * later hands back. SetRequest refreshes the _source field, and quick info rebuilds _tokenizedLine
 * on each call.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Package;
using Dravotro.Core.Types;
using Dravotro.Core.Scope;
using Dravotro.Core.Language.Vhdl;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Common;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Parser;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.ProjectPackage.Preferences;

#endregion

namespace PrinoRia.LanguagePackage.VHDL
{
    /// <summary>
    /// One scope answers several kinds of request. Most of them read _source, so its methods return
    /// empty results when no VHDL source is set.
    /// </summary>
    public class VhdlAuthoringScope : V3sAuthoringScope
    {
        #region Context Members

        /// <summary>
        /// Tokens of the line under the caret, rebuilt on each quick info call. They are used only
        /// to look at the token before a numeric literal for a minus sign.
        /// </summary>
        private VhdlTokenList _tokenizedLine = null;
        /// <summary>
        /// Set only by the MethodTip constructor, and only when at least one callee survives the
        /// filters. Otherwise it stays null and GetMethods returns null.
        /// </summary>
        private VhdlMethods _methods = null;

        #endregion Context Members



        /// <summary>
        /// Leaves _methods null, so this instance offers no parameter help.
        /// </summary>
        public VhdlAuthoringScope()
            : base()
        {
        }

        /// <summary>
        /// Does work only for MethodTip requests whose sink wants method parameters. Any other
        /// request gets an instance with _methods left null.
        /// </summary>
        public VhdlAuthoringScope(ParseRequest request) : base(request)
        {
            if (request.Reason == ParseReason.MethodTip)
            {
                if (request.Sink.MethodParameters == true)
                {
                    List<TextSpan> spans = null;
                    bool isGenericMap = false;
                    TextSpan span = new TextSpan();
                    // FindCaller gives the token naming the call around the caret. It also returns
                    // whether the caret is in a generic map, the span passed to StartName and
                    // StartParameters, and the spans later reported through NextParameter.
                    var node = VhdlMethods.FindCaller(_source as VhdlSource, request.Line, request.Col, out isGenericMap, out span, out spans) as V3sTokenInfo;

                    if (node != null)
                    {
                        VhdlScopeTree tree;
                        // The result of GetCurrentTree is not checked, so tree can be null here;
                        // the next line guards with tree?.
                        GetCurrentTree<VhdlScopeTree>(out tree, ParseReason.MethodTip);

                        var calleeList = new VhdlSymbolList();
                        var scope = tree?.GetScopeOfLocation(node.Line, node.StartIndex);
                        // The call type is judged at the start of the callee name, not at the
                        // caret.
                        var loc = new SourceLocation(_source.GetPositionOfLineIndex(node.Line, node.StartIndex), node.Line, node.StartIndex);
                        var callType = IsProcOrFuncCall(scope, loc);

                        // A dotted name is resolved part by part so that its prefix can be
                        // searched for every overload of the last part.
                        if (node.Text.Value.Contains("."))
                        {
                            var allCallees = VhdlSymbolProcessor.ResolveSelectedName(scope, node.Text.AsCiString(), node.GetSourceLocation());
                            var lastCallee = allCallees.LastOrDefault();

                            if (lastCallee != null)
                            {
                                // The second-to-last resolved part is the prefix. For
                                // "my_pkg.add", allCallees is [my_pkg, add], and every "add" in
                                // my_pkg's scope is collected, not only the one the resolver
                                // picked.
                                if (allCallees.Count >= 2 && allCallees[allCallees.Count - 2].TypeId != SymbolTypeID.Library)
                                {
                                    // Aliases are resolved first, so an alias used as a prefix is
                                    // replaced by the symbol it names before its scope is taken.
                                    var referenceType = allCallees.ResolveAliases()[allCallees.Count - 2];

                                    if (referenceType.TypeId == SymbolTypeID.Signal)
                                    {
                                        // A signal prefix has no scope of its own, so its type's
                                        // scope, such as a record's elements, is searched instead.
                                        referenceType = (referenceType as SymbolSignal).GetCorrespondingType();
                                    }
                                    else if (referenceType is SymbolSubroutine s)
                                    {
                                        // A subroutine prefix stands for its result, so its return
                                        // type's scope is searched. An instantiated subroutine's
                                        // return type is preferred, and the subroutine itself is
                                        // kept when there is no return type.
                                        referenceType = ((s.InstantiatedSubroutine ?? s).GetReturnType()) ?? referenceType;
                                    }

                                    calleeList = VhdlSymbolProcessor.GetAllElements(referenceType.AssociatedScope,
                                                                                    lastCallee.Name,
                                                                                    false,
                                                                                    false,
                                                                                    node.GetSourceLocation());
                                }
                                else
                                {
                                    // A single resolved part has no prefix to search, nor has a
                                    // library prefix (work.adder) a scope, so the resolved symbol is
                                    // the only candidate.
                                    calleeList = new VhdlSymbolList(lastCallee);
                                }
                            }
                        }
                        else
                        {
                            // A plain name is looked up among all visible elements of that name.
                            // The location is built with position 0 and only line and column.
                            calleeList = VhdlSymbolProcessor.GetAllElements(scope,
                                                                            node.Text.AsCiString(),
                                                                            true,
                                                                            true,
                                                                            new SourceLocation(0, node.Line, node.StartIndex));
                        }

                        // Only callable kinds are kept, then subprograms of the wrong kind for the
                        // call site are dropped. ParameterComparer merges candidates whose port
                        // and generic lists are identical, so each signature is offered once.
                        calleeList = calleeList.Where(x => x.TypeId.MatchesAnyOf(SymbolTypeID.Alias, SymbolTypeID.Subroutine, SymbolTypeID.Instance, SymbolTypeID.Component, SymbolTypeID.Entity))
                                               .Where(it => FilterSubprogramCall(it, callType))
                                               .Distinct(new ParameterComparer())
                                               .ToVhdlList();

                        if (calleeList.Count > 0)
                        {
                            // isGenericMap is passed on, so the method list can work from generics
                            // rather than ports.
                            _methods = new VhdlMethods(calleeList.ToList(), isGenericMap);

                            // The sink is told about the name first, then the parameter list is
                            // opened; the separator spans come after these two calls.
                            request.Sink.StartName(span, "(");
                            request.Sink.StartParameters(span);

                            // spans is reversed in place before being reported, so the span
                            // FindCaller listed last reaches NextParameter first.
                            spans.Reverse();
                            spans.ForEach(x => { request.Sink.NextParameter(x); });
                            return;
                        }
                    }
                    else
                    {
                        // With no call at the caret, parameter help is scheduled to close. When a
                        // call is found but no callee survives, nothing is dismissed.
                        V3sCore.Lang.Vhdl.LangService.ScheduleDismissParameterHelp(_source as VhdlSource);
                    }
                }
            }
        }

        /// <summary>
        /// The base class is not called. The source is looked up again by the request's file name,
        /// and the cast leaves _source null for a source that is not a VhdlSource.
        /// </summary>
        public override void SetRequest(ParseRequest request)
        {
            _request = request;
            _source = V3sCore.Lang.Vhdl.LangService.GetSource(_request.FileName) as VhdlSource;
        }

        /// <summary>
        /// Gives the text of the symbol's declaring line, used as the label of a Go To target. A
        /// null symbol yields "". When the file's source lacks that line, the first line of the
        /// symbol's generated HDL code is used instead.
        /// </summary>
        string GetSourceCode(VhdlSymbolBase sym)
        {
            if (sym == null)
                return "";

            var src = V3sCore.Lang.GetOrCreateSource(sym.FullPath);
            if (src != null &&
                src.GetLineCount() > sym.Location.Line)
            {
                return src.GetLine(sym.Location.Line);
            }

            return sym.HdlCode(0).FirstLine();
        }

        /// <summary>
        /// Builds quick info in a fixed order: an evaluated selection, which returns at once, then
        /// errors at the caret, then declarations or literal details. span is set to the range the
        /// tip belongs to; the last block that sets it wins.
        /// </summary>
        public override V3sFormatter V3sGetDataTipText(TextSpan selection, out TextSpan span)
        {
            int line = selection.iStartLine;
            int col = selection.iStartIndex;
            span = new TextSpan();
            var timer = new Dravotro.Common.Utils.Watch();
            SubroutineType callType = SubroutineType.Unknown;

            if (_source == null)
                return new VhdlFormatter();

            // The caret is the start of the selection. With no selection, the span starts out
            // empty at the caret.
            var loc = new SourceLocation(_source.GetPositionOfLineIndex(line, col), line, col);
            VhdlFormatter formatter = new VhdlFormatter();
            span.iStartLine = line;
            span.iEndLine = line;
            span.iStartIndex = col;
            span.iEndIndex = col;

            VhdlScopeTree tree;
            // Without a current tree no information is shown, not even errors.
            if (!GetCurrentTree<VhdlScopeTree>(out tree, ParseReason.QuickInfo))
                return formatter;

            var scope = tree.GetScopeOfLocation(line, col);
            callType = IsProcOrFuncCall(scope, loc);

            //if there is a selection, then we dont show quickinfo, but a evaluated expression
            if (selection.iStartIndex != selection.iEndIndex || selection.iStartLine != selection.iEndLine)
            {
                // The selected text is evaluated in the caret's scope. "text := value;" is added
                // only when the evaluator's sanity check passes, but span becomes the selection
                // either way.
                var text = _source.GetText(selection);
                var evaluator = new VhdlExpressionEvaluator(scope, text);

                if (evaluator.OutputSanityCheck())
                {
                    formatter.Add(text, V3sTokenColor.VhdlComment);
                    formatter.Add(" := ", V3sTokenColor.VhdlComment);
                    formatter.Add(evaluator.Value, V3sTokenColor.VhdlComment);
                    formatter.Add(";", V3sTokenColor.VhdlComment);
                }

                span = selection;
                return formatter;
            }

            // Syntax errors, general errors and naming errors are listed in that order. Each error
            // whose span holds the caret is added on a new line and moves span to that error.
            foreach (SinkError err in tree.SyntaxErrors.Where(m => ExtensionMethods.Contains(m.Span, line, col)).ToList())
            {
                span = err.Span;

                if (formatter.ContainsText)
                    formatter.AddNewLine();

                formatter.AddDescription("Syntax Error: ", Colors.DarkRed, false, true);
                formatter.AddDescription(err.Text, null, false, false);
            }

            foreach (SinkError err in tree.Errors.Where(m => ExtensionMethods.Contains(m.Span, line, col)).ToList())
            {
                span = err.Span;

                if (formatter.ContainsText)
                    formatter.AddNewLine();

                formatter.AddDescription(err.MsgSeverity.ToString() + ": ", Colors.DarkRed, false, true);
                formatter.AddDescription(err.Text, null, false, false);
            }

            foreach (SinkError err in tree.NamingErrors.Where(m => ExtensionMethods.Contains(m.Span, line, col)).ToList())
            {
                span = err.Span;

                if (formatter.ContainsText)
                    formatter.AddNewLine();

                formatter.AddDescription("Naming " + err.MsgSeverity.ToString() + ": ", Colors.DarkRed, false, true);
                formatter.AddDescription(err.Text, null, false, false);
            }

            // A separator divides the error block from the symbol information that follows.
            if (formatter.ContainsText)
            {
                formatter.AddSeparatorLine();
                formatter.AddNewLine();
            }

            _tokenizedLine = new VhdlTokenList(_source, line);
            // Besides the token text, the call gives its span, refToken (the full selected name
            // when the token belongs to one) and the token's index in the line, which the literal
            // code below uses.
            var token = new VhdlCodeProcessor(_source).GetTokenAtLocation(line, col, out TextSpan pos, out string refToken, out int tokenIndex);
            if (!string.IsNullOrEmpty(token) && token != "*")
            {
                // A leading tick is removed, so "'length" is looked up as "length".
                token = token.TrimStart('\'');
                span = pos;

                VhdlSymbolList decls = null;

                if (scope != null)
                {
                    if (string.IsNullOrEmpty(refToken))
                    {
                        // Quotes are trimmed so that an operator name such as "\"+\"" is looked up
                        // as +. Subprograms of the wrong kind for the call site are dropped.
                        decls = VhdlSymbolProcessor.GetAllElements(scope, (V3sCiString)token.Trim('"'), true, true, loc).Where(it => FilterSubprogramCall(it, callType)).ToVhdlList();
                    }
                    else
                    {
                        // For a selected name, only the last resolved part is shown. It may be
                        // null after InvalidToNull, which the WhereNotNull test below treats as no
                        // declaration.
                        decls = new VhdlSymbolList();
                        var sym = VhdlSymbolProcessor.ResolveSelectedName(scope, (V3sCiString)refToken, loc).Last().InvalidToNull();
                        decls.Add(sym, null);
                    }
                }

                if (decls != null && decls.WhereNotNull().Count() > 0)
                {
                    var fileName = _source.GetFilePath();
                    VhdlSymbolBase previous = null;

                    // Subprogram bodies whose parent is a package are dropped. Ordering by file
                    // path plus type id keeps declarations from the same file together.
                    foreach (VhdlSymbolBase decl in decls.Distinct().Where(x => x.Parent?.TypeId != SymbolTypeID.Package ||
                                                                                (x as SymbolSubroutine)?.ImplementationType != SymbolSubroutine.Implementation.Body).
                                                                  OrderBy(x => x.Scope.ScopeTree.FileScope.FullPath + x.TypeId.ToString()))
                    {
                        // there are some types of declarations that we do not want to show:
                        if (decl != null && decl.EnableQuickinfo ||
                            (decl != null && 
                             decl.TypeId == SymbolTypeID.Label &&
                             !string.IsNullOrEmpty(refToken)))
                        {
                            // Consecutive declarations are separated by a line, except right after
                            // a subroutine.
                            if (previous != null && previous.TypeId != SymbolTypeID.Subroutine)
                                formatter.AddSeparatorLine();

                            var currentFileScope = decl.Scope.ScopeTree.FileScope;

                            // fileName holds the file of the previously shown declaration,
                            // starting with this file. With this file a.vhd and declarations from
                            // b.vhd, b.vhd and a.vhd, headers appear before the first b.vhd one
                            // and before the a.vhd one.
                            if (V3sCore.Settings.General.QuickinfoShowLocation &&
                                currentFileScope.FullPath != fileName)
                            {
                                if (previous != null)
                                    formatter.AddSeparatorLine();

                                // A blank line is added before the header unless the last line is
                                // already an empty, non-separator line.
                                if (formatter.Lines.Count() > 0)
                                {
                                    if (!formatter.Lines.Last().Empty ||
                                        formatter.Lines.Last().IsSeparatorLine)
                                    {
                                        formatter.AddNewLine();
                                    }
                                }

                                formatter.AddDescription(currentFileScope.Filename + " @ " + (decl.Location.Line + 1).ToString(), Colors.Gray, true, false);

                                // The library is named only when it is not work, compared in lower
                                // case.
                                if (currentFileScope.Library.ToLowerFast() != "work")
                                {
                                    formatter.AddDescription(", Library '", Colors.Gray, true, false);
                                    formatter.AddDescription(currentFileScope.Library, V3sColorInformation.PlainTextFgColor, true, true);
                                    formatter.AddDescription("'", Colors.Gray, true, false);
                                }
                            }
                            // This is updated for every shown declaration, so the location header
                            // appears only when the file changes.
                            fileName = currentFileScope.FullPath;

                            formatter.RemoveTrailingEmptyLines(true);

                            // Subroutines get formatter argument 1, and all other symbols get 0.
                            if (decl.TypeId == SymbolTypeID.Subroutine)
                            {
                                formatter.Add(decl.QuickinfoFormatter(1));
                            }
                            else
                            {
                                formatter.Add(decl.QuickinfoFormatter(0));
                            }

                            previous = decl;
                        }
                    }
                }
                else
                {
                    // With no declaration, the token is tried as a based literal, then a bit
                    // string, an integer and a float. The first that parses replaces the formatter
                    // with the literal's own.
                    BasedLiteral literalBase = null;
                    BitStringLiteral literalBitString = null;
                    IntegerLiteral literalInteger = null;
                    FloatLiteral literalFloat = null;

                    if (BasedLiteral.TryParse(token, out literalBase))
                    {
                        formatter = literalBase.QuickinfoFormatter;
                    }
                    else if (BitStringLiteral.TryParse(token, out literalBitString))
                    {
                        formatter = literalBitString.QuickinfoFormatter;
                    }
                    else if (IntegerLiteral.TryParse(token, out literalInteger))
                    {
                        // A "-" token just before the number is folded in: for "x := -5", tokens
                        // "-" and "5" give IntegerLiteral(-5). The check relies on the token index
                        // matching _tokenizedLine.
                        if (tokenIndex > 0 &&
                            _tokenizedLine.Tokens[tokenIndex - 1].Text == "-")
                        {
                            literalInteger = new IntegerLiteral(-literalInteger.Value);
                        }

                        formatter = literalInteger.QuickinfoFormatter;
                    }
                    else if (FloatLiteral.TryParse(token, out literalFloat))
                    {
                        if (tokenIndex > 0 &&
                            _tokenizedLine.Tokens[tokenIndex - 1].Text == "-")
                        {
                            // The float is parsed again with the sign, so "-2.5" is shown instead
                            // of 2.5.
                            FloatLiteral.TryParse("-" + token, out literalFloat);
                        }

                        formatter = literalFloat.QuickinfoFormatter;
                    }
                    else if(int.TryParse(token, out int tmp))
                    {
                        // This last fallback appends to the formatter instead of replacing it. For
                        // 10 it shows Binary "1010" (4 bits) and Hex 0xA.
                        var binary = Convert.ToString(tmp, 2);

                        formatter.AddText("Binary: ");
                        formatter.AddNumber("\"" + binary + "\"");
                        formatter.AddText(" (" + binary.Length.ToString() + " bits)");
                        formatter.AddNewLine();
                        formatter.AddText("Hex: ");
                        formatter.AddNumber("0x" + Convert.ToString(tmp, 16).ToUpperFast());
                    }
                }
            }

            // The lookup time is logged in microseconds.
            V3sCore.Log.WriteDebug("Quickinfo Lookup: " + timer.StopStr(Dravotro.Common.Utils.Watch.TimeUnit.us));
            return formatter;
        }

        /// <summary>
        /// Asks the text manager's expansion manager for snippets registered under one language
        /// GUID. It reads them one at a time through a single unmanaged buffer and turns each
        /// snippet that has a shortcut into a SymbolDummy. With no manager or enumeration, the list
        /// is empty.
        /// </summary>
        private IEnumerable<SymbolDummy> GetSnippetShortcuts()
        {
            var list = new List<SymbolDummy>();
            IVsExpansionManager manager = null;
            (V3sCore.Package.V3sGetService(typeof(SVsTextManager)) as IVsTextManager2)?.GetExpansionManager(out manager);

            if (manager != null)
            {
                IVsExpansionEnumeration expansionEnum;
                Guid vhdlLanguageGuid = new Guid("D3001547-B161-44DF-8E48-E721F7DD8EEB");
                manager.EnumerateExpansions(vhdlLanguageGuid, 0, null, 0, 1, 0, out expansionEnum);

                if (expansionEnum != null)
                {
                    uint count = 0;
                    uint fetched = 0;
                    VsExpansion nextItem = new VsExpansion();
                    var structs = new IntPtr[1];
                    // The buffer is allocated once, sized for one VsExpansion, reused for every
                    // Next call, and freed after the loop.
                    structs[0] = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(System.Runtime.InteropServices.Marshal.SizeOf(nextItem));

                    expansionEnum.GetCount(out count);
                    for (uint i = 0; i < count; i++)
                    {
                        // Each call fetches at most one item; when nothing is fetched, that round
                        // adds nothing.
                        expansionEnum.Next(1, structs, out fetched);

                        if (fetched > 0)
                        {
                            // Mono marshals no BSTR field back from memory: there the title and shortcut are read one by one.
                            try { nextItem = (VsExpansion)System.Runtime.InteropServices.Marshal.PtrToStructure(structs[0], typeof(VsExpansion)); }
                            catch (System.Runtime.InteropServices.MarshalDirectiveException) { nextItem = new VsExpansion { title = ReadBstr(structs[0], 1), shortcut = ReadBstr(structs[0], 2) }; }
                            // Snippets without a shortcut cannot be typed, so they are left out.
                            if (!string.IsNullOrEmpty(nextItem.shortcut))
                            {
                                list.Add(new Dravotro.Core.Language.Vhdl.Parsing.SymbolDummy(nextItem.shortcut, "Press TAB to insert snippet: " + nextItem.title, (int)GlyphID.Snippets));
                            }
                        }
                    }

                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(structs[0]);
                }
            }
            return list;
        }

        /// <summary>
        /// The string field (by index) of a struct of BSTR fields in memory; null for none.
        /// </summary>
        private static string ReadBstr(IntPtr ptr, int field)
        {
            // Field n sits n pointer widths into the struct. Field 2 is read at offset 16 on a
            // 64-bit process, and a null pointer gives null.
            IntPtr bstr = System.Runtime.InteropServices.Marshal.ReadIntPtr(ptr, field * IntPtr.Size);
            return bstr == IntPtr.Zero ? null : System.Runtime.InteropServices.Marshal.PtrToStringBSTR(bstr);
        }

        /// <summary>
        /// Lists the symbols visible at the position, from the file's scopes and the libraries it
        /// uses, with keywords, enums, operators and snippets as the code completion settings say.
        /// </summary>
        public override Declarations GetDeclarations(IVsTextView view, int line, int col, TokenInfo info, ParseReason reason)
        {
            // An empty list is returned unless the tree is current for a completion, member list
            // or member select request.
            var decls = new VhdlDeclarations();
            VhdlScopeTree tree;
            if (!GetCurrentTree<VhdlScopeTree>(out tree, ParseReason.CompleteWord, ParseReason.DisplayMemberList, ParseReason.MemberSelect))
            {
                return decls;
            }

            // Each kind of entry (operators, character enums, standard enums, keywords, snippets)
            // is switched on or off by its own general setting.
            var general = V3sCore.Settings.General;
            // Use clauses, default assignments and processes carry made-up names, not names to type.
            var symbols = (tree.GetScopeOfLocation(line, col)?.GetAllVisibleSymbols(true, true, true, true, null, it => !it.TypeId.MatchesAnyOf(SymbolTypeID.UseClause, SymbolTypeID.DefaultAssignment, SymbolTypeID.Process)) ?? Enumerable.Empty<VhdlSymbolBase>()).ToVhdlList();
            if (!general.CodeCompletionIncludeOperators) symbols = SymbolListFilter.FilterOutOperators(symbols);
            if (!general.CodeCompletionIncludeCharacterEnums) symbols = SymbolListFilter.FilterOutCharacterEnums(symbols);
            if (!general.CodeCompletionIncludeStandardEnums) symbols = SymbolListFilter.FilterOutStandardEnums(symbols);

            // Each entry pairs a symbol with the text to insert. Symbols come first, then
            // keywords, then snippets, which decides which duplicate survives below.
            var entries = symbols.Select(it => (sym: (VhdlSymbolBase)it, text: it.CodeCompletionName));
            // Keywords are written in the source's automatic keyword style.
            if (general.CodeCompletionIncludeKeywords) entries = entries.Concat(VhdlGrammar.VhdlKeywordSymbolList.Select(it => (sym: (VhdlSymbolBase)it, text: AsSourceKeyword(it.CodeCompletionName))));
            if (general.CodeCompletionIncludeSnippets) entries = entries.Concat(GetSnippetShortcuts().Select(it => (sym: (VhdlSymbolBase)it, text: it.CodeCompletionName)));

            // Entries are grouped by lower-case text and the first of each group is kept. A
            // snippet shortcut equal to a keyword loses to the keyword, and a symbol wins over
            // both. The result is sorted ignoring case.
            foreach (var entry in entries.GroupBy(it => it.text.ToLowerFast()).Select(it => it.First()).OrderBy(it => it.text, StringComparer.OrdinalIgnoreCase))
            {
                // A snippet's description is the code text it was made with ("Press TAB to insert snippet: ...").
                decls.Add(entry.sym is SymbolDummy ? entry.sym.HdlCode() : entry.sym.ShortSignature(), entry.text, entry.text, entry.sym.GlyphIndex);
            }
            return decls;
        }

        /// <summary>
        /// The arguments are not used; this returns whatever the MethodTip constructor built, which
        /// may be null.
        /// </summary>
        public override Methods GetMethods(int line, int col, string name)
        {
            return _methods;
        }

        /// <summary>
        /// The kind of subprogram a name is used as, judged from the parse tree at a location.
        /// </summary>
        public enum SubroutineType
        {
            Function,
            Procedure,
            Unknown
        }

        /// <summary>
        /// Returns Procedure for a name used as a procedure call statement, sequential or
        /// concurrent, or declared in a procedure specification. Other names found in the tree
        /// count as Function. Unknown is returned only when no node is at the location or the
        /// position is unusable.
        /// </summary>
        public static SubroutineType IsProcOrFuncCall(VhdlCodeScope scope, SourceLocation loc)
        {
            if (loc.Position == 0)
            {
                if ((loc.Line != 0) || (loc.Column != 0))
                {
                    return SubroutineType.Unknown;
                }
            }

            var findChild = scope?.ScopeTree?.FlatTreeRoot?.GetWalker().GetChildAtLocation(loc)?.GetWalker();

            if (findChild != null)
            {
                // A copy of the walker is kept, because the checks below move findChild and the
                // second test must start again from the node.
                var child = findChild.Clone();
                // The depth argument int.MaxValue lets any ancestor match here, unlike the later
                // checks that pass 1.
                if (findChild.HasParentWithName(V3sNodeID.selected_name, int.MaxValue))
                {
                    findChild.GotoParentWithName(V3sNodeID.selected_name);
                }

                findChild.GotoParentWithName(V3sNodeID.name);

                // The name must sit in a procedure_call that is part of a procedure call
                // statement, and that statement in a sequential or concurrent statement.
                if (findChild?.HasParentWithName("procedure_call", 1) == true)
                {
                    // this is a procedure call name:
                    findChild.GotoParentWithName("procedure_call");

                    // now check if we are a statement
                    if (findChild.HasParentWithName("procedure_call_statement", 1))
                    {
                        findChild.GotoParentWithName("procedure_call_statement");

                        if (findChild.HasParentWithName("sequential_statement", 1))
                        {
                            return SubroutineType.Procedure;
                        }
                    }
                    else if (findChild.HasParentWithName("concurrent_procedure_call_statement", 1))
                    {
                        findChild.GotoParentWithName("concurrent_procedure_call_statement");

                        if (findChild.HasParentWithName("concurrent_statement", 1) ||
                            findChild.HasParentWithName("passive_concurrent_procedure_call_statement", 1))
                        {
                            return SubroutineType.Procedure;
                        }

                    }
                }

                // if we are not, then check for the return type -> then we know for sure that this is a function
                findChild = child;
                // For a subprogram's own name in its declaration, the designator's parent tells
                // functions from procedures.
                findChild.GotoParentWithName(V3sNodeID.designator);

                if (findChild?.HasAnyParentWithName(new[] { "function_specification", "interface_function_specification" }, out _, 1) == true)
                {
                    return SubroutineType.Function;
                }
                else if (findChild?.HasAnyParentWithName(new[] { "procedure_specification", "interface_procedure_specification" }, out _, 1) == true)
                {
                    return SubroutineType.Procedure;
                }

                // Any other use, such as a name inside an expression, is treated as a function
                // call.
                return SubroutineType.Function;
            }

            return SubroutineType.Unknown;
        }

        /// <summary>
        /// Two callables count as equal when their ordered lists of ports, generic types and
        /// generic subprograms match. Each entry is keyed as "name:typeid:basetype" in lower case,
        /// for example "a:Signal:std_logic". Children of any other kind do not take part.
        /// </summary>
        private class ParameterComparer : IEqualityComparer<VhdlSymbolBase>
        {
            /// <summary>
            /// The base type is "-" for entries that are not signals, so a generic type keys as
            /// "t:Type:-".
            /// </summary>
            List<string> PortSignals(VhdlSymbolBase sig) =>
                sig.Children.Where(it => (it as SymbolSignal)?.Category.IsPort() == true || 
                                         (it as SymbolType)?.IsGeneric == true || 
                                         (it as SymbolSubroutine)?.IsGeneric == true)
                            .Select(it => $"{it.Name.Lower}:{it.TypeId}:{(it as SymbolSignal)?.BaseType.Lower ?? "-"}").ToList();
            /// <summary>
            /// Compares element by element, so the same ports in another order do not match.
            /// </summary>
            bool Match(List<string> a, List<string> b)
            {
                if (a.Count != b.Count)
                    return false;
                for (int i = 0; i < a.Count; i++)
                {
                    if (a[i] != b[i])
                        return false;
                }

                return true;
            }
            public bool Equals(VhdlSymbolBase x, VhdlSymbolBase y) =>
                Match(PortSignals(x), PortSignals(y));
            /// <summary>
            /// The hash is built from the same list Equals compares, so equal callables always hash
            /// alike.
            /// </summary>
            public int GetHashCode(VhdlSymbolBase obj) =>
                string.Join(";", PortSignals(obj)).GetHashCode();
        }

        /// <summary>
        /// For each symbol at the caret, Go To Definition moves to the implementing side and Go To
        /// Declaration moves to the declaring side. If no counterpart is found, the symbol itself
        /// is the target.
        /// </summary>
        public override VhdlSymbolList V3sGoto(VSConstants.VSStd97CmdID cmd, int line, int col)
        {
            VhdlScopeTree tree;
            VhdlSymbolBase decl;
            VhdlSymbolList declList;

            var targets = new VhdlSymbolList();
            string str;

            if (_source == null ||
                !GetCurrentTree<VhdlScopeTree>(out tree, ParseReason.Goto))
            {
                return targets;
            }

            var loc = new SourceLocation(_source.GetPositionOfLineIndex(line, col), line, col);
            var decls = new VhdlCodeProcessor(_source).GetSymbolsAtLocation(_source.GetFilePath(), line, col);
            // The scope comes from V3sCodeProcessor by file path, not from the tree checked above.
            var scope = V3sCodeProcessor.GetScopeAtLocation(_source.GetFilePath(), line, col);
            var callType = IsProcOrFuncCall(scope, loc);

            foreach (var sym in decls.Where(it => it != null))
            {
                var hasBeenAlreadyFound = false;
                str = null;

                if (cmd == VSConstants.VSStd97CmdID.GotoDefn)
                {
                    // A member of a protected type declaration leads to the members of the
                    // matching protected body with the same kind, name and fitting call type.
                    if (sym.Parent?.TypeId == SymbolTypeID.Type &&
                        (sym.Parent as SymbolType)?.Category == SymbolType.TypeCategory.ProtectedHead)
                    {
                        var opt = (sym.Parent as SymbolType).GetCorrespondingProtectedType();
                        var members = opt?.Children?.Where(it => it.TypeId == sym.TypeId && 
                                                                 (V3sString)it.Name == (V3sString)sym.Name && 
                                                                 FilterSubprogramCall(it, callType));

                        if (members != null)
                        {
                            foreach (var x in members)
                            {
                                str = (x as SymbolSubroutine)?.VhdlSignature ?? GetSourceCode(x);
                                targets.Add(x, str);
                                hasBeenAlreadyFound = true;
                            }
                        }
                    }
                    else if (sym.TypeId == SymbolTypeID.Component)
                    {
                        // A component leads to its entity when one is found.
                        var corrEnt = (sym as SymbolComponent).GetCorrespondingEntity();

                        if (corrEnt != null)
                        {
                            str = GetSourceCode(corrEnt);
                            targets.Add(corrEnt, str);
                            hasBeenAlreadyFound = true;
                        }
                    }
                    else if (sym.TypeId == SymbolTypeID.Subroutine)
                    {
                        // A subprogram declared in a package header leads to the package body of
                        // the same package name, keeping only matches declared in that body.
                        if (sym.Scope.Type == Dravotro.Core.Scope.ScopeType.PackageHead)
                        {
                            var bodyScope = V3sCore.ScopeTreeManager.FindScopeByNameAndType(sym.Scope.Name, Dravotro.Core.Scope.ScopeType.PackageBody);

                            if (bodyScope != null)
                            {
                                declList = VhdlSymbolProcessor.GetAllElements(bodyScope, sym.Name, false, false, loc).Where(it => it.Scope.Type == Dravotro.Core.Scope.ScopeType.PackageBody).ToVhdlList();

                                if (declList != null)
                                {
                                    foreach (var x in declList)
                                    {
                                        str = (x as SymbolSubroutine)?.VhdlSignature ?? GetSourceCode(x);
                                        targets.Add(x, str);
                                        hasBeenAlreadyFound = true;
                                    }
                                }
                            }
                        }
                    }
                    else if (sym.TypeId == SymbolTypeID.Package) 
                    {
                        // A package header leads to the package symbol found in its body's scope.
                        if ((sym as SymbolPackage).Category == SymbolPackage.PackageCategory.PackageHead)
                        {
                            var bodyScope = V3sCore.ScopeTreeManager.FindScopeByNameAndType(sym.Name, Dravotro.Core.Scope.ScopeType.PackageBody);

                            if (bodyScope != null)
                            {
                                decl = VhdlSymbolProcessor.GetFirstElement(bodyScope, sym.Name, false, false, loc);

                                if (decl != null)
                                {
                                    str = GetSourceCode(decl);
                                    targets.Add(decl, str);
                                    hasBeenAlreadyFound = true;
                                }
                            }
                        }
                    }
                    else if (sym.TypeId == SymbolTypeID.Type)
                    {
                        var type = sym as SymbolType;

                        if (type.IsForwardDeclaration)
                        {
                            // A forward type declaration leads to the full declarations of the
                            // same name in the same scope: "type node;" leads to "type node is
                            // record".
                            declList = VhdlSymbolProcessor.GetAllElements(type.Scope, sym.Name, false, false, loc).Where(it => (it as SymbolType)?.IsForwardDeclaration == false).ToVhdlList();

                            foreach (var x in declList)
                            {
                                str = GetSourceCode(x);
                                targets.Add(x, str);
                                hasBeenAlreadyFound = true;
                            }
                        }
                        else if (type.Category == SymbolType.TypeCategory.ProtectedHead)
                        {
                            // A protected type head leads to its body, added without source text.
                            targets.Add(type.GetCorrespondingProtectedType(), null);
                            hasBeenAlreadyFound = true;
                        }
                    }
                }
                else if (cmd == VSConstants.VSStd97CmdID.GotoDecl)
                {
                    // On the declaration side, a member of a protected body leads back to the
                    // members of the protected type declaration.
                    if (sym.Parent?.TypeId == SymbolTypeID.Type &&
                        (sym.Parent as SymbolType)?.Category == SymbolType.TypeCategory.ProtectedBody)
                    {
                        var opt = (sym.Parent as SymbolType).GetCorrespondingProtectedType();
                        var members = opt?.Children?.Where(it => it.TypeId == sym.TypeId && 
                                                                 (V3sString)it.Name == (V3sString)sym.Name && 
                                                                 FilterSubprogramCall(it, callType));

                        if (members != null)
                        {
                            foreach (var x in members)
                            {
                                str = (x as SymbolSubroutine)?.VhdlSignature ?? GetSourceCode(x);
                                targets.Add(x, str);
                                hasBeenAlreadyFound = true;
                            }
                        }
                    }
                    else if (sym.TypeId == SymbolTypeID.Subroutine)
                    {
                        // A subprogram in a package body leads to matches found in the header of
                        // the package with the same name.
                        if (sym.Scope.Type == Dravotro.Core.Scope.ScopeType.PackageBody)
                        {
                            var headerScope = V3sCore.ScopeTreeManager.FindScopeByNameAndType(sym.Scope.Name, Dravotro.Core.Scope.ScopeType.PackageHead);

                            declList = VhdlSymbolProcessor.GetAllElements(headerScope, sym.Name, false, false, loc).Where(it => it.Scope.Type == Dravotro.Core.Scope.ScopeType.PackageHead).ToVhdlList();

                            if (declList != null)
                            {
                                foreach (var x in declList)
                                {
                                    str = GetSourceCode(x);
                                    targets.Add(x, str);
                                    hasBeenAlreadyFound = true;
                                }
                            }
                        }
                    }
                    else if (sym.TypeId == SymbolTypeID.Package)
                    {
                        if ((sym as SymbolPackage).Category == SymbolPackage.PackageCategory.PackageBody)
                        {
                            var headerScope = V3sCore.ScopeTreeManager.FindScopeByNameAndType(sym.Name, Dravotro.Core.Scope.ScopeType.PackageHead);

                            if (headerScope != null)
                            {
                                decl = VhdlSymbolProcessor.GetFirstElement(headerScope, sym.Name, false, false, loc);
                                // decl may be null here; GetSourceCode then gives "".
                                str = GetSourceCode(decl);
                                targets.Add(decl, str);
                                hasBeenAlreadyFound = true;
                            }
                        }
                    }
                    else if (sym.TypeId == SymbolTypeID.Type)
                    {
                        var type = sym as SymbolType;

                        if (type.Category == SymbolType.TypeCategory.ProtectedBody)
                        {
                            targets.Add(type.GetCorrespondingProtectedType(), null);
                            hasBeenAlreadyFound = true;
                        }
                    }
                }

                // With no counterpart, the symbol itself is the target, labelled with its VHDL
                // signature for subroutines or its source line otherwise.
                if (!hasBeenAlreadyFound)
                {
                    str = (sym as SymbolSubroutine)?.VhdlSignature ?? GetSourceCode(sym);
                    targets.Add(sym, str);
                }
            }

            //only display distinct elements
            if (targets.Count > 1)
            {
                // Only when there are several targets are wrong-kind subprograms removed and
                // targets at the same location merged; a single target is always kept.
                targets = targets.Where(it => FilterSubprogramCall(it, callType)).Distinct(new DravotroSymbolList<VhdlSymbolList, VhdlSymbolBase>.LocationEqualityComparer()).ToVhdlList();
            }

            return targets;
        }

        /// <summary>
        /// Only subroutines are filtered. Every other symbol passes, and Unknown lets functions and
        /// procedures both through.
        /// </summary>
        public static bool FilterSubprogramCall(VhdlSymbolBase it, SubroutineType callType)
        {
            if (it is SymbolSubroutine symB)
            {
                switch (callType)
                {
                    case SubroutineType.Function: return symB.SubType == SymbolSubroutine.SubroutineType.Function;
                    case SubroutineType.Procedure: return symB.SubType == SymbolSubroutine.SubroutineType.Procedure;
                    default: return true;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes a keyword in the source's keyword style; _source must be set.
        /// </summary>
        private string AsSourceKeyword(string it) => it.AsKeyword(_source.AutoKeywordStyle);
    }
}
