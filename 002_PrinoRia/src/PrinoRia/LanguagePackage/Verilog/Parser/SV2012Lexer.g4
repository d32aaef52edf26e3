// SystemVerilog 2012 (IEEE 1800-2012) and Verilog 2005 lexer for the Verilog language service.
//
// VerilogLexer colours every token through VerilogLexer.ColorMap, indexed by token type, so the
// tokens block below fixes the types: each token lands on the ColorMap entry of its colour class
// (1-96 punctuation and operators, 97-195 keywords, 196-213 system names, 214-235 literals,
// comments, identifiers, directives and white space). Several reserved words of one syntactic role
// share a token type so that the common ones fit the keyword entries; the rarest follow after 235.
// Comments, directives and white space go to the hidden channel (not skipped): the editor colours
// them, the parser never sees them.
// The lexer is a grammar of its own (SV2012Parser.g4 reads its types through tokenVocab) because
// antlr-ng numbers the tokens of a combined grammar by rule order and ignores a tokens block there.

lexer grammar SV2012Lexer;

// UNUSED_n have no rule; they only keep the following types on their ColorMap entries.
tokens {
    LPAREN, RPAREN, LBRACK,                                                                             // 1-3 Delimiter
    UNUSED_4,                                                                                           // 4 Operator
    RBRACK, LBRACE,                                                                                     // 5-6 Delimiter
    UNUSED_7,                                                                                           // 7 Operator
    RBRACE, SEMI, COMMA, DOT, EQ, COLON, DCOLON, HASH,                                                  // 8-15 Delimiter
    PLUS_EQ, MINUS_EQ,                                                                                  // 16-17 Operator
    DHASH,                                                                                              // 18 Delimiter
    STAR_EQ, DIV_EQ,                                                                                    // 19-20 Operator
    MODULE,                                                                                             // 21 KeywordSet1
    MOD_EQ,                                                                                             // 22 Operator
    DPI_C, DPI,                                                                                         // 23-24 String
    AND_EQ, OR_EQ, XOR_EQ, SHL_EQ, SHR_EQ, ASHL_EQ, ASHR_EQ, PLUS, MINUS, STAR, DIV, MOD,               // 25-36 Operator
    AT, DAT, APOS, ATTR_OPEN, ATTR_CLOSE, STAR_EVENT, DOT_STAR, COLON_EQ, PLUS_COLON, MINUS_COLON,      // 37-47 Delimiter
    UNUSED_47,
    POW,                                                                                                // 48 Operator
    UNUSED_49,                                                                                          // 49 Delimiter
    BANG, LAND, LOR, TILDE, AMP, PIPE, CARET, NAND, NOR, XNOR, EQEQ, NEQ, CASE_EQ, CASE_NEQ,            // 50-64 Operator
    WILD_EQ,
    UNUSED_65, UNUSED_66, UNUSED_67, UNUSED_68, UNUSED_69,                                              // 65-69 Delimiter
    WILD_NEQ, LT,                                                                                       // 70-71 Operator
    UNUSED_72,                                                                                          // 72 Delimiter
    LE, GT, GE, SHL, SHR, ASHL, ASHR, INC, DEC, ARROW, DARROW, EQUIV, OVERLAP_IMP, NONOVERLAP_IMP,      // 73-94 Operator
    QUESTION, PATH_PARALLEL, PATH_FULL, TRIPLE_AND, HASH_MINUS_HASH, HASH_EQ_HASH, UNUSED_93,
    UNUSED_94,
    UNUSED_95, UNUSED_96,                                                                               // 95-96 Delimiter
    ENDMODULE, INTERFACE, ENDINTERFACE, PROGRAM, ENDPROGRAM, PACKAGE,                                   // 97-102 KeywordSet1
    NET_TYPE,                                                                                           // 103 KeywordSet2
    ENDPACKAGE, CLASS, ENDCLASS, FUNCTION, ENDFUNCTION, TASK, ENDTASK, BEGIN, END, FORK, JOIN,          // 104-140 KeywordSet1
    GENERATE, ENDGENERATE, GENVAR, IF, ELSE, CASE, ENDCASE, DEFAULT, FOR, FOREACH, FOREVER, REPEAT,
    WHILE, DO, ALWAYS, INITIAL, FINAL, ASSIGN, INPUT, OUTPUT, INOUT, REF, SIGNING, TYPEDEF,
    PARAMETER, LOCALPARAM,
    INTEGER_VECTOR_TYPE,                                                                                // 141 KeywordSet2
    SPECPARAM, DEFPARAM, CONST, VAR, QUALIFIER,                                                         // 142-146 KeywordSet1
    INTEGER_ATOM_TYPE,                                                                                  // 147 KeywordSet2
    VIRTUAL,                                                                                            // 148 KeywordSet1
    NON_INTEGER_TYPE,                                                                                   // 149 KeywordSet2
    TYPE, EDGE, OR,                                                                                     // 150-152 KeywordSet1
    SIMPLE_TYPE,                                                                                        // 153 KeywordSet2
    IFF, JUMP, DISABLE, WAIT, FORCE, UNIQUE_PRIORITY, NEW, OBJECT_REF, EXTENDS, IMPORT_EXPORT,          // 154-193 KeywordSet1
    ASSERT, PROPERTY, ENDPROPERTY, SEQUENCE, ENDSEQUENCE, COVERGROUP, ENDGROUP, COVERPOINT, CROSS,
    BINS, WITH, CONSTRAINT, SET_OPERATOR, CONSTRAINT_WORD, MODPORT, CLOCKING, ENDCLOCKING,
    GATE_TYPE, STRENGTH, SPECIFY, ENDSPECIFY, PRIMITIVE, ENDPRIMITIVE, TABLE, ENDTABLE, TIMEUNIT,
    ASSERTION_OPERATOR, COVER_WORD, BIND, LET,
    STRUCT_UNION, ENUM,                                                                                 // 194-195 KeywordSet2
    DOLLAR_FATAL, DOLLAR_ERROR, DOLLAR_WARNING, DOLLAR_INFO, DOLLAR_ROOT, DOLLAR_UNIT,                  // 196-213 SystemFunction
    DOLLAR_SETUP, DOLLAR_HOLD, DOLLAR_SETUPHOLD, DOLLAR_RECOVERY, DOLLAR_REMOVAL, DOLLAR_RECREM,
    DOLLAR_SKEW, DOLLAR_TIMESKEW, DOLLAR_FULLSKEW, DOLLAR_PERIOD, DOLLAR_WIDTH, DOLLAR_NOCHANGE,
    UNSIGNED_NUMBER,                                                                                    // 214 Number
    TIME_LITERAL,                                                                                       // 215 TimeLiteral
    DOLLAR,                                                                                             // 216 Identifier
    FIXED_POINT_NUMBER, REAL_EXP_NUMBER, DECIMAL_NUMBER, BINARY_NUMBER, OCTAL_NUMBER, HEX_NUMBER,       // 217-224 Number
    UNBASED_UNSIZED, ONESTEP,
    STRING_LITERAL,                                                                                     // 225 String
    LINE_COMMENT, BLOCK_COMMENT,                                                                        // 226-227 Comment
    ESCAPED_IDENTIFIER,                                                                                 // 228 ExtendedIdentifier
    SIMPLE_IDENTIFIER,                                                                                  // 229 Identifier
    MACRO_USAGE,                                                                                        // 230 Directive
    SYSTEM_TF_IDENTIFIER,                                                                               // 231 SystemIdentifier
    ERROR_CHAR,                                                                                         // 232 Identifier
    DIRECTIVE, DEFINE_DIRECTIVE,                                                                        // 233-234 Directive
    WHITE_SPACE,                                                                                        // 235 Text
    CHECKER, ENDCHECKER, CONFIG, ENDCONFIG, CONFIG_WORD, ALIAS, GLOBAL, TAGGED, MATCHES,                // 236-250 beyond
    RANDSEQUENCE, NETTYPE, UNTYPED, SCALARED, PULSESTYLE, IFNONE
}

// ============================================================================================
// Lexer. Rule order matters only for ties of equal length (earlier rule wins); the token types
// themselves come from the tokens block above.
// ============================================================================================

// Compiler directives: whole directive lines on the hidden channel, `define with its
// continuation lines (a line ending in a backslash continues the token).
DEFINE_DIRECTIVE
    : '`define' (~[\\\r\n] | '\\' '\r'? '\n' | '\\' ~[\r\n])* '\\'? -> channel(HIDDEN)
    ;

DIRECTIVE
    : ( '`' ('timescale' | 'include' | 'default_nettype' | 'line' | 'pragma' | 'begin_keywords'
            | 'unconnected_drive') DIRECTIVE_TEXT
      | '`' ('ifdef' | 'ifndef' | 'elsif' | 'undef') ([ \t]+ [a-zA-Z_] [a-zA-Z0-9_$]*)?
      | '`' ('else' | 'endif' | 'resetall' | 'celldefine' | 'endcelldefine' | 'nounconnected_drive'
            | 'end_keywords' | 'undefineall')
      ) -> channel(HIDDEN)
    ;

fragment DIRECTIVE_TEXT
    : (~[\r\n/] | '/' ~[/*\r\n])*
    ;

// Any other `name is a macro use; the parser accepts it as a primary, a type or an item.
MACRO_USAGE
    : '`' [a-zA-Z_] [a-zA-Z0-9_$]*
    ;

LINE_COMMENT
    : '//' ~[\r\n]* -> channel(HIDDEN)
    ;

// Also matches a comment left open at the end of the input (the editor lexes one line at a time).
BLOCK_COMMENT
    : '/*' .*? ('*/' | EOF) -> channel(HIDDEN)
    ;

DPI_C : '"DPI-C"' ;
DPI   : '"DPI"' ;

// A string left open at the end of the input (e.g. "abc\ on one line) still gives one token.
STRING_LITERAL
    : '"' (~["\\\r\n] | '\\' '\r'? '\n' | '\\' ~[\r\n])* ('"' | '\\'? EOF)
    ;

// Numbers. Sized based literals such as 8'hFF are one token.
ONESTEP            : '1step' ;
TIME_LITERAL       : DIGITS ('.' DIGITS)? ('s' | 'ms' | 'us' | 'ns' | 'ps' | 'fs') ;
DECIMAL_NUMBER     : DIGITS? '\'' [sS]? [dD] [ \t]* (DIGITS | [xXzZ?] '_'*) ;
BINARY_NUMBER      : DIGITS? '\'' [sS]? [bB] [ \t]* [01xXzZ?] [01xXzZ?_]* ;
OCTAL_NUMBER       : DIGITS? '\'' [sS]? [oO] [ \t]* [0-7xXzZ?] [0-7xXzZ?_]* ;
HEX_NUMBER         : DIGITS? '\'' [sS]? [hH] [ \t]* [0-9a-fA-FxXzZ?] [0-9a-fA-FxXzZ?_]* ;
UNBASED_UNSIZED    : '\'' [01xXzZ] ;
REAL_EXP_NUMBER    : DIGITS ('.' DIGITS)? [eE] [+-]? DIGITS ;
FIXED_POINT_NUMBER : DIGITS '.' DIGITS ;
UNSIGNED_NUMBER    : DIGITS ;

fragment DIGITS : [0-9] [0-9_]* ;

// Keywords. Several keywords of one syntactic role share a token type (see the tokens block).
MODULE              : 'module' | 'macromodule' ;
ENDMODULE           : 'endmodule' ;
INTERFACE           : 'interface' ;
ENDINTERFACE        : 'endinterface' ;
PROGRAM             : 'program' ;
ENDPROGRAM          : 'endprogram' ;
PACKAGE             : 'package' ;
ENDPACKAGE          : 'endpackage' ;
CLASS               : 'class' ;
ENDCLASS            : 'endclass' ;
FUNCTION            : 'function' ;
ENDFUNCTION         : 'endfunction' ;
TASK                : 'task' ;
ENDTASK             : 'endtask' ;
BEGIN               : 'begin' ;
END                 : 'end' ;
FORK                : 'fork' ;
JOIN                : 'join' | 'join_any' | 'join_none' ;
GENERATE            : 'generate' ;
ENDGENERATE         : 'endgenerate' ;
GENVAR              : 'genvar' ;
IF                  : 'if' ;
ELSE                : 'else' ;
CASE                : 'case' | 'casex' | 'casez' | 'randcase' ;
ENDCASE             : 'endcase' ;
DEFAULT             : 'default' ;
FOR                 : 'for' ;
FOREACH             : 'foreach' ;
FOREVER             : 'forever' ;
REPEAT              : 'repeat' ;
WHILE               : 'while' ;
DO                  : 'do' ;
ALWAYS              : 'always' | 'always_comb' | 'always_ff' | 'always_latch' ;
INITIAL             : 'initial' ;
FINAL               : 'final' ;
ASSIGN              : 'assign' ;
INPUT               : 'input' ;
OUTPUT              : 'output' ;
INOUT               : 'inout' ;
REF                 : 'ref' ;
NET_TYPE            : 'wire' | 'tri' | 'tri0' | 'tri1' | 'triand' | 'trior' | 'trireg' | 'wand' | 'wor'
                    | 'supply0' | 'supply1' | 'uwire' | 'interconnect' ;
INTEGER_VECTOR_TYPE : 'bit' | 'logic' | 'reg' ;
INTEGER_ATOM_TYPE   : 'byte' | 'shortint' | 'int' | 'longint' | 'integer' | 'time' ;
NON_INTEGER_TYPE    : 'shortreal' | 'real' | 'realtime' ;
SIMPLE_TYPE         : 'string' | 'chandle' | 'event' | 'void' ;
STRUCT_UNION        : 'struct' | 'union' ;
ENUM                : 'enum' ;
SIGNING             : 'signed' | 'unsigned' | 'packed' ;
TYPEDEF             : 'typedef' ;
PARAMETER           : 'parameter' ;
LOCALPARAM          : 'localparam' ;
SPECPARAM           : 'specparam' ;
DEFPARAM            : 'defparam' ;
CONST               : 'const' ;
VAR                 : 'var' ;
QUALIFIER           : 'static' | 'automatic' | 'local' | 'protected' | 'extern' | 'pure' | 'context'
                    | 'forkjoin' | 'rand' | 'randc' ;
VIRTUAL             : 'virtual' ;
TYPE                : 'type' ;
EDGE                : 'posedge' | 'negedge' | 'edge' ;
OR                  : 'or' ;
IFF                 : 'iff' ;
JUMP                : 'return' | 'break' | 'continue' ;
DISABLE             : 'disable' ;
WAIT                : 'wait' | 'wait_order' ;
FORCE               : 'force' | 'release' | 'deassign' ;
UNIQUE_PRIORITY     : 'unique' | 'unique0' | 'priority' ;
NEW                 : 'new' ;
OBJECT_REF          : 'this' | 'super' | 'null' ;
EXTENDS             : 'extends' | 'implements' ;
IMPORT_EXPORT       : 'import' | 'export' ;
ASSERT              : 'assert' | 'assume' | 'cover' | 'restrict' | 'expect' ;
PROPERTY            : 'property' ;
ENDPROPERTY         : 'endproperty' ;
SEQUENCE            : 'sequence' ;
ENDSEQUENCE         : 'endsequence' ;
COVERGROUP          : 'covergroup' ;
ENDGROUP            : 'endgroup' ;
COVERPOINT          : 'coverpoint' ;
CROSS               : 'cross' ;
BINS                : 'bins' | 'illegal_bins' | 'ignore_bins' ;
WITH                : 'with' ;
CONSTRAINT          : 'constraint' ;
SET_OPERATOR        : 'inside' | 'dist' ;
CONSTRAINT_WORD     : 'soft' | 'solve' | 'before' ;
MODPORT             : 'modport' ;
CLOCKING            : 'clocking' ;
ENDCLOCKING         : 'endclocking' ;
GATE_TYPE           : 'and' | 'nand' | 'nor' | 'xor' | 'xnor' | 'not' | 'buf' | 'bufif0' | 'bufif1'
                    | 'notif0' | 'notif1' | 'nmos' | 'pmos' | 'rnmos' | 'rpmos' | 'cmos' | 'rcmos'
                    | 'tran' | 'rtran' | 'tranif0' | 'tranif1' | 'rtranif0' | 'rtranif1'
                    | 'pullup' | 'pulldown' ;
STRENGTH            : 'strong0' | 'strong1' | 'pull0' | 'pull1' | 'weak0' | 'weak1' | 'highz0' | 'highz1'
                    | 'small' | 'medium' | 'large' | 'strong' | 'weak' ;
SPECIFY             : 'specify' ;
ENDSPECIFY          : 'endspecify' ;
PRIMITIVE           : 'primitive' ;
ENDPRIMITIVE        : 'endprimitive' ;
TABLE               : 'table' ;
ENDTABLE            : 'endtable' ;
TIMEUNIT            : 'timeunit' | 'timeprecision' ;
ASSERTION_OPERATOR  : 'intersect' | 'within' | 'throughout' | 'first_match' | 'until' | 's_until'
                    | 'until_with' | 's_until_with' | 'implies' | 'nexttime' | 's_nexttime' | 's_always'
                    | 'eventually' | 's_eventually' | 'accept_on' | 'reject_on' | 'sync_accept_on'
                    | 'sync_reject_on' ;
COVER_WORD          : 'binsof' | 'wildcard' ;
BIND                : 'bind' ;
LET                 : 'let' ;
// Reserved words past the colour table (identifier colour, keyword kind).
CHECKER             : 'checker' ;
ENDCHECKER          : 'endchecker' ;
CONFIG              : 'config' ;
ENDCONFIG           : 'endconfig' ;
CONFIG_WORD         : 'design' | 'instance' | 'cell' | 'liblist' | 'use' | 'library' | 'incdir' | 'include' ;
ALIAS               : 'alias' ;
GLOBAL              : 'global' ;
TAGGED              : 'tagged' ;
MATCHES             : 'matches' ;
RANDSEQUENCE        : 'randsequence' ;
NETTYPE             : 'nettype' ;
UNTYPED             : 'untyped' ;
SCALARED            : 'scalared' | 'vectored' ;
PULSESTYLE          : 'pulsestyle_ondetect' | 'pulsestyle_onevent' | 'showcancelled' | 'noshowcancelled' ;
IFNONE              : 'ifnone' ;

// System names spelled out by the grammar; other $names are SYSTEM_TF_IDENTIFIER.
DOLLAR_FATAL     : '$fatal' ;
DOLLAR_ERROR     : '$error' ;
DOLLAR_WARNING   : '$warning' ;
DOLLAR_INFO      : '$info' ;
DOLLAR_ROOT      : '$root' ;
DOLLAR_UNIT      : '$unit' ;
DOLLAR_SETUP     : '$setup' ;
DOLLAR_HOLD      : '$hold' ;
DOLLAR_SETUPHOLD : '$setuphold' ;
DOLLAR_RECOVERY  : '$recovery' ;
DOLLAR_REMOVAL   : '$removal' ;
DOLLAR_RECREM    : '$recrem' ;
DOLLAR_SKEW      : '$skew' ;
DOLLAR_TIMESKEW  : '$timeskew' ;
DOLLAR_FULLSKEW  : '$fullskew' ;
DOLLAR_PERIOD    : '$period' ;
DOLLAR_WIDTH     : '$width' ;
DOLLAR_NOCHANGE  : '$nochange' ;

SYSTEM_TF_IDENTIFIER : '$' [a-zA-Z0-9_$]+ ;
DOLLAR               : '$' ;

ESCAPED_IDENTIFIER : '\\' ~[ \t\r\n]+ ;
SIMPLE_IDENTIFIER  : [a-zA-Z_] [a-zA-Z0-9_$]* ;

// Operators and punctuation. "(*" and "*)" are single tokens (attributes); "(*)" is one token too,
// so that the editor does not take "@(*)" for the start of an attribute.
STAR_EVENT      : '(*)' ;
ATTR_OPEN       : '(*' ;
ATTR_CLOSE      : '*)' ;
LPAREN          : '(' ;
RPAREN          : ')' ;
LBRACK          : '[' ;
RBRACK          : ']' ;
LBRACE          : '{' ;
RBRACE          : '}' ;
SEMI            : ';' ;
COMMA           : ',' ;
DOT_STAR        : '.*' ;
DOT             : '.' ;
DCOLON          : '::' ;
COLON_EQ        : ':=' ;
COLON           : ':' ;
HASH_MINUS_HASH : '#-#' ;
HASH_EQ_HASH    : '#=#' ;
DHASH           : '##' ;
HASH            : '#' ;
DAT             : '@@' ;
AT              : '@' ;
APOS            : '\'' ;
PLUS_COLON      : '+:' ;
MINUS_COLON     : '-:' ;
EQ              : '=' ;
PLUS_EQ         : '+=' ;
MINUS_EQ        : '-=' ;
STAR_EQ         : '*=' ;
DIV_EQ          : '/=' ;
MOD_EQ          : '%=' ;
AND_EQ          : '&=' ;
OR_EQ           : '|=' ;
XOR_EQ          : '^=' ;
SHL_EQ          : '<<=' ;
SHR_EQ          : '>>=' ;
ASHL_EQ         : '<<<=' ;
ASHR_EQ         : '>>>=' ;
INC             : '++' ;
DEC             : '--' ;
POW             : '**' ;
PLUS            : '+' ;
MINUS           : '-' ;
STAR            : '*' ;
DIV             : '/' ;
MOD             : '%' ;
TRIPLE_AND      : '&&&' ;
LAND            : '&&' ;
LOR             : '||' ;
BANG            : '!' ;
NAND            : '~&' ;
NOR             : '~|' ;
XNOR            : '~^' | '^~' ;
TILDE           : '~' ;
AMP             : '&' ;
PIPE            : '|' ;
CARET           : '^' ;
CASE_EQ         : '===' ;
CASE_NEQ        : '!==' ;
WILD_EQ         : '==?' ;
WILD_NEQ        : '!=?' ;
EQEQ            : '==' ;
NEQ             : '!=' ;
LE              : '<=' ;
GE              : '>=' ;
ASHL            : '<<<' ;
ASHR            : '>>>' ;
SHL             : '<<' ;
SHR             : '>>' ;
LT              : '<' ;
GT              : '>' ;
DARROW          : '->>' ;
ARROW           : '->' ;
EQUIV           : '<->' ;
OVERLAP_IMP     : '|->' ;
NONOVERLAP_IMP  : '|=>' ;
PATH_PARALLEL   : '=>' ;
PATH_FULL       : '*>' ;
QUESTION        : '?' ;

WHITE_SPACE
    : [ \t\r\n\f]+ -> channel(HIDDEN)
    ;

// Any other character: a token of its own, so the lexer never reports an error.
ERROR_CHAR
    : .
    ;
