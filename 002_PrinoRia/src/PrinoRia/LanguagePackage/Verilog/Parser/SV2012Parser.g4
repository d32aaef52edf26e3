// SystemVerilog 2012 (IEEE 1800-2012) and Verilog 2005 parser for the Verilog language service.
//
// VerilogTreeParser flattens the parse tree in pre-order and walks it by rule name, so rule names,
// their nesting and their order follow what its handlers read: every *_identifier wraps
// identifier, and a few wrapper rules keep one scope-owning node per parent. Specify paths, UDP
// tables, config rules and cross selections are parsed coarsely.

parser grammar SV2012Parser;

options { tokenVocab = SV2012Lexer; }

// ============================================================================================
// Source text and top-level descriptions
// ============================================================================================

source_text
    : timeunits_declaration? description* EOF
    ;

description
    : module_declaration
    | udp_declaration
    | interface_declaration
    | program_declaration
    | package_declaration
    | config_declaration
    | attribute_instance* package_item
    | attribute_instance* bind_directive
    ;

// Attributes: (* name [= value], ... *)
attribute_instance
    : '(*' attr_spec (',' attr_spec)* '*)'
    ;

attr_spec
    : identifier ('=' constant_expression)?
    ;

// A macro use in place of an item or a statement, e.g. `uvm_object_utils(cls) or `CHECK(a, b);
macro_item
    : MACRO_USAGE macro_arguments? ';'?
    ;

macro_arguments
    : '(' macro_token* ')'
    ;

macro_token
    : ~('(' | ')')
    | '(' macro_token* ')'
    ;

timeunits_declaration
    : TIMEUNIT TIME_LITERAL ('/' TIME_LITERAL)? ';'
    ;

// Labels. block_label is "name :" before a statement or a cover point; start_label follows
// begin/fork, end_label follows end and the end* keywords.
block_label
    : identifier ':'
    ;

start_label
    : ':' identifier
    ;

end_label
    : ':' identifier
    ;

// ============================================================================================
// Modules, interfaces, programs, checkers, packages, config
// ============================================================================================

module_declaration
    : attribute_instance* module_keyword lifetime? module_identifier package_import_declaration*
      parameter_port_list? port_list? ';' timeunits_declaration? module_item* ENDMODULE end_label?
    | attribute_instance* QUALIFIER module_keyword lifetime? module_identifier package_import_declaration*
      parameter_port_list? port_list? ';'
    ;

module_keyword
    : MODULE
    ;

interface_declaration
    : attribute_instance* INTERFACE lifetime? interface_identifier package_import_declaration*
      parameter_port_list? port_list? ';' timeunits_declaration? module_item* ENDINTERFACE end_label?
    | attribute_instance* QUALIFIER INTERFACE lifetime? interface_identifier package_import_declaration*
      parameter_port_list? port_list? ';'
    ;

program_declaration
    : attribute_instance* PROGRAM lifetime? program_identifier package_import_declaration*
      parameter_port_list? port_list? ';' timeunits_declaration? module_item* ENDPROGRAM end_label?
    | attribute_instance* QUALIFIER PROGRAM lifetime? program_identifier package_import_declaration*
      parameter_port_list? port_list? ';'
    ;

checker_declaration
    : CHECKER checker_identifier ('(' checker_port_list? ')')? ';' module_item* ENDCHECKER end_label?
    ;

checker_port_list
    : checker_port_item (',' checker_port_item)*
    ;

checker_port_item
    : attribute_instance* (INPUT | OUTPUT)? property_formal_type? formal_port_identifier variable_dimension*
      ('=' property_expr)?
    ;

package_declaration
    : attribute_instance* PACKAGE lifetime? package_identifier ';' timeunits_declaration?
      (attribute_instance* package_item)* ENDPACKAGE end_label?
    ;

package_item
    : package_or_generate_item_declaration
    | timeunits_declaration
    | macro_item
    ;

// Library configurations are kept coarse: the rules after the design statement are not parsed.
config_declaration
    : CONFIG config_identifier ';' (local_parameter_declaration ';')* config_rule_token* ENDCONFIG end_label?
    ;

config_rule_token
    : ~ENDCONFIG
    ;

bind_directive
    : BIND variable_lvalue (':' variable_lvalue (',' variable_lvalue)*)? module_instantiation
    ;

// ============================================================================================
// Parameters and ports
// ============================================================================================

parameter_port_list
    : '#' '(' (parameter_port_declaration (',' parameter_port_declaration)*)? ')'
    ;

parameter_port_declaration
    : parameter_declaration
    | local_parameter_declaration
    | data_type list_of_param_assignments
    | TYPE list_of_type_assignments
    | param_assignment
    ;

parameter_declaration
    : PARAMETER data_type_or_implicit? list_of_param_assignments
    | PARAMETER TYPE list_of_type_assignments
    ;

local_parameter_declaration
    : LOCALPARAM data_type_or_implicit? list_of_param_assignments
    | LOCALPARAM TYPE list_of_type_assignments
    ;

list_of_param_assignments
    : param_assignment (',' param_assignment)*
    ;

param_assignment
    : parameter_identifier unpacked_dimension* ('=' constant_param_expression)?
    ;

list_of_type_assignments
    : type_assignment (',' type_assignment)*
    ;

type_assignment
    : type_identifier ('=' data_type)?
    ;

constant_param_expression
    : constant_mintypmax_expression
    | data_type
    ;

specparam_declaration
    : SPECPARAM range? specparam_assignment (',' specparam_assignment)* ';'
    ;

specparam_assignment
    : specparam_identifier '=' constant_mintypmax_expression
    | specparam_identifier '=' '(' constant_mintypmax_expression (',' constant_mintypmax_expression)? ')'
    ;

// Non-ANSI lists "(a, b, {c, d}, .e(f))" are tried before ANSI lists, so a plain name list stays non-ANSI.
port_list
    : list_of_ports
    | list_of_port_declarations
    | '(' '.*' ')'
    ;

list_of_ports
    : '(' port (',' port)* ')'
    ;

port
    : port_expression
    | '.' port_identifier '(' port_expression? ')'
    ;

port_expression
    : port_reference
    | '{' port_reference (',' port_reference)* '}'
    ;

port_reference
    : port_identifier ('[' constant_range_expression ']')?
    ;

list_of_port_declarations
    : '(' (attribute_instance* ansi_port_declaration (',' attribute_instance* ansi_port_declaration)*)? ')'
    ;

ansi_port_declaration
    : interface_port_header interface_port_name
    | port_direction? (net_port_type | net_type | VAR data_type_or_implicit? | data_type_or_implicit)?
      port_identifier variable_dimension* ('=' constant_expression)?
    | port_direction? '.' port_identifier '(' expression? ')'
    ;

interface_port_header
    : interface_identifier ('.' modport_identifier)?
    | INTERFACE ('.' modport_identifier)?
    ;

// Keeps the name out of the node right after the header: the header walk stops on that node.
interface_port_name
    : port_identifier unpacked_dimension*
    ;

port_direction
    : INPUT
    | OUTPUT
    | INOUT
    | REF
    ;

net_type
    : NET_TYPE
    ;

// A net type followed by an explicit or implicit data type; a net type alone is written as net_type.
net_port_type
    : net_type data_type_or_implicit
    ;

// Non-ANSI port declarations in a module body (also old-style task and function ports).
port_declaration
    : attribute_instance* (inout_declaration | input_declaration | output_declaration | ref_declaration
                          | interface_port_declaration)
    ;

inout_declaration
    : INOUT port_type? list_of_port_identifiers
    ;

input_declaration
    : INPUT port_type? list_of_port_identifiers
    ;

output_declaration
    : OUTPUT port_type? list_of_port_identifiers
    ;

ref_declaration
    : REF port_type? list_of_port_identifiers
    ;

port_type
    : net_port_type
    | net_type
    | VAR data_type_or_implicit?
    | data_type_or_implicit
    ;

// Only the form with a modport is taken as an interface port; "ifc bus;" reads as a variable.
interface_port_declaration
    : identifier '.' modport_identifier interface_identifier unpacked_dimension*
      (',' interface_identifier unpacked_dimension*)*
    ;

list_of_port_identifiers
    : port_identifier unpacked_dimension* ('=' constant_expression)?
      (',' port_identifier unpacked_dimension* ('=' constant_expression)?)*
    ;

// ============================================================================================
// Module items
// ============================================================================================

module_item
    : port_declaration ';'
    | non_port_module_item
    ;

non_port_module_item
    : generate_region
    | module_or_generate_item
    | specify_block
    | attribute_instance* specparam_declaration
    | program_declaration
    | module_declaration
    | interface_declaration
    | timeunits_declaration
    | modport_declaration
    | attribute_instance* QUALIFIER+ method_prototype ';'
    | macro_item
    ;

module_or_generate_item
    : attribute_instance* parameter_override
    | attribute_instance* gate_instantiation
    | attribute_instance* module_instantiation
    | attribute_instance* module_common_item
    ;

module_common_item
    : module_or_generate_item_declaration
    | assertion_item
    | bind_directive
    | continuous_assign
    | net_alias
    | initial_construct
    | final_construct
    | always_construct
    | loop_generate_construct
    | conditional_generate_construct
    | elaboration_system_task
    ;

module_or_generate_item_declaration
    : package_or_generate_item_declaration
    | genvar_declaration
    | clocking_declaration
    | DEFAULT CLOCKING identifier ';'
    | DEFAULT DISABLE IFF expression ';'
    ;

package_or_generate_item_declaration
    : net_declaration
    | data_declaration
    | task_declaration
    | function_declaration
    | checker_declaration
    | dpi_import_export
    | extern_constraint_declaration
    | class_declaration
    | class_constructor_declaration
    | local_parameter_declaration ';'
    | parameter_declaration ';'
    | covergroup_declaration
    | property_declaration
    | sequence_declaration
    | let_declaration
    | ';'
    ;

parameter_override
    : DEFPARAM defparam_assignment (',' defparam_assignment)* ';'
    ;

defparam_assignment
    : variable_lvalue '=' constant_mintypmax_expression
    ;

continuous_assign
    : ASSIGN drive_strength? delay3? net_assignment (',' net_assignment)* ';'
    ;

net_assignment
    : variable_lvalue '=' expression
    ;

net_alias
    : ALIAS variable_lvalue ('=' variable_lvalue)+ ';'
    ;

initial_construct
    : INITIAL statement_or_null
    ;

final_construct
    : FINAL statement_or_null
    ;

// always, always_comb, always_ff and always_latch
always_construct
    : ALWAYS statement
    ;

elaboration_system_task
    : (DOLLAR_FATAL | DOLLAR_ERROR | DOLLAR_WARNING | DOLLAR_INFO) ('(' list_of_arguments? ')')? ';'
    ;

// Module, interface, program and UDP instances share one form.
module_instantiation
    : identifier drive_strength? parameter_value_assignment? hierarchical_instance (',' hierarchical_instance)* ';'
    ;

parameter_value_assignment
    : '#' '(' list_of_parameter_assignments? ')'
    | '#' delay_value
    ;

list_of_parameter_assignments
    : param_expression (',' param_expression)*
    | named_parameter_assignment (',' named_parameter_assignment)*
    ;

named_parameter_assignment
    : '.' identifier '(' param_expression? ')'
    ;

param_expression
    : mintypmax_expression
    | builtin_type
    ;

hierarchical_instance
    : (identifier unpacked_dimension*)? '(' list_of_port_connections? ')'
    ;

list_of_port_connections
    : named_port_connection (',' named_port_connection)*
    | ordered_port_connection (',' ordered_port_connection?)*
    | (',' ordered_port_connection?)+
    ;

ordered_port_connection
    : attribute_instance* expression
    ;

named_port_connection
    : attribute_instance* '.' identifier ('(' expression? ')')?
    | attribute_instance* '.*'
    ;

// Gate and switch primitives (and, or, nand, buf, nmos, tran, pullup, ...)
gate_instantiation
    : (GATE_TYPE | OR) drive_strength? delay3? gate_instance (',' gate_instance)* ';'
    ;

gate_instance
    : (identifier unpacked_dimension*)? '(' expression (',' expression)* ')'
    ;

// Drive, pull and charge strengths: (strong0, weak1), (pull1), (small)
drive_strength
    : '(' (STRENGTH | NET_TYPE) (',' (STRENGTH | NET_TYPE))? ')'
    ;

delay3
    : '#' delay_value
    | '#' '(' mintypmax_expression (',' mintypmax_expression)* ')'
    | MACRO_USAGE
    ;

delay_value
    : UNSIGNED_NUMBER
    | FIXED_POINT_NUMBER
    | REAL_EXP_NUMBER
    | TIME_LITERAL
    | ONESTEP
    | scope_prefix* identifier
    | MACRO_USAGE
    ;

// ============================================================================================
// Generate constructs
// ============================================================================================

generate_region
    : GENERATE generate_item* ENDGENERATE
    ;

generate_item
    : module_or_generate_item
    | macro_item
    ;

genvar_declaration
    : GENVAR genvar_identifier (',' genvar_identifier)* ';'
    ;

loop_generate_construct
    : FOR '(' GENVAR? genvar_identifier '=' constant_expression ';' expression ';' genvar_iteration ')' generate_block
    ;

genvar_iteration
    : identifier (('=' | assignment_operator) expression | INC | DEC)
    | (INC | DEC) identifier
    ;

conditional_generate_construct
    : IF '(' constant_expression ')' generate_body (ELSE generate_body)?
    | CASE '(' constant_expression ')' case_generate_item+ ENDCASE
    ;

case_generate_item
    : constant_expression (',' constant_expression)* ':' generate_body
    | DEFAULT ':'? generate_body
    ;

// Keeps each generate_block the last child of its parent, so its scope closes before "else".
generate_body
    : generate_block
    ;

generate_block
    : block_label? BEGIN start_label? generate_item* END end_label?
    | generate_item
    ;

// ============================================================================================
// UDPs and specify blocks
// ============================================================================================

udp_declaration
    : attribute_instance* PRIMITIVE udp_identifier '(' udp_port_list ')' ';' udp_port_declaration+ udp_body
      ENDPRIMITIVE end_label?
    | attribute_instance* PRIMITIVE udp_identifier '(' udp_declaration_port_list ')' ';' udp_body
      ENDPRIMITIVE end_label?
    ;

udp_port_list
    : output_port_identifier ',' input_port_identifier (',' input_port_identifier)*
    ;

udp_declaration_port_list
    : udp_output_declaration ',' udp_input_declaration (',' udp_input_declaration)*
    ;

udp_port_declaration
    : udp_output_declaration ';'
    | udp_input_declaration ';'
    | attribute_instance* INTEGER_VECTOR_TYPE variable_identifier ';'
    ;

udp_output_declaration
    : attribute_instance* OUTPUT INTEGER_VECTOR_TYPE? port_identifier ('=' constant_expression)?
    ;

udp_input_declaration
    : attribute_instance* INPUT port_identifier (',' port_identifier)*
    ;

// The table is coarse: each entry is a run of level and edge symbols up to ';'.
udp_body
    : (INITIAL identifier '=' constant_expression ';')? TABLE udp_table_entry+ ENDTABLE
    ;

udp_table_entry
    : (~(';' | ENDTABLE))+ ';'
    ;

// Path declarations, timing checks and pulse-style lines are kept coarse.
specify_block
    : SPECIFY specify_item* ENDSPECIFY
    ;

specify_item
    : specparam_declaration
    | (~(';' | ENDSPECIFY | SPECPARAM))+ ';'
    ;

// ============================================================================================
// Declarations: nets, variables, types
// ============================================================================================

net_declaration
    : NET_TYPE drive_strength? SCALARED? data_type_or_implicit? delay3? net_decl_assignment
      (',' net_decl_assignment)* ';'
    ;

net_decl_assignment
    : net_identifier unpacked_dimension* ('=' expression)?
    ;

data_declaration
    : variable_declaration
    | type_declaration
    | package_import_declaration
    | net_type_declaration
    ;

// [const] [var] [lifetime] data_type_or_implicit name, ... ;  (class qualifiers are taken here too)
variable_declaration
    : (CONST | QUALIFIER)* data_type list_of_variable_decl_assignments ';'
    | (CONST | QUALIFIER)* VAR (CONST | QUALIFIER)* data_type_or_implicit? list_of_variable_decl_assignments ';'
    ;

list_of_variable_decl_assignments
    : variable_decl_assignment (',' variable_decl_assignment)*
    ;

// The same list inside struct and union members.
list_of_variable_dec_assignments
    : variable_decl_assignment (',' variable_decl_assignment)*
    ;

variable_decl_assignment
    : dynamic_array_variable_identifier '[' ']' variable_dimension* ('=' expression)?
    | class_variable_identifier '=' class_new
    | variable_identifier variable_dimension* ('=' expression)?
    ;

type_declaration
    : TYPEDEF data_type type_identifier variable_dimension* ';'
    | TYPEDEF interface_instance_identifier ('[' expression ']')? '.' identifier type_identifier ';'
    | TYPEDEF (ENUM | STRUCT_UNION | CLASS | INTERFACE CLASS)? type_identifier ';'
    ;

net_type_declaration
    : NETTYPE data_type net_type_identifier (WITH scope_prefix* identifier)? ';'
    ;

package_import_declaration
    : IMPORT_EXPORT package_import_item (',' package_import_item)* ';'
    ;

package_import_item
    : identifier '::' (identifier | '*')
    | '*' '::' '*'
    ;

dpi_import_export
    : IMPORT_EXPORT (DPI_C | DPI) QUALIFIER? (identifier '=')? method_prototype ';'
    | IMPORT_EXPORT (DPI_C | DPI) (identifier '=')? (FUNCTION | TASK) identifier ';'
    ;

// ============================================================================================
// Data types
// ============================================================================================

data_type
    : INTEGER_VECTOR_TYPE SIGNING? packed_dimension*
    | INTEGER_ATOM_TYPE SIGNING?
    | NON_INTEGER_TYPE
    | struct_type_declaration
    | enum_type_declaration
    | SIMPLE_TYPE
    | VIRTUAL INTERFACE? identifier parameter_value_assignment? ('.' identifier)?
    | type_reference packed_dimension*
    | TYPE '(' (expression | data_type) ')'
    | MACRO_USAGE packed_dimension*
    ;

// Types that start with a keyword (used where a type and an expression may both appear).
builtin_type
    : INTEGER_VECTOR_TYPE SIGNING? packed_dimension*
    | INTEGER_ATOM_TYPE SIGNING?
    | NON_INTEGER_TYPE
    | SIMPLE_TYPE
    | VIRTUAL INTERFACE? identifier parameter_value_assignment? ('.' identifier)?
    ;

// A user-defined, class or package-scoped type name, e.g. pkg::cls#(8)::item_t
type_reference
    : scope_prefix* identifier parameter_value_assignment?
    ;

scope_prefix
    : (identifier parameter_value_assignment? | DOLLAR_UNIT | QUALIFIER) '::'
    ;

data_type_or_implicit
    : data_type
    | implicit_data_type
    ;

implicit_data_type
    : SIGNING packed_dimension*
    | packed_dimension+
    ;

data_type_or_void
    : data_type
    ;

// struct / union [tagged] [packed [signed]] { members } dims
struct_type_declaration
    : STRUCT_UNION TAGGED? SIGNING* '{' struct_member+ '}' packed_dimension*
    ;

// One member per wrapper node, so that the member walk in the tree parser resumes on the next one.
struct_member
    : struct_union_member
    ;

struct_union_member
    : attribute_instance* QUALIFIER? data_type_or_void list_of_variable_dec_assignments ';'
    ;

enum_type_declaration
    : ENUM enum_base_type? '{' enum_name_declaration (',' enum_name_declaration)* '}' packed_dimension*
    ;

enum_base_type
    : INTEGER_ATOM_TYPE SIGNING?
    | INTEGER_VECTOR_TYPE SIGNING? packed_dimension?
    | type_reference packed_dimension?
    ;

enum_name_declaration
    : enum_identifier ('[' expression (':' expression)? ']')? ('=' constant_expression)?
    ;

packed_dimension
    : '[' expression ':' expression ']'
    | '[' ']'
    ;

unpacked_dimension
    : '[' expression ':' expression ']'
    | '[' expression ']'
    ;

variable_dimension
    : unpacked_dimension
    | '[' ']'
    | '[' '*' ']'
    | '[' builtin_type ']'
    ;

// Verilog-2001 range, used by specparam declarations
range
    : '[' expression ':' expression ']'
    ;

// ============================================================================================
// Tasks and functions
// ============================================================================================

function_declaration
    : FUNCTION lifetime? function_body_declaration
    ;

function_body_declaration
    : function_data_type_or_implicit? (identifier '.' | class_scope)? function_identifier
      ('(' tf_port_list? ')')? ';' (tf_item_declaration | statement_or_null)* ENDFUNCTION end_label?
    ;

function_data_type_or_implicit
    : data_type_or_void
    | implicit_data_type
    ;

task_declaration
    : TASK lifetime? task_body_declaration
    ;

task_body_declaration
    : (identifier '.' | class_scope)? task_identifier ('(' tf_port_list? ')')? ';'
      (tf_item_declaration | statement_or_null)* ENDTASK end_label?
    ;

class_scope
    : type_reference '::'
    ;

tf_item_declaration
    : block_item_declaration
    | port_declaration ';'
    ;

tf_port_list
    : tf_port_item (',' tf_port_item)*
    ;

tf_port_item
    : attribute_instance* tf_port_direction? VAR? data_type_or_implicit? port_identifier variable_dimension*
      ('=' expression)?
    ;

tf_port_direction
    : port_direction
    | CONST REF
    ;

// Prototypes (extern, pure virtual, DPI, modport import). Their arguments are not declared names.
method_prototype
    : TASK identifier ('(' prototype_port_list? ')')?
    | FUNCTION data_type_or_void? (identifier | NEW) ('(' prototype_port_list? ')')?
    ;

prototype_port_list
    : prototype_port_item (',' prototype_port_item)*
    ;

prototype_port_item
    : attribute_instance* tf_port_direction? VAR? (data_type_or_implicit identifier? | identifier)
      variable_dimension* ('=' expression)?
    ;

block_item_declaration
    : attribute_instance* data_declaration
    | attribute_instance* local_parameter_declaration ';'
    | attribute_instance* parameter_declaration ';'
    | attribute_instance* let_declaration
    ;

// ============================================================================================
// Classes and constraints
// ============================================================================================

class_declaration
    : VIRTUAL? INTERFACE? CLASS lifetime? class_identifier parameter_port_list?
      (EXTENDS type_reference ('(' list_of_arguments? ')')? (',' type_reference)*)* ';'
      class_item* ENDCLASS end_label?
    ;

class_item
    : attribute_instance* data_declaration
    | attribute_instance* class_method
    | attribute_instance* constraint_declaration
    | attribute_instance* constraint_prototype
    | attribute_instance* class_declaration
    | attribute_instance* covergroup_declaration
    | local_parameter_declaration ';'
    | parameter_declaration ';'
    | macro_item
    | ';'
    ;

class_method
    : (QUALIFIER | VIRTUAL)* (task_declaration | function_declaration | class_constructor_declaration)
    | (QUALIFIER | VIRTUAL)* method_prototype ';'
    ;

// "endfunction : new" is not an end_label: a label walk needs an identifier below it.
class_constructor_declaration
    : FUNCTION class_scope? NEW ('(' tf_port_list? ')')? ';' (tf_item_declaration | statement_or_null)*
      ENDFUNCTION (':' NEW)?
    ;

constraint_declaration
    : QUALIFIER? CONSTRAINT constraint_identifier constraint_block
    ;

constraint_prototype
    : QUALIFIER* CONSTRAINT identifier ';'
    ;

extern_constraint_declaration
    : QUALIFIER? CONSTRAINT class_scope identifier constraint_block
    ;

constraint_block
    : '{' constraint_block_item* '}'
    ;

// CONSTRAINT_WORD is soft, solve or before.
constraint_block_item
    : CONSTRAINT_WORD variable_lvalue (',' variable_lvalue)* CONSTRAINT_WORD variable_lvalue (',' variable_lvalue)* ';'
    | constraint_expression
    ;

constraint_expression
    : CONSTRAINT_WORD? expression ';'
    | UNIQUE_PRIORITY '{' value_range_list '}' ';'
    | expression '->' constraint_set
    | IF '(' expression ')' constraint_set (ELSE constraint_set)?
    | FOREACH '(' variable_lvalue ')' constraint_set
    | DISABLE CONSTRAINT_WORD variable_lvalue ';'
    ;

constraint_set
    : constraint_expression
    | '{' constraint_expression* '}'
    ;

// ============================================================================================
// Interfaces: modports and clocking blocks
// ============================================================================================

modport_declaration
    : MODPORT modport_entry (',' modport_entry)* ';'
    ;

// One modport_item per wrapper node, so that each modport scope closes before the next one.
modport_entry
    : modport_item
    ;

modport_item
    : modport_identifier '(' modport_ports_declaration (',' modport_ports_declaration)* ')'
    ;

modport_ports_declaration
    : attribute_instance* port_direction modport_simple_port (',' modport_simple_port)*
    | attribute_instance* IMPORT_EXPORT (method_prototype | identifier) (',' (method_prototype | identifier))*
    | attribute_instance* CLOCKING identifier
    ;

modport_simple_port
    : identifier
    | '.' identifier '(' expression? ')'
    ;

clocking_declaration
    : DEFAULT? CLOCKING clocking_identifier? clocking_event ';' clocking_item* ENDCLOCKING end_label?
    | GLOBAL CLOCKING clocking_identifier? clocking_event ';' ENDCLOCKING end_label?
    ;

clocking_event
    : '@' identifier
    | '@' '(' event_expression ')'
    ;

clocking_item
    : DEFAULT clocking_skew_spec ';'
    | clocking_direction clocking_decl_assign (',' clocking_decl_assign)* ';'
    | attribute_instance* property_declaration
    | attribute_instance* sequence_declaration
    | attribute_instance* let_declaration
    ;

clocking_skew_spec
    : INPUT clocking_skew (OUTPUT clocking_skew)?
    | OUTPUT clocking_skew
    ;

clocking_direction
    : INPUT clocking_skew? (OUTPUT clocking_skew?)?
    | OUTPUT clocking_skew?
    | INOUT
    ;

clocking_skew
    : EDGE delay_control?
    | delay_control
    ;

clocking_decl_assign
    : identifier ('=' expression)?
    ;

// ============================================================================================
// Assertions: properties, sequences, let (coarse but accepting the common forms)
// ============================================================================================

assertion_item
    : block_label? assertion_statement
    ;

// assert / assume / cover / restrict / expect, immediate, deferred or concurrent
assertion_statement
    : ASSERT (PROPERTY | SEQUENCE | FINAL | '#' UNSIGNED_NUMBER)? '(' property_spec ')' action_block
    ;

action_block
    : statement_or_null
    | statement? ELSE statement_or_null
    ;

property_declaration
    : PROPERTY property_identifier ('(' property_port_list? ')')? ';' assertion_variable_declaration*
      property_spec ';'? ENDPROPERTY end_label?
    ;

property_port_list
    : property_port_item (',' property_port_item)*
    ;

property_port_item
    : attribute_instance* (QUALIFIER INPUT?)? property_formal_type? formal_port_identifier variable_dimension*
      ('=' property_expr)?
    ;

property_formal_type
    : SEQUENCE
    | PROPERTY
    | UNTYPED
    | data_type_or_implicit
    ;

sequence_declaration
    : SEQUENCE sequence_identifier ('(' sequence_port_list? ')')? ';' assertion_variable_declaration*
      sequence_expr ';'? ENDSEQUENCE end_label?
    ;

sequence_port_list
    : sequence_port_item (',' sequence_port_item)*
    ;

sequence_port_item
    : attribute_instance* (QUALIFIER (INPUT | INOUT | OUTPUT)?)? property_formal_type? formal_port_identifier
      variable_dimension* ('=' property_expr)?
    ;

assertion_variable_declaration
    : (data_type | VAR data_type_or_implicit?) list_of_variable_decl_assignments ';'
    ;

let_declaration
    : LET let_identifier ('(' let_port_list? ')')? '=' expression ';'
    ;

let_port_list
    : let_port_item (',' let_port_item)*
    ;

let_port_item
    : attribute_instance* (UNTYPED | data_type_or_implicit)? formal_port_identifier variable_dimension*
      ('=' expression)?
    ;

property_spec
    : clocking_event? (DISABLE IFF '(' expression ')')? property_expr
    ;

// Sequence and property expressions share one rule. ASSERTION_OPERATOR covers intersect, within,
// throughout, first_match, until*, implies, nexttime, s_always, eventually and the *accept_on forms.
property_expr
    : expression
    | '(' property_expr (',' sequence_match_item)* ')'
    | STRENGTH '(' property_expr ')'
    | ASSERTION_OPERATOR '(' expression ')' property_expr
    | ASSERTION_OPERATOR '(' property_expr (',' sequence_match_item)* ')'
    | IF '(' expression ')' property_expr (ELSE property_expr)?
    | CASE '(' expression ')' property_case_item+ ENDCASE
    | property_expr boolean_abbrev
    | GATE_TYPE property_expr
    | ASSERTION_OPERATOR ('[' expression (':' expression)? ']')? property_expr
    | cycle_delay_range property_expr
    | clocking_event property_expr
    | property_expr cycle_delay_range property_expr
    | property_expr (GATE_TYPE | OR | ASSERTION_OPERATOR | IFF) property_expr
    | <assoc = right> property_expr ('|->' | '|=>' | '#-#' | '#=#') property_expr
    ;

sequence_expr
    : property_expr
    ;

property_case_item
    : expression (',' expression)* ':' property_expr ';'
    | DEFAULT ':'? property_expr ';'
    ;

sequence_match_item
    : variable_lvalue (('=' | assignment_operator) expression | INC | DEC)?
    | (INC | DEC) variable_lvalue
    ;

// [*n], [*m:n], [*], [+], [=n], [->n]
boolean_abbrev
    : '[' ('*' | '=' | '->') (expression (':' expression)?)? ']'
    | '[' '+' ']'
    ;

cycle_delay_range
    : '##' (UNSIGNED_NUMBER | identifier | '(' expression ')')
    | '##' '[' expression (':' expression)? ']'
    | '##' '[' ('*' | '+') ']'
    ;

// ============================================================================================
// Covergroups
// ============================================================================================

covergroup_declaration
    : COVERGROUP covergroup_identifier ('(' tf_port_list? ')')? coverage_event? ';' coverage_spec_or_option*
      ENDGROUP end_label?
    ;

coverage_event
    : clocking_event
    | WITH FUNCTION identifier '(' tf_port_list? ')'
    | '@@' '(' block_event_expression ')'
    ;

block_event_expression
    : (BEGIN | END) variable_lvalue
    | block_event_expression OR block_event_expression
    ;

coverage_spec_or_option
    : attribute_instance* coverage_spec
    | attribute_instance* coverage_option ';'
    ;

coverage_spec
    : cover_point
    | cover_cross
    ;

// option.name = value / type_option.name = value
coverage_option
    : identifier '.' member_identifier '=' expression
    ;

cover_point
    : (data_type_or_implicit? block_label)? COVERPOINT expression (IFF '(' expression ')')? bins_or_empty
    ;

bins_or_empty
    : '{' bins_item* '}'
    | ';'
    ;

// One entry per wrapper node, so the bins walk stops inside the cover point, at its '}'.
bins_item
    : attribute_instance* bins_or_options ';'
    ;

// COVER_WORD here is wildcard.
bins_or_options
    : coverage_option
    | COVER_WORD? bins_keyword bin_identifier ('[' expression? ']')? '=' bins_value (IFF '(' expression ')')?
    ;

bins_keyword
    : BINS
    ;

bins_value
    : '{' value_range_list '}' (WITH '(' expression ')')?
    | DEFAULT SEQUENCE?
    | trans_set (',' trans_set)*
    | expression
    ;

// A transition set such as (0 => 1 => 2), (3[*2] => 4), kept coarse.
trans_set
    : '(' trans_token+ ')'
    ;

trans_token
    : ~('(' | ')')
    | '(' trans_token* ')'
    ;

cover_cross
    : block_label? CROSS identifier (',' identifier)+ (IFF '(' expression ')')? cross_body
    ;

cross_body
    : '{' cross_body_item* '}'
    | ';'
    ;

cross_body_item
    : function_declaration
    | bins_selection_or_option ';'
    ;

bins_selection_or_option
    : attribute_instance* coverage_option
    | attribute_instance* bins_keyword bin_identifier '=' select_token+
    ;

// binsof(a) intersect {...} && ! binsof(b) ..., kept coarse
select_token
    : ~';'
    ;

// ============================================================================================
// Statements
// ============================================================================================

statement_or_null
    : statement
    | attribute_instance* ';'
    ;

statement
    : block_label? attribute_instance* statement_item
    ;

statement_item
    : operand_statement
    | (INC | DEC) variable_lvalue ';'
    | casting_type APOS '(' expression ')' ';'
    | procedural_continuous_assignment
    | case_statement
    | conditional_statement
    | disable_statement
    | event_trigger
    | loop_statement
    | jump_statement
    | par_block
    | procedural_timing_control_statement
    | seq_block
    | wait_statement
    | assertion_statement
    | RANDSEQUENCE '(' identifier? ')' (~ENDSEQUENCE)* ENDSEQUENCE
    | macro_item
    ;

// Assignments (blocking, nonblocking, operator), increments, task and method calls, clocking drives.
operand_statement
    : variable_lvalue ( ('=' | assignment_operator) delay_or_event_control? expression
                      | '<=' delay_or_event_control? expression
                      | INC
                      | DEC
                      | with_clause
                      )? ';'
    ;

with_clause
    : WITH ('(' (identifier (',' identifier)*)? ')')? constraint_block
    | WITH '(' expression ')'
    ;

assignment_operator
    : '+=' | '-=' | '*=' | '/=' | '%=' | '&=' | '|=' | '^=' | '<<=' | '>>=' | '<<<=' | '>>>='
    ;

procedural_continuous_assignment
    : ASSIGN variable_lvalue '=' expression ';'
    | FORCE variable_lvalue ('=' expression)? ';'
    ;

case_statement
    : UNIQUE_PRIORITY? CASE '(' expression ')' (SET_OPERATOR | MATCHES)? case_item* ENDCASE
    | CASE case_item* ENDCASE
    ;

case_item
    : case_item_expression (',' case_item_expression)* ':' statement_or_null
    | DEFAULT ':'? statement_or_null
    ;

case_item_expression
    : expression
    | '[' expression ':' expression ']'
    ;

conditional_statement
    : UNIQUE_PRIORITY? IF '(' cond_predicate ')' statement_or_null (ELSE statement_or_null)?
    ;

cond_predicate
    : expression (MATCHES expression)? ('&&&' expression (MATCHES expression)?)*
    ;

disable_statement
    : DISABLE (FORK | variable_lvalue) ';'
    ;

event_trigger
    : '->' variable_lvalue ';'
    | '->>' delay_or_event_control? variable_lvalue ';'
    ;

// return, break, continue
jump_statement
    : JUMP expression? ';'
    ;

wait_statement
    : WAIT FORK ';'
    | WAIT '(' expression (',' expression)* ')' action_block
    ;

loop_statement
    : FOREVER statement_or_null
    | REPEAT '(' expression ')' statement_or_null
    | WHILE '(' expression ')' statement_or_null
    | FOR '(' for_initialization? ';' expression? ';' for_step? ')' statement_or_null
    | DO statement_or_null WHILE '(' expression ')' ';'
    | FOREACH '(' variable_lvalue ')' statement
    ;

for_initialization
    : for_variable_declaration (',' for_variable_declaration)*
    | variable_lvalue '=' expression (',' variable_lvalue '=' expression)*
    ;

for_variable_declaration
    : VAR? data_type variable_identifier '=' expression (',' variable_identifier '=' expression)*
    ;

for_step
    : for_step_assignment (',' for_step_assignment)*
    ;

for_step_assignment
    : variable_lvalue (('=' | assignment_operator) expression | INC | DEC)?
    | (INC | DEC) variable_lvalue
    ;

seq_block
    : BEGIN start_label? (block_item_declaration | statement_or_null)* END end_label?
    ;

par_block
    : FORK start_label? (block_item_declaration | statement_or_null)* JOIN end_label?
    ;

procedural_timing_control_statement
    : (delay_control | event_control | cycle_delay) statement_or_null
    ;

delay_control
    : '#' delay_value
    | '#' '(' mintypmax_expression ')'
    ;

// @name, @(expr), @*, @(*) (one token), @(* ) ('(*' ')') and @( * )
event_control
    : '@' scope_prefix* identifier ('.' identifier)*
    | '@' '(' event_expression ')'
    | '@' '*'
    | '@' '(*)'
    | '@' '(*' ')'
    | '@' '(' '*' ')'
    ;

event_expression
    : EDGE? expression (IFF expression)?
    | '(' event_expression ')'
    | event_expression (OR | ',') event_expression
    ;

cycle_delay
    : '##' (UNSIGNED_NUMBER | identifier | '(' expression ')')
    ;

delay_or_event_control
    : delay_control
    | event_control
    | REPEAT '(' expression ')' event_control
    | cycle_delay
    | MACRO_USAGE
    ;

// ============================================================================================
// Expressions
// ============================================================================================

constant_expression
    : expression
    ;

constant_mintypmax_expression
    : expression (':' expression ':' expression)?
    ;

mintypmax_expression
    : expression (':' expression ':' expression)?
    ;

constant_range_expression
    : expression ((':' | '+:' | '-:') expression)?
    ;

// Precedence from high to low follows the order of the alternatives.
expression
    : primary
    | expression '.' member_name
    | expression '[' select_expression ']'
    | expression '(' list_of_arguments? ')'
    | expression APOS ('(' expression ')' | assignment_pattern)
    | expression WITH ('(' expression? ')' | ('(' (identifier (',' identifier)*)? ')')? constraint_block
                      | '[' expression ((':' | '+:' | '-:') expression)? ']')
    | expression (INC | DEC)
    | (INC | DEC) expression
    | unary_operator attribute_instance* expression
    | expression '**' expression
    | expression ('*' | '/' | '%') expression
    | expression ('+' | '-') expression
    | expression ('<<' | '>>' | '<<<' | '>>>') expression
    | expression ('<' | '<=' | '>' | '>=') expression
    | expression SET_OPERATOR '{' value_range_list '}'
    | expression ('==' | '!=' | '===' | '!==' | '==?' | '!=?') expression
    | expression '&' expression
    | expression ('^' | XNOR) expression
    | expression '|' expression
    | expression '&&' expression
    | expression '||' expression
    | <assoc = right> expression '?' attribute_instance* expression ':' expression
    | <assoc = right> expression ('->' | '<->') expression
    | expression MATCHES expression
    ;

unary_operator
    : '+' | '-' | '!' | '~' | '&' | NAND | '|' | NOR | '^' | XNOR
    ;

primary
    : number
    | TIME_LITERAL
    | string_literal
    | DOLLAR
    | OBJECT_REF
    | class_new
    | scope_prefix* identifier
    | system_name
    | MACRO_USAGE
    | concatenation
    | '(' mintypmax_expression ')'
    | '(' variable_lvalue ('=' | assignment_operator) expression ')'
    | casting_type APOS '(' expression ')'
    | casting_type? APOS assignment_pattern
    | TYPE '(' (expression | data_type) ')'
    | TAGGED identifier primary?
    ;

number
    : UNSIGNED_NUMBER
    | FIXED_POINT_NUMBER
    | REAL_EXP_NUMBER
    | (UNSIGNED_NUMBER | MACRO_USAGE)? (DECIMAL_NUMBER | BINARY_NUMBER | OCTAL_NUMBER | HEX_NUMBER)
    | UNBASED_UNSIZED
    | ONESTEP
    ;

string_literal
    : STRING_LITERAL
    | DPI_C
    | DPI
    ;

system_name
    : SYSTEM_TF_IDENTIFIER
    | DOLLAR_FATAL | DOLLAR_ERROR | DOLLAR_WARNING | DOLLAR_INFO | DOLLAR_ROOT | DOLLAR_UNIT
    | DOLLAR_SETUP | DOLLAR_HOLD | DOLLAR_SETUPHOLD | DOLLAR_RECOVERY | DOLLAR_REMOVAL | DOLLAR_RECREM
    | DOLLAR_SKEW | DOLLAR_TIMESKEW | DOLLAR_FULLSKEW | DOLLAR_PERIOD | DOLLAR_WIDTH | DOLLAR_NOCHANGE
    ;

casting_type
    : INTEGER_VECTOR_TYPE
    | INTEGER_ATOM_TYPE
    | NON_INTEGER_TYPE
    | SIMPLE_TYPE
    | SIGNING
    | CONST
    ;

// new, new(args), new[n], new[n](init), new handle
class_new
    : NEW '[' expression ']' ('(' expression ')')?
    | NEW ('(' list_of_arguments? ')' | identifier)?
    ;

// Method names include array reduction methods spelled like keywords (and, or, xor, unique).
member_name
    : identifier
    | NEW
    | GATE_TYPE
    | OR
    | UNIQUE_PRIORITY
    | OBJECT_REF
    ;

select_expression
    : expression ((':' | '+:' | '-:') expression)?
    | expression? (',' expression?)+
    ;

// {a, b}, {n{a}}, {<< 8 {a}}, {}
concatenation
    : '{' '}'
    | '{' expression (',' expression)* '}'
    | '{' expression concatenation '}'
    | '{' ('<<' | '>>') (expression | builtin_type)? concatenation '}'
    ;

assignment_pattern
    : '{' pattern_item (',' pattern_item)* '}'
    | '{' expression '{' expression (',' expression)* '}' '}'
    ;

pattern_item
    : (DEFAULT | builtin_type | expression) ':' expression
    | expression
    ;

list_of_arguments
    : argument (',' argument?)*
    | (',' argument?)+
    ;

argument
    : expression
    | '.' identifier '(' expression? ')'
    | builtin_type
    ;

value_range_list
    : value_range (',' value_range)*
    ;

// A value or [low:high], with an optional dist weight (:= w or :/ w)
value_range
    : (expression | '[' expression ':' expression ']') ((':=' | ':' '/') expression)?
    ;

// Assignment targets: hierarchical names with selects and calls, concatenations, patterns.
variable_lvalue
    : '{' variable_lvalue (',' variable_lvalue)* '}'
    | APOS '{' variable_lvalue (',' variable_lvalue)* '}'
    | lvalue_root lvalue_selector*
    ;

lvalue_root
    : scope_prefix* identifier
    | OBJECT_REF
    | system_name
    ;

lvalue_selector
    : '.' member_name
    | '[' select_expression ']'
    | '(' list_of_arguments? ')'
    ;

// ============================================================================================
// Identifiers. Each *_identifier wraps identifier, so the tree walker finds the name by rule.
// ============================================================================================

identifier
    : SIMPLE_IDENTIFIER
    | ESCAPED_IDENTIFIER
    ;

bin_identifier : identifier ;
checker_identifier : identifier ;
class_identifier : identifier ;
class_variable_identifier : identifier ;
clocking_identifier : identifier ;
config_identifier : identifier ;
constraint_identifier : identifier ;
covergroup_identifier : identifier ;
dynamic_array_variable_identifier : identifier ;
enum_identifier : identifier ;
formal_port_identifier : identifier ;
function_identifier : identifier ;
genvar_identifier : identifier ;
input_port_identifier : identifier ;
interface_identifier : identifier ;
interface_instance_identifier : identifier ;
let_identifier : identifier ;
member_identifier : identifier ;
modport_identifier : identifier ;
module_identifier : identifier ;
net_identifier : identifier ;
net_type_identifier : identifier ;
output_port_identifier : identifier ;
package_identifier : identifier ;
parameter_identifier : identifier ;
port_identifier : identifier ;
program_identifier : identifier ;
property_identifier : identifier ;
sequence_identifier : identifier ;
specparam_identifier : identifier ;
task_identifier : identifier ;
type_identifier : identifier ;
udp_identifier : identifier ;
variable_identifier : identifier ;

// static, automatic (and the other qualifiers that share the token)
lifetime
    : QUALIFIER
    ;
