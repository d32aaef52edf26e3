/*
 * Builds a scope tree of declared SystemVerilog symbols from an ANTLR parse tree. Process flattens
 * the parse tree depth-first into a list of V3sFlatTreeNode entries. Each entry holds depth, rule
 * name, text, span and token color. Process then builds a VerilogScopeTree over the list, opens a
 * file scope and walks the list once in ProcessTree. That walk closes scopes it has climbed out of
 * and passes each node whose rule name is in the Initialize table to a handler, which shares its
 * walker. Handlers may advance that walker through the node's subtree, add symbols via
 * AddSymbolToScope and push scopes for modules, classes, blocks and similar constructs. A non-null
 * handler result becomes the parent for later handlers.
 */
namespace PrinoRia.LanguagePackage.Verilog.Parser
{
    using Antlr4.Runtime;
    using Antlr4.Runtime.Tree;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Dravotro.Common;
    using Dravotro.Core.Language;
    using Dravotro.Core.Language.Verilog.Parsing;
    using Dravotro.Core.Scope;
    using Dravotro.Core.Types;
    using PrinoRia.LanguagePackage.ScopeTree;
    using PrinoRia.ProjectPackage.Preferences;

    /// <summary>
    /// Holds the state of one parse-to-scope conversion: the parse tree and parser given at
    /// construction, the flat node list and scope tree built by Process, and the rule-name handler
    /// table. These fields are filled only by Process, so ScopeTree and FlattenedTreeRoot stay null
    /// until it has run.
    /// </summary>
    public class VerilogTreeParser
    {
        /// <summary>
        /// Root of the ANTLR parse; when it is null, FlattenTreeRec returns at once and
        /// AllowProcess returns false.
        /// </summary>
        private SV2012Parser.Source_textContext _parseTree;
        /// <summary>
        /// Used only for its RuleNames table, which turns a rule context's RuleIndex into the rule
        /// name stored on each flat node and matched by the handlers.
        /// </summary>
        private SV2012Parser _parser;
        protected VerilogScopeTree _scopeTree;
        protected V3sFlatTreeNode _flatTreeRoot;
        /// <summary>
        /// Each flat node is constructed with a reference to this list and with the index at which
        /// it is added, so the list is the shared store for every node of one run.
        /// </summary>
        protected List<V3sFlatTreeNode> _flatTreeList;

        /// <summary>
        /// Maps a parse rule name to the handler ProcessTree calls when the walk reaches a node of
        /// that rule; built by Initialize, so it is null until Process runs.
        /// </summary>
        protected Dictionary<string, VerilogParseActionInfo> _lookup;
        /// <summary>
        /// Used as the name of the outermost file scope that Process pushes.
        /// </summary>
        protected string _filename;

        public VerilogScopeTree ScopeTree { get { return _scopeTree; } }
        public V3sFlatTreeNode FlattenedTreeRoot { get { return _flatTreeRoot; } }

        /// <summary>
        /// Fixed value; nothing in this class changes it.
        /// </summary>
        public CodeFormatKeywordStyle KeywordStyle { get { return CodeFormatKeywordStyle.LowerCase; } }

        /// <summary>
        /// Only stores its arguments; flattening and symbol building wait until Process is called.
        /// </summary>
        public VerilogTreeParser(SV2012Parser parser, SV2012Parser.Source_textContext parseTree, string filename)
        {
            _parseTree = parseTree;
            _parser = parser;
            _filename = filename;
        }

        /// <summary>
        /// Symbol building needs a parse tree; without one, Process returns after flattening.
        /// </summary>
        protected bool AllowProcess()
        {
            return _parseTree != null;
        }

        /// <summary>
        /// The flat list must exist first, because the scope tree is constructed over its root
        /// node.
        /// </summary>
        private void Flatten()
        {
            _flatTreeRoot = FlattenTree();
            _scopeTree = new VerilogScopeTree(_flatTreeRoot);
        }

        /// <summary>
        /// Flatten the antlr parse tree to make it easier to search
        /// </summary>
        protected V3sFlatTreeNode FlattenTree()
        {
            // A fresh list per call, so a second call discards earlier nodes instead of appending
            // to them.
            _flatTreeList = new List<V3sFlatTreeNode>();
            // Starts the depth-first walk at level 0 with no parent; the reported count is not
            // needed because the list itself now holds every node.
            FlattenTreeRec(_parseTree, 0, null, out _);
            // Its level of -1 is lower than any real node's, which start at 0, so when ProcessTree
            // reaches it the level test closes every open scope, including the file scope pushed
            // with level 0.
            _flatTreeList.Add(new V3sFlatTreeNode(_flatTreeList, -1, null, _flatTreeList.Count, V3sNodeID.None, "", "", default(SourceSpan), V3sTokenColor.Text, null, 0)); // dummy end-of-tree node so last pop works
            // With the end node just added the list is never empty, so the first entry is
            // returned: the parse tree root, or the end node itself when there was no tree.
            if (_flatTreeList.Count > 0)
            {
                return _flatTreeList[0];
            }
            return null;
        }

        /// <summary>
        /// Appends tree and all its descendants to _flatTreeList in depth-first pre-order, so a
        /// node's subtree occupies the entries right after it. childCount receives the number of
        /// entries added, the node itself included; e.g. a rule with two terminal children reports
        /// 3 and records 2 descendants on its own node.
        /// </summary>
        private V3sFlatTreeNode FlattenTreeRec(IParseTree tree, int level, V3sFlatTreeNode parent, out int childCount)
        {
            childCount = 0;
            // A null child adds nothing and reports a count of 0.
            if (tree is null)
            {
                return null;
            }

            // Defaults used when nothing overrides them: rule index -1 leaves a terminal's name as
            // 'terminal', and rule nodes keep the plain text color.
            string symbol = "";
            SourceSpan span = default(SourceSpan);
            V3sTokenColor color = V3sTokenColor.Text;
            int ruleIndex = -1;

            if (tree is TerminalNodeImpl term)
            {
                span = new SourceSpan(
                    new SourceLocation(term.Symbol.StartIndex, term.Symbol.Line - 1, term.Symbol.Column),
                    term.Symbol.StopIndex - term.Symbol.StartIndex + 1);
                symbol = "terminal";
                // Token types outside the lexer's color table, such as ANTLR's end-of-file type
                // -1, keep the default text color.
                if (term.Symbol.Type >= 0 && term.Symbol.Type < VerilogLexer.ColorMap.Length)
                {
                    color = VerilogLexer.ColorMap[term.Symbol.Type].Item1;
                }
            }
            else
            {
                var ruleContext = tree as ParserRuleContext;

                // With no stop token the span length is 0; otherwise it runs from the first
                // token's start to the last token's stop inclusive, e.g. characters 10 to 14 give
                // a length of 5.
                int spanSize = ruleContext.Stop == null ? 0 : ruleContext.Stop.StopIndex - ruleContext.Start.StartIndex + 1;
                span = new SourceSpan(
                    new SourceLocation(ruleContext.Start.StartIndex, ruleContext.Start.Line - 1, ruleContext.Start.Column),
                    spanSize);
                ruleIndex = ruleContext?.RuleIndex ?? -1;
            }

            // Only rule contexts have a non-negative index, so terminals keep 'terminal' as their
            // name while rules take the grammar rule name that the lookup table is keyed on.
            if (ruleIndex >= 0 && ruleIndex < _parser.RuleNames.Length)
            {
                symbol = _parser.RuleNames[ruleIndex];
            }

            // The node's index is the list count before it is added, which equals its position
            // after the Add below; its level is its depth from the root.
            var flatTree = new V3sFlatTreeNode(_flatTreeList, level, parent, _flatTreeList.Count, V3sNodeID.None, symbol, tree.GetText(), span, color, null, 0);
            // Counts the node itself; each child's subtree count is added as the recursion
            // returns.
            ++childCount;
            _flatTreeList.Add(flatTree);

            // Only direct children are kept here, while childCount accumulates every descendant.
            var children = new List<V3sFlatTreeNode>();
            for (var i = 0; i < tree.ChildCount; i++)
            {
                var child = FlattenTreeRec(tree.GetChild(i), level + 1, flatTree, out var cc);
                childCount += cc;
                if (child != null)
                {
                    children.Add(child);
                }
            }

            // Passes the number of descendants without the node itself; for a leaf this is 0.
            flatTree.SetChildren(children, childCount - 1);

            return flatTree;
        }

        /// <summary>
        /// Entry point that builds the flat tree and the scope tree, then fills the scope tree with
        /// symbols. Flatten runs before the guard, so ScopeTree and FlattenedTreeRoot are set even
        /// when the parse tree is missing.
        /// </summary>
        public void Process()
        {
            Flatten();
            if (!AllowProcess() || _flatTreeRoot == null)
            {
                return;
            }
            // The handler table must exist before ProcessTree starts dispatching.
            Initialize();

            // The file scope is pushed with tree level 0, the root node's level, and is named
            // after the file.
            _scopeTree.PushScope(new SourceLocation(0, 0, 0), null, _filename.ToDravotroCsString(), ScopeType.File, 0, null);

            ProcessTree(_flatTreeRoot);
        }

        /// <summary>
        /// Makes a single pass over the flat list. Before each node it closes the scopes the walk
        /// has left, then either collects attribute instances or dispatches by rule name. Handlers
        /// move this same walker forward through their node's subtree, and the nodes they pass over
        /// are not dispatched again.
        /// </summary>
        private void ProcessTree(V3sFlatTreeNode root)
        {
            var walker = root.GetVerilogWalker();
            // The clone trails the walker: after each dispatched node it is moved to where the
            // walker stands, so at the top of the next iteration it holds the last node reached
            // before the current one, and its end position closes scopes.
            var clone = walker.Clone();
            // The most recent non-null handler result, handed to the next handler as its parent;
            // it is cleared whenever a scope closes.
            var lastSymbol = (VerilogSymbolBase)null;
            // Attributes read from an attribute_instance wait here for the next node and are
            // dropped after that node, whether or not it had a handler.
            var attributes = (VlgSymbolDummy)null;

            while (walker.MoveNext())
            {
                // Pops from the top while the current scope's tree level is deeper than the
                // current node, so leaving several nested constructs at once closes them all in
                // one step.
                while (_scopeTree.Current != null && walker.Current.Level < _scopeTree.Current.TreeLevel)
                {
                    var end = new SourceLocation(
                        clone.Current.Span.Location.Position + clone.Current.Text.Length - 1,
                        clone.Current.Span.Location.Line,
                        clone.Current.Span.Location.Column + clone.Current.Text.Length - 1);

                    _scopeTree.Pop(end);
                    // A symbol from a closed scope must not become the parent of what follows
                    // outside it.
                    lastSymbol = null;
                }

                // Attribute instances are held for the next node rather than dispatched; continue
                // skips the clearing and the clone update below so the attributes survive to that
                // node.
                if (walker.Current.CheckNodeForName("attribute_instance"))
                {
                    attributes = ProcessAttributeInstance(walker, null, lastSymbol, 0, 0) as VlgSymbolDummy;
                    continue;
                }

                // Nodes whose rule has no entry are stepped over, but the loop still visits their
                // children.
                if (_lookup.TryGetValue(walker.Current.Name, out var lkup) && lkup.Action != null)
                {
                    // Handlers receive the walker at the matched node, the held attributes, the
                    // current parent symbol and the two modifiers stored with the table entry.
                    var a = lkup.Action(walker, attributes?.Attributes, lastSymbol, lkup.Modifier1, lkup.Modifier2);
                    // A null result keeps the previous parent, so handlers that only add symbols
                    // do not break the parent chain.
                    if (a != null)
                    {
                        lastSymbol = a;
                    }
                }
                attributes = null;
                // Moves the trailing clone to wherever the handler left the walker.
                clone.MoveToNode(walker.Index);
            }
        }

        /// <summary>
        /// Builds the rule-name-to-handler table. Several rules share a handler. The two subroutine
        /// entries pass 'Function' or 'Task' as the first modifier, and
        /// ProcessSubroutineDeclaration turns that string into both the identifier rule to look for
        /// and the function category.
        /// </summary>
        protected void Initialize()
        {
            // Keys must equal the parser's RuleNames strings exactly, because FlattenTreeRec
            // stores those strings and ProcessTree looks them up verbatim.
            _lookup = new Dictionary<string, VerilogParseActionInfo>()
                {
                    { "module_declaration", new VerilogParseActionInfo(ProcessModuleDeclaration) },
                    { "interface_declaration", new VerilogParseActionInfo(ProcessInterfaceDeclaration) },
                    { "program_declaration", new VerilogParseActionInfo(ProcessProgramDeclaration) },
                    { "param_assignment", new VerilogParseActionInfo(ProcessParamAssignment) },
                    { "parameter_declaration", new VerilogParseActionInfo(ProcessParameterDeclaration) },
                    { "local_parameter_declaration", new VerilogParseActionInfo(ProcessParameterDeclaration) },
                    { "type_assignment", new VerilogParseActionInfo(ProcessTypeAssignment) },
                    { "udp_declaration", new VerilogParseActionInfo(ProcessUdpDeclaration) },
                    { "port", new VerilogParseActionInfo(ProcessPort) },
                    { "specify_block", new VerilogParseActionInfo(ProcessSpecifyBlock) },
                    { "specparam_declaration", new VerilogParseActionInfo(ProcessSpecparamDeclaration) },
                    { "ansi_port_declaration", new VerilogParseActionInfo(ProcessAnsiPortDeclaration) },
                    { "port_declaration", new VerilogParseActionInfo(ProcessPortDeclaration) },
                    { "net_declaration", new VerilogParseActionInfo(ProcessNetDeclaration) },
                    { "data_declaration", new VerilogParseActionInfo(ProcessDataDeclaration) },
                    { "checker_declaration", new VerilogParseActionInfo(ProcessCheckerDeclaration) },
                    { "checker_port_item", new VerilogParseActionInfo(ProcessCheckerPortItem) },
                    { "class_declaration", new VerilogParseActionInfo(ProcessClassDeclaration) },
                    { "package_declaration", new VerilogParseActionInfo(ProcessPackageDeclaration) },
                    { "config_declaration", new VerilogParseActionInfo(ProcessConfigDeclaration) },
                    { "function_declaration", new VerilogParseActionInfo(ProcessSubroutineDeclaration, "Function") },
                    { "task_declaration", new VerilogParseActionInfo(ProcessSubroutineDeclaration, "Task") },
                    { "always_construct", new VerilogParseActionInfo(ProcessAlwaysConstruct) },
                    { "end_label", new VerilogParseActionInfo(ProcessLabel) },
                    { "start_label", new VerilogParseActionInfo(ProcessLabel) },
                    { "block_label", new VerilogParseActionInfo(ProcessLabel) },
                    { "initial_construct", new VerilogParseActionInfo(ProcessInitialConstruct) },
                    { "property_declaration", new VerilogParseActionInfo(ProcessPropertyDeclaration) },
                    { "property_port_item", new VerilogParseActionInfo(ProcessPropertyPortItem) },
                    { "sequence_declaration", new VerilogParseActionInfo(ProcessSequenceDeclaration) },
                    { "sequence_port_item", new VerilogParseActionInfo(ProcessSequencePortItem) },
                    { "covergroup_declaration", new VerilogParseActionInfo(ProcessCovergroupDeclaration) },
                    { "tf_port_item", new VerilogParseActionInfo(ProcessTfPortItem) },
                    { "clocking_declaration", new VerilogParseActionInfo(ProcessClockingDeclaration) },
                    { "generate_region", new VerilogParseActionInfo(ProcessGenerateRegion) },
                    { "generate_block", new VerilogParseActionInfo(ProcessGenerateBlock) },
                    { "seq_block", new VerilogParseActionInfo(ProcessSeqBlock) },
                    { "par_block", new VerilogParseActionInfo(ProcessParBlock) },
                    { "class_constructor_declaration", new VerilogParseActionInfo(ProcessClassConstructorDeclaration) },
                    { "constraint_declaration", new VerilogParseActionInfo(ProcessConstraintDeclaration) },
                    { "genvar_identifier", new VerilogParseActionInfo(ProcessGenvarIdentifier) },
                    { "let_declaration", new VerilogParseActionInfo(ProcessLetDeclaration) },
                    { "let_port_item", new VerilogParseActionInfo(ProcessLetPortItem) },
                    { "assertion_variable_declaration", new VerilogParseActionInfo(ProcessAssertionVariableDeclaration) },
                    { "for_variable_declaration", new VerilogParseActionInfo(ProcessForVariableDeclaration) },
                    { "modport_item", new VerilogParseActionInfo(ProcessModportItem) },
                    { "loop_statement", new VerilogParseActionInfo(ProcessLoopStatement) },

                    { "data_type", new VerilogParseActionInfo(ProcessDataTypeOrImplicit) },
                    { "data_type_or_implicit", new VerilogParseActionInfo(ProcessDataTypeOrImplicit) },

                    { "coverage_option", new VerilogParseActionInfo(ProcessCoverageOption) },
                    { "bins_or_options", new VerilogParseActionInfo(ProcessBinsOrOption) },
                    { "bins_selection_or_option", new VerilogParseActionInfo(ProcessBinsOrOption) },
                    { "cover_point", new VerilogParseActionInfo(ProcessCoverPoint) },
                    { "cover_cross", new VerilogParseActionInfo(ProcessCoverCross) },
                };
        }

        /// <summary>
        /// Adds a symbol to the scope returned by GetFirstNonLogicalScope for the current scope. It
        /// records that scope on the symbol and links the symbol under the scope's associated
        /// symbol when there is one. Null or nameless symbols are ignored.
        /// </summary>
        private void AddSymbolToScope(VerilogSymbolBase symbol)
        {
            if (symbol == null || string.IsNullOrEmpty(symbol.Name))
            {
                return;
            }

            var scp = _scopeTree.Current.GetFirstNonLogicalScope();

            // A symbol is dropped when the scope already holds one with the same name and the same
            // TypeId, so a repeated declaration leaves the first symbol in place. A same-named
            // symbol with a different TypeId is still added.
            if (scp.Symbols.FilterByName(symbol.Name).Where(x => x.TypeId == symbol.TypeId).FirstOrDefault() is null)
            {
                symbol.SetScope(scp);
                scp.Symbols.Add(symbol);
                scp.AssociatedSymbol?.AddChild(symbol);
            }
        }

        /// <summary>
        /// Reads one ANSI-style port. Walking below the declaration node in tree order, it collects
        /// keyword tokens into modifiers and takes a data type from net_port_type, data_type or
        /// interface_port_header nodes. On each port_identifier it creates a signal using whatever
        /// type was read before it. A later constant_expression becomes that signal's default
        /// value. Returns the last signal created, or null.
        /// </summary>
        private VerilogSymbolBase ProcessAnsiPortDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes,VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            VlgSymbolSignal cursig = null;
            VlgSymbolType dataType = null;
            var modifiers = new List<string>();

            // A plain while loop: the first MoveNext leaves the declaration node itself, and the
            // loop ends on the first node that is not deeper than it.
            while (walker.MoveNext() && walker.Current.Level > level)
            {
                if (walker.Current.CheckNodeForName("port_identifier"))
                {
                    var name = walker.GotoNodeByNameAndGetText("identifier", level);
                    var node = walker.Current;
                    // A port is PortRegister when the type read earlier carries a 'reg' modifier
                    // and PortWire otherwise, including when no type was read at all.
                    cursig = new VlgSymbolSignal(node.Span.Location, name.ToDravotroCsString(),
                        dataType != null && dataType.Modifiers.Contains("reg") ? 
                        VlgSymbolSignal.SignalCategory.PortRegister : VlgSymbolSignal.SignalCategory.PortWire, node);
                    // The modifiers gathered so far, such as a direction keyword, go onto the
                    // signal before its type is attached.
                    cursig.UpdateModifiers(modifiers);
                    cursig.UpdateDataType(dataType);
                    AddSymbolToScope(cursig);
                }
                else if (walker.Current.TokenColor.IsKeyword)
                {
                    // Keyword-colored tokens not consumed by one of the type readers land here,
                    // e.g. a direction keyword ahead of the type.
                    modifiers.Add(walker.Current.Text);
                }
                else if (walker.Current.CheckNodeForName("net_port_type"))
                {
                    // The helper consumes the net_port_type subtree and returns its type, with
                    // modifiers taken from inside that subtree only.
                    dataType = ProcessNetPortType(walker, attributes, parent, modifier1, modifier2) as VlgSymbolType;
                }
                else if (walker.Current.Name.MatchesAnyOf("data_type", "data_type_or_implicit"))
                {
                    // The modifiers read so far are put in front of the type's own, which keeps
                    // source order, e.g. a direction keyword ahead of the type keywords.
                    dataType = ProcessDataTypeOrImplicit(walker, attributes, parent, modifier1, modifier2) as VlgSymbolType;
                    dataType?.AddModifiersFront(modifiers);
                }
                else if (walker.Current.CheckNodeForName("interface_port_header"))
                {
                    // An interface port's type is named after the interface, with any modport
                    // recorded on it.
                    dataType = ProcessInterfacePortHeader(walker);
                }
                else if (!walker.Current.Name.MatchesAnyOf("unpacked_dimension", "variable_dimension") && walker.Current.CheckNodeForName("constant_expression"))
                {
                    // Only a constant_expression node reaches here; its text is ignored when no
                    // port has been created yet.
                    var text = walker.MoveAndGetFullText();
                    cursig?.UpdateDefaultValue(text);
                }
            }

            return cursig;
        }

        /// <summary>
        /// Builds the type for an interface port header. An interface_identifier, or the generic
        /// 'interface' keyword, names the type, and a later modport_identifier is recorded on it.
        /// Returns null when neither name form appears.
        /// </summary>
        private VlgSymbolType ProcessInterfacePortHeader(V3sFlatTreeWalker walker)
        {
            var level = walker.Current.Level;
            VlgSymbolType symtype = null;

            while (walker.MoveNext() && walker.Current.Level > level)
            {
                if (walker.Current.CheckNodeForName("interface_identifier") || (walker.Current.TokenColor.IsKeyword && walker.Current.Text == "interface"))
                {
                    // The name is the text read at that node, and the type's location and node
                    // come from where the walker stands after the read.
                    var name = walker.MoveAndGetFullText();
                    symtype = new VlgSymbolType(walker.Current.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolType.TypeCategory.Interface, walker.Current);
                }
                else if (walker.Current.CheckNodeForName("modport_identifier"))
                {
                    var mp = walker.MoveAndGetFullText();
                    // A modport seen before any interface name is ignored.
                    symtype?.UpdateModport(mp);
                }
            }
            return symtype;
        }

        /// <summary>
        /// Creates a SpecParam signal for each specparam_identifier in the declaration. The signal
        /// takes the constant_mintypmax_expression text as its default value and carries the
        /// dispatcher's attributes. Returns null, so it never becomes the parent.
        /// </summary>
        private VerilogSymbolBase ProcessSpecparamDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;

            do
            {
                if (walker.Current.CheckNodeForName("range"))
                {
                }
                else if (walker.Current.CheckNodeForName("specparam_identifier"))
                {
                    // The name and the default are both searched for forward from the identifier,
                    // with the declaration's level passed as the bound. The signal's location is
                    // the node where the name was found.
                    var name = walker.GotoNodeByNameAndGetText("identifier", level);
                    var node = walker.Current;
                    var dval = walker.GotoNodeByNameAndGetText("constant_mintypmax_expression", level);
                    var spec = new VlgSymbolSignal(node.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolSignal.SignalCategory.SpecParam, node);
                    spec.UpdateDefaultValue(dval);
                    spec.AddAttributes(attributes);
                    AddSymbolToScope(spec);
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Opens a specify block scope without walking its contents, so ProcessTree dispatches the
        /// declarations inside it one by one. The block is named 'specify_' plus the character
        /// position of the first terminal, e.g. 'specify_512' for a block starting at position 512.
        /// </summary>
        private VerilogSymbolBase ProcessSpecifyBlock(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            walker.GotoNodeWithName("terminal", level);
            var loc = walker.Current.Span.Location;
            var specify = new VlgSymbolBlock(loc, ("specify_" + walker.Current.Span.Location.Position.ToString()).ToDravotroCsString(),
                VlgSymbolBlock.BlockCategory.Specify, walker.Current);
            AddSymbolToScope(specify);
            _scopeTree.PushScope(node.Span.Location, null, specify.Name, ScopeType.SvSpecify, level, specify);
            var loc2 = new SourceLocation(specify.Location.Position + walker.Current.Text.Length,
                specify.Location.Line,
                specify.Location.Column + walker.Current.Text.Length);
            _scopeTree.Current.SetCollideStartLocation(loc2);
            return null;
        }

        /// <summary>
        /// Handles both parameter and localparam declarations. A 'localparam' terminal switches the
        /// category for the assignments that follow it in the same declaration. Each
        /// param_assignment becomes a Parameter or LocalParam signal, and each type_assignment a
        /// Parameter or LocalParam type. Returns null.
        /// </summary>
        private VerilogSymbolBase ProcessParameterDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var local = false;
            do
            {
                // The keyword precedes the assignments, so the flag is set before any symbol of
                // this declaration is created.
                if (walker.Current.CheckNodeForName("terminal"))
                {
                    if (walker.Current.Text == "localparam")
                    {
                        local = true;
                    }
                }
                else if (walker.Current.CheckNodeForName("data_type_or_implicit"))
                {
                }
                else if (walker.Current.CheckNodeForName("param_assignment"))
                {
                    if (local)
                    {
                        // The category travels in modifier1, the slot the two assignment handlers
                        // read it from.
                        ProcessParamAssignment(walker, attributes, parent, VlgSymbolSignal.SignalCategory.LocalParam, null);
                    }
                    else
                    {
                        ProcessParamAssignment(walker, attributes, parent, VlgSymbolSignal.SignalCategory.Parameter, null);
                    }
                }
                else if (walker.Current.CheckNodeForName("type_assignment"))
                {
                    if (local)
                    {
                        ProcessTypeAssignment(walker, attributes, parent, VlgSymbolType.TypeCategory.LocalParam, null);
                    }
                    else
                    {
                        ProcessTypeAssignment(walker, attributes, parent, VlgSymbolType.TypeCategory.Parameter, null);
                    }
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Creates a type parameter for each type_identifier. The category comes from modifier1
        /// when the caller passes a TypeCategory and falls back to Parameter otherwise. Returns the
        /// last type created, or null.
        /// </summary>
        private VerilogSymbolBase ProcessTypeAssignment(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            VlgSymbolType param = null;
            do
            {
                if (walker.Current.CheckNodeForName("type_identifier"))
                {
                    // The location comes from the identifier node, while the symbol's node is
                    // wherever the walker stands after reading the text.
                    param = new VlgSymbolType(walker.Current.Span.Location,
                        walker.MoveAndGetFullText().ToDravotroCsString(),
                        modifier1 is VlgSymbolType.TypeCategory cat ? cat : VlgSymbolType.TypeCategory.Parameter,
                        walker.Current);
                    AddSymbolToScope(param);
                }
                else if (walker.Current.CheckNodeForName("data_type"))
                {
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return param;
        }

        /// <summary>
        /// Creates a value parameter for each parameter_identifier, with the category from
        /// modifier1 when it is a SignalCategory and Parameter otherwise. The text of a following
        /// constant_param_expression becomes its default. Returns the last parameter created.
        /// </summary>
        private VerilogSymbolBase ProcessParamAssignment(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            VlgSymbolSignal param = null;
            do
            {
                if (walker.Current.CheckNodeForName("parameter_identifier"))
                {
                    param = new VlgSymbolSignal(walker.Current.Span.Location,
                        walker.MoveAndGetFullText().ToDravotroCsString(),
                        walker.Current);
                    param.UpdateCategory(modifier1 is VlgSymbolSignal.SignalCategory cat ?
                        cat : VlgSymbolSignal.SignalCategory.Parameter);
                    AddSymbolToScope(param);
                }
                else if (walker.Current.CheckNodeForName("unpacked_dimension"))
                {
                }
                else if (walker.Current.CheckNodeForName("constant_param_expression"))
                {
                    // The default goes onto the parameter created earlier in this same assignment;
                    // e.g. 'WIDTH = 8' gives WIDTH a default of the expression's text.
                    param.UpdateDefaultValue(walker.MoveAndGetFullText());
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return param;
        }

        /// <summary>
        /// Creates the program symbol and opens its scope, then stops so ProcessTree dispatches the
        /// program body. Attributes and an 'extern' keyword met before the name are applied to the
        /// symbol. A ';' reached before any name ends the search and returns null.
        /// </summary>
        private VerilogSymbolBase ProcessProgramDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            VlgSymbolDummy attributes2 = null;
            VlgSymbolModule program = null;
            var extern1 = false;

            do
            {
                // In a do-while, continue jumps to the loop test, so the walker still advances.
                if (walker.Current.CheckNodeForName("attribute_instance"))
                {
                    attributes2 = ProcessAttributeInstance(walker, null, null, 0, 0) as VlgSymbolDummy;
                    continue;
                }
                else if (walker.Current.CheckNodeForName("program_identifier"))
                {
                    program = new VlgSymbolModule(walker.Current.Span.Location,
                        walker.MoveAndGetFullText().ToDravotroCsString(),
                        VlgSymbolModule.ModuleCategory.Program, walker.Current);
                    program.AddAttributes(attributes2?.Attributes);
                    program.UpdateExtern(extern1);
                    AddSymbolToScope(program);
                    // The scope is named '<name>_program_declaration', starts at the declaration
                    // node and carries the declaration's level, which ProcessTree compares against
                    // to close it.
                    _scopeTree.PushScope(node.Span.Location, "".ToDravotroCsString(),
                        $"{program.Name}_program_declaration".ToDravotroCsString(),
                        ScopeType.SvProgram, level, program);
                    var loc = walker.Current.Span.Location;
                    // Moves the collide start's column past the name; for 'prg' at column 8 it
                    // becomes column 11.
                    loc.Column += program.Name.Length;
                    _scopeTree.Current.SetCollideStartLocation(loc);
                    // Leaving here keeps the body nodes for ProcessTree, which then dispatches
                    // them inside the new scope.
                    break;
                }
                else if (walker.Current.CheckNodeForName("lifetime"))
                {
                }
                else if (walker.Current.CheckNodeForName("terminal") && walker.Current.Text == "extern")
                {
                    extern1 = true;
                }
                else if (walker.Current.CheckNodeForName("terminal") && walker.Current.Text == ";")
                {
                    break;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return program;
        }

        /// <summary>
        /// Reads a UDP port declaration or ANSI port list. The direction defaults to output until
        /// an 'input' terminal is seen, and a 'reg' terminal makes later ports PortRegister. A port
        /// already in the current scope, e.g. one named in the primitive header, is updated.
        /// Otherwise a new one is created with the attributes read so far.
        /// </summary>
        private void ProcessUdpPortDeclaration(V3sFlatTreeWalker walker)
        {
            var level = walker.Current.Level;
            VlgSymbolDummy extra = null;
            var dir = "output"; //default
            var sct = VlgSymbolSignal.SignalCategory.PortWire;

            do
            {
                if (walker.Current.CheckNodeForName("attribute_instance"))
                {
                    extra = ProcessAttributeInstance(walker, null, null, 0, 0) as VlgSymbolDummy;
                }
                else if (walker.Current.CheckNodeForName("terminal"))
                {
                    if (walker.Current.Text == "input")
                    {
                        dir = "input";
                    }
                    else if (walker.Current.Text == "reg")
                    {
                        sct = VlgSymbolSignal.SignalCategory.PortRegister;
                    }
                }
                else if (walker.Current.CheckNodeForName("port_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var dval = "";
                    // A default value is read only when the identifier is followed by '=', as in
                    // 'output reg q = 0'.
                    if (walker.Next?.Text == "=")
                    {
                        dval = walker.GotoNodeByNameAndGetText("constant_expression", walker.Current.Level);
                    }
                    // Searches only the current scope, which ProcessUdpDeclaration has already
                    // pushed for this primitive.
                    var existing = _scopeTree.Current.Symbols.FilterByName(name.ToDravotroCsString());
                    if (existing.Count > 0)
                    {
                        var sig = existing.First() as VlgSymbolSignal;
                        // An existing port gains the direction, category and default but keeps the
                        // attributes it already had.
                        sig.AddModifier(dir);
                        sig.UpdateCategory(sct);
                        sig.UpdateDefaultValue(dval);
                    }
                    else
                    {
                        var sig = new VlgSymbolSignal(walker.Current.Span.Location, name.ToDravotroCsString(), sct, walker.Current);
                        sig.AddAttributes(extra?.Attributes);
                        sig.UpdateDefaultValue(dval);
                        AddSymbolToScope(sig);
                    }
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
        }

        /// <summary>
        /// Creates the primitive symbol and its scope, then keeps walking to read the ports until
        /// the first ';'. Unlike the module handler it does not stop at the name, so the ports read
        /// afterwards land in the primitive's scope. Returns null, so the primitive never becomes
        /// the parent.
        /// </summary>
        private VerilogSymbolBase ProcessUdpDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            VlgSymbolDummy extra = null;

            do
            {
                if (walker.Current.CheckNodeForName("attribute_instance"))
                {
                    extra = ProcessAttributeInstance(walker, null, null, 0, 0) as VlgSymbolDummy;
                }
                else if (walker.Current.CheckNodeForName("udp_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var prim = new VlgSymbolUdp(walker.Current.Span.Location,
                        name.ToDravotroCsString(), walker.Current);
                    prim.AddAttributes(extra?.Attributes);
                    AddSymbolToScope(prim);
                    _scopeTree.PushScope(node.Span.Location, "".ToDravotroCsString(),
                        $"{prim.Name}_primitive_declaration".ToDravotroCsString(),
                        ScopeType.SvUdp, level, prim);
                    // The collide start's column moves past the name: 'mux' at column 10 gives
                    // column 13.
                    var loc = walker.Current.Span.Location;
                    loc.Column += prim.Name.Length;
                    _scopeTree.Current.SetCollideStartLocation(loc);
                }
                else if (walker.Current.Name.MatchesAnyOf("input_port_identifier", "output_port_identifier"))
                {
                    // Header-list identifiers take their direction from the rule name and start as
                    // plain PortWire signals; a later udp_port_declaration can update them.
                    var dir = "output";
                    if (walker.Current.CheckNodeForName("input_port_identifier"))
                    {
                        dir = "input";
                    }
                    var name = walker.MoveAndGetFullText();
                    var sig = new VlgSymbolSignal(walker.Current.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolSignal.SignalCategory.PortWire, walker.Current);
                    sig.AddModifier(dir);
                    AddSymbolToScope(sig);
                }
                else if (walker.Current.Name.MatchesAnyOf("udp_port_declaration", "udp_declaration_port_list"))
                {
                    // The helper consumes the subtree and merges into ports already present in the
                    // primitive's scope.
                    ProcessUdpPortDeclaration(walker);
                }
                else if (walker.Current.CheckNodeForName("terminal") && walker.Current.Text == ";")
                {
                    break;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Follows the same shape as module and program handling. Attributes and 'extern' read
        /// before the name are applied. Then the interface type symbol is created, an
        /// SvModule-typed scope named '&lt;name&gt;_interface_declaration' is pushed, and the walk
        /// stops so ProcessTree dispatches the body. Returns the interface type, or null if a ';'
        /// came first.
        /// </summary>
        private VerilogSymbolBase ProcessInterfaceDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            VlgSymbolDummy extra = null;
            VlgSymbolType iface = null;
            var extern1 = false;

            do
            {
                if (walker.Current.CheckNodeForName("attribute_instance"))
                {
                    extra = ProcessAttributeInstance(walker, null, null, 0, 0) as VlgSymbolDummy;
                }
                else if (walker.Current.CheckNodeForName("interface_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    iface = new VlgSymbolType(walker.Current.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolType.TypeCategory.Interface, walker.Current);
                    iface.AddAttributes(extra?.Attributes);
                    iface.UpdateExtern(extern1);
                    AddSymbolToScope(iface);
                    _scopeTree.PushScope(node.Span.Location, "".ToDravotroCsString(),
                        $"{iface.Name}_interface_declaration".ToDravotroCsString(),
                        ScopeType.SvModule, level, iface);
                    var loc = walker.Current.Span.Location;
                    loc.Column += iface.Name.Length;
                    _scopeTree.Current.SetCollideStartLocation(loc);
                    break;
                }
                else if (walker.Current.CheckNodeForName("lifetime"))
                {
                }
                else if (walker.Current.CheckNodeForName("terminal") && walker.Current.Text == "extern")
                {
                    extern1 = true;
                }
                else if (walker.Current.CheckNodeForName("terminal") && walker.Current.Text == ";")
                {
                    break;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return iface;
        }

        /// <summary>
        /// Creates the module or macromodule symbol and its scope. A module_keyword node whose text
        /// is 'macromodule' switches the category, and attributes and 'extern' read before the name
        /// are applied. After the push the walk stops, leaving ports and body items to ProcessTree,
        /// which adds them to this scope.
        /// </summary>
        private VerilogSymbolBase ProcessModuleDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            var moduleCategory = VlgSymbolModule.ModuleCategory.Module;
            VlgSymbolDummy attrib = null;
            VlgSymbolModule mod = null;
            var extern1 = false;

            do
            {
                if (walker.Current.CheckNodeForName("attribute_instance"))
                {
                    attrib = ProcessAttributeInstance(walker, null, null, 0, 0) as VlgSymbolDummy;
                }
                else if (walker.Current.CheckNodeForName("module_keyword"))
                {
                    // Comparing a rule node's text works because FlattenTreeRec stores the full
                    // text of every node, not only of terminals.
                    if (walker.Current.Text == "macromodule")
                    {
                        moduleCategory = VlgSymbolModule.ModuleCategory.Macromodule;
                    }
                }
                else if (walker.Current.CheckNodeForName("module_identifier"))
                {
                    mod = new VlgSymbolModule(walker.Current.Span.Location,
                        walker.GotoNodeByNameAndGetText("identifier", level).ToDravotroCsString(), moduleCategory, walker.Current);
                    mod.AddAttributes(attrib?.Attributes);
                    mod.UpdateExtern(extern1);
                    AddSymbolToScope(mod);
                    _scopeTree.PushScope(node.Span.Location, "".ToDravotroCsString(),
                        $"{mod.Name}_module_declaration".ToDravotroCsString(),
                            ScopeType.SvModule, level, mod);
                    var loc = walker.Current.Span.Location;
                    // The column moves past the name: 'top' at column 7 gives column 10.
                    loc.Column += mod.Name.Length;
                    _scopeTree.Current.SetCollideStartLocation(loc);
                    break;
                }
                else if (walker.Current.CheckNodeForName("lifetime"))
                {
                }
                else if (walker.Current.CheckNodeForName("terminal") && walker.Current.Text == "extern")
                {
                    extern1 = true;
                }
                else if (walker.Current.CheckNodeForName("terminal") && walker.Current.Text == ";")
                {
                    break;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return mod;
        }

        /// <summary>
        /// Collects the attr_spec entries of one or more consecutive attribute instances into a
        /// nameless VlgSymbolDummy. Each entry becomes an attribute with its identifier name and,
        /// when '=' follows, the constant expression text as its value. Without '=', as in '(* keep
        /// *)', the value is null.
        /// </summary>
        private VerilogSymbolBase ProcessAttributeInstance(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var dum = new VlgSymbolDummy(new SourceLocation(), "".ToDravotroCsString(), null);

            do
            {
                if (walker.Current.CheckNodeForName("attr_spec"))
                {
                    var node = walker.Current;
                    string value = null;
                    var name = walker.GotoNodeByNameAndGetText("identifier", level);
                    var loc = walker.Current.Span.Location;
                    if (walker.HasNext && walker.Next.Text == "=")
                    {
                        value = walker.GotoNodeByNameAndGetText("constant_expression", level);
                    }
                    dum.AddAttribute(new VlgSymbolAttribute(loc, name.ToDravotroCsString(), value.ToDravotroCsString(), node));
                }
                // Collection ends at a sibling on the instance's level that is not another
                // attribute_instance, so '(* a *) (* b *)' yields one holder with both attributes.
                if (walker.HasNext && walker.Next.Level == level)
                {
                    if (!walker.Next.CheckNodeForName("attribute_instance"))
                    {
                        break;
                    }
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);

            return dum;
        }

        /// <summary>
        /// Builds a symbol for a non-ANSI port expression. A plain reference such as 'a' becomes a
        /// Port named 'a'. A concatenation such as '{a, b}' becomes a Port named
        /// '!vlg_unnamed_port' with Wire children a and b. Returns at the closing brace or when the
        /// walk leaves the expression.
        /// </summary>
        private VlgSymbolSignal ProcessPortExpression(V3sFlatTreeWalker walker)
        {
            VlgSymbolSignal port = null;
            var level = walker.Current.Level;
            var embedLevel = 0;
            var portName = "";
            V3sFlatTreeNode node = null;
            do
            {
                if (walker.Current.Text == "}")
                {
                    return port;
                }
                if (walker.Current.Text == "{")
                {
                    port = new VlgSymbolSignal(walker.Current.Span.Location, "!vlg_unnamed_port".ToDravotroCsString(), walker.Current);
                    port.UpdateCategory(VlgSymbolSignal.SignalCategory.Port);
                }
                else if (walker.Current.CheckNodeForName("port_reference"))
                {
                    // embedLevel marks an open port_reference; the reference is complete when the
                    // next node is no deeper than it.
                    embedLevel = walker.Current.Level;
                }
                else if (walker.Current.CheckNodeForName("port_identifier"))
                {
                    // The name and node are kept until the reference closes, after any range
                    // select that follows the identifier.
                    portName = walker.MoveAndGetFullText();
                    node = walker.Current;
                }
                else if (walker.Current.CheckNodeForName("constant_range_expression"))
                {
                }
                // While no reference is open, embedLevel is 0, and nodes this deep sit above level
                // 0, so the test stays false; a null Next also compares false.
                if (walker.Next?.Level <= embedLevel)
                {
                    var embedded = new VlgSymbolSignal(node.Span.Location, portName.ToDravotroCsString(),
                        VlgSymbolSignal.SignalCategory.Wire, node);
                    // The first closed reference becomes the port itself, unless a '{' already
                    // made an unnamed port to hold it.
                    if (port == null)
                    {
                        port = embedded;
                        port.UpdateCategory(VlgSymbolSignal.SignalCategory.Port);
                    }
                    else
                    {
                        port.AddChild(embedded);
                    }

                    embedLevel = 0;
                    // Once the expression's subtree is over, the walker is left on its last node.
                    if (walker.Next?.Level <= level)
                    {
                        break;
                    }
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return port;
        }

        /// <summary>
        /// Handles one entry of a non-ANSI port list. An implicit entry like 'a' or '{a, b}' adds
        /// the expression's port and its children to the scope. A named entry '.p(expr)', detected
        /// by its '.' terminal, waits for ')' and then adds a Port named p. Its children are the
        /// expression's children, or the expression itself when it has none. The inner signals
        /// become Wire. Returns null.
        /// </summary>
        private VerilogSymbolBase ProcessPort(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var explicitState = 0;
            var portName = "";
            V3sFlatTreeNode node = null;
            VlgSymbolSignal port = null;

            do
            {
                if (explicitState == 0)
                {
                    if (walker.Current.CheckNodeForName("port_expression"))
                    {
                        port = ProcessPortExpression(walker);
                        AddSymbolToScope(port);
                        // Concatenation members are added next to the port itself so each one can
                        // be found by name.
                        port.Children.ForEach(x =>
                        {
                            AddSymbolToScope(x);
                        });
                    }
                    else if (walker.Current.CheckNodeForName("terminal") && walker.Current.Text == ".")
                    {
                        // State 2 is the named form; continue goes to the loop test and so
                        // advances past the '.'.
                        explicitState = 2;
                        continue;
                    }
                }
                else if (explicitState == 2)
                {
                    if (walker.Current.CheckNodeForName("port_identifier"))
                    {
                        portName = walker.MoveAndGetFullText();
                        node = walker.Current;
                    }
                    else if (walker.Current.CheckNodeForName("port_expression"))
                    {
                        port = ProcessPortExpression(walker);
                        port.UpdateCategory(VlgSymbolSignal.SignalCategory.Wire);
                        port.Children.ForEach(x =>
                        {
                            AddSymbolToScope(x);
                        });
                    }
                    else if (walker.Current.CheckNodeForName("terminal") && walker.Current.Text == ")")
                    {
                        // Built at ')' because the name and the inner expression both come before
                        // it; e.g. '.clk(sys_clk)' yields Port clk with child sys_clk.
                        var new_sig = new VlgSymbolSignal(node.Span.Location, portName.ToDravotroCsString(), node);
                        new_sig.UpdateCategory(VlgSymbolSignal.SignalCategory.Port);
                        if (port != null)
                        {
                            if (port.Children.Count > 0)
                            {
                                port.Children.ForEach(x =>
                                {
                                    new_sig.AddChild(x);
                                });
                            }
                            else
                            {
                                new_sig.AddChild(port);
                            }
                        }
                        AddSymbolToScope(new_sig);
                        break;
                    }
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Reads an input, output, inout, ref or interface port declaration. Direction, 'reg' and
        /// 'var' terminals and the net type text accumulate in modifiers, and 'reg' selects
        /// PortRegister. Each declared name updates a same-named symbol already in the current
        /// scope, such as one added by ProcessPort from the port list. Otherwise it creates a new
        /// signal.
        /// </summary>
        private void ProcessIODeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes)
        {
            var level = walker.Current.Level;
            VlgSymbolSignal.SignalCategory sigcat = V3sEnumBase<VlgSymbolSignal.SignalCategory>.InvalidNull;
            var modifiers = new List<string>();

            do
            {
                if (walker.Current.CheckNodeForName("terminal") && walker.Current.Text.MatchesAnyOf("input", "output", "inout", "ref", "reg", "var"))
                {
                    modifiers.Add(walker.Current.Text);
                    if (walker.Current.Text == "reg")
                    {
                        sigcat = VlgSymbolSignal.SignalCategory.PortRegister;
                    }
                }
                else if (walker.Current.CheckNodeForName("net_type"))
                {
                    var text = walker.MoveAndGetFullText();
                    modifiers.Add(text);
                }
                else if (walker.Current.Name.MatchesAnyOf("port_identifier", "variable_identifier", "interface_identifier"))
                {
                    var dval = "";
                    // The name comes from the first identifier under the matched node, and the
                    // signal's location and node from where that identifier was found.
                    var name = walker.GotoNodeByNameAndGetText("identifier", level);
                    var node = walker.Current;
                    if (walker.Next?.Text == "=")
                    {
                        dval = walker.GotoNodeByNameAndGetText("constant_expression", walker.Current.Level);
                    }
                    var existing = _scopeTree.Current.Symbols.FilterByName(name.ToDravotroCsString());
                    if (existing.Count > 0)
                    {
                        VlgSymbolSignal sig = existing.First() as VlgSymbolSignal;
                        sig.UpdateCategory(sigcat);
                        sig.UpdateDefaultValue(dval);
                        // For example, 'input wire a;' after 'module m(a);' finds the port a and
                        // gives it the modifiers input and wire.
                        sig.AddModifers(modifiers);
                        sig.AddAttributes(attributes);
                    }
                    else
                    {
                        var sig = new VlgSymbolSignal(node.Span.Location, name.ToDravotroCsString(),
                            sigcat.OrElse(VlgSymbolSignal.SignalCategory.PortWire), node);
                        sig.UpdateDefaultValue(dval);
                        sig.AddAttributes(attributes);
                        sig.UpdateModifiers(modifiers);
                        AddSymbolToScope(sig);
                    }
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
        }

        /// <summary>
        /// Gathers attributes on the declaration and hands the first I/O declaration child to
        /// ProcessIODeclaration together with them; the walk ends after that child. Returns null.
        /// </summary>
        private VerilogSymbolBase ProcessPortDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            VlgSymbolDummy extra = null;

            do
            {
                if (walker.Current.CheckNodeForName("attribute_instance"))
                {
                    extra = ProcessAttributeInstance(walker, null, null, 0, 0) as VlgSymbolDummy;
                }
                else if (walker.Current.Name.MatchesAnyOf("inout_declaration", "input_declaration", "output_declaration", 
                    "ref_declaration", "interface_port_declaration"))
                {
                    ProcessIODeclaration(walker, extra?.Attributes);
                    break;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Adds a Net signal for every net_identifier reached, e.g. 'wire a, b;' adds a and b. The
        /// bound is &gt;=, so only a node shallower than the declaration ends the loop.
        /// </summary>
        private VerilogSymbolBase ProcessNetDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            do
            {
                if (walker.Current.CheckNodeForName("net_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var net = new VlgSymbolSignal(walker.Current.Span.Location, name.ToDravotroCsString(), walker.Current);
                    net.UpdateCategory(VlgSymbolSignal.SignalCategory.Net);
                    AddSymbolToScope(net);
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);
            return null;
        }

        /// <summary>
        /// Reads a variable declaration into signals without adding them to a scope; callers add
        /// the returned list. The data type and keywords read so far are applied to each name, and
        /// the category depends on the current scope's type. In a module scope a name already
        /// present, such as a port, is updated in place and left out of the result.
        /// </summary>
        private IEnumerable<VlgSymbolSignal> ProcessVariableDeclaration(V3sFlatTreeWalker walker)
        {
            var syms = new List<VlgSymbolSignal>();
            VlgSymbolType datatype = null;
            var level = walker.Current.Level;
            var modifiers = new List<string>();

            do
            {
                if (walker.Current.Name.MatchesAnyOf("data_type", "data_type_or_implicit"))
                {
                    datatype = ProcessDataTypeOrImplicit(walker, null, null, null, null) as VlgSymbolType;
                }
                else if (walker.Current.TokenColor.IsKeyword)
                {
                    modifiers.Add(walker.Current.Text);
                }
                else if (walker.Current.Name.MatchesAnyOf("variable_identifier", "dynamic_array_variable_identifier", "class_variable_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    VlgSymbolSignal sig = null;
                    // Only module scopes look for an existing symbol, so 'reg [7:0] q;' after a
                    // port q merges its type into that port instead of making a second q.
                    if (_scopeTree.Current.Type == ScopeType.SvModule)
                    {
                        sig = _scopeTree.Current.Symbols.FilterByName(name.ToDravotroCsString()).FirstOrDefault() as VlgSymbolSignal;
                        if (sig != null)
                        {
                            sig.UpdateModifiers(modifiers);
                            sig.UpdateDataType(datatype);
                            // Either a 'reg' keyword among the modifiers or a 'reg' modifier on
                            // the data type turns that port into a PortRegister.
                            if (modifiers.Contains("reg") || datatype != null && datatype.Modifiers.Contains("reg"))
                            {
                                sig.UpdateCategory(VlgSymbolSignal.SignalCategory.PortRegister);
                            }
                        }
                    }
                    if (sig == null)
                    {
                        sig = new VlgSymbolSignal(walker.Current.Span.Location, name.ToDravotroCsString(), walker.Current);
                        sig.UpdateModifiers(modifiers);
                        sig.UpdateDataType(datatype);
                        // The category follows the enclosing scope. Class or SvInterface scopes
                        // give MemberVariable. Module scopes give Register with 'reg' and Wire
                        // without it. Any other scope gives Variable, e.g. 'int i;' inside a
                        // function.
                        if (_scopeTree.Current.Type.MatchesAnyOf(ScopeType.SvClass, ScopeType.SvInterface))
                        {
                            sig.UpdateCategory(VlgSymbolSignal.SignalCategory.MemberVariable);
                        }
                        else if (_scopeTree.Current.Type.MatchesAnyOf(ScopeType.SvModule))
                        {
                            if (modifiers.Contains("reg") || datatype != null && datatype.Modifiers.Contains("reg"))
                            {
                                sig.UpdateCategory(VlgSymbolSignal.SignalCategory.Register);
                            }
                            else
                            {
                                sig.UpdateCategory(VlgSymbolSignal.SignalCategory.Wire);
                            }
                        }
                        else
                        {
                            sig.UpdateCategory(VlgSymbolSignal.SignalCategory.Variable);
                        }
                        syms.Add(sig);
                    }
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);

            return syms;
        }

        /// <summary>
        /// Returns the type named by a typedef. A type_identifier or interface_instance_identifier
        /// creates a Type symbol, and a data_type node replaces it with the type read from that
        /// subtree, so whichever comes last is returned. In 'typedef enum {A, B} state_t;' state_t
        /// is returned, while A and B were already added to the scope by ProcessEnumType.
        /// </summary>
        private VlgSymbolType ProcessTypeDeclaration(V3sFlatTreeWalker walker)
        {
            VlgSymbolType param = null;
            var level = walker.Current.Level;
            do
            {
                if (walker.Current.Name.MatchesAnyOf("type_identifier", "interface_instance_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    param = new VlgSymbolType(walker.Current.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolType.TypeCategory.Type, walker.Current);
                }
                else if (walker.Current.CheckNodeForName("data_type"))
                {
                    param = ProcessDataTypeOrImplicit(walker, null, null, null, null) as VlgSymbolType;
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);
            return param;
        }

        /// <summary>
        /// Returns a NetType symbol named by the last net_type_identifier in the declaration, or
        /// null if there is none.
        /// </summary>
        private VlgSymbolType ProcessNetTypeDeclaration(V3sFlatTreeWalker walker)
        {
            VlgSymbolType param = null;
            var level = walker.Current.Level;
            do
            {
                if (walker.Current.CheckNodeForName("net_type_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    param = new VlgSymbolType(walker.Current.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolType.TypeCategory.NetType, walker.Current);
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);
            return param;
        }

        /// <summary>
        /// Sends a data declaration to the typedef, variable or nettype reader according to its
        /// first matching child, and adds the results to the scope. Returns null in each case, so a
        /// data declaration never becomes the parent.
        /// </summary>
        private VerilogSymbolBase ProcessDataDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;

            do
            {
                if (walker.Current.CheckNodeForName("type_declaration"))
                {
                    var param = ProcessTypeDeclaration(walker);
                    AddSymbolToScope(param);
                    return null;
                }
                else if (walker.Current.CheckNodeForName("variable_declaration"))
                {
                    var syms = ProcessVariableDeclaration(walker);
                    if (syms is null)
                    {
                        return null;
                    }

                    syms.ForEach(x =>
                    {
                        AddSymbolToScope(x);
                    });
                    return null;
                }
                else if (walker.Current.CheckNodeForName("net_type_declaration"))
                {
                    var param = ProcessNetTypeDeclaration(walker);
                    AddSymbolToScope(param);
                    return null;
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);
            return null;
        }

        /// <summary>
        /// Creates a Checker block symbol at the checker_identifier, pushes an SvChecker scope
        /// named after it and returns it, leaving the body to ProcessTree. The collide start is
        /// just past the name, e.g. 'chk' at position 40, column 8 gives (43, line, 11).
        /// </summary>
        private VerilogSymbolBase ProcessCheckerDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            do
            {
                if (walker.Current.CheckNodeForName("checker_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var symbol = new VlgSymbolBlock(walker.Current.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolBlock.BlockCategory.Checker, walker.Current);
                    AddSymbolToScope(symbol);
                    _scopeTree.PushScope(node.Span.Location, null, symbol.Name, ScopeType.SvChecker, level, symbol);
                    var loc = new SourceLocation(symbol.Location.Position + name.Length,
                        symbol.Location.Line,
                        symbol.Location.Column + name.Length);
                    _scopeTree.Current.SetCollideStartLocation(loc);
                    return symbol;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Adds the first formal_port_identifier of the item as a Port of the current scope and
        /// returns null.
        /// </summary>
        private VerilogSymbolBase ProcessCheckerPortItem(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;

            do
            {
                if (walker.Current.CheckNodeForName("formal_port_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var port = new VlgSymbolSignal(walker.Current.Span.Location, name.ToDravotroCsString(), walker.Current);
                    port.UpdateCategory(VlgSymbolSignal.SignalCategory.Port);
                    AddSymbolToScope(port);
                    return null;
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);
            return null;
        }

        /// <summary>
        /// Creates a Class type symbol at the class_identifier, pushes an SvClass scope named after
        /// it, sets the collide start past the name and returns the symbol as the parent. Variables
        /// declared directly inside the class then take the MemberVariable category in
        /// ProcessVariableDeclaration.
        /// </summary>
        private VerilogSymbolBase ProcessClassDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            do
            {
                if (walker.Current.CheckNodeForName("class_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var symbol = new VlgSymbolType(walker.Current.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolType.TypeCategory.Class, walker.Current);
                    AddSymbolToScope(symbol);
                    _scopeTree.PushScope(node.Span.Location, null, symbol.Name, ScopeType.SvClass, level, symbol);
                    var loc = new SourceLocation(symbol.Location.Position + name.Length, 
                        symbol.Location.Line, 
                        symbol.Location.Column + name.Length);
                    _scopeTree.Current.SetCollideStartLocation(loc);
                    return symbol;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Packages follow the same pattern, with a Package block symbol and an SvPackage scope.
        /// </summary>
        private VerilogSymbolBase ProcessPackageDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            do
            {
                if (walker.Current.CheckNodeForName("package_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var symbol = new VlgSymbolBlock(walker.Current.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolBlock.BlockCategory.Package, walker.Current);
                    AddSymbolToScope(symbol);
                    _scopeTree.PushScope(node.Span.Location, null, symbol.Name, ScopeType.SvPackage, level, symbol);
                    var loc = new SourceLocation(symbol.Location.Position + name.Length,
                        symbol.Location.Line,
                        symbol.Location.Column + name.Length);
                    _scopeTree.Current.SetCollideStartLocation(loc);
                    return symbol;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Configurations follow the same pattern but open a plain SvBlock scope.
        /// </summary>
        private VerilogSymbolBase ProcessConfigDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            do
            {
                if (walker.Current.CheckNodeForName("config_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var symbol = new VlgSymbolBlock(walker.Current.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolBlock.BlockCategory.Config, walker.Current);
                    AddSymbolToScope(symbol);
                    _scopeTree.PushScope(node.Span.Location, null, symbol.Name, ScopeType.SvBlock, level, symbol);
                    var loc = new SourceLocation(symbol.Location.Position + name.Length,
                        symbol.Location.Line,
                        symbol.Location.Column + name.Length);
                    _scopeTree.Current.SetCollideStartLocation(loc);
                    return symbol;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Handles functions and tasks. modifier1 holds 'Function' or 'Task' from the table.
        /// Lowercased and suffixed, that string names the identifier rule, 'function_identifier' or
        /// 'task_identifier'. The same string selects the FunctionCategory by name. The symbol gets
        /// an SvSubroutine scope with its collide start past the name.
        /// </summary>
        private VerilogSymbolBase ProcessSubroutineDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            var category = modifier1.ToString();
            do
            {
                if (walker.Current.CheckNodeForName(category.ToLowerFast() + "_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var symbol = new VlgSymbolFunction(walker.Current.Span.Location, name.ToDravotroCsString(),
                        V3sEnumBase<VlgSymbolFunction.FunctionCategory>.Get(category), walker.Current);
                    AddSymbolToScope(symbol);
                    _scopeTree.PushScope(node.Span.Location, null, symbol.Name, ScopeType.SvSubroutine, level, symbol);
                    var loc = new SourceLocation(symbol.Location.Position + name.Length,
                        symbol.Location.Line,
                        symbol.Location.Column + name.Length);
                    _scopeTree.Current.SetCollideStartLocation(loc);
                    return symbol;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Creates an Always block when the construct's statement node is reached, named
        /// 'always_block' plus the string form of the construct's location. When the statement is
        /// followed by a block_label, the label is read and the collide start moves to the node
        /// after the label text. Otherwise the collide start is the statement's start. The scope
        /// itself starts at the construct.
        /// </summary>
        private VerilogSymbolBase ProcessAlwaysConstruct(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            var range = new VerilogRange();

            do
            {
                if (walker.Current.CheckNodeForName("statement"))
                {
                    var always = new VlgSymbolBlock(node.Span.Location, $"always_block{node.Span.Location.ToString()}".ToDravotroCsString(),
                        VlgSymbolBlock.BlockCategory.Always, node);
                    AddSymbolToScope(always);
                    var loc = walker.Current.Span.Location;
                    if (walker.Next.CheckNodeForName("block_label"))
                    {
                        // These steps assume a fixed child layout under block_label: two moves
                        // reach the name node and one more passes it. A different shape for that
                        // rule would make them land on other nodes.
                        walker.MoveNext();
                        walker.MoveNext();
                        var name = walker.MoveAndGetFullText();
                        var label = new VlgSymbolLabel(walker.Current.Span.Location, name.ToDravotroCsString(), walker.Current);
                        AddSymbolToScope(label);
                        walker.MoveNext();
                        loc = new SourceLocation(
                            walker.Current.Span.Location.Position,
                            walker.Current.Span.Location.Line,
                            walker.Current.Span.Location.Column);
                    }

                    _scopeTree.PushScope(node.Span.Location, null, always.Name, ScopeType.SvBlock, level, always);
                    _scopeTree.Current.SetCollideStartLocation(loc);
                    return always;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Shared by start, end and block labels: the first identifier beneath the label becomes a
        /// label symbol in the current scope. Returns null, so labels never replace the parent.
        /// </summary>
        private VerilogSymbolBase ProcessLabel(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;

            do
            {
                if (walker.Current.CheckNodeForName("identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var label = new VlgSymbolLabel(walker.Current.Span.Location, name.ToDravotroCsString(), walker.Current);
                    AddSymbolToScope(label);
                    break;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Opens an initial block scope without walking its body. The name is 'initial_' plus the
        /// first terminal's character position, and the collide start sits after that terminal's
        /// text: 'initial' at position 200, column 2 gives (207, line, 9).
        /// </summary>
        private VerilogSymbolBase ProcessInitialConstruct(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            walker.GotoNodeWithName("terminal", level);
            var loc = walker.Current.Span.Location;
            var initial = new VlgSymbolBlock(loc, ("initial_" + walker.Current.Span.Location.Position.ToString())
                .ToDravotroCsString(), VlgSymbolBlock.BlockCategory.Initial, walker.Current);
            AddSymbolToScope(initial);
            _scopeTree.PushScope(node.Span.Location, null, initial.Name, ScopeType.SvInitial, level, initial);
            var loc2 = new SourceLocation(initial.Location.Position + walker.Current.Text.Length,
                initial.Location.Line, 
                initial.Location.Column + walker.Current.Text.Length);
            _scopeTree.Current.SetCollideStartLocation(loc2);
            return null;
        }

        /// <summary>
        /// Property declarations become Property blocks with an SvProperty scope named after the
        /// property; their formal ports are added by ProcessPropertyPortItem when ProcessTree
        /// reaches them.
        /// </summary>
        private VerilogSymbolBase ProcessPropertyDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            do
            {
                if (walker.Current.CheckNodeForName("property_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var symbol = new VlgSymbolBlock(walker.Current.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolBlock.BlockCategory.Property, walker.Current);
                    AddSymbolToScope(symbol);
                    _scopeTree.PushScope(node.Span.Location, null, symbol.Name, ScopeType.SvProperty, level, symbol);
                    var loc = new SourceLocation(symbol.Location.Position + name.Length,
                        symbol.Location.Line, symbol.Location.Column + name.Length);
                    _scopeTree.Current.SetCollideStartLocation(loc);
                    return symbol;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Adds the item's first formal_port_identifier as a Port and returns null.
        /// </summary>
        private VerilogSymbolBase ProcessPropertyPortItem(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;

            do
            {
                if (walker.Current.CheckNodeForName("formal_port_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var port = new VlgSymbolSignal(walker.Current.Span.Location, name.ToDravotroCsString(), walker.Current);
                    port.UpdateCategory(VlgSymbolSignal.SignalCategory.Port);
                    AddSymbolToScope(port);
                    return null;
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);
            return null;
        }

        /// <summary>
        /// Sequence declarations become Sequence blocks with an SvSequence scope, with the collide
        /// start past the name.
        /// </summary>
        private VerilogSymbolBase ProcessSequenceDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            do
            {
                if (walker.Current.CheckNodeForName("sequence_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var symbol = new VlgSymbolBlock(walker.Current.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolBlock.BlockCategory.Sequence, walker.Current);
                    AddSymbolToScope(symbol);
                    _scopeTree.PushScope(node.Span.Location, null, symbol.Name, ScopeType.SvSequence, level, symbol);
                    var loc = new SourceLocation(symbol.Location.Position + name.Length,
                        symbol.Location.Line, symbol.Location.Column + name.Length);
                    _scopeTree.Current.SetCollideStartLocation(loc);
                    return symbol;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Adds the item's first formal_port_identifier as a Port of the current scope and returns
        /// null.
        /// </summary>
        private VerilogSymbolBase ProcessSequencePortItem(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;

            do
            {
                if (walker.Current.CheckNodeForName("formal_port_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var port = new VlgSymbolSignal(walker.Current.Span.Location, name.ToDravotroCsString(), walker.Current);
                    port.UpdateCategory(VlgSymbolSignal.SignalCategory.Port);
                    AddSymbolToScope(port);
                    return null;
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);
            return null;
        }

        /// <summary>
        /// Covergroups are recorded as types: the covergroup_identifier gives a CoverGroup type and
        /// an SvCoverGroup scope, and the coverpoints, crosses and options inside are dispatched
        /// into that scope.
        /// </summary>
        private VerilogSymbolBase ProcessCovergroupDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            do
            {
                if (walker.Current.CheckNodeForName("covergroup_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var symbol = new VlgSymbolType(walker.Current.Span.Location, name.ToDravotroCsString(), 
                        VlgSymbolType.TypeCategory.CoverGroup, walker.Current);
                    AddSymbolToScope(symbol);
                    _scopeTree.PushScope(node.Span.Location, null, symbol.Name, ScopeType.SvCoverGroup, level, symbol);
                    var loc = new SourceLocation(symbol.Location.Position + name.Length,
                        symbol.Location.Line, symbol.Location.Column + name.Length);
                    _scopeTree.Current.SetCollideStartLocation(loc);
                    return symbol;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Adds the first port_identifier of a task or function port item as a Port of the current
        /// scope and returns null.
        /// </summary>
        private VerilogSymbolBase ProcessTfPortItem(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;

            do
            {
                if (walker.Current.CheckNodeForName("port_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var port = new VlgSymbolSignal(walker.Current.Span.Location, name.ToDravotroCsString(), walker.Current);
                    port.UpdateCategory(VlgSymbolSignal.SignalCategory.Port);
                    AddSymbolToScope(port);
                    return null;
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);
            return null;
        }

        /// <summary>
        /// Opens a clocking block when its clocking_event is reached. A clocking_identifier read
        /// earlier supplies the name and location. An unnamed block, as in 'default clocking
        /// @(posedge clk);', is named 'clocking_' plus the event's location string.
        /// </summary>
        private VerilogSymbolBase ProcessClockingDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            string name = null;
            var loc = new SourceLocation();
            do
            {
                if (walker.Current.CheckNodeForName("clocking_identifier"))
                {
                    name = walker.MoveAndGetFullText();
                    loc = walker.Current.Span.Location;
                }
                else if (walker.Current.CheckNodeForName("clocking_event"))
                {
                    // Without a name, the event node's location serves for both the symbol and its
                    // collide start.
                    var symbol = new VlgSymbolBlock(name != null ? loc : walker.Current.Span.Location,
                        (name ?? "clocking_" + walker.Current.Span.Location.ToString()).ToDravotroCsString(),
                        VlgSymbolBlock.BlockCategory.Clocking, walker.Current);
                    AddSymbolToScope(symbol);
                    _scopeTree.PushScope(node.Span.Location, null, symbol.Name, ScopeType.SvClocking, level, symbol);
                    _scopeTree.Current.SetCollideStartLocation(name != null ? loc : symbol.Location);
                    return symbol;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Opens a generate region scope at the region's node without walking it. The collide start
        /// moves past the 8 characters of 'generate', e.g. position 300, column 2 becomes 308,
        /// column 10.
        /// </summary>
        private VerilogSymbolBase ProcessGenerateRegion(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var symbol = new VlgSymbolBlock(walker.Current.Span.Location, ("generate_" + walker.Current.Span.Location.ToString()).ToDravotroCsString(),
                VlgSymbolBlock.BlockCategory.Generate, walker.Current);
            AddSymbolToScope(symbol);
            _scopeTree.PushScope(walker.Current.Span.Location, null, symbol.Name, ScopeType.SvGenerateBlock, walker.Current.Level, symbol);
            var loc = new SourceLocation(symbol.Location.Position + "generate".Length,
                symbol.Location.Line, symbol.Location.Column + "generate".Length);
            _scopeTree.Current.SetCollideStartLocation(loc);
            return symbol;
        }

        /// <summary>
        /// Opens a scope for a generate block at its node; unlike a generate region, the collide
        /// start is the block's own start.
        /// </summary>
        private VerilogSymbolBase ProcessGenerateBlock(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var symbol = new VlgSymbolBlock(walker.Current.Span.Location, ("generate_" + walker.Current.Span.Location.ToString()).ToDravotroCsString(),
                VlgSymbolBlock.BlockCategory.Generate, walker.Current);
            AddSymbolToScope(symbol);
            _scopeTree.PushScope(walker.Current.Span.Location, null, symbol.Name, ScopeType.SvGenerateBlock, walker.Current.Level, symbol);
            var loc = new SourceLocation(symbol.Location.Position,
                symbol.Location.Line, symbol.Location.Column);
            _scopeTree.Current.SetCollideStartLocation(loc);
            return symbol;
        }

        /// <summary>
        /// Opens a begin-end block scope named 'seq_' plus its location, with the collide start
        /// past 'begin': position 300, column 4 becomes 305, column 9.
        /// </summary>
        private VerilogSymbolBase ProcessSeqBlock(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var symbol = new VlgSymbolBlock(walker.Current.Span.Location, ("seq_" + walker.Current.Span.Location.ToString()).ToDravotroCsString(),
                VlgSymbolBlock.BlockCategory.Block, walker.Current);
            AddSymbolToScope(symbol);
            _scopeTree.PushScope(walker.Current.Span.Location, null, symbol.Name, ScopeType.SvBlock, walker.Current.Level, symbol);
            var loc = new SourceLocation(symbol.Location.Position + "begin".Length,
                symbol.Location.Line, symbol.Location.Column + "begin".Length);
            _scopeTree.Current.SetCollideStartLocation(loc);
            return symbol;
        }

        /// <summary>
        /// Opens a fork-join block scope named 'par_' plus its location, with the collide start
        /// past the 4 characters of 'fork'.
        /// </summary>
        private VerilogSymbolBase ProcessParBlock(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var symbol = new VlgSymbolBlock(walker.Current.Span.Location, ("par_" + walker.Current.Span.Location.ToString()).ToDravotroCsString(),
                VlgSymbolBlock.BlockCategory.Block, walker.Current);
            AddSymbolToScope(symbol);
            _scopeTree.PushScope(walker.Current.Span.Location, null, symbol.Name, ScopeType.SvForkJoin, walker.Current.Level, symbol);
            var loc = new SourceLocation(symbol.Location.Position + "fork".Length,
                symbol.Location.Line, symbol.Location.Column + "fork".Length);
            _scopeTree.Current.SetCollideStartLocation(loc);
            return symbol;
        }

        /// <summary>
        /// A class constructor is found by its 'new' terminal and becomes a function named 'new'
        /// with an SvSubroutine scope; the collide start is the keyword's own location.
        /// </summary>
        private VerilogSymbolBase ProcessClassConstructorDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            do
            {
                if (walker.Current.CheckNodeForName("terminal") && walker.Current.Text == "new")
                {
                    var symbol = new VlgSymbolFunction(walker.Current.Span.Location, "new".ToDravotroCsString(),
                        VlgSymbolFunction.FunctionCategory.Function, walker.Current);
                    AddSymbolToScope(symbol);
                    _scopeTree.PushScope(node.Span.Location, null, symbol.Name, ScopeType.SvSubroutine, level, symbol);
                    _scopeTree.Current.SetCollideStartLocation(symbol.Location);
                    return symbol;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Constraint blocks get a Constraint symbol and an SvConstraint scope named after the
        /// constraint_identifier, with the collide start at the name itself.
        /// </summary>
        private VerilogSymbolBase ProcessConstraintDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            do
            {
                if (walker.Current.CheckNodeForName("constraint_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var symbol = new VlgSymbolBlock(walker.Current.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolBlock.BlockCategory.Constraint, walker.Current);
                    AddSymbolToScope(symbol);
                    _scopeTree.PushScope(node.Span.Location, null, symbol.Name, ScopeType.SvConstraint, level, symbol);
                    _scopeTree.Current.SetCollideStartLocation(symbol.Location);
                    return symbol;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Called with the walker on the genvar_identifier itself, so there is no subtree loop. The
        /// identifier text becomes a Genvar signal, which is also returned as the parent.
        /// </summary>
        private VerilogSymbolBase ProcessGenvarIdentifier(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes,VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var name = walker.MoveAndGetFullText();
            var symbol = new VlgSymbolSignal(walker.Current.Span.Location, name.ToDravotroCsString(), walker.Current);
            symbol.UpdateCategory(VlgSymbolSignal.SignalCategory.Genvar);
            AddSymbolToScope(symbol);
            return symbol;
        }

        /// <summary>
        /// Adds a Let block for the let_identifier without opening a scope, so the ports later
        /// added by ProcessLetPortItem land in the enclosing scope. Returns the let symbol as the
        /// parent.
        /// </summary>
        private VerilogSymbolBase ProcessLetDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            do
            {
                if (walker.Current.CheckNodeForName("let_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var symbol = new VlgSymbolBlock(walker.Current.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolBlock.BlockCategory.Let, walker.Current);
                    AddSymbolToScope(symbol);
                    return symbol;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);
            return null;
        }

        /// <summary>
        /// Adds the item's first formal_port_identifier as a Port and returns null.
        /// </summary>
        private VerilogSymbolBase ProcessLetPortItem(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;

            do
            {
                if (walker.Current.CheckNodeForName("formal_port_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var port = new VlgSymbolSignal(walker.Current.Span.Location, name.ToDravotroCsString(), walker.Current);
                    port.UpdateCategory(VlgSymbolSignal.SignalCategory.Port);
                    AddSymbolToScope(port);
                    return null;
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);
            return null;
        }

        /// <summary>
        /// Reads the decl-assignment list of an assertion variable declaration through
        /// ProcessVariableDeclaration and adds each resulting signal. The read starts at the list
        /// node, so only what lies beneath it is seen.
        /// </summary>
        private VerilogSymbolBase ProcessAssertionVariableDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;

            do
            {
                if (walker.Current.CheckNodeForName("list_of_variable_decl_assignments"))
                {
                    ProcessVariableDeclaration(walker).ForEach(x =>
                    {
                        AddSymbolToScope(x);
                    });
                    return null;
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);
            return null;
        }

        /// <summary>
        /// A loop variable, such as i in 'for (int i = 0; ...)', becomes a Variable signal in the
        /// current scope; only the first variable_identifier is read.
        /// </summary>
        private VerilogSymbolBase ProcessForVariableDeclaration(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;

            do
            {
                if (walker.Current.CheckNodeForName("variable_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var port = new VlgSymbolSignal(walker.Current.Span.Location, name.ToDravotroCsString(), walker.Current);
                    port.UpdateCategory(VlgSymbolSignal.SignalCategory.Variable);
                    AddSymbolToScope(port);
                    return null;
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);
            return null;
        }

        /// <summary>
        /// Each modport item gets a Modport block and an SvModport scope named after the modport,
        /// with the collide start past the name.
        /// </summary>
        private VerilogSymbolBase ProcessModportItem(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            do
            {
                if (walker.Current.CheckNodeForName("modport_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    var symbol = new VlgSymbolBlock(walker.Current.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolBlock.BlockCategory.Modport, walker.Current);
                    AddSymbolToScope(symbol);
                    _scopeTree.PushScope(node.Span.Location, null, name.ToDravotroCsString(), ScopeType.SvModport, level, symbol);
                    var loc = new SourceLocation(symbol.Location.Position + name.Length,
                        symbol.Location.Line, symbol.Location.Column + name.Length);
                    _scopeTree.Current.SetCollideStartLocation(loc);
                    return symbol;
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);

            return null;
        }

        /// <summary>
        /// Opens a scope for a loop statement at its first terminal. The keyword text selects the
        /// category, e.g. 'for' gives ForLoop and 'foreach' gives ForeachLoop, and any other text
        /// leaves InvalidNull. The collide start is past the keyword: 'while' at position 80,
        /// column 4 gives (85, line, 9).
        /// </summary>
        private VerilogSymbolBase ProcessLoopStatement(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;

            do
            {
                if (walker.Current.CheckNodeForName("terminal"))
                {
                    var cat = V3sEnumBase<VlgSymbolBlock.BlockCategory>.InvalidNull;
                    switch (walker.Current.Text)
                    {
                        case "forever":
                            cat = VlgSymbolBlock.BlockCategory.ForeverLoop;
                            break;

                        case "repeat":
                            cat = VlgSymbolBlock.BlockCategory.RepeatLoop;
                            break;

                        case "while":
                            cat = VlgSymbolBlock.BlockCategory.WhileLoop;
                            break;

                        case "for":
                            cat = VlgSymbolBlock.BlockCategory.ForLoop;
                            break;

                        case "do":
                            cat = VlgSymbolBlock.BlockCategory.DoLoop;
                            break;

                        case "foreach":
                            cat = VlgSymbolBlock.BlockCategory.ForeachLoop;
                            break;
                    }
                    // The symbol is named from the statement node's location, but its scope is
                    // pushed at the keyword node and that node's level.
                    var loop = new VlgSymbolBlock(node.Span.Location, ("loop_" + node.Span.Location.ToString()).ToDravotroCsString(),
                        cat, walker.Current);
                    AddSymbolToScope(loop);
                    _scopeTree.PushScope(walker.Current.Span.Location, null, loop.Name, 
                        ScopeType.SvForkJoin, walker.Current.Level, loop);
                    var loc = new SourceLocation(loop.Location.Position + walker.Current.Text.Length,
                        loop.Location.Line, loop.Location.Column + walker.Current.Text.Length);
                    _scopeTree.Current.SetCollideStartLocation(loc);
                    return loop;
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);
            return null;
        }

        /// <summary>
        /// Reads one struct or union member. Keywords before the type go in front of its modifiers,
        /// and the variable list yields the member signals with that type attached. Returns an
        /// empty list when no variable list is found.
        /// </summary>
        private IEnumerable<VlgSymbolSignal> ProcessStructUnionMember(V3sFlatTreeWalker walker)
        {
            var level = walker.Current.Level;
            var modifiers = new List<string>();
            VlgSymbolType dataType = null;
            
            do
            {
                if (walker.Current.TokenColor.IsKeyword)
                {
                    modifiers.Add(walker.Current.Text);
                }
                else if (walker.Current.CheckNodeForName("data_type_or_void"))
                {
                    dataType = ProcessDataTypeOrImplicit(walker, null, null, null, null) as VlgSymbolType;
                    dataType?.AddModifiersFront(modifiers);
                }
                else if (walker.Current.CheckNodeForName("list_of_variable_dec_assignments"))
                {
                    var current = ProcessVariableDeclaration(walker);
                    current.ForEach(x =>
                    {
                        x.UpdateDataType(dataType);
                    });
                    return current;
                }
            }
            while (walker.MoveNext() && walker.Current.Level > level);

            return new List<VlgSymbolSignal>();
        }

        /// <summary>
        /// Builds an Enum type named 'enum_' plus its location. Each enum_name_declaration is added
        /// both as a child of that type and as a symbol of the current scope, so 'enum {IDLE, RUN}'
        /// makes IDLE and RUN findable directly.
        /// </summary>
        private VlgSymbolType ProcessEnumType(V3sFlatTreeWalker walker)
        {
            var level = walker.Current.Level;
            var enumType = new VlgSymbolType(walker.Current.Span.Location,
                $"enum_{walker.Current.Span.Location.ToString()}".ToDravotroCsString(),
                VlgSymbolType.TypeCategory.Enum, walker.Current);

            do
            {
                if (walker.Current.CheckNodeForName("enum_name_declaration"))
                {
                    var name = walker.GotoNodeByNameAndGetText("enum_identifier", level);
                    var enu = new VlgSymbolEnum(walker.Current.Span.Location, name.ToDravotroCsString(), walker.Current);
                    enumType.AddChild(enu);
                    AddSymbolToScope(enu);
                }
            }
            while (walker.Next?.Level >= level  && walker.MoveNext());
            return enumType;
        }

        /// <summary>
        /// Builds a nameless Struct type and attaches the signals read from each
        /// struct_union_member as its children.
        /// </summary>
        private VlgSymbolType ProcessStructType(V3sFlatTreeWalker walker)
        {
            var level = walker.Current.Level;
            var modifiers = new List<string>();

            var symbol = new VlgSymbolType(walker.Current.Span.Location,
                "".ToDravotroCsString(), VlgSymbolType.TypeCategory.Struct, walker.Current);

            do
            {
                if (walker.Current.CheckNodeForName("struct_union_member"))
                {
                    var sigs = ProcessStructUnionMember(walker);
                    symbol.AddChildren(sigs);
                }
                else if (walker.Current.TokenColor.IsKeyword)
                {
                    modifiers.Add(walker.Current.Text);
                }
                else if (walker.Current.CheckNodeForName("packed_dimension"))
                {
                }
            }
            while (walker.Next?.Level > level  && walker.MoveNext());
            return symbol;
        }

        /// <summary>
        /// Only makes sure range is non-null; it reads nothing from the walker and leaves it in
        /// place.
        /// </summary>
        private void ProcessDimensions(V3sFlatTreeWalker walker, ref VerilogRange range)
        {
            if (range is null)
            {
                range = new VerilogRange();
            }
        }

        /// <summary>
        /// Reads a data type subtree into a type symbol. Struct and enum declarations return at
        /// once from their own readers, without the range and modifiers below. Otherwise
        /// keyword-colored tokens become modifiers, and an implicit_data_type node marks the type
        /// Implicit; e.g. 'logic' gives a Type with modifier logic. The handler table uses this
        /// too, and there its result becomes the parent.
        /// </summary>
        private VerilogSymbolBase ProcessDataTypeOrImplicit(V3sFlatTreeWalker walker,
            IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var modifiers = new List<string>();
            VlgSymbolType param = null;
            var node = walker.Current;
            var range = new VerilogRange();
            var implicitType = false;

            do
            {
                if (walker.Current.CheckNodeForName("struct_type_declaration"))
                {
                    param = ProcessStructType(walker);
                    return param;
                }
                else if (walker.Current.CheckNodeForName("enum_type_declaration"))
                {
                    param = ProcessEnumType(walker);
                    return param;
                }
                else if (walker.Current.TokenColor.IsKeyword)
                {
                    modifiers.Add(walker.Current.Text);
                }
                else if (walker.Current.Name.MatchesAnyOf("packed_dimension"))
                {
                    ProcessDimensions(walker, ref range);
                }
                else if (walker.Current.CheckNodeForName("implicit_data_type"))
                {
                    implicitType = true;
                }
            }
            while (walker.Next?.Level > level && walker.MoveNext());
            // Reached only without a struct or enum, so a nameless type is always built here.
            if (param is null)
            {
                param = new VlgSymbolType(node.Span.Location, "".ToDravotroCsString(),
                    implicitType ? VlgSymbolType.TypeCategory.Implicit : VlgSymbolType.TypeCategory.Type,
                    node);
            }
            param.UpdateRange(range);
            param.UpdateModifiers(modifiers);
            return param;
        }

        /// <summary>
        /// Adds each member_identifier of a coverage option as an Option or TypeOption signal,
        /// depending on whether 'option' or 'type_option' was the last of the two seen; e.g.
        /// 'type_option.weight = 2' makes weight a TypeOption.
        /// </summary>
        private VerilogSymbolBase ProcessCoverageOption(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var name = "option";
            do
            {
                if (walker.Current.CheckNodeForName("member_identifier"))
                {
                    var nm = walker.MoveAndGetFullText();
                    var symb = new VlgSymbolSignal(walker.Current.Span.Location, nm.ToDravotroCsString(), walker.Current);
                    symb.UpdateCategory(name == "option" ?
                        VlgSymbolSignal.SignalCategory.Option : VlgSymbolSignal.SignalCategory.TypeOption);
                    AddSymbolToScope(symb);
                }
                else if (walker.Current.CheckNodeForName("terminal") && walker.Current.Text.MatchesAnyOf("option", "type_option"))
                {
                    name = walker.Current.Text;
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);

            return null;
        }

        /// <summary>
        /// Adds each bin_identifier as a bin whose category is looked up by display name from the
        /// last bins_keyword text, starting from 'bins'. For example, 'illegal_bins bad = ...'
        /// looks up the category named illegal_bins. Nested coverage options go through
        /// ProcessCoverageOption.
        /// </summary>
        private VerilogSymbolBase ProcessBinsOrOption(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes, VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var name = "bins";
            do
            {
                if (walker.Current.CheckNodeForName("bin_identifier"))
                {
                    var nm = walker.MoveAndGetFullText();
                    var symb = new VlgSymbolBin(walker.Current.Span.Location, nm.ToDravotroCsString(), walker.Current);
                    symb.UpdateCategory(V3sEnumBase<VlgSymbolBin.BinCategory>.GetByDisplayName(name));
                    AddSymbolToScope(symb);
                }
                else if (walker.Current.CheckNodeForName("coverage_option"))
                {
                    ProcessCoverageOption(walker, attributes, parent, modifier1, modifier2);
                }
                else if (walker.Current.CheckNodeForName("bins_keyword"))
                {
                    name = walker.MoveAndGetFullText();
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);

            return null;
        }

        /// <summary>
        /// Opens a coverpoint scope at the 'coverpoint' keyword. A preceding 'name:' label gives
        /// the name with the trailing colon removed, e.g. 'cp_addr:' becomes 'cp_addr'. Without a
        /// label, the scope name falls back to 'cover_point_' plus the location. A data type before
        /// the keyword is walked through ProcessDataTypeOrImplicit.
        /// </summary>
        private VerilogSymbolBase ProcessCoverPoint(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes,
            VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            VlgSymbolBlock symb = null;
            string name = null;

            do
            {
                if (walker.Current.CheckNodeForName("block_label"))
                {
                    name = walker.MoveAndGetFullText().TrimEnd(':');
                }
                else if (walker.Current.CheckNodeForName("data_type_or_implicit"))
                {
                    ProcessDataTypeOrImplicit(walker, attributes, parent, modifier1, modifier2);
                }
                else if (walker.Current.CheckNodeForName("terminal") && walker.Current.Text == "coverpoint")
                {
                    symb = new VlgSymbolBlock(node.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolBlock.BlockCategory.CoverPoint, node);
                    AddSymbolToScope(symb);
                    _scopeTree.PushScope(node.Span.Location, name.ToDravotroCsString(), (name ?? "cover_point_" + node.Span.Location.ToString()).ToDravotroCsString(),
                        ScopeType.SvCoverPoint, level, symb);
                    _scopeTree.Current.SetCollideStartLocation(null);
                    return symb;
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);

            return null;
        }

        /// <summary>
        /// Opens a cross-coverage scope at the 'cross' keyword, named from a preceding 'name:'
        /// label with its colon trimmed, or 'cover_cross_' plus the location when there is no
        /// label.
        /// </summary>
        private VerilogSymbolBase ProcessCoverCross(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes,
            VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            var level = walker.Current.Level;
            var node = walker.Current;
            VlgSymbolBlock symb = null;
            string name = null;

            do
            {
                if (walker.Current.CheckNodeForName("block_label"))
                {
                    name = walker.MoveAndGetFullText().TrimEnd(':');
                }
                else if (walker.Current.CheckNodeForName("terminal") && walker.Current.Text == "cross")
                {
                    symb = new VlgSymbolBlock(node.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolBlock.BlockCategory.CoverCross, node);
                    AddSymbolToScope(symb);
                    _scopeTree.PushScope(node.Span.Location, name.ToDravotroCsString(),
                        (name ?? "cover_cross_" + node.Span.Location.ToString()).ToDravotroCsString(), ScopeType.SvCoverCross, level, symb);
                    _scopeTree.Current.SetCollideStartLocation(null);
                    return symb;
                }
            }
            while (walker.MoveNext() && walker.Current.Level >= level);

            return null;
        }

        /// <summary>
        /// Reads a net_port_type. Keywords before the type are placed in front of the data type's
        /// modifiers and that type is returned, or a net_type_identifier yields a NetType symbol.
        /// The first of these found ends the walk, and the result is null when neither appears.
        /// </summary>
        private VerilogSymbolBase ProcessNetPortType(V3sFlatTreeWalker walker, IEnumerable<VlgSymbolAttribute> attributes,
            VerilogSymbolBase parent, object modifier1, object modifier2)
        {
            VlgSymbolType symbol = null;
            var level = walker.Current.Level;
            var modifiers = new List<string>();

            while (walker.MoveNext() && walker.Current.Level > level)
            {
                if (walker.Current.TokenColor.IsKeyword)
                {
                    modifiers.Add(walker.Current.Text);
                }
                else if (walker.Current.Name.MatchesAnyOf("data_type_or_implicit", "implicit_data_type"))
                {
                    symbol = ProcessDataTypeOrImplicit(walker, attributes, parent, modifier1, modifier2) as VlgSymbolType;
                    symbol?.AddModifiersFront(modifiers);
                    return symbol;
                }
                else if (walker.Current.CheckNodeForName("net_type_identifier"))
                {
                    var name = walker.MoveAndGetFullText();
                    symbol = new VlgSymbolType(walker.Current.Span.Location, name.ToDravotroCsString(),
                        VlgSymbolType.TypeCategory.NetType, walker.Current);
                    return symbol;
                }
            }
            return symbol;
        }
    }
}
