/*
 * Given a source location, this matcher finds the VHDL construct that encloses the node there and
 * returns the text spans of that construct's keywords, sorted by position. Process starts from the
 * scope tree's scope at the location, walks down to the node under it and chooses an enclosing
 * node: the subprogram body for return, the loop for next and exit, otherwise the nearest ancestor
 * of one of fourteen block kinds. It then dispatches by node name to a handler. Each handler
 * builds a list of MatchPair entries and a list of node names, and passes both to the inherited
 * ProcessStatements. The base class gets its tokens through GetTokenList, which wraps the source
 * line in a VhdlTokenList.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.Common;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Parser;

namespace PrinoRia.LanguagePackage.VHDL.Misc
{
    public class VhdlTupleMatcher : V3sTupleMatcher
    {
        /// <summary>
        /// Passes "(" and ")" to the base as the tuple delimiters, and cancelChars defaults to ";".
        /// The tree argument may be null.
        /// </summary>
        public VhdlTupleMatcher(int line, int col, V3sSource source, VhdlScopeTree tree = null, string cancelChars = ";" )
            : base(line, col, source, tree, "(", ")", cancelChars)
        {
        }

        /// <summary>
        /// Returns an empty but still sorted list when the tree is not a VhdlScopeTree, when no
        /// scope, symbol or node exists at the location, or when no enclosing construct is found.
        /// </summary>
        protected override List<TextSpan> Process(IV3sScopeTree tree, SourceLocation loc)
        {
            var spanList = new List<TextSpan>();

            // The as-cast yields null for any other tree type, and the whole search is then
            // skipped.
            var cTree = tree as VhdlScopeTree;

            if (cTree != null)
            {
                // The scope only supplies the associated symbol's tree node, which is where the
                // search for the node at the location starts.
                var scope = cTree.GetScopeOfLocation(loc);

                // The null-conditional chain treats a missing scope, symbol or tree node alike,
                // and no spans are produced in each case.
                if (scope?.AssociatedSymbol?.TreeNode != null)
                {
                    V3sFlatTreeWalker walker = null;
                    // Narrows the search from the symbol's node to the child node at the location
                    // itself, so the ancestor searches below start from the innermost node.
                    var node = scope.AssociatedSymbol.TreeNode.GetWalker().GetChildAtLocation(loc);

                    if (node != null)
                    {
                        walker = node.GetWalker();
                    }

                    if (walker != null)
                    {
                        V3sFlatTreeWalker end = null;

                        // Indices matter here, because the dispatch below compares against
                        // filter[0] through filter[13]. Reordering or inserting an entry changes
                        // which handler runs for a construct.
                        var filter = new List<string> { "if_statement", "case_statement", "process_statement", "loop_statement", "generate_statement", "subprogram_body", "entity_declaration", "architecture_body", "package_body", "package_declaration", "component_declaration", "block_statement", "full_type_declaration", "context_declaration" };

                        // A return statement, or any node inside one, is tied to the enclosing
                        // subprogram body, so it matches with the function's keywords and not with
                        // an inner if or loop.
                        if (walker.Current.CheckNodeForName("return_statement") || walker.HasParentWithName("return_statement"))
                        {
                            end = walker.GetParentWithName("subprogram_body")?.GetWalker();
                        }
                        else if (walker.Current.CheckNodeForName("return") && !walker.HasParentWithName("subprogram_declaration"))
                        {
                            // A bare return keyword inside a subprogram_declaration, as in a
                            // function signature's return type, fails this test and falls through
                            // to the later branches.
                            end = walker.GetParentWithName("subprogram_body")?.GetWalker();
                        }
                        else if (walker.Current.CheckNodeForName("next") || walker.Current.CheckNodeForName("exit"))
                        {
                            // Next and exit are tied to the nearest enclosing loop_statement. When
                            // none exists, end stays null and no spans result.
                            end = walker.GetParentWithName("loop_statement")?.GetWalker();
                            
                        }
                        else
                        {
                            // Any other node uses the nearest ancestor whose name is in filter.
                            end = walker.GetFirstParentOfList(filter, true)?.GetWalker();
                        }

                        // When no enclosing node was found, nothing is added and PostProcess is
                        // skipped.
                        if (end != null)
                        {
                            // A colon just before the construct means it carries a label, and the
                            // label's span is added ahead of the construct's keyword spans.
                            if (end.Previous != null && end.Previous.CheckNodeForName("colon"))
                            {
                                // The clone is moved back instead of end, because the dispatch
                                // below still needs end at the construct node.
                                var gobackWalker = end.Clone();
                                gobackWalker.MoveBack();
                                gobackWalker.GetParentWithName("label_colon");

                                spanList.Add(GetSpan(gobackWalker, ""));
                            }

                            // The construct kind is picked by comparing the node name with filter
                            // entries. Exactly one handler runs, or none for an unmatched name.
                            if (end.Current.CheckNodeForName(filter[0]))
                            {
                                spanList.AddRange(HandleIfStatement(end));
                            }
                            else if (end.Current.CheckNodeForName(filter[1]))
                            {
                                spanList.AddRange(HandleCaseStatement(end));
                            }
                            else if (end.Current.CheckNodeForName(filter[2]))
                            {
                                spanList.AddRange(HandleProcessStatement(end));
                            }
                            else if (end.Current.CheckNodeForName(filter[3]))
                            {
                                spanList.AddRange(HandleLoopStatement(end));
                            }
                            else if (end.Current.CheckNodeForName(filter[4]))
                            {
                                spanList.AddRange(HandleGenerateStatement(end));
                            }
                            else if (end.Current.CheckNodeForName(filter[5]))
                            {
                                spanList.AddRange(HandleSubprogramBody(end));
                            }
                            else if (end.Current.CheckNodeForName(filter[6]))
                            {
                                spanList.AddRange(HandleEntityDeclaration(end));
                            }
                            else if (end.Current.CheckNodeForName(filter[7]))
                            {
                                spanList.AddRange(HandleArchitectureBody(end));
                            }
                            else if (end.Current.CheckNodeForName(filter[8]))
                            {
                                // Package bodies and package declarations share HandlePackage,
                                // whose pair list carries the body keyword for the body case.
                                spanList.AddRange(HandlePackage(end));
                            }
                            else if (end.Current.CheckNodeForName(filter[9]))
                            {
                                spanList.AddRange(HandlePackage(end));
                            }
                            else if (end.Current.CheckNodeForName(filter[10]))
                            {
                                spanList.AddRange(HandleComponentDeclaration(end));
                            }
                            else if (end.Current.CheckNodeForName(filter[11]))
                            {
                                spanList.AddRange(HandleBlockStatement(end));
                            }
                            else if (end.Current.CheckNodeForName(filter[12]))
                            {
                                // For a full_type_declaration, end2 keeps the declaration position
                                // for the handlers, because end itself is moved down into the type
                                // definition to inspect its children.
                                var end2 = end.Clone();

                                // From here on end points into the type_definition, which is why
                                // the handlers receive end2 and not end.
                                end.GotoNodeWithName("type_definition", end.Current.Level);

                                // The protected case is split by child name into header and body.
                                // Other type definitions, such as enumerations, add no spans.
                                if (end.Current.Children.Where(x => x.Name == "protected_type_definition").FirstOrDefault() != null)
                                {
                                    end.GotoNodeWithName("protected_type_definition", end.Current.Level);

                                    if (end.Current.Children.Where(x => x.Name == "protected_type_declaration").FirstOrDefault() != null)
                                    {
                                        spanList.AddRange(HandleProtectedHeaderTypeDeclaration(end2));
                                    }
                                    else if (end.Current.Children.Where(x => x.Name == "protected_type_body").FirstOrDefault() != null)
                                    {
                                        spanList.AddRange(HandleProtectedBodyTypeDeclaration(end2));
                                    }
                                }
                                else if (end.Current.Children.Where(x => x.Name == "composite_type_definition").FirstOrDefault() != null)
                                {
                                    // Among composite types, only record definitions produce
                                    // spans, so array types fall through with nothing added.
                                    end.GotoNodeWithName("composite_type_definition", end.Current.Level);

                                    if (end.Current.Children.Where(x => x.Name == "record_type_definition").FirstOrDefault() != null)
                                    {
                                        spanList.AddRange(HandleRecordTypeDeclaration(end2));
                                    }
                                }
                            }
                            else if (end.Current.CheckNodeForName(filter[13]))
                            {
                                spanList.AddRange(HandleContextDeclaration(end));
                            }

                            // PostProcess receives the label span together with the handler's
                            // spans, and runs only when an enclosing construct was found.
                            PostProcess(spanList);
                        }
                    }
                }
            }

            // Sorting after all additions puts the label span in document order with the keyword
            // spans, although it was added first. It also runs on an empty list.
            spanList.Sort(ExtensionMethods.CompareTo);

            return spanList;
        }

        /// <summary>
        /// Supplies the base class with VHDL tokens for the requested line of the current source.
        /// </summary>
        protected override DravotroTokenList GetTokenList(int line)
        {
            return new VhdlTokenList(_source, line);
        }

        /// <summary>
        /// Each handler follows one pattern. List1 holds MatchPair entries for the construct's own
        /// keywords, some with a second node name such as "semi", and list2 holds node names of
        /// constructs that can nest inside it. Both go to ProcessStatements.
        /// </summary>
        private List<TextSpan> HandleComponentDeclaration(
            V3sFlatTreeWalker parent)
        {
            // Component declarations have no begin part, so only component, is and end are listed.
            var list1 = new List<MatchPair>
            {
                new MatchPair("component", "is?"),
                new MatchPair("is"),
                new MatchPair("end", "semi")
            };

            var list2 = new List<string>
            {
                "if_statement",
                "process_statement",
                "case_statement",
                "loop_statement",
                "generate_statement",
                "subprogram_body",
                "package_declaration",
                "package_body",
                "type_declaration",
                "component_declaration",
                "attribute_specification",
                "block_statement"
            };

            return ProcessStatements(parent, list1, list2);
        }

        /// <summary>
        /// The list2 entries match those for components. The entity's second keyword is begin,
        /// which separates its declarative part from its statement part.
        /// </summary>
        private List<TextSpan> HandleEntityDeclaration(
            V3sFlatTreeWalker parent)
        {
            var list1 = new List<MatchPair>
            {
                new MatchPair("entity", "is"),
                new MatchPair("begin"),
                new MatchPair("end", "semi")
            };

            var list2 = new List<string>
            {
                "if_statement",
                "process_statement",
                "case_statement",
                "loop_statement",
                "generate_statement",
                "subprogram_body",
                "package_declaration",
                "package_body",
                "type_declaration",
                "component_declaration",
                "attribute_specification",
                "block_statement"
            };

            return ProcessStatements(parent, list1, list2);
        }

        /// <summary>
        /// Same shape as the entity handler, with the architecture keyword paired with is. The
        /// list2 entries match the other block-level handlers apart from their order.
        /// </summary>
        private List<TextSpan> HandleArchitectureBody(V3sFlatTreeWalker parent)
        {
            var list1 = new List<MatchPair>
            {
                new MatchPair("architecture", "is"),
                new MatchPair("begin"),
                new MatchPair("end", "semi")
            };

            var list2 = new List<string>
            {
                "if_statement",
                "process_statement",
                "case_statement",
                "loop_statement",
                "generate_statement",
                "subprogram_body",
                "package_declaration",
                "package_body",
                "type_declaration",
                "attribute_specification",
                "component_declaration",
                "block_statement"
            };

            return ProcessStatements(parent, list1, list2);
        }

        /// <summary>
        /// Covers both package declarations and package bodies, so the pair list includes body and
        /// begin. List2 adds package_instantiation_declaration and package_header to the usual
        /// block-level kinds.
        /// </summary>
        private List<TextSpan> HandlePackage(V3sFlatTreeWalker parent)
        {
            var list1 = new List<MatchPair>
            {
                new MatchPair("package", "is"),
                new MatchPair("body"),
                new MatchPair("begin"),
                new MatchPair("end", "semi")
            };

            var list2 = new List<string>
            {
                "if_statement",
                "process_statement",
                "case_statement",
                "loop_statement",
                "generate_statement",
                "subprogram_body",
                "package_declaration",
                "package_instantiation_declaration",
                "package_body",
                "type_declaration",
                "attribute_specification",
                "component_declaration",
                "block_statement",
                "package_header"
            };

            return ProcessStatements(parent, list1, list2);
        }

        /// <summary>
        /// A context declaration only contains context references, so list2 has that single name.
        /// </summary>
        private List<TextSpan> HandleContextDeclaration(V3sFlatTreeWalker parent)
        {
            var list1 = new List<MatchPair>
            {
                new MatchPair("context", "is"),
                new MatchPair("end", "semi")
            };

            var list2 = new List<string>
            {
                "context_reference"
            };

            return ProcessStatements(parent, list1, list2);
        }

        /// <summary>
        /// Both the specification nodes and the bare function and procedure keywords are paired
        /// with is, so either tree shape matches. Return is paired with semi, which matches the
        /// return-statement branch in Process that routes here.
        /// </summary>
        private List<TextSpan> HandleSubprogramBody(V3sFlatTreeWalker parent)
        {
            var list1 = new List<MatchPair>
            {
                new MatchPair("function_specification", "is"),
                new MatchPair("procedure_specification", "is"),
                new MatchPair("function", "is"),
                new MatchPair("procedure", "is"),
                new MatchPair("begin"),
                new MatchPair("return", "semi"),
                new MatchPair("end", "semi")
            };

            // Unlike the other handlers, this list names if_end, case_end and loop_end instead of
            // whole statements. It also lists subprogram declarations and instantiations, which
            // can appear in a subprogram's declarative part.
            var list2 = new List<string>
            {
                "if_end",
                "case_end",
                "loop_end",
                "process_statement",
                "generate_statement",
                "subprogram_body",
                "subprogram_instantiation_declaration",
                "subprogram_declaration",
                "package_declaration",
                "attribute_specification",
                "package_body",
                "type_declaration"
            };

            var ignoreList = new List<MatchPair>();

            // Uses the longer ProcessStatements call with an empty ignore list and the construct
            // name "subprogram_body".
            return ProcessStatements(parent, list1, list2, ignoreList, "subprogram_body");
        }

        /// <summary>
        /// Each generate form, whether for, if, elsif, else, case or labelled, is paired with the
        /// generate keyword. Case alternatives pair when with association.
        /// </summary>
        private List<TextSpan> HandleGenerateStatement(V3sFlatTreeWalker parent)
        {
            var list1 = new List<MatchPair>
            {
                new MatchPair("for", "generate"),
                new MatchPair("if", "generate"),
                new MatchPair("elsif", "generate"),
                new MatchPair("else", "generate"),
                new MatchPair("case", "generate"),
                new MatchPair("label_colon", "generate"),
                new MatchPair("when", "association"),
                new MatchPair("end", "semi"),
                new MatchPair("begin")
            };

            // Generate bodies hold concurrent code, so concurrent_statement and wait_statement
            // appear here next to the nested block kinds.
            var list2 = new List<string>
            {
                "if_statement",
                "case_statement",
                "loop_statement",
                "process_statement",
                "generate_statement",
                "subprogram_body",
                "package_declaration",
                "package_body",
                "type_declaration",
                "component_declaration",
                "concurrent_statement",
                "attribute_specification",
                "block_statement",
                "wait_statement"
            };

            return ProcessStatements(parent, list1, list2);
        }

        /// <summary>
        /// Exit and next appear both in the pair list and in the ignore list, with the construct
        /// name "loop_statement". This matches the next and exit branch in Process that routes to
        /// the enclosing loop.
        /// </summary>
        private List<TextSpan> HandleLoopStatement(V3sFlatTreeWalker parent)
        {
            var list1 = new List<MatchPair>
            {
                new MatchPair("for", "loop"),
                new MatchPair("while", "loop"),
                new MatchPair("loop"),
                new MatchPair("exit", "semi"),
                new MatchPair("next", "semi"),
                new MatchPair("end", "semi")
            };

            var list2 = new List<string>
            {
                "if_statement",
                "case_statement",
                "loop_statement",
                "wait_statement",
            };

            var ignoreList = new List<MatchPair>
            {
                new MatchPair("exit", "semi"),
                new MatchPair("next", "semi")
            };

            return ProcessStatements(parent, list1, list2, ignoreList, "loop_statement");
        }

        /// <summary>
        /// Postponed and process are paired with is, and wait statements are paired with semi, so
        /// waits inside the process are matched together with its keywords.
        /// </summary>
        private List<TextSpan> HandleProcessStatement(V3sFlatTreeWalker parent)
        {
            var list1 = new List<MatchPair>
            {
                new MatchPair("postponed", "is?"),
                new MatchPair("process", "is?"),
                new MatchPair("begin"),
                new MatchPair("wait", "semi"),
                new MatchPair("end", "semi")
            };

            var list2 = new List<string>
            {
                "if_statement",
                "process_statement",
                "case_statement",
                "loop_statement",
                "generate_statement",
                "subprogram_body",
                "package_declaration",
                "package_body",
                "type_declaration",
                "attribute_specification",
                "component_declaration",
                "block_statement"
            };

            return ProcessStatements(parent, list1, list2);
        }

        /// <summary>
        /// Each case alternative pairs when with association, and only if, case and loop statements
        /// are listed as nested kinds.
        /// </summary>
        private List<TextSpan> HandleCaseStatement(V3sFlatTreeWalker parent)
        {
            var list1 = new List<MatchPair>
            {
                new MatchPair("case", "is"),
                new MatchPair("when", "association"),
                new MatchPair("end", "semi")
            };

            var list2 = new List<string>
            {
                "if_statement",
                "case_statement",
                "loop_statement"
            };

            return ProcessStatements(parent, list1, list2);
        }

        /// <summary>
        /// If and elsif are paired with then, while else and end stand alone or close at the
        /// semicolon.
        /// </summary>
        private List<TextSpan> HandleIfStatement(V3sFlatTreeWalker parent)
        {
            var list1 = new List<MatchPair>
            {
                new MatchPair("if", "then"),
                new MatchPair("elsif", "then"),
                new MatchPair("else"),
                new MatchPair("end", "semi")
            };

            var list2 = new List<string>
            {
                "if_statement",
                "case_statement",
                "loop_statement"
            };

            return ProcessStatements(parent, list1, list2);
        }

        /// <summary>
        /// A block statement can hold concurrent statements, so concurrent_statement is listed with
        /// the other block-level kinds.
        /// </summary>
        private List<TextSpan> HandleBlockStatement(V3sFlatTreeWalker parent)
        {
            var list1 = new List<MatchPair>
            {
                new MatchPair("block", "is?"),
                new MatchPair("begin"),
                new MatchPair("end", "semi")
            };

            var list2 = new List<string>
            {
                "if_statement",
                "process_statement",
                "case_statement",
                "loop_statement",
                "generate_statement",
                "subprogram_body",
                "package_declaration",
                "package_body",
                "type_declaration",
                "attribute_specification",
                "component_declaration",
                "block_statement",
                "concurrent_statement",
                "attribute_specification"
            };

            return ProcessStatements(parent, list1, list2);
        }

        /// <summary>
        /// Reached only through the full_type_declaration path, with the walker at the declaration
        /// and not at the record definition.
        /// </summary>
        private List<TextSpan> HandleRecordTypeDeclaration(V3sFlatTreeWalker parent)
        {
            var list1 = new List<MatchPair>
            {
                new MatchPair("type", "record"),
                new MatchPair("end", "semi")
            };

            var list2 = new List<string>
            {
                "element_declaration"
            };

            return ProcessStatements(parent, list1, list2);
        }

        /// <summary>
        /// Protected type headers pair type with protected, and protected_type_declarative_item is
        /// the only nested kind.
        /// </summary>
        private List<TextSpan> HandleProtectedHeaderTypeDeclaration(V3sFlatTreeWalker parent)
        {
            var list1 = new List<MatchPair>
            {
                new MatchPair("type", "protected"),
                new MatchPair("end", "semi")
            };

            var list2 = new List<string>
            {
                "protected_type_declarative_item"
            };

            return ProcessStatements(parent, list1, list2);
        }

        /// <summary>
        /// Protected type bodies pair type with body, and the declarative items of the body are the
        /// only nested kind.
        /// </summary>
        private List<TextSpan> HandleProtectedBodyTypeDeclaration(V3sFlatTreeWalker parent)
        {
            var list1 = new List<MatchPair>
            {
                new MatchPair("type", "body"),
                new MatchPair("end", "semi")
            };

            var list2 = new List<string>
            {
                "protected_type_body_declarative_item"
            };

            return ProcessStatements(parent, list1, list2);
        }
    }
}
