/*
 * Builds the Irony grammar object for VHDL in a fixed order: terminals, keyword and punctuation
 * terms, empty non-terminals, the rules of each non-terminal, error recovery and finally the root.
 * Every non-terminal is created before any rule is set, because rules refer to terms declared
 * further down and to themselves. Two helpers at the end build the lists. MakeDelimitedList keeps
 * each separator as a child of one flat list through a Reduced handler, while MakeStarList builds
 * lists without separators that may be empty. The s_ constants are the names of their terms and
 * also serve as case labels in ColorOf.
 */
using System.Linq;
using Irony.Parsing;

namespace PrinoRia.LanguagePackage.VHDL.Parser
{
    /// <summary>
    /// The terminals and rules of the VHDL grammar (VHDL-93, 2002 and 2008). The term names are
    /// read back from the parse tree by VhdlTreeParser, VhdlSymbolProcessor, VhdlAuthoringScope,
    /// VhdlErrorHandler, VhdlTupleMatcher and VhdlExpressionEvaluator, so each node keeps the name
    /// and child order those readers expect. Keywords and punctuation stay in the tree.
    /// </summary>
    public partial class VhdlGrammar
    {
        #region Term names read by VhdlExpressionEvaluator

        /// <summary>
        /// Each constant is also passed as the name of its term in the constructor, so changing a
        /// value renames that node in every tree. The plus sign in "add_term+" is part of the name.
        /// </summary>
        public const string s_term = "term";
        public const string s_factor = "factor";
        public const string s_tok_pow = "tok_pow";
        public const string s_tok_abs = "tok_abs";
        public const string s_add_term = "add_term";
        public const string s_add_term_plus = "add_term+";
        public const string s_sign = "sign";
        public const string s_simple_expression = "simple_expression";
        public const string s_shift_expression = "shift_expression";
        public const string s_multiplying_operator = "multiplying_operator";
        public const string s_adding_operator = "adding_operator";
        public const string s_identifier = "identifier";
        public const string s_decimal_literal = "decimal_literal";
        public const string s_based_literal = "based_literal";
        public const string s_bit_string_literal = "bit_string_literal";
        public const string s_string_literal = "string_literal";
        public const string s_default_value_assignment = "default_value_assignment";

        #endregion

        /// <summary>
        /// Builds the case-insensitive VHDL grammar. Root is design_file; comments are non-grammar
        /// terminals, so they also come back from the line scanner.
        /// </summary>
        public VhdlGrammar() : base(false)
        {
            #region Terminals

            // "--" comments end at the line break; "/* */" comments (VHDL-2008) may span lines,
            // also in line-scan mode.
            var comment = new CommentTerminal("comment", "--", "\n", "\r");
            var block_comment = new CommentTerminal("block_comment", "/*", "*/");
            // Terminals in NonGrammarTerminals may occur between any two tokens and are passed
            // over by the rules, which is why no rule below mentions a comment.
            NonGrammarTerminals.Add(comment);
            NonGrammarTerminals.Add(block_comment);

            // The regex terminals below are only tried at a character in their list of first
            // characters. Splitting the digits into one-character strings gives that list for the
            // decimal, based and bit string literals.
            string digits = "0123456789";
            string[] digitFirsts = digits.Select(c => c.ToString()).ToArray();

            // Basic identifiers; keywords come back as their keyword terms (see MarkReservedWords).
            var basic_identifier = new IdentifierTerminal("basic_identifier");
            // \any text\ with doubled backslashes inside.
            var extended_identifier = new RegexBasedTerminal("extended_identifier", @"\G\\([^\\\r\n]|\\\\)+\\", "\\");
            // 12, 1_000, 1.5, 2.0E-3
            var decimal_literal = new RegexBasedTerminal(s_decimal_literal, @"\G[0-9](_?[0-9])*(\.[0-9](_?[0-9])*)?([eE][+-]?[0-9](_?[0-9])*)?", digitFirsts);
            // 16#FF#, 2#1010_0101#, 16#F.F#E2
            var based_literal = new RegexBasedTerminal(s_based_literal, @"\G[0-9](_?[0-9])*#[0-9a-zA-Z](_?[0-9a-zA-Z])*(\.[0-9a-zA-Z](_?[0-9a-zA-Z])*)?#([eE][+-]?[0-9](_?[0-9])*)?", digitFirsts);
            // X"FF", b"0101", o"17", 8UX"0F", 12SB"1", D"12"; the longest match wins over an
            // identifier or a decimal literal with the same start.
            var bit_string_literal = new RegexBasedTerminal(s_bit_string_literal, @"\G([0-9]+)?([uUsS]?[bBoOxX]|[dD])""[^""\r\n]*""",
                digitFirsts.Concat(new[] { "b", "B", "o", "O", "x", "X", "d", "D", "u", "U", "s", "S" }).ToArray());
            // 'a', ''' ; a tick before an identifier or before "(" is matched by the two custom
            // terminals below instead.
            var character_literal = new RegexBasedTerminal("character_literal", @"\G'.'", "'");
            // A doubled quote stands for one quote inside the string, and a backslash has no
            // escape meaning. For example, "a""b" is one literal whose text holds a single quote
            // between a and b.
            var string_literal = new StringLiteral(s_string_literal, "\"", StringOptions.AllowsDoubledQuote | StringOptions.NoEscapes);
            // 'length, 'range, 'event ...
            var attributedIdentifier = new CustomTerminal("attributedIdentifier", AttributedIdMatch, "'");
            // The tick of a qualified expression, t'(...); it must win over a character literal
            // such as '(' when AttributedAggregateMatch accepts it.
            var attr = new CustomTerminal("attr", AttributedAggregateMatch, "'");
            // character_literal, attributedIdentifier and attr all start with the tick. Raising
            // attr's priority lets its match be preferred over the other two whenever
            // AttributedAggregateMatch returns a token.
            attr.Priority = TerminalPriority.High;
            // Editor classes for the terminals Irony has no class for.
            decimal_literal.EditorInfo = new TokenEditorInfo(TokenType.Literal, TokenColor.Number, TokenTriggers.None);
            // ToV3sTokenInfo takes only the token type and the triggers from this info. The colour
            // shown comes from ColorOf, which has its own cases for these terminals.
            based_literal.EditorInfo = new TokenEditorInfo(TokenType.Literal, TokenColor.Number, TokenTriggers.None);
            bit_string_literal.EditorInfo = new TokenEditorInfo(TokenType.Literal, TokenColor.Number, TokenTriggers.None);
            // To the editor a character literal is typed as a string, although ColorOf still gives
            // it its own character colour.
            character_literal.EditorInfo = new TokenEditorInfo(TokenType.String, TokenColor.String, TokenTriggers.None);
            extended_identifier.EditorInfo = new TokenEditorInfo(TokenType.Identifier, TokenColor.Identifier, TokenTriggers.None);
            // Extended identifiers and attribute names are typed as identifiers, so the editor
            // handles \my sig\ and 'length like plain names.
            attributedIdentifier.EditorInfo = new TokenEditorInfo(TokenType.Identifier, TokenColor.Identifier, TokenTriggers.None);

            #endregion

            #region Punctuation and keywords

            // The second argument names the term. These punctuation nodes appear in the tree as
            // semi, colon, comma, dot, association, varAssign, sigAssign and Qmark, while the
            // terms from lpar to bar keep their symbol as their name.
            var semi = ToTerm(";", "semi");
            var colon = ToTerm(":", "colon");
            var comma = ToTerm(",", "comma");
            var dot = ToTerm(".", "dot");
            var association = ToTerm("=>", "association");
            var varAssign = ToTerm(":=", "varAssign");
            // One term serves "<=" both as signal assignment and, in relational_operator, as
            // less-or-equal. The scanner yields the same token either way, and the parser's
            // position decides the meaning: in "s <= a <= b;" the first "<=" is the assignment and
            // the second a relation.
            var sigAssign = ToTerm("<=", "sigAssign");
            // Marks the VHDL-2008 matching forms "case?" and "select?". Operators such as "?=" are
            // separate symbols, which the scanner matches as a whole.
            var Qmark = ToTerm("?", "Qmark");
            var lpar = ToTerm("(");
            var rpar = ToTerm(")");
            var lbracket = ToTerm("[");
            var rbracket = ToTerm("]");
            // "<>" is one symbol. It marks unbounded index ranges, generic subprogram and package
            // defaults, and group template entries.
            var box = ToTerm("<>");
            var bar = ToTerm("|");

            // Every VHDL-2008 keyword is reserved, also the PSL ones the rules do not use, so an
            // identifier can never take a keyword's place.
            MarkReservedWords(VhdlKeywords.ToArray());
            // Irony gives a keyword the identifier token type (only its colour is the keyword's);
            // to the editor a reserved word is a keyword, so it is no identifier to rename.
            foreach (var word in VhdlKeywords)
                ToTerm(word).EditorInfo = new TokenEditorInfo(TokenType.Keyword, TokenColor.Keyword, TokenTriggers.None);

            // ToTerm returns the term already created for the same text. Each kX local is
            // therefore the reserved term marked above and already carries the keyword EditorInfo.
            var kAccess = ToTerm("access");
            var kAfter = ToTerm("after");
            var kAlias = ToTerm("alias");
            var kAll = ToTerm("all");
            var kArchitecture = ToTerm("architecture");
            var kArray = ToTerm("array");
            var kAssert = ToTerm("assert");
            var kAttribute = ToTerm("attribute");
            var kBegin = ToTerm("begin");
            var kBlock = ToTerm("block");
            var kBody = ToTerm("body");
            var kBus = ToTerm("bus");
            var kCase = ToTerm("case");
            var kComponent = ToTerm("component");
            var kConfiguration = ToTerm("configuration");
            var kConstant = ToTerm("constant");
            var kContext = ToTerm("context");
            var kDefault = ToTerm("default");
            var kDisconnect = ToTerm("disconnect");
            var kDownto = ToTerm("downto");
            var kElse = ToTerm("else");
            var kElsif = ToTerm("elsif");
            var kEnd = ToTerm("end");
            var kEntity = ToTerm("entity");
            var kExit = ToTerm("exit");
            var kFile = ToTerm("file");
            var kFor = ToTerm("for");
            var kForce = ToTerm("force");
            var kFunction = ToTerm("function");
            var kGenerate = ToTerm("generate");
            var kGeneric = ToTerm("generic");
            var kGroup = ToTerm("group");
            var kGuarded = ToTerm("guarded");
            var kIf = ToTerm("if");
            var kImpure = ToTerm("impure");
            var kIn = ToTerm("in");
            var kInertial = ToTerm("inertial");
            var kIs = ToTerm("is");
            var kLibrary = ToTerm("library");
            var kLoop = ToTerm("loop");
            var kMap = ToTerm("map");
            var kNew = ToTerm("new");
            var kNext = ToTerm("next");
            var kNot = ToTerm("not");
            var kNull = ToTerm("null");
            var kOf = ToTerm("of");
            var kOn = ToTerm("on");
            var kOpen = ToTerm("open");
            var kOthers = ToTerm("others");
            var kOut = ToTerm("out");
            var kPackage = ToTerm("package");
            var kParameter = ToTerm("parameter");
            var kPort = ToTerm("port");
            var kPostponed = ToTerm("postponed");
            var kProcedure = ToTerm("procedure");
            var kProcess = ToTerm("process");
            var kProtected = ToTerm("protected");
            var kPure = ToTerm("pure");
            var kRange = ToTerm("range");
            var kRecord = ToTerm("record");
            var kReject = ToTerm("reject");
            var kRelease = ToTerm("release");
            var kReport = ToTerm("report");
            var kReturn = ToTerm("return");
            var kSelect = ToTerm("select");
            var kSeverity = ToTerm("severity");
            var kShared = ToTerm("shared");
            var kSignal = ToTerm("signal");
            var kSubtype = ToTerm("subtype");
            var kThen = ToTerm("then");
            var kTo = ToTerm("to");
            var kTransport = ToTerm("transport");
            var kType = ToTerm("type");
            var kUnaffected = ToTerm("unaffected");
            var kUnits = ToTerm("units");
            var kUntil = ToTerm("until");
            var kUse = ToTerm("use");
            var kVariable = ToTerm("variable");
            var kWait = ToTerm("wait");
            var kWhen = ToTerm("when");
            var kWhile = ToTerm("while");
            var kWith = ToTerm("with");

            #endregion

            #region Non-terminals

            // names and literals
            var identifier = new NonTerminal(s_identifier);
            // The string given to each non-terminal is the node name that readers of the tree
            // compare against, so two non-terminals with one name look the same in the tree.
            var identifier_list = new NonTerminal("identifier_list");
            var label_colon = new NonTerminal("label_colon");
            var name = new NonTerminal("name");
            var selected_name = new NonTerminal("selected_name");
            var selected_name_list = new NonTerminal("selected_name_list");
            var name_list = new NonTerminal("name_list");
            var name_suffix = new NonTerminal("name_suffix");
            // "nameHint+" with its plus sign is the full node name and not an Irony operator.
            // nameHint is the node of one parenthesized suffix.
            var nameHint_plus = new NonTerminal("nameHint+");
            var nameHint = new NonTerminal("nameHint");
            var external_name = new NonTerminal("external_name");
            var external_class = new NonTerminal("external_class");
            var external_pathname = new NonTerminal("external_pathname");
            var partial_pathname = new NonTerminal("partial_pathname");
            var pathname_element = new NonTerminal("pathname_element");
            var parent_path = new NonTerminal("parent_path");
            var operator_symbol = new NonTerminal("operator_symbol");
            var signature = new NonTerminal("signature");
            var literal = new NonTerminal("literal");
            var abstract_literal = new NonTerminal("abstract_literal");
            var physical_literal = new NonTerminal("physical_literal");
            var enumeration_literal = new NonTerminal("enumeration_literal");
            var enumeration_literal_list = new NonTerminal("enumeration_literal_list");

            // expressions
            var expression = new NonTerminal("expression");
            // condition puts an expression in a node of its own wherever the rules expect a
            // boolean, as in if, elsif, while, until, assert and the generate conditions.
            var condition = new NonTerminal("condition");
            var relation = new NonTerminal("relation");
            var shift_expression = new NonTerminal(s_shift_expression);
            var simple_expression = new NonTerminal(s_simple_expression);
            // The flat list of "operator term" pairs that follows the first term of a simple
            // expression.
            var add_term_plus = new NonTerminal(s_add_term_plus);
            var add_term = new NonTerminal(s_add_term);
            var term = new NonTerminal(s_term);
            var factor = new NonTerminal(s_factor);
            var primary = new NonTerminal("primary");
            var sign = new NonTerminal(s_sign);
            // Giving "**" and "abs" non-terminals of their own makes the operator child of a
            // factor a node named tok_pow or tok_abs, instead of a bare symbol token.
            var tok_pow = new NonTerminal(s_tok_pow);
            var tok_abs = new NonTerminal(s_tok_abs);
            var logical_operator = new NonTerminal("logical_operator");
            var relational_operator = new NonTerminal("relational_operator");
            var shift_operator = new NonTerminal("shift_operator");
            var adding_operator = new NonTerminal(s_adding_operator);
            var multiplying_operator = new NonTerminal(s_multiplying_operator);
            var aggregate = new NonTerminal("aggregate");
            var element_association_list = new NonTerminal("element_association_list");
            var element_association = new NonTerminal("element_association");
            var choices = new NonTerminal("choices");
            var choice = new NonTerminal("choice");
            var qualified_expression = new NonTerminal("qualified_expression");
            var allocator = new NonTerminal("allocator");
            var simple_range = new NonTerminal("simple_range");
            var discrete_range = new NonTerminal("discrete_range");
            var discrete_range_list = new NonTerminal("discrete_range_list");
            var range_constraint = new NonTerminal("range_constraint");
            var association_list = new NonTerminal("association_list");
            var association_element = new NonTerminal("association_element");
            var actual_part = new NonTerminal("actual_part");
            var generic_map_aspect = new NonTerminal("generic_map_aspect");
            var port_map_aspect = new NonTerminal("port_map_aspect");

            // types
            var type_declaration = new NonTerminal("type_declaration");
            var full_type_declaration = new NonTerminal("full_type_declaration");
            var incomplete_type_declaration = new NonTerminal("incomplete_type_declaration");
            var type_definition = new NonTerminal("type_definition");
            var enumeration_type_definition = new NonTerminal("enumeration_type_definition");
            var physical_type_definition = new NonTerminal("physical_type_definition");
            var primary_unit_declaration = new NonTerminal("primary_unit_declaration");
            var secondary_unit_declaration = new NonTerminal("secondary_unit_declaration");
            var secondary_unit_declarations = new NonTerminal("secondary_unit_declarations");
            var composite_type_definition = new NonTerminal("composite_type_definition");
            var unbounded_array_definition = new NonTerminal("unbounded_array_definition");
            var constrained_array_definition = new NonTerminal("constrained_array_definition");
            var index_subtype_definition = new NonTerminal("index_subtype_definition");
            var index_subtype_definition_list = new NonTerminal("index_subtype_definition_list");
            var index_constraint = new NonTerminal("index_constraint");
            var element_subtype_indication = new NonTerminal("element_subtype_indication");
            var record_type_definition = new NonTerminal("record_type_definition");
            var element_declaration = new NonTerminal("element_declaration");
            var element_declarations = new NonTerminal("element_declarations");
            var element_subtype_definition = new NonTerminal("element_subtype_definition");
            var access_type_definition = new NonTerminal("access_type_definition");
            var file_type_definition = new NonTerminal("file_type_definition");
            var protected_type_definition = new NonTerminal("protected_type_definition");
            var protected_type_declaration = new NonTerminal("protected_type_declaration");
            var protected_type_body = new NonTerminal("protected_type_body");
            var protected_type_declarative_item = new NonTerminal("protected_type_declarative_item");
            var protected_type_declarative_part = new NonTerminal("protected_type_declarative_part");
            var protected_type_body_declarative_item = new NonTerminal("protected_type_body_declarative_item");
            var protected_type_body_declarative_part = new NonTerminal("protected_type_body_declarative_part");
            var subtype_declaration = new NonTerminal("subtype_declaration");
            var subtype_indication = new NonTerminal("subtype_indication");
            var resolution_indication = new NonTerminal("resolution_indication");

            // other declarations
            var declarative_item = new NonTerminal("declarative_item");
            var constant_declaration = new NonTerminal("constant_declaration");
            var signal_declaration = new NonTerminal("signal_declaration");
            var signal_kind = new NonTerminal("signal_kind");
            var variable_declaration = new NonTerminal("variable_declaration");
            var file_declaration = new NonTerminal("file_declaration");
            var file_open_information = new NonTerminal("file_open_information");
            var default_value_assignment = new NonTerminal(s_default_value_assignment);
            var alias_declaration = new NonTerminal("alias_declaration");
            var alias_designator = new NonTerminal("alias_designator");
            var component_declaration = new NonTerminal("component_declaration");
            var attribute_declaration = new NonTerminal("attribute_declaration");
            var attribute_specification = new NonTerminal("attribute_specification");
            var entity_specification = new NonTerminal("entity_specification");
            var entity_name_list = new NonTerminal("entity_name_list");
            var entity_designator_list = new NonTerminal("entity_designator_list");
            var entity_designator = new NonTerminal("entity_designator");
            var entity_tag = new NonTerminal("entity_tag");
            var entity_class = new NonTerminal("entity_class");
            var configuration_specification = new NonTerminal("configuration_specification");
            var component_specification = new NonTerminal("component_specification");
            var instantiation_list = new NonTerminal("instantiation_list");
            var binding_indication = new NonTerminal("binding_indication");
            var entity_aspect = new NonTerminal("entity_aspect");
            var disconnection_specification = new NonTerminal("disconnection_specification");
            var guarded_signal_specification = new NonTerminal("guarded_signal_specification");
            var signal_list = new NonTerminal("signal_list");
            var group_template_declaration = new NonTerminal("group_template_declaration");
            var entity_class_entry = new NonTerminal("entity_class_entry");
            var entity_class_entry_list = new NonTerminal("entity_class_entry_list");
            var group_declaration = new NonTerminal("group_declaration");
            var use_clause = new NonTerminal("use_clause");
            var library_clause = new NonTerminal("library_clause");
            var context_reference = new NonTerminal("context_reference");

            // subprograms
            var designator = new NonTerminal("designator");
            var function_specification = new NonTerminal("function_specification");
            var procedure_specification = new NonTerminal("procedure_specification");
            var subprogram_header = new NonTerminal("subprogram_header");
            var formal_parameter_part = new NonTerminal("formal_parameter_part");
            var formal_parameter_list = new NonTerminal("formal_parameter_list");
            var subprogram_declaration = new NonTerminal("subprogram_declaration");
            var subprogram_body = new NonTerminal("subprogram_body");
            var subprogram_kind = new NonTerminal("subprogram_kind");
            var subprogram_declarative_part = new NonTerminal("subprogram_declarative_part");
            var subprogram_instantiation_declaration = new NonTerminal("subprogram_instantiation_declaration");
            var function_instantiation_declaration = new NonTerminal("function_instantiation_declaration");
            var procedure_instantiation_declaration = new NonTerminal("procedure_instantiation_declaration");

            // interfaces
            var generic_clause = new NonTerminal("generic_clause");
            var port_clause = new NonTerminal("port_clause");
            var generic_list = new NonTerminal("generic_list");
            var port_list = new NonTerminal("port_list");
            var interface_element = new NonTerminal("interface_element");
            var mode = new NonTerminal("mode");
            var interface_default_declaration = new NonTerminal("interface_default_declaration");
            var interface_signal_declaration = new NonTerminal("interface_signal_declaration");
            var interface_variable_declaration = new NonTerminal("interface_variable_declaration");
            var interface_constant_declaration = new NonTerminal("interface_constant_declaration");
            var interface_file_declaration = new NonTerminal("interface_file_declaration");
            var interface_incomplete_type_declaration = new NonTerminal("interface_incomplete_type_declaration");
            var interface_subprogram_declaration = new NonTerminal("interface_subprogram_declaration");
            var interface_function_specification = new NonTerminal("interface_function_specification");
            var interface_procedure_specification = new NonTerminal("interface_procedure_specification");
            var interface_subprogram_default = new NonTerminal("interface_subprogram_default");
            var interface_package_declaration = new NonTerminal("interface_package_declaration");
            var interface_package_generic_map_aspect = new NonTerminal("interface_package_generic_map_aspect");

            // design units
            var design_file = new NonTerminal("design_file");
            var design_unit = new NonTerminal("design_unit");
            var library_unit = new NonTerminal("library_unit");
            var context_clause = new NonTerminal("context_clause");
            var context_item = new NonTerminal("context_item");
            var context_declaration = new NonTerminal("context_declaration");
            var entity_declaration = new NonTerminal("entity_declaration");
            var entity_header = new NonTerminal("entity_header");
            var entity_declarative_part = new NonTerminal("entity_declarative_part");
            var entity_statement_part = new NonTerminal("entity_statement_part");
            var entity_statement = new NonTerminal("entity_statement");
            var entity_statements = new NonTerminal("entity_statements");
            var architecture_body = new NonTerminal("architecture_body");
            var block_declarative_part = new NonTerminal("block_declarative_part");
            var architecture_statement_part = new NonTerminal("architecture_statement_part");
            var package_declaration = new NonTerminal("package_declaration");
            var package_header = new NonTerminal("package_header");
            var package_declarative_part = new NonTerminal("package_declarative_part");
            var package_body = new NonTerminal("package_body");
            var package_body_declarative_part = new NonTerminal("package_body_declarative_part");
            var package_instantiation_declaration = new NonTerminal("package_instantiation_declaration");
            var configuration_declaration = new NonTerminal("configuration_declaration");
            var configuration_declarative_part = new NonTerminal("configuration_declarative_part");
            var configuration_declarative_item = new NonTerminal("configuration_declarative_item");
            var block_configuration = new NonTerminal("block_configuration");
            var block_specification = new NonTerminal("block_specification");
            var configuration_use_clauses = new NonTerminal("configuration_use_clauses");
            var configuration_item = new NonTerminal("configuration_item");
            var configuration_items = new NonTerminal("configuration_items");
            var component_configuration = new NonTerminal("component_configuration");
            var binding_part = new NonTerminal("binding_part");

            // concurrent statements
            var concurrent_statement = new NonTerminal("concurrent_statement");
            var process_statement = new NonTerminal("process_statement");
            var process_sensitivity_part = new NonTerminal("process_sensitivity_part");
            var process_sensitivity_list = new NonTerminal("process_sensitivity_list");
            var process_declarative_part = new NonTerminal("process_declarative_part");
            var block_statement = new NonTerminal("block_statement");
            var guard_part = new NonTerminal("guard_part");
            var guard_condition = new NonTerminal("guard_condition");
            var block_header = new NonTerminal("block_header");
            var block_generic_part = new NonTerminal("block_generic_part");
            var block_port_part = new NonTerminal("block_port_part");
            var block_statement_part = new NonTerminal("block_statement_part");
            var component_instantiation_statement = new NonTerminal("component_instantiation_statement");
            var instantiated_unit = new NonTerminal("instantiated_unit");
            // A second non-terminal with the same name, for units named with a keyword; only those
            // may stand without a map aspect ("u1 : c;" is read as a procedure call).
            var instantiated_unit_keyword = new NonTerminal("instantiated_unit");
            var concurrent_procedure_call_statement = new NonTerminal("concurrent_procedure_call_statement");
            var passive_concurrent_procedure_call_statement = new NonTerminal("passive_concurrent_procedure_call_statement");
            var concurrent_assertion_statement = new NonTerminal("concurrent_assertion_statement");
            var concurrent_simple_signal_assignment = new NonTerminal("concurrent_simple_signal_assignment");
            var concurrent_conditional_signal_assignment = new NonTerminal("concurrent_conditional_signal_assignment");
            var concurrent_selected_signal_assignment = new NonTerminal("concurrent_selected_signal_assignment");
            var generate_statement = new NonTerminal("generate_statement");
            var for_generate_statement = new NonTerminal("for_generate_statement");
            var if_generate_statement = new NonTerminal("if_generate_statement");
            var if_generate_statement_if_body = new NonTerminal("if_generate_statement_if_body");
            var if_generate_statement_elsif_body = new NonTerminal("if_generate_statement_elsif_body");
            var if_generate_statement_elsif_bodies = new NonTerminal("if_generate_statement_elsif_bodies");
            var if_generate_statement_else_body = new NonTerminal("if_generate_statement_else_body");
            var case_generate_statement = new NonTerminal("case_generate_statement");
            var case_generate_alternative = new NonTerminal("case_generate_alternative");
            var case_generate_alternatives = new NonTerminal("case_generate_alternatives");
            var generate_statement_body = new NonTerminal("generate_statement_body");
            var generate_statement_part = new NonTerminal("generate_statement_part");

            // sequential statements
            var sequential_statement = new NonTerminal("sequential_statement");
            var sequence_of_statements = new NonTerminal("sequence_of_statements");
            var wait_statement = new NonTerminal("wait_statement");
            var sensitivity_clause = new NonTerminal("sensitivity_clause");
            var condition_clause = new NonTerminal("condition_clause");
            var timeout_clause = new NonTerminal("timeout_clause");
            var assertion = new NonTerminal("assertion");
            var report_clause = new NonTerminal("report_clause");
            var severity_clause = new NonTerminal("severity_clause");
            var assertion_statement = new NonTerminal("assertion_statement");
            var report_statement = new NonTerminal("report_statement");
            var target = new NonTerminal("target");
            var delay_mechanism = new NonTerminal("delay_mechanism");
            var waveform = new NonTerminal("waveform");
            var waveform_element = new NonTerminal("waveform_element");
            var waveform_element_list = new NonTerminal("waveform_element_list");
            var conditional_waveforms = new NonTerminal("conditional_waveforms");
            var selected_waveform = new NonTerminal("selected_waveform");
            var selected_waveforms = new NonTerminal("selected_waveforms");
            var conditional_expressions = new NonTerminal("conditional_expressions");
            var selected_expression = new NonTerminal("selected_expression");
            var selected_expressions = new NonTerminal("selected_expressions");
            var force_mode = new NonTerminal("force_mode");
            var simple_waveform_assignment = new NonTerminal("simple_waveform_assignment");
            var conditional_waveform_assignment = new NonTerminal("conditional_waveform_assignment");
            var selected_waveform_assignment = new NonTerminal("selected_waveform_assignment");
            var simple_force_assignment = new NonTerminal("simple_force_assignment");
            var conditional_force_assignment = new NonTerminal("conditional_force_assignment");
            var simple_release_assignment = new NonTerminal("simple_release_assignment");
            var variable_assignment_statement = new NonTerminal("variable_assignment_statement");
            var simple_variable_assignment = new NonTerminal("simple_variable_assignment");
            var conditional_variable_assignment = new NonTerminal("conditional_variable_assignment");
            var selected_variable_assignment = new NonTerminal("selected_variable_assignment");
            var procedure_call = new NonTerminal("procedure_call");
            var procedure_call_statement = new NonTerminal("procedure_call_statement");
            var if_statement = new NonTerminal("if_statement");
            var if_main = new NonTerminal("if_main");
            var if_elsif = new NonTerminal("if_elsif");
            var if_elsif_list = new NonTerminal("if_elsif_list");
            var if_else = new NonTerminal("if_else");
            var if_end = new NonTerminal("if_end");
            var case_statement = new NonTerminal("case_statement");
            var case_statement_alternative = new NonTerminal("case_statement_alternative");
            var case_statement_alternatives = new NonTerminal("case_statement_alternatives");
            var case_end = new NonTerminal("case_end");
            var loop_statement = new NonTerminal("loop_statement");
            var iteration_scheme = new NonTerminal("iteration_scheme");
            var parameter_specification = new NonTerminal("parameter_specification");
            var loop_end = new NonTerminal("loop_end");
            var when_condition = new NonTerminal("when_condition");
            var next_statement = new NonTerminal("next_statement");
            var exit_statement = new NonTerminal("exit_statement");
            var return_statement = new NonTerminal("return_statement");
            var null_statement = new NonTerminal("null_statement");

            #endregion

            #region Names and literals

            // Either kind of identifier sits below one identifier node, so code that reads a name
            // finds a single child, basic or extended.
            identifier.Rule = basic_identifier | extended_identifier;
            // The commas stay in the list: "a, b, c" gives identifier_list with the five children
            // a, comma, b, comma, c.
            MakeDelimitedList(identifier_list, comma, identifier);
            // A statement label: "lbl :". It is a sibling placed right before the labelled
            // statement, except for generate statements, which hold their label.
            label_colon.Rule = identifier + colon;

            // A name is built left to right. Dots make a selected_name whose prefix is again a
            // name; parentheses and attributes follow as a flat "nameHint+" list, which
            // VhdlErrorHandler skips when it looks for the target of an assignment.
            name.Rule = identifier
                      | identifier + nameHint_plus
                      | selected_name
                      | selected_name + nameHint_plus
                      | external_name;
            // Left recursion through name nests the prefixes: "a.b.c" gives
            // selected_name(name(selected_name(name(a) . b)) . c). The other three alternatives
            // accept "work.pkg.all", a character literal such as pkg.'x' and an operator such as
            // pkg."+".
            selected_name.Rule = name + dot + identifier
                               | name + dot + kAll
                               | name + dot + character_literal
                               | name + dot + operator_symbol;
            // Used by use clauses and context references. "use ieee.std_logic_1164.all,
            // work.p.all;" gives two selected_name children with a comma token between them.
            MakeDelimitedList(selected_name_list, comma, selected_name);
            // name_list serves sensitivity lists, signatures, signal lists and wait statements,
            // and keeps its commas too.
            MakeDelimitedList(name_list, comma, name);
            // At least one suffix is required, and the list stays flat. After the identifier,
            // "f(x)(y)'length" gives nameHint+ with three children: nameHint, nameHint and the
            // attributedIdentifier token.
            MakePlusRule(nameHint_plus, name_suffix);
            name_suffix.Rule = nameHint | attributedIdentifier;
            // Because name_suffix is transient, it never appears in the tree; its single child
            // takes its place directly in nameHint+.
            MarkTransient(name_suffix);
            // ( ... ) after a name: index, slice, call arguments, a conversion or, for an
            // instantiated entity, the architecture.
            nameHint.Rule = lpar + association_list + rpar;

            // VHDL-2008 external names: << signal .tb.dut.s : std_logic >>
            external_name.Rule = ToTerm("<<") + external_class + external_pathname + colon + subtype_indication + ToTerm(">>");
            // The class keyword is the direct child right after "<<" and tells whether the path
            // names a signal, a constant or a variable.
            external_class.Rule = kSignal | kConstant | kVariable;
            // There are four path forms: relative "dut.s", absolute ".tb.dut.s", package
            // "@lib.pkg.c" and upward "^.^.s".
            external_pathname.Rule = partial_pathname
                                   | dot + partial_pathname
                                   | ToTerm("@") + partial_pathname
                                   | parent_path + partial_pathname;
            // Each "^." climbs one level. Left recursion makes "^.^." one parent_path nested
            // inside another.
            parent_path.Rule = ToTerm("^") + dot | parent_path + ToTerm("^") + dot;
            // Also left recursive: "tb.dut.s" gives partial_pathname(partial_pathname(tb . dut) .
            // s), with the dots kept as tokens.
            partial_pathname.Rule = pathname_element | partial_pathname + dot + pathname_element;
            // An element may carry one index expression, for a for-generate instance on the path,
            // as in ".tb.gen(3).u.s".
            pathname_element.Rule = identifier | identifier + lpar + expression + rpar;

            // Operator designators are written as strings, e.g. function "+" or pkg."and". Any
            // string literal is accepted here, and its text is not checked by the grammar.
            operator_symbol.Rule = string_literal;
            // The four forms are [], [t1, t2], [return t] and [t1, t2 return t]. They follow alias
            // targets, attribute designators and subprogram instantiations.
            signature.Rule = lbracket + rbracket
                           | lbracket + name_list + rbracket
                           | lbracket + kReturn + name + rbracket
                           | lbracket + name_list + kReturn + name + rbracket;

            // "null" counts as a literal, so it may stand wherever an expression may, as in p :=
            // null.
            literal.Rule = abstract_literal | physical_literal | character_literal | string_literal | bit_string_literal | kNull;
            abstract_literal.Rule = decimal_literal | based_literal;
            // A number followed by a unit name, e.g. "10 ns" or "2.5 us". The unit is a full name,
            // so a selected unit also fits.
            physical_literal.Rule = abstract_literal + name;
            // Enumeration values may be identifiers or characters, as in (idle, run) or ('0', '1',
            // 'Z').
            enumeration_literal.Rule = identifier | character_literal;
            MakeDelimitedList(enumeration_literal_list, comma, enumeration_literal);

            #endregion

            #region Expressions

            // The levels follow VHDL precedence. VhdlExpressionEvaluator reads term and factor
            // by child count, and reads simple_expression as an optional sign, a term and an
            // "add_term+" list.
            expression.Rule = relation
                            | expression + logical_operator + relation
                            | ToTerm("??") + primary;
            // condition adds a single node above the expression: "if a = b then" gives condition,
            // then expression, then relation.
            condition.Rule = expression;
            // A relation holds at most one relational operator, so "a < b < c" does not parse
            // unless one side is parenthesized. Logical operators chain through the left-recursive
            // expression rule, so "a and b and c" groups as (a and b) and c.
            relation.Rule = shift_expression | shift_expression + relational_operator + shift_expression;
            // Only one shift operator per level is allowed, so "a sll 1 sll 2" does not parse
            // without parentheses.
            shift_expression.Rule = simple_expression | simple_expression + shift_operator + simple_expression;
            // Worked example: "-a + b - c" gives simple_expression with the children sign(-),
            // term(a) and add_term+. That list holds add_term(+ b) and add_term(- c), so the sign
            // sits beside the first term and not above the whole sum.
            simple_expression.Rule = term
                                   | sign + term
                                   | term + add_term_plus
                                   | sign + term + add_term_plus;
            // As a flat list, n further terms give exactly n add_term children.
            MakePlusRule(add_term_plus, add_term);
            // Each add_term has exactly two children: the adding_operator node and the term it
            // applies to.
            add_term.Rule = adding_operator + term;
            // Left recursion groups from the left: "a * b / c" gives term(term(term(a) * b) / c),
            // so a term has either one child or three.
            term.Rule = factor | term + multiplying_operator + factor;
            // A factor has one child (a primary), two (abs, not, or a VHDL-2008 unary logical
            // operator as in "and v") or three (a ** b). Both sides of ** are primaries, so "a **
            // b ** c" does not parse.
            factor.Rule = primary
                        | primary + tok_pow + primary
                        | tok_abs + primary
                        | kNot + primary
                        | logical_operator + primary;
            // There is no rule for a parenthesized expression: "(a + b)" parses as an aggregate
            // with one element. A function call f(x) parses as a name with a nameHint.
            primary.Rule = name | literal | aggregate | qualified_expression | allocator;

            tok_pow.Rule = ToTerm("**");
            tok_abs.Rule = ToTerm("abs");
            // "+" and "-" are the same terms as in adding_operator, since ToTerm keeps one term
            // per text. At the start of a simple expression the parser takes them as a sign, and
            // after a term as an adding operator.
            sign.Rule = ToTerm("+") | "-";
            logical_operator.Rule = ToTerm("and") | "or" | "nand" | "nor" | "xor" | "xnor";
            // Holds the VHDL-93 operators plus the VHDL-2008 matching operators ?= ?/= ?< ?<= ?>
            // ?>=. Less-or-equal is the sigAssign term.
            relational_operator.Rule = ToTerm("=") | "/=" | "<" | sigAssign | ">" | ">=" | "?=" | "?/=" | "?<" | "?<=" | "?>" | "?>=";
            shift_operator.Rule = ToTerm("sll") | "srl" | "sla" | "sra" | "rol" | "ror";
            // "&" has the same rank as + and -: "a & b + c" gives term a followed by add_term(& b)
            // and add_term(+ c).
            adding_operator.Rule = ToTerm("+") | "-" | "&";
            // mod and rem are words but rank with * and /, so "a mod b * c" groups as (a mod b) *
            // c.
            multiplying_operator.Rule = ToTerm("*") | "/" | "mod" | "rem";

            // A parenthesized expression is an aggregate with one element.
            aggregate.Rule = lpar + element_association_list + rpar;
            // Element associations keep their commas: "(a, b)" gives element_association_list with
            // a, comma, b between the parenthesis tokens.
            MakeDelimitedList(element_association_list, comma, element_association);
            // An association is positional or named, as in (x, y) or (0 | 2 => '1', others =>
            // '0'). A named one has choices, the "=>" token and the expression as its children.
            element_association.Rule = expression | choices + association + expression;
            // Choices keep their "|" separators: "0 | 2" gives choice, bar, choice.
            MakeDelimitedList(choices, bar, choice);
            // A choice is a value, a range such as 0 to 3, or others. A type name used as a choice
            // arrives as a simple_expression, because a name is a primary.
            choice.Rule = simple_expression | simple_range | kOthers;
            // "t'(a, b)" gives the type name, the attr token for the tick, and an aggregate. A
            // single value is parenthesized too, as in t'(x).
            qualified_expression.Rule = name + attr + aggregate;
            // An index constraint is part of the name; a range constraint is not allowed here, as
            // operators after it would be ambiguous.
            allocator.Rule = kNew + name | kNew + qualified_expression;

            // A range always has three children: the left expression, the direction keyword and
            // the right expression, as in 7 downto 0.
            simple_range.Rule = simple_expression + kTo + simple_expression | simple_expression + kDownto + simple_expression;
            // Either "range 0 to 7" or "range" followed by a name.
            range_constraint.Rule = kRange + simple_range | kRange + name;
            // A discrete range is a literal range (0 to 3), a type name (bit) or a type name with
            // a constraint (integer range 0 to 3).
            discrete_range.Rule = simple_range | name | name + range_constraint;
            MakeDelimitedList(discrete_range_list, comma, discrete_range);

            // Associations keep their commas: "(a => x, b => y)" gives association_element, comma,
            // association_element.
            MakeDelimitedList(association_list, comma, association_element);
            // A named association has the formal name as a direct child, before "=>".
            association_element.Rule = actual_part | name + association + actual_part;
            // simple_range and name + range_constraint let a slice such as s(7 downto 0) parse,
            // with the range inside the association list of the nameHint. open and the VHDL-2008
            // "inertial expr" are port actuals.
            actual_part.Rule = expression | simple_range | name + range_constraint | kOpen | kInertial + expression;
            // Each map aspect spells out "generic map" or "port map" as two keyword children,
            // followed by the parenthesis tokens and the association list.
            generic_map_aspect.Rule = kGeneric + kMap + lpar + association_list + rpar;
            port_map_aspect.Rule = kPort + kMap + lpar + association_list + rpar;

            #endregion

            #region Types and subtypes

            // Full and incomplete declarations share one type_declaration node above them.
            type_declaration.Rule = full_type_declaration | incomplete_type_declaration;
            // type t is <definition>; the type name is the second child.
            full_type_declaration.Rule = kType + identifier + kIs + type_definition + semi;
            // "type node;" declares a type before its definition, so that an access type can refer
            // to a record that is defined afterwards.
            incomplete_type_declaration.Rule = kType + identifier + semi;
            // A bare range constraint defines an integer or floating type: "type t is range 0 to
            // 9;". If units follow the range, the physical form applies instead.
            type_definition.Rule = enumeration_type_definition
                                 | range_constraint
                                 | physical_type_definition
                                 | composite_type_definition
                                 | access_type_definition
                                 | file_type_definition
                                 | protected_type_definition;
            // "(idle, run, stop)": the literal list keeps its commas.
            enumeration_type_definition.Rule = lpar + enumeration_literal_list + rpar;
            // Example: "type time is range 0 to 1000 units fs; ps = 1000 fs; end units;", where a
            // name may follow the closing "units".
            physical_type_definition.Rule = range_constraint + kUnits + primary_unit_declaration + secondary_unit_declarations + kEnd + kUnits + identifier.Q();
            primary_unit_declaration.Rule = identifier + semi;
            // A secondary unit is a name, "=", a physical literal and ";", as in ps = 1000 fs;.
            secondary_unit_declaration.Rule = identifier + ToTerm("=") + physical_literal + semi;
            // There may be no secondary units, in which case the list node has no children.
            MakeStarList(secondary_unit_declarations, secondary_unit_declaration);
            composite_type_definition.Rule = unbounded_array_definition | constrained_array_definition | record_type_definition;
            // An unbounded array is written "array (natural range <>) of bit", while the
            // constrained form below is "array (0 to 7) of bit". The node name tells the two
            // apart.
            unbounded_array_definition.Rule = kArray + lpar + index_subtype_definition_list + rpar + kOf + element_subtype_indication;
            // Index type, "range" and the box, as in natural range <>.
            index_subtype_definition.Rule = name + kRange + box;
            MakeDelimitedList(index_subtype_definition_list, comma, index_subtype_definition);
            // The index ranges come from index_constraint, and the element type follows "of".
            constrained_array_definition.Rule = kArray + index_constraint + kOf + element_subtype_indication;
            // Several ranges give a multi-dimensional array: (0 to 3, 0 to 7).
            index_constraint.Rule = lpar + discrete_range_list + rpar;
            element_subtype_indication.Rule = subtype_indication;
            // A record needs at least one element, and "end record" may repeat the type name.
            record_type_definition.Rule = kRecord + element_declarations + kEnd + kRecord + identifier.Q();
            MakePlusRule(element_declarations, element_declaration);
            // "a, b : bit;": the identifier_list keeps its commas, and each element ends with its
            // own semicolon token.
            element_declaration.Rule = identifier_list + colon + element_subtype_definition + semi;
            element_subtype_definition.Rule = subtype_indication;
            // access integer: the designated subtype follows the keyword.
            access_type_definition.Rule = kAccess + subtype_indication;
            // file of string: the name after "of" is the type of the file's elements.
            file_type_definition.Rule = kFile + kOf + name;
            // The declaration and the body both go through type_definition. The body is told apart
            // by the "body" keyword right after "protected".
            protected_type_definition.Rule = protected_type_declaration | protected_type_body;
            protected_type_declaration.Rule = kProtected + protected_type_declarative_part + kEnd + kProtected + identifier.Q();
            protected_type_body.Rule = kProtected + kBody + protected_type_body_declarative_part + kEnd + kProtected + kBody + identifier.Q();
            // A protected type declaration may list only subprograms, subprogram instantiations,
            // attribute specifications and use clauses, while its body accepts any
            // declarative_item.
            protected_type_declarative_item.Rule = subprogram_declaration | subprogram_instantiation_declaration | attribute_specification | use_clause;
            MakeStarList(protected_type_declarative_part, protected_type_declarative_item);
            protected_type_body_declarative_item.Rule = declarative_item;
            MakeStarList(protected_type_body_declarative_part, protected_type_body_declarative_item);

            // subtype byte is std_logic_vector(7 downto 0); the index constraint lies inside the
            // name.
            subtype_declaration.Rule = kSubtype + identifier + kIs + subtype_indication + semi;
            // An index constraint is part of the type mark's name, e.g. std_logic_vector(7 downto 0).
            subtype_indication.Rule = name
                                    | name + range_constraint
                                    | resolution_indication + name
                                    | resolution_indication + name + range_constraint;
            // A resolution function name, or the parenthesized VHDL-2008 element form, as in
            // "(resolved) std_ulogic_vector". The parentheses may nest, as in ((r)).
            resolution_indication.Rule = name | lpar + resolution_indication + rpar;

            #endregion

            #region Declarations

            // Each item of a declarative part sits in its own declarative_item node.
            declarative_item.Rule = type_declaration
                                  | subtype_declaration
                                  | constant_declaration
                                  | signal_declaration
                                  | variable_declaration
                                  | file_declaration
                                  | alias_declaration
                                  | component_declaration
                                  | attribute_declaration
                                  | attribute_specification
                                  | configuration_specification
                                  | disconnection_specification
                                  | use_clause
                                  | group_template_declaration
                                  | group_declaration
                                  | subprogram_declaration
                                  | subprogram_body
                                  | subprogram_instantiation_declaration
                                  | package_declaration
                                  | package_body
                                  | package_instantiation_declaration;

            // The default is optional, which also covers a deferred constant in a package:
            // "constant c : integer;".
            constant_declaration.Rule = kConstant + identifier_list + colon + subtype_indication + default_value_assignment.Q() + semi;
            // "signal s : bit register := '0';": the kind and the default are both optional and
            // come in this order.
            signal_declaration.Rule = kSignal + identifier_list + colon + subtype_indication + signal_kind.Q() + default_value_assignment.Q() + semi;
            // "register" is created here with ToTerm and is reserved like every other keyword.
            signal_kind.Rule = ToTerm("register") | kBus;
            // The shared form adds "shared" as a first child before "variable".
            variable_declaration.Rule = kVariable + identifier_list + colon + subtype_indication + default_value_assignment.Q() + semi
                                      | kShared + kVariable + identifier_list + colon + subtype_indication + default_value_assignment.Q() + semi;
            // The open information is optional: "file f : text;" is valid.
            file_declaration.Rule = kFile + identifier_list + colon + subtype_indication + file_open_information.Q() + semi;
            // VHDL-87 writes "is in name", VHDL-93 "open kind is name".
            file_open_information.Rule = kIs + expression | kIs + mode + expression | kOpen + expression + kIs + expression;
            // ":= expression"; VhdlExpressionEvaluator starts folding at this node.
            default_value_assignment.Rule = varAssign + expression;

            alias_declaration.Rule = kAlias + alias_designator + kIs + name + signature.Q() + semi
                                   | kAlias + alias_designator + colon + subtype_indication + kIs + name + signature.Q() + semi;
            // An alias may name an object, a character literal or an operator, e.g. alias "+" is
            // pkg."+" [bit, bit return bit];.
            alias_designator.Rule = identifier | character_literal | operator_symbol;

            // Example: "component c is generic (...); port (...); end component c;". Here "is",
            // both clauses and the closing name are optional.
            component_declaration.Rule = kComponent + identifier + kIs.Q() + generic_clause.Q() + port_clause.Q() + kEnd + kComponent + identifier.Q() + semi;

            // "range" and "subtype" can be declared as attribute names (predefined attributes).
            attribute_declaration.Rule = kAttribute + identifier + colon + name + semi
                                       | kAttribute + kRange + colon + name + semi
                                       | kAttribute + kSubtype + colon + name + semi;
            // attribute a of s : signal is 3; the value is any expression.
            attribute_specification.Rule = kAttribute + identifier + kOf + entity_specification + kIs + expression + semi;
            entity_specification.Rule = entity_name_list + colon + entity_class;
            // The entity list may be named items or the words others or all.
            entity_name_list.Rule = entity_designator_list | kOthers | kAll;
            MakeDelimitedList(entity_designator_list, comma, entity_designator);
            // A designator may carry a signature to pick one overload: attribute a of f [bit
            // return bit] : function is 1;.
            entity_designator.Rule = entity_tag + signature.Q();
            entity_tag.Rule = identifier | character_literal | operator_symbol;
            // label, literal, property and sequence are created inline with ToTerm, while the
            // other classes reuse the kX terms.
            entity_class.Rule = kEntity | kArchitecture | kConfiguration | kProcedure | kFunction | kPackage | kType | kSubtype
                              | kConstant | kSignal | kVariable | kComponent | ToTerm("label") | ToTerm("literal") | kUnits
                              | kGroup | kFile | ToTerm("property") | ToTerm("sequence");

            // Example: "for u1 : comp use entity work.e(rtl);", where the architecture sits in the
            // nameHint of the entity name.
            configuration_specification.Rule = kFor + component_specification + binding_indication + semi;
            component_specification.Rule = instantiation_list + colon + name;
            // The instance labels keep their commas; others and all stand alone.
            instantiation_list.Rule = identifier_list | kOthers | kAll;
            // At least one part is required: a use clause with optional maps, a generic map with
            // an optional port map, or a port map alone.
            binding_indication.Rule = kUse + entity_aspect + generic_map_aspect.Q() + port_map_aspect.Q()
                                    | generic_map_aspect + port_map_aspect.Q()
                                    | port_map_aspect;
            // entity work.e(rtl), configuration work.cfg, or open.
            entity_aspect.Rule = kEntity + name | kConfiguration + name | kOpen;

            // disconnect s : bit after 5 ns;.
            disconnection_specification.Rule = kDisconnect + guarded_signal_specification + kAfter + expression + semi;
            guarded_signal_specification.Rule = signal_list + colon + name;
            // Named signals, or the words others or all.
            signal_list.Rule = name_list | kOthers | kAll;

            // group g is (signal, signal <>);.
            group_template_declaration.Rule = kGroup + identifier + kIs + lpar + entity_class_entry_list + rpar + semi;
            // Any entry may be followed by "<>".
            entity_class_entry.Rule = entity_class + box.Q();
            MakeDelimitedList(entity_class_entry_list, comma, entity_class_entry);
            // The constituent list "( a, b )" is read as part of the template name.
            group_declaration.Rule = kGroup + identifier + colon + name + semi;

            // The terminating semicolon is a child of use_clause itself.
            use_clause.Rule = kUse + selected_name_list + semi;
            // library ieee, work; the names keep their commas.
            library_clause.Rule = kLibrary + identifier_list + semi;
            // The VHDL-2008 "context lib.ctx;" reference.
            context_reference.Rule = kContext + selected_name_list + semi;

            #endregion

            #region Subprograms

            // A designator is a name, or an operator given as a string: function "+" (...).
            designator.Rule = identifier | operator_symbol;
            // There are three alternatives, for no prefix, pure and impure. The function keyword
            // is therefore the first or the second child.
            function_specification.Rule = kFunction + designator + subprogram_header.Q() + formal_parameter_part.Q() + kReturn + name
                                        | kPure + kFunction + designator + subprogram_header.Q() + formal_parameter_part.Q() + kReturn + name
                                        | kImpure + kFunction + designator + subprogram_header.Q() + formal_parameter_part.Q() + kReturn + name;
            // procedure p (a : in bit): the generic header and the parameter list are both
            // optional.
            procedure_specification.Rule = kProcedure + designator + subprogram_header.Q() + formal_parameter_part.Q();
            // VHDL-2008 generic subprograms: "function f generic (type t) parameter (x : t) return
            // t". A generic map may follow the generic list directly.
            subprogram_header.Rule = kGeneric + lpar + generic_list + rpar + generic_map_aspect.Q();
            // The list may be introduced by the VHDL-2008 word "parameter"; both forms keep the
            // parenthesis tokens.
            formal_parameter_part.Rule = lpar + formal_parameter_list + rpar | kParameter + lpar + formal_parameter_list + rpar;
            // Parameters are separated by semicolons that stay in the tree: (a : in bit; b : out
            // bit) gives interface_element, semi, interface_element.
            MakeDelimitedList(formal_parameter_list, semi, interface_element);

            // A declaration is the specification plus ";" and has no "is".
            subprogram_declaration.Rule = function_specification + semi | procedure_specification + semi;
            // A body repeats the specification, then "is", declarations, "begin", statements and
            // "end". The kind and the name may follow, as in "end function f;".
            subprogram_body.Rule = function_specification + kIs + subprogram_declarative_part + kBegin + sequence_of_statements + kEnd + subprogram_kind.Q() + designator.Q() + semi
                                 | procedure_specification + kIs + subprogram_declarative_part + kBegin + sequence_of_statements + kEnd + subprogram_kind.Q() + designator.Q() + semi;
            // The optional kind keyword after "end".
            subprogram_kind.Rule = kFunction | kProcedure;
            // Local declarations may be empty, and each sits in its own declarative_item.
            MakeStarList(subprogram_declarative_part, declarative_item);

            // "procedure p is new ..." shares its start with a procedure body, so the procedure
            // form keeps a procedure_specification node.
            subprogram_instantiation_declaration.Rule = function_instantiation_declaration | procedure_instantiation_declaration;
            // function f is new g generic map (t => bit);.
            function_instantiation_declaration.Rule = kFunction + designator + kIs + kNew + name + signature.Q() + generic_map_aspect.Q() + semi;
            // For example: procedure p is new g generic map (t => bit);.
            procedure_instantiation_declaration.Rule = procedure_specification + kIs + kNew + name + signature.Q() + generic_map_aspect.Q() + semi;

            #endregion

            #region Interfaces

            // The clause ends with its own ";" after ")": generic (n : natural);.
            generic_clause.Rule = kGeneric + lpar + generic_list + rpar + semi;
            port_clause.Rule = kPort + lpar + port_list + rpar + semi;
            // Elements are separated by semicolons; the last one has none, since the ";" after ")"
            // belongs to the clause. For example, "generic (n : natural; w : natural);" gives
            // interface_element, semi, interface_element.
            MakeDelimitedList(generic_list, semi, interface_element);
            // port (a : in bit; b : out bit); this works the same way as the generic list.
            MakeDelimitedList(port_list, semi, interface_element);

            // Eight interface kinds, told apart by their leading keyword. The default kind has
            // none: "clk : in std_logic".
            interface_element.Rule = interface_default_declaration
                                   | interface_signal_declaration
                                   | interface_variable_declaration
                                   | interface_constant_declaration
                                   | interface_file_declaration
                                   | interface_incomplete_type_declaration
                                   | interface_subprogram_declaration
                                   | interface_package_declaration;
            // inout, buffer and linkage are created inline with ToTerm.
            mode.Rule = kIn | kOut | ToTerm("inout") | ToTerm("buffer") | ToTerm("linkage");
            // "clk : in std_logic := '0'": the mode, "bus" and the default are all optional.
            interface_default_declaration.Rule = identifier_list + colon + mode.Q() + subtype_indication + kBus.Q() + default_value_assignment.Q();
            // The same shape as the default kind, with "signal" as the first child.
            interface_signal_declaration.Rule = kSignal + identifier_list + colon + mode.Q() + subtype_indication + kBus.Q() + default_value_assignment.Q();
            // Variables take no "bus" in this rule.
            interface_variable_declaration.Rule = kVariable + identifier_list + colon + mode.Q() + subtype_indication + default_value_assignment.Q();
            // constant n : natural := 8; the mode is optional here as well.
            interface_constant_declaration.Rule = kConstant + identifier_list + colon + mode.Q() + subtype_indication + default_value_assignment.Q();
            // A file interface has neither a mode nor a default.
            interface_file_declaration.Rule = kFile + identifier_list + colon + subtype_indication;
            // VHDL-2008 generic type: "type t".
            interface_incomplete_type_declaration.Rule = kType + identifier;
            // A generic subprogram, optionally followed by its default.
            interface_subprogram_declaration.Rule = interface_function_specification + interface_subprogram_default.Q()
                                                  | interface_procedure_specification + interface_subprogram_default.Q();
            // Unlike function_specification, there is no generic header here.
            interface_function_specification.Rule = kFunction + designator + formal_parameter_part.Q() + kReturn + name
                                                  | kPure + kFunction + designator + formal_parameter_part.Q() + kReturn + name
                                                  | kImpure + kFunction + designator + formal_parameter_part.Q() + kReturn + name;
            interface_procedure_specification.Rule = kProcedure + designator + formal_parameter_part.Q();
            // "is name" gives a named default, and "is <>" picks a visible subprogram of the same
            // profile.
            interface_subprogram_default.Rule = kIs + name | kIs + box;
            // package p is new pkg generic map (<>); the map aspect is required.
            interface_package_declaration.Rule = kPackage + identifier + kIs + kNew + name + interface_package_generic_map_aspect;
            // The generic map holds "<>", "default" or a full association list.
            interface_package_generic_map_aspect.Rule = kGeneric + kMap + lpar + box + rpar
                                                      | kGeneric + kMap + lpar + kDefault + rpar
                                                      | kGeneric + kMap + lpar + association_list + rpar;

            #endregion

            #region Design units

            // A design file holds zero or more units, so an empty file, or one with only comments,
            // parses to a design_file with no children.
            MakeStarList(design_file, design_unit);
            // Library, use and context items come before the unit they belong to and are siblings
            // of library_unit.
            design_unit.Rule = context_clause + library_unit | library_unit;
            library_unit.Rule = entity_declaration
                              | architecture_body
                              | package_declaration
                              | package_body
                              | package_instantiation_declaration
                              | configuration_declaration
                              | context_declaration;
            // At least one item: a unit with no context items takes the plain library_unit
            // alternative.
            MakePlusRule(context_clause, context_item);
            context_item.Rule = library_clause | use_clause | context_reference;
            // The VHDL-2008 context declaration may hold only library, use and context items.
            context_declaration.Rule = kContext + identifier + kIs + context_clause.Q() + kEnd + kContext.Q() + identifier.Q() + semi;

            // Both "entity" and the name after "end" are optional. The statement part exists only
            // when "begin" follows the declarations.
            entity_declaration.Rule = kEntity + identifier + kIs + entity_header + entity_declarative_part + entity_statement_part.Q() + kEnd + kEntity.Q() + identifier.Q() + semi;
            // Both clauses are optional, so entity_header may have no children, but the node is
            // always present.
            entity_header.Rule = generic_clause.Q() + port_clause.Q();
            MakeStarList(entity_declarative_part, declarative_item);
            // "begin" is the first child, followed by the list of statements.
            entity_statement_part.Rule = kBegin + entity_statements;
            MakeStarList(entity_statements, entity_statement);
            // Entity statements are limited to assertions, passive procedure calls and processes,
            // each with an optional label.
            entity_statement.Rule = concurrent_assertion_statement
                                  | label_colon + concurrent_assertion_statement
                                  | passive_concurrent_procedure_call_statement
                                  | label_colon + passive_concurrent_procedure_call_statement
                                  | process_statement
                                  | label_colon + process_statement;
            // The passive form is a concurrent procedure call placed under a node of its own.
            passive_concurrent_procedure_call_statement.Rule = concurrent_procedure_call_statement;

            // architecture rtl of e is ... begin ... end architecture rtl; the entity is a name,
            // and both the declarative and the statement part may be empty.
            architecture_body.Rule = kArchitecture + identifier + kOf + name + kIs + block_declarative_part + kBegin + architecture_statement_part + kEnd + kArchitecture.Q() + identifier.Q() + semi;
            MakeStarList(block_declarative_part, declarative_item);
            MakeStarList(architecture_statement_part, concurrent_statement);

            // The VHDL-2008 generic header is optional, and "package" and the name after "end" are
            // optional too.
            package_declaration.Rule = kPackage + identifier + kIs + package_header.Q() + package_declarative_part + kEnd + kPackage.Q() + identifier.Q() + semi;
            // A generic clause, optionally followed by a generic map and ";".
            package_header.Rule = generic_clause | generic_clause + generic_map_aspect + semi;
            MakeStarList(package_declarative_part, declarative_item);
            // Two endings are accepted: "end [name];" and "end package body [name];".
            package_body.Rule = kPackage + kBody + identifier + kIs + package_body_declarative_part + kEnd + identifier.Q() + semi
                              | kPackage + kBody + identifier + kIs + package_body_declarative_part + kEnd + kPackage + kBody + identifier.Q() + semi;
            MakeStarList(package_body_declarative_part, declarative_item);
            // package p is new work.gp generic map (n => 8);.
            package_instantiation_declaration.Rule = kPackage + identifier + kIs + kNew + name + generic_map_aspect.Q() + semi;

            // configuration cfg of e is ... for rtl ... end for; end configuration cfg;.
            configuration_declaration.Rule = kConfiguration + identifier + kOf + name + kIs + configuration_declarative_part + block_configuration + kEnd + kConfiguration.Q() + identifier.Q() + semi;
            configuration_declarative_item.Rule = use_clause | attribute_specification | group_declaration;
            MakeStarList(configuration_declarative_part, configuration_declarative_item);
            // "for rtl ... end for;": use clauses come before the nested configuration items.
            block_configuration.Rule = kFor + block_specification + configuration_use_clauses + configuration_items + kEnd + kFor + semi;
            block_specification.Rule = name;
            MakeStarList(configuration_use_clauses, use_clause);
            configuration_item.Rule = block_configuration | component_configuration;
            MakeStarList(configuration_items, configuration_item);
            // "for u1 : comp use entity work.e; end for;": the binding and the nested block
            // configuration are optional.
            component_configuration.Rule = kFor + component_specification + binding_part.Q() + block_configuration.Q() + kEnd + kFor + semi;
            // The binding indication is closed by its own ";", before "end for".
            binding_part.Rule = binding_indication + semi;

            #endregion

            #region Concurrent statements

            // The label comes right before the statement node, so VhdlTreeParser hands it to the
            // statement's handler. Blocks and instances must be labelled.
            concurrent_statement.Rule = process_statement
                                      | label_colon + process_statement
                                      | label_colon + block_statement
                                      | label_colon + component_instantiation_statement
                                      | concurrent_procedure_call_statement
                                      | label_colon + concurrent_procedure_call_statement
                                      | concurrent_assertion_statement
                                      | label_colon + concurrent_assertion_statement
                                      | concurrent_simple_signal_assignment
                                      | label_colon + concurrent_simple_signal_assignment
                                      | concurrent_conditional_signal_assignment
                                      | label_colon + concurrent_conditional_signal_assignment
                                      | concurrent_selected_signal_assignment
                                      | label_colon + concurrent_selected_signal_assignment
                                      | generate_statement;

            // The sensitivity list excludes the parentheses; "is?" is always present (maybe
            // empty) and ends the header for ProcessProcessDeclaration.
            process_statement.Rule = kProcess + process_sensitivity_part.Q() + kIs.Q() + process_declarative_part + kBegin + sequence_of_statements + kEnd + kPostponed.Q() + kProcess + identifier.Q() + semi
                                   | kPostponed + kProcess + process_sensitivity_part.Q() + kIs.Q() + process_declarative_part + kBegin + sequence_of_statements + kEnd + kPostponed.Q() + kProcess + identifier.Q() + semi;
            // The parenthesis tokens are children of process_sensitivity_part, so the list node
            // inside holds only the names and commas.
            process_sensitivity_part.Rule = lpar + process_sensitivity_list + rpar;
            // Either the VHDL-2008 word all, as in process (all), or a list of names.
            process_sensitivity_list.Rule = kAll | name_list;
            // Each local declaration sits in its own declarative_item, and the list may be empty.
            MakeStarList(process_declarative_part, declarative_item);

            // "lbl: block (g) is ... begin ... end block lbl;": the guard, "is" and the header
            // parts are optional.
            block_statement.Rule = kBlock + guard_part.Q() + kIs.Q() + block_header + block_declarative_part + kBegin + block_statement_part + kEnd + kBlock + identifier.Q() + semi;
            guard_part.Rule = lpar + guard_condition + rpar;
            guard_condition.Rule = expression;
            block_header.Rule = block_generic_part.Q() + block_port_part.Q();
            // A generic clause, optionally followed by its generic map and ";".
            block_generic_part.Rule = generic_clause | generic_clause + generic_map_aspect + semi;
            // A port clause, optionally followed by its port map and ";".
            block_port_part.Rule = port_clause | port_clause + port_map_aspect + semi;
            MakeStarList(block_statement_part, concurrent_statement);

            // A plain name needs at least one map aspect, as in "u1 : e port map (a => b);". Only
            // the keyword forms may omit both, as in "u1 : entity work.e;".
            component_instantiation_statement.Rule = instantiated_unit + generic_map_aspect + semi
                                                   | instantiated_unit + port_map_aspect + semi
                                                   | instantiated_unit + generic_map_aspect + port_map_aspect + semi
                                                   | instantiated_unit_keyword + generic_map_aspect.Q() + port_map_aspect.Q() + semi;
            instantiated_unit.Rule = name;
            // The keyword ("component", "entity" or "configuration") is the first child, followed
            // by the unit's name.
            instantiated_unit_keyword.Rule = kComponent + name | kEntity + name | kConfiguration + name;

            // postponed may come before the call, and the label is a sibling, placed before this
            // node.
            concurrent_procedure_call_statement.Rule = procedure_call + semi | kPostponed + procedure_call + semi;
            concurrent_assertion_statement.Rule = assertion + semi | kPostponed + assertion + semi;
            // "s <= guarded transport a after 5 ns;": guarded and the delay mechanism are
            // optional, in this order.
            concurrent_simple_signal_assignment.Rule = target + sigAssign + kGuarded.Q() + delay_mechanism.Q() + waveform + semi
                                                     | kPostponed + target + sigAssign + kGuarded.Q() + delay_mechanism.Q() + waveform + semi;
            // "s <= a when c else b;": the waveforms list replaces the single waveform.
            concurrent_conditional_signal_assignment.Rule = target + sigAssign + kGuarded.Q() + delay_mechanism.Q() + conditional_waveforms + semi
                                                          | kPostponed + target + sigAssign + kGuarded.Q() + delay_mechanism.Q() + conditional_waveforms + semi;
            // "with sel select? s <= a when '0', b when others;": the "?" is optional.
            concurrent_selected_signal_assignment.Rule = kWith + expression + kSelect + Qmark.Q() + target + sigAssign + kGuarded.Q() + delay_mechanism.Q() + selected_waveforms + semi
                                                       | kPostponed + kWith + expression + kSelect + Qmark.Q() + target + sigAssign + kGuarded.Q() + delay_mechanism.Q() + selected_waveforms + semi;

            // The label sits inside generate_statement, directly before the for/if/case node.
            generate_statement.Rule = label_colon + for_generate_statement
                                    | label_colon + if_generate_statement
                                    | label_colon + case_generate_statement;
            // The second form has an inner "end [label];" for a body with declarations: "g: for i
            // in 0 to 3 generate ... end; end generate g;".
            for_generate_statement.Rule = kFor + parameter_specification + kGenerate + generate_statement_body + kEnd + kGenerate + identifier.Q() + semi
                                        | kFor + parameter_specification + kGenerate + generate_statement_body + kEnd + identifier.Q() + semi + kEnd + kGenerate + identifier.Q() + semi;
            // The if_generate_statement node starts with "if"; each body holds its own keyword,
            // optional alternative label, condition and "generate".
            if_generate_statement.Rule = if_generate_statement_if_body + if_generate_statement_elsif_bodies.Q() + if_generate_statement_else_body.Q() + kEnd + kGenerate + identifier.Q() + semi;
            // Each alternative may carry its own label after "if": "if a1: c generate".
            if_generate_statement_if_body.Rule = kIf + condition + kGenerate + generate_statement_body
                                               | kIf + label_colon + condition + kGenerate + generate_statement_body;
            // Same shape as the if body, starting with "elsif".
            if_generate_statement_elsif_body.Rule = kElsif + condition + kGenerate + generate_statement_body
                                                  | kElsif + label_colon + condition + kGenerate + generate_statement_body;
            // At least one elsif body. When there is none, the optional node stays empty.
            MakePlusRule(if_generate_statement_elsif_bodies, if_generate_statement_elsif_body);
            if_generate_statement_else_body.Rule = kElse + kGenerate + generate_statement_body
                                                 | kElse + label_colon + kGenerate + generate_statement_body;
            // case sel generate when ... end generate;.
            case_generate_statement.Rule = kCase + expression + kGenerate + case_generate_alternatives + kEnd + kGenerate + identifier.Q() + semi;
            MakePlusRule(case_generate_alternatives, case_generate_alternative);
            // "when a1: 0 | 1 => ...": the alternative label comes right after "when".
            case_generate_alternative.Rule = kWhen + choices + association + generate_statement_body
                                           | kWhen + label_colon + choices + association + generate_statement_body;
            // A body is just the statements, or declarations followed by "begin" and the
            // statements.
            generate_statement_body.Rule = generate_statement_part | block_declarative_part + kBegin + generate_statement_part;
            // Generate statement parts may be empty.
            MakeStarList(generate_statement_part, concurrent_statement);

            #endregion

            #region Sequential statements

            // The label comes right before the statement node, as for concurrent statements.
            sequential_statement.Rule = wait_statement | label_colon + wait_statement
                                      | assertion_statement | label_colon + assertion_statement
                                      | report_statement | label_colon + report_statement
                                      | simple_waveform_assignment | label_colon + simple_waveform_assignment
                                      | conditional_waveform_assignment | label_colon + conditional_waveform_assignment
                                      | selected_waveform_assignment | label_colon + selected_waveform_assignment
                                      | simple_force_assignment | label_colon + simple_force_assignment
                                      | conditional_force_assignment | label_colon + conditional_force_assignment
                                      | simple_release_assignment | label_colon + simple_release_assignment
                                      | variable_assignment_statement | label_colon + variable_assignment_statement
                                      | procedure_call_statement | label_colon + procedure_call_statement
                                      | if_statement | label_colon + if_statement
                                      | case_statement | label_colon + case_statement
                                      | loop_statement | label_colon + loop_statement
                                      | next_statement | label_colon + next_statement
                                      | exit_statement | label_colon + exit_statement
                                      | return_statement | label_colon + return_statement
                                      | null_statement | label_colon + null_statement;
            // A sequence may be empty: "if c then end if;" parses.
            MakeStarList(sequence_of_statements, sequential_statement);

            // All three clauses are optional and come in this order: "wait on a until b for 10
            // ns;". "wait;" alone parses too.
            wait_statement.Rule = kWait + sensitivity_clause.Q() + condition_clause.Q() + timeout_clause.Q() + semi;
            sensitivity_clause.Rule = kOn + name_list;
            condition_clause.Rule = kUntil + condition;
            timeout_clause.Rule = kFor + expression;
            // assert c report "msg" severity error: both clauses are optional, report first.
            assertion.Rule = kAssert + condition + report_clause.Q() + severity_clause.Q();
            report_clause.Rule = kReport + expression;
            severity_clause.Rule = kSeverity + expression;
            assertion_statement.Rule = assertion + semi;
            // The VHDL-93 report statement: report "msg" severity note;.
            report_statement.Rule = kReport + expression + severity_clause.Q() + semi;

            // The target is followed directly by "<=" or ":=", which VhdlErrorHandler checks.
            target.Rule = name | aggregate;
            // transport, inertial, or "reject 2 ns inertial".
            delay_mechanism.Rule = kTransport | kInertial | kReject + expression + kInertial;
            // A waveform is one or more elements, or the word unaffected.
            waveform.Rule = waveform_element_list | kUnaffected;
            MakeDelimitedList(waveform_element_list, comma, waveform_element);
            // "'1' after 10 ns, '0' after 20 ns": an element is a value with an optional delay.
            waveform_element.Rule = expression | expression + kAfter + expression;
            // Left recursive: "a when c1 else b when c2 else c" nests as ((a when c1 else b when
            // c2) else c). Only the innermost node has no "else".
            conditional_waveforms.Rule = waveform + kWhen + condition
                                       | conditional_waveforms + kElse + waveform + kWhen + condition
                                       | conditional_waveforms + kElse + waveform;
            // A selected waveform is a waveform, "when" and the choices; the list separates them
            // with commas.
            selected_waveform.Rule = waveform + kWhen + choices;
            MakeDelimitedList(selected_waveforms, comma, selected_waveform);
            // The VHDL-2008 expression form, nested from the left like the conditional waveforms.
            conditional_expressions.Rule = expression + kWhen + condition
                                         | conditional_expressions + kElse + expression + kWhen + condition
                                         | conditional_expressions + kElse + expression;
            selected_expression.Rule = expression + kWhen + choices;
            MakeDelimitedList(selected_expressions, comma, selected_expression);
            // force in or force out.
            force_mode.Rule = kIn | kOut;

            // A sequential signal assignment takes no guarded keyword.
            simple_waveform_assignment.Rule = target + sigAssign + delay_mechanism.Q() + waveform + semi;
            conditional_waveform_assignment.Rule = target + sigAssign + delay_mechanism.Q() + conditional_waveforms + semi;
            selected_waveform_assignment.Rule = kWith + expression + kSelect + Qmark.Q() + target + sigAssign + delay_mechanism.Q() + selected_waveforms + semi;
            // s <= force in '1';.
            simple_force_assignment.Rule = target + sigAssign + kForce + force_mode.Q() + expression + semi;
            conditional_force_assignment.Rule = target + sigAssign + kForce + force_mode.Q() + conditional_expressions + semi;
            // s <= release;.
            simple_release_assignment.Rule = target + sigAssign + kRelease + force_mode.Q() + semi;
            // The three variable assignment forms share one node above them.
            variable_assignment_statement.Rule = simple_variable_assignment | conditional_variable_assignment | selected_variable_assignment;
            // v := a + 1;.
            simple_variable_assignment.Rule = target + varAssign + expression + semi;
            conditional_variable_assignment.Rule = target + varAssign + conditional_expressions + semi;
            selected_variable_assignment.Rule = kWith + expression + kSelect + Qmark.Q() + target + varAssign + selected_expressions + semi;

            // The whole call, arguments included, is one name.
            procedure_call.Rule = name;
            // The call with its arguments is one name, followed by ";".
            procedure_call_statement.Rule = procedure_call + semi;

            // Four shapes, each ending in an if_end node: with or without elsif parts, and with or
            // without else.
            if_statement.Rule = if_main + if_end
                              | if_main + if_else + if_end
                              | if_main + if_elsif_list + if_end
                              | if_main + if_elsif_list + if_else + if_end;
            // if_main holds "if", the condition, "then" and the statements of the first branch.
            if_main.Rule = kIf + condition + kThen + sequence_of_statements;
            if_elsif.Rule = kElsif + condition + kThen + sequence_of_statements;
            MakePlusRule(if_elsif_list, if_elsif);
            if_else.Rule = kElse + sequence_of_statements;
            // "end if [label];" is a node of its own, after the last branch.
            if_end.Rule = kEnd + kIf + identifier.Q() + semi;

            // The "?" after "case" selects the VHDL-2008 matching case, and case_end may repeat
            // it.
            case_statement.Rule = kCase + Qmark.Q() + expression + kIs + case_statement_alternatives + case_end;
            MakePlusRule(case_statement_alternatives, case_statement_alternative);
            // when choices => statements; choices keep their "|" separators.
            case_statement_alternative.Rule = kWhen + choices + association + sequence_of_statements;
            // end case? lbl;: both the "?" and the label are optional.
            case_end.Rule = kEnd + kCase + Qmark.Q() + identifier.Q() + semi;

            // iteration_scheme is the first child, so ProcessLoopStatements finds "for"/"while".
            loop_statement.Rule = kLoop + sequence_of_statements + loop_end
                                | iteration_scheme + kLoop + sequence_of_statements + loop_end;
            // while c, or for i in 0 to 7.
            iteration_scheme.Rule = kWhile + condition | kFor + parameter_specification;
            // "i in 0 to 7": the loop name, "in", then the discrete range.
            parameter_specification.Rule = identifier + kIn + discrete_range;
            loop_end.Rule = kEnd + kLoop + identifier.Q() + semi;
            // A when clause of its own, so next and exit can carry it optionally.
            when_condition.Rule = kWhen + condition;
            // next outer when c; the loop label and the condition are optional.
            next_statement.Rule = kNext + identifier.Q() + when_condition.Q() + semi;
            exit_statement.Rule = kExit + identifier.Q() + when_condition.Q() + semi;
            // A return with or without a value.
            return_statement.Rule = kReturn + semi | kReturn + expression + semi;
            // null; a statement that does nothing.
            null_statement.Rule = kNull + semi;

            #endregion

            #region Error recovery and messages

            // A broken statement or declaration is skipped up to the next ";", so the rest of the
            // file still gets a tree.
            declarative_item.ErrorRule = SyntaxError + semi;
            // Each of these four levels recovers on its own. An error inside a process body can be
            // absorbed by sequential_statement, so the process and its architecture may still
            // reduce.
            concurrent_statement.ErrorRule = SyntaxError + semi;
            sequential_statement.ErrorRule = SyntaxError + semi;
            // An error at the level of a unit skips to the next ";" as well, so the following
            // units are still parsed.
            design_unit.ErrorRule = SyntaxError + semi;

            // Syntax errors list the operators as one entry.
            AddTermsReportGroup("operator", "**", "*", "/", "mod", "rem", "+", "-", "&", "sll", "srl", "sla", "sra", "rol", "ror",
                "=", "/=", "<", ">", ">=", "?=", "?/=", "?<", "?<=", "?>", "?>=", "and", "or", "nand", "nor", "xor", "xnor");

            #endregion

            // Parsing starts from design_file, so a whole source text is read as a sequence of
            // design units.
            Root = design_file;
        }

        /// <summary>
        /// Builds the flat list "member {delimiter member}". Irony's list rules drop delimiters,
        /// but commas and semicolons are read from the tree, so each "delimiter member" pair is
        /// reduced as a tail node and spliced into the list when the list is reduced.
        /// </summary>
        private void MakeDelimitedList(NonTerminal list, BnfTerm delimiter, BnfTerm member)
        {
            // The tail is named after its list, e.g. identifier_list_tail. It is removed again by
            // the Reduced handler below.
            var tail = new NonTerminal(list.Name + "_tail");
            tail.Rule = delimiter + member;
            // The first member stands alone, so a delimited list never is empty: "()" is no
            // association_list. Left recursion keeps the parser stack flat for long lists.
            list.Rule = member | list + tail;
            // With IsList set, Irony appends each new item to the list node already on the stack
            // instead of nesting lists. When list + tail is reduced, the new tail is therefore the
            // last child.
            list.SetFlag(TermFlags.IsList);
            list.Reduced += (sender, args) =>
            {
                // Trace for "a, b, c": the list starts as [a]. Reducing with tail(",", b) gives
                // [a, tail], which the handler turns into [a, ",", b]. The next tail makes it [a,
                // ",", b, ",", c].
                var children = args.ResultNode.ChildNodes;
                int last = children.Count - 1;
                // The term check leaves the one-member reduction alone, since its last child is
                // the member itself. The count check guards a node without children.
                if (last >= 0 && children[last].Term == tail)
                {
                    var tailNode = children[last];
                    children.RemoveAt(last);
                    children.AddRange(tailNode.ChildNodes);
                }
            };
        }

        /// <summary>
        /// Builds a flat, possibly empty list of members.
        /// </summary>
        private void MakeStarList(NonTerminal list, BnfTerm member)
        {
            // Empty comes first, so the list may have no members; it then yields a node with no
            // children. Members follow each other without separators.
            list.Rule = Empty | list + member;
            // The IsList flag keeps the left-recursive list flat: three members give one node with
            // three children, not three nested nodes.
            list.SetFlag(TermFlags.IsList);
        }
    }
}
