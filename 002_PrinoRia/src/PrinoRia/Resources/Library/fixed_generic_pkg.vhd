-- Library IEEE, package FIXED_GENERIC_PKG.
-- Plain declaration-only form, shipped for symbol lookup (completion, quick info, goto,
-- checks). A VHDL-2008 generic package: it names the UFIXED and SFIXED types and their
-- operations; FIXED_PKG is its instance with the default generics.

library ieee;
use ieee.std_logic_1164.all;
use ieee.numeric_std.all;
use ieee.fixed_float_types.all;

package fixed_generic_pkg is
  generic (
    fixed_round_style    : fixed_round_style_type    := fixed_round;
    fixed_overflow_style : fixed_overflow_style_type := fixed_saturate;
    fixed_guard_bits     : natural                   := 3;
    no_warning           : boolean                   := false
  );

  type unresolved_ufixed is array (integer range <>) of std_ulogic;
  type unresolved_sfixed is array (integer range <>) of std_ulogic;

  alias u_ufixed is unresolved_ufixed;
  alias u_sfixed is unresolved_sfixed;

  subtype ufixed is (resolved) unresolved_ufixed;
  subtype sfixed is (resolved) unresolved_sfixed;

  -- Sign operators.
  function "abs" (arg : sfixed) return sfixed;
  function "-" (arg : sfixed) return sfixed;

  -- Arithmetic operators (the result range grows to hold the exact result).
  function "+" (l, r : ufixed) return ufixed;
  function "+" (l, r : sfixed) return sfixed;
  function "+" (l : ufixed; r : real) return ufixed;
  function "+" (l : real; r : ufixed) return ufixed;
  function "+" (l : ufixed; r : natural) return ufixed;
  function "+" (l : natural; r : ufixed) return ufixed;
  function "+" (l : sfixed; r : real) return sfixed;
  function "+" (l : real; r : sfixed) return sfixed;
  function "+" (l : sfixed; r : integer) return sfixed;
  function "+" (l : integer; r : sfixed) return sfixed;
  function "-" (l, r : ufixed) return ufixed;
  function "-" (l, r : sfixed) return sfixed;
  function "-" (l : ufixed; r : real) return ufixed;
  function "-" (l : real; r : ufixed) return ufixed;
  function "-" (l : ufixed; r : natural) return ufixed;
  function "-" (l : natural; r : ufixed) return ufixed;
  function "-" (l : sfixed; r : real) return sfixed;
  function "-" (l : real; r : sfixed) return sfixed;
  function "-" (l : sfixed; r : integer) return sfixed;
  function "-" (l : integer; r : sfixed) return sfixed;
  function "*" (l, r : ufixed) return ufixed;
  function "*" (l, r : sfixed) return sfixed;
  function "*" (l : ufixed; r : real) return ufixed;
  function "*" (l : real; r : ufixed) return ufixed;
  function "*" (l : ufixed; r : natural) return ufixed;
  function "*" (l : natural; r : ufixed) return ufixed;
  function "*" (l : sfixed; r : real) return sfixed;
  function "*" (l : real; r : sfixed) return sfixed;
  function "*" (l : sfixed; r : integer) return sfixed;
  function "*" (l : integer; r : sfixed) return sfixed;
  function "/" (l, r : ufixed) return ufixed;
  function "/" (l, r : sfixed) return sfixed;
  function "/" (l : ufixed; r : real) return ufixed;
  function "/" (l : real; r : ufixed) return ufixed;
  function "/" (l : ufixed; r : natural) return ufixed;
  function "/" (l : natural; r : ufixed) return ufixed;
  function "/" (l : sfixed; r : real) return sfixed;
  function "/" (l : real; r : sfixed) return sfixed;
  function "/" (l : sfixed; r : integer) return sfixed;
  function "/" (l : integer; r : sfixed) return sfixed;
  function "rem" (l, r : ufixed) return ufixed;
  function "rem" (l, r : sfixed) return sfixed;
  function "mod" (l, r : ufixed) return ufixed;
  function "mod" (l, r : sfixed) return sfixed;

  -- Arithmetic functions with explicit rounding and guard bits.
  function divide (l, r : ufixed; constant round_style : fixed_round_style_type := fixed_round_style; constant guard_bits : natural := fixed_guard_bits) return ufixed;
  function divide (l, r : sfixed; constant round_style : fixed_round_style_type := fixed_round_style; constant guard_bits : natural := fixed_guard_bits) return sfixed;
  function remainder (l, r : ufixed; constant round_style : fixed_round_style_type := fixed_round_style; constant guard_bits : natural := fixed_guard_bits) return ufixed;
  function remainder (l, r : sfixed; constant round_style : fixed_round_style_type := fixed_round_style; constant guard_bits : natural := fixed_guard_bits) return sfixed;
  function modulo (l, r : ufixed; constant round_style : fixed_round_style_type := fixed_round_style; constant guard_bits : natural := fixed_guard_bits) return ufixed;
  function modulo (l, r : sfixed; constant round_style : fixed_round_style_type := fixed_round_style; constant guard_bits : natural := fixed_guard_bits) return sfixed;
  function reciprocal (arg : ufixed; constant round_style : fixed_round_style_type := fixed_round_style; constant guard_bits : natural := fixed_guard_bits) return ufixed;
  function reciprocal (arg : sfixed; constant round_style : fixed_round_style_type := fixed_round_style; constant guard_bits : natural := fixed_guard_bits) return sfixed;
  procedure add_carry (l, r : in ufixed; c_in : in std_ulogic; result : out ufixed; c_out : out std_ulogic);
  procedure add_carry (l, r : in sfixed; c_in : in std_ulogic; result : out sfixed; c_out : out std_ulogic);
  function scalb (y : ufixed; n : integer) return ufixed;
  function scalb (y : sfixed; n : integer) return sfixed;
  function is_negative (arg : sfixed) return boolean;

  -- Comparison operators.
  function "=" (l, r : ufixed) return boolean;
  function "=" (l, r : sfixed) return boolean;
  function "/=" (l, r : ufixed) return boolean;
  function "/=" (l, r : sfixed) return boolean;
  function "<" (l, r : ufixed) return boolean;
  function "<" (l, r : sfixed) return boolean;
  function "<=" (l, r : ufixed) return boolean;
  function "<=" (l, r : sfixed) return boolean;
  function ">" (l, r : ufixed) return boolean;
  function ">" (l, r : sfixed) return boolean;
  function ">=" (l, r : ufixed) return boolean;
  function ">=" (l, r : sfixed) return boolean;
  function "?=" (l, r : ufixed) return std_ulogic;
  function "?=" (l, r : sfixed) return std_ulogic;
  function "?/=" (l, r : ufixed) return std_ulogic;
  function "?/=" (l, r : sfixed) return std_ulogic;
  function "?<" (l, r : ufixed) return std_ulogic;
  function "?<" (l, r : sfixed) return std_ulogic;
  function "?<=" (l, r : ufixed) return std_ulogic;
  function "?<=" (l, r : sfixed) return std_ulogic;
  function "?>" (l, r : ufixed) return std_ulogic;
  function "?>" (l, r : sfixed) return std_ulogic;
  function "?>=" (l, r : ufixed) return std_ulogic;
  function "?>=" (l, r : sfixed) return std_ulogic;
  function std_match (l, r : ufixed) return boolean;
  function std_match (l, r : sfixed) return boolean;
  function maximum (l, r : ufixed) return ufixed;
  function maximum (l, r : sfixed) return sfixed;
  function minimum (l, r : ufixed) return ufixed;
  function minimum (l, r : sfixed) return sfixed;
  function find_leftmost (arg : ufixed; y : std_ulogic) return integer;
  function find_leftmost (arg : sfixed; y : std_ulogic) return integer;
  function find_rightmost (arg : ufixed; y : std_ulogic) return integer;
  function find_rightmost (arg : sfixed; y : std_ulogic) return integer;

  -- Logical and shift operators.
  function "not" (l : ufixed) return ufixed;
  function "not" (l : sfixed) return sfixed;
  function "and" (l, r : ufixed) return ufixed;
  function "and" (l, r : sfixed) return sfixed;
  function "or" (l, r : ufixed) return ufixed;
  function "or" (l, r : sfixed) return sfixed;
  function "nand" (l, r : ufixed) return ufixed;
  function "nand" (l, r : sfixed) return sfixed;
  function "nor" (l, r : ufixed) return ufixed;
  function "nor" (l, r : sfixed) return sfixed;
  function "xor" (l, r : ufixed) return ufixed;
  function "xor" (l, r : sfixed) return sfixed;
  function "xnor" (l, r : ufixed) return ufixed;
  function "xnor" (l, r : sfixed) return sfixed;
  function "sll" (arg : ufixed; count : integer) return ufixed;
  function "sll" (arg : sfixed; count : integer) return sfixed;
  function "srl" (arg : ufixed; count : integer) return ufixed;
  function "srl" (arg : sfixed; count : integer) return sfixed;
  function "rol" (arg : ufixed; count : integer) return ufixed;
  function "rol" (arg : sfixed; count : integer) return sfixed;
  function "ror" (arg : ufixed; count : integer) return ufixed;
  function "ror" (arg : sfixed; count : integer) return sfixed;
  function "sla" (arg : ufixed; count : integer) return ufixed;
  function "sla" (arg : sfixed; count : integer) return sfixed;
  function "sra" (arg : ufixed; count : integer) return ufixed;
  function "sra" (arg : sfixed; count : integer) return sfixed;
  function shift_left (arg : ufixed; count : natural) return ufixed;
  function shift_left (arg : sfixed; count : natural) return sfixed;
  function shift_right (arg : ufixed; count : natural) return ufixed;
  function shift_right (arg : sfixed; count : natural) return sfixed;

  -- Resize.
  function resize (arg : ufixed; constant left_index : integer; constant right_index : integer; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style) return ufixed;
  function resize (arg : ufixed; size_res : ufixed; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style) return ufixed;
  function resize (arg : sfixed; constant left_index : integer; constant right_index : integer; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style) return sfixed;
  function resize (arg : sfixed; size_res : sfixed; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style) return sfixed;

  -- Conversions to fixed point.
  function to_ufixed (arg : natural; constant left_index : integer; constant right_index : integer := 0; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style) return ufixed;
  function to_ufixed (arg : natural; size_res : ufixed; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style) return ufixed;
  function to_ufixed (arg : real; constant left_index : integer; constant right_index : integer := 0; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style; constant guard_bits : natural := fixed_guard_bits) return ufixed;
  function to_ufixed (arg : real; size_res : ufixed; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style; constant guard_bits : natural := fixed_guard_bits) return ufixed;
  function to_ufixed (arg : unsigned; constant left_index : integer; constant right_index : integer := 0; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style) return ufixed;
  function to_ufixed (arg : unsigned; size_res : ufixed; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style) return ufixed;
  function to_sfixed (arg : integer; constant left_index : integer; constant right_index : integer := 0; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style) return sfixed;
  function to_sfixed (arg : integer; size_res : sfixed; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style) return sfixed;
  function to_sfixed (arg : real; constant left_index : integer; constant right_index : integer := 0; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style; constant guard_bits : natural := fixed_guard_bits) return sfixed;
  function to_sfixed (arg : real; size_res : sfixed; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style; constant guard_bits : natural := fixed_guard_bits) return sfixed;
  function to_sfixed (arg : signed; constant left_index : integer; constant right_index : integer := 0; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style) return sfixed;
  function to_sfixed (arg : signed; size_res : sfixed; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style) return sfixed;
  function to_ufixed (arg : unsigned) return ufixed;
  function to_sfixed (arg : signed) return sfixed;
  function to_sfixed (arg : ufixed) return sfixed;
  function to_ufixed (arg : std_ulogic_vector; constant left_index : integer; constant right_index : integer) return ufixed;
  function to_sfixed (arg : std_ulogic_vector; constant left_index : integer; constant right_index : integer) return sfixed;

  -- Conversions from fixed point.
  function to_real (arg : ufixed) return real;
  function to_real (arg : sfixed) return real;
  function to_integer (arg : ufixed; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style) return natural;
  function to_integer (arg : sfixed; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style) return integer;
  function to_unsigned (arg : ufixed; constant size : natural; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style) return unsigned;
  function to_signed (arg : sfixed; constant size : natural; constant overflow_style : fixed_overflow_style_type := fixed_overflow_style; constant round_style : fixed_round_style_type := fixed_round_style) return signed;
  function to_slv (arg : ufixed) return std_logic_vector;
  function to_slv (arg : sfixed) return std_logic_vector;
  function to_sulv (arg : ufixed) return std_ulogic_vector;
  function to_sulv (arg : sfixed) return std_ulogic_vector;
  alias to_std_logic_vector is to_slv [ufixed return std_logic_vector];
  alias to_std_logic_vector is to_slv [sfixed return std_logic_vector];

  -- Index helpers and saturation.
  function ufixed_high (left_index, right_index : integer; operation : character := 'X'; left_index2, right_index2 : integer := 0) return integer;
  function ufixed_low (left_index, right_index : integer; operation : character := 'X'; left_index2, right_index2 : integer := 0) return integer;
  function sfixed_high (left_index, right_index : integer; operation : character := 'X'; left_index2, right_index2 : integer := 0) return integer;
  function sfixed_low (left_index, right_index : integer; operation : character := 'X'; left_index2, right_index2 : integer := 0) return integer;
  function saturate (constant left_index, right_index : integer) return ufixed;
  function saturate (constant left_index, right_index : integer) return sfixed;
  function to_01 (s : ufixed; xmap : std_ulogic := '0') return ufixed;
  function to_01 (s : sfixed; xmap : std_ulogic := '0') return sfixed;
  function is_x (arg : ufixed) return boolean;
  function is_x (arg : sfixed) return boolean;

  -- String conversions.
  function to_string (value : ufixed) return string;
  function to_string (value : sfixed) return string;
  function to_bstring (value : ufixed) return string;
  function to_bstring (value : sfixed) return string;
  function to_ostring (value : ufixed) return string;
  function to_ostring (value : sfixed) return string;
  function to_hstring (value : ufixed) return string;
  function to_hstring (value : sfixed) return string;
  function from_string (bstring : string; constant left_index : integer; constant right_index : integer) return ufixed;
  function from_string (bstring : string; constant left_index : integer; constant right_index : integer) return sfixed;
  function from_ostring (bstring : string; constant left_index : integer; constant right_index : integer) return ufixed;
  function from_ostring (bstring : string; constant left_index : integer; constant right_index : integer) return sfixed;
  function from_hstring (bstring : string; constant left_index : integer; constant right_index : integer) return ufixed;
  function from_hstring (bstring : string; constant left_index : integer; constant right_index : integer) return sfixed;

end package fixed_generic_pkg;
