-- Library IEEE, package FLOAT_GENERIC_PKG.
-- Plain declaration-only form, shipped for symbol lookup (completion, quick info, goto,
-- checks). A VHDL-2008 generic package: it names the FLOAT types and their operations;
-- FLOAT_PKG is its instance with the default generics.

library ieee;
use ieee.std_logic_1164.all;
use ieee.numeric_std.all;
use ieee.fixed_float_types.all;

package float_generic_pkg is
  generic (
    float_exponent_width : natural    := 8;
    float_fraction_width : natural    := 23;
    float_round_style    : round_type := round_nearest;
    float_denormalize    : boolean    := true;
    float_check_error    : boolean    := true;
    float_guard_bits     : natural    := 3;
    no_warning           : boolean    := false;
    package fixed_pkg is new ieee.fixed_generic_pkg generic map (<>)
  );

  use fixed_pkg.all;

  type unresolved_float is array (integer range <>) of std_ulogic;
  alias u_float is unresolved_float;
  subtype float is (resolved) unresolved_float;

  subtype unresolved_float32 is unresolved_float (8 downto -23);
  alias u_float32 is unresolved_float32;
  subtype float32 is float (8 downto -23);
  subtype unresolved_float64 is unresolved_float (11 downto -52);
  alias u_float64 is unresolved_float64;
  subtype float64 is float (11 downto -52);
  subtype unresolved_float128 is unresolved_float (15 downto -112);
  alias u_float128 is unresolved_float128;
  subtype float128 is float (15 downto -112);

  type valid_fpstate is (nan, quiet_nan, neg_inf, neg_normal, neg_denormal, neg_zero,
                         pos_zero, pos_denormal, pos_normal, pos_inf, isx);

  function classfp (x : float; check_error : boolean := float_check_error) return valid_fpstate;

  -- Sign operators.
  function "abs" (arg : float) return float;
  function "-" (arg : float) return float;

  -- Arithmetic operators.
  function "+" (l, r : float) return float;
  function "-" (l, r : float) return float;
  function "*" (l, r : float) return float;
  function "/" (l, r : float) return float;
  function "rem" (l, r : float) return float;
  function "mod" (l, r : float) return float;
  function "+" (l : float; r : real) return float;
  function "+" (l : real; r : float) return float;
  function "+" (l : float; r : integer) return float;
  function "+" (l : integer; r : float) return float;
  function "-" (l : float; r : real) return float;
  function "-" (l : real; r : float) return float;
  function "-" (l : float; r : integer) return float;
  function "-" (l : integer; r : float) return float;
  function "*" (l : float; r : real) return float;
  function "*" (l : real; r : float) return float;
  function "*" (l : float; r : integer) return float;
  function "*" (l : integer; r : float) return float;
  function "/" (l : float; r : real) return float;
  function "/" (l : real; r : float) return float;
  function "/" (l : float; r : integer) return float;
  function "/" (l : integer; r : float) return float;

  -- Arithmetic functions with explicit rounding.
  function add (l, r : float; constant round_style : round_type := float_round_style; constant guard : natural := float_guard_bits; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return float;
  function subtract (l, r : float; constant round_style : round_type := float_round_style; constant guard : natural := float_guard_bits; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return float;
  function multiply (l, r : float; constant round_style : round_type := float_round_style; constant guard : natural := float_guard_bits; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return float;
  function divide (l, r : float; constant round_style : round_type := float_round_style; constant guard : natural := float_guard_bits; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return float;
  function remainder (l, r : float; constant round_style : round_type := float_round_style; constant guard : natural := float_guard_bits; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return float;
  function modulo (l, r : float; constant round_style : round_type := float_round_style; constant guard : natural := float_guard_bits; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return float;
  function reciprocal (arg : float; constant round_style : round_type := float_round_style; constant guard : natural := float_guard_bits; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return float;
  function dividebyp2 (l, r : float; constant round_style : round_type := float_round_style; constant guard : natural := float_guard_bits; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return float;
  function mac (l, r, c : float; constant round_style : round_type := float_round_style; constant guard : natural := float_guard_bits; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return float;
  function sqrt (arg : float; constant round_style : round_type := float_round_style; constant guard : natural := float_guard_bits; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return float;
  function is_negative (arg : float) return boolean;

  -- Comparison operators and functions.
  function "=" (l, r : float) return boolean;
  function "/=" (l, r : float) return boolean;
  function "<" (l, r : float) return boolean;
  function "<=" (l, r : float) return boolean;
  function ">" (l, r : float) return boolean;
  function ">=" (l, r : float) return boolean;
  function "?=" (l, r : float) return std_ulogic;
  function "?/=" (l, r : float) return std_ulogic;
  function "?<" (l, r : float) return std_ulogic;
  function "?<=" (l, r : float) return std_ulogic;
  function "?>" (l, r : float) return std_ulogic;
  function "?>=" (l, r : float) return std_ulogic;
  function eq (l, r : float; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return boolean;
  function ne (l, r : float; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return boolean;
  function lt (l, r : float; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return boolean;
  function gt (l, r : float; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return boolean;
  function le (l, r : float; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return boolean;
  function ge (l, r : float; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return boolean;
  function std_match (l, r : float) return boolean;
  function maximum (l, r : float) return float;
  function minimum (l, r : float) return float;
  function find_leftmost (arg : float; y : std_ulogic) return integer;
  function find_rightmost (arg : float; y : std_ulogic) return integer;

  -- Logical operators.
  function "not" (l : float) return float;
  function "and" (l, r : float) return float;
  function "or" (l, r : float) return float;
  function "nand" (l, r : float) return float;
  function "nor" (l, r : float) return float;
  function "xor" (l, r : float) return float;
  function "xnor" (l, r : float) return float;

  -- Resize and conversions between float sizes.
  function resize (arg : float; constant exponent_width : natural := float_exponent_width; constant fraction_width : natural := float_fraction_width; constant round_style : round_type := float_round_style; constant check_error : boolean := float_check_error; constant denormalize_in : boolean := float_denormalize; constant denormalize : boolean := float_denormalize) return float;
  function resize (arg : float; size_res : float; constant round_style : round_type := float_round_style; constant check_error : boolean := float_check_error; constant denormalize_in : boolean := float_denormalize; constant denormalize : boolean := float_denormalize) return float;
  function to_float32 (arg : float) return float32;
  function to_float64 (arg : float) return float64;
  function to_float128 (arg : float) return float128;

  -- Conversions to float.
  function to_float (arg : integer; constant exponent_width : natural := float_exponent_width; constant fraction_width : natural := float_fraction_width; constant round_style : round_type := float_round_style) return float;
  function to_float (arg : integer; size_res : float; constant round_style : round_type := float_round_style) return float;
  function to_float (arg : real; constant exponent_width : natural := float_exponent_width; constant fraction_width : natural := float_fraction_width; constant round_style : round_type := float_round_style) return float;
  function to_float (arg : real; size_res : float; constant round_style : round_type := float_round_style) return float;
  function to_float (arg : unsigned; constant exponent_width : natural := float_exponent_width; constant fraction_width : natural := float_fraction_width; constant round_style : round_type := float_round_style) return float;
  function to_float (arg : unsigned; size_res : float; constant round_style : round_type := float_round_style) return float;
  function to_float (arg : signed; constant exponent_width : natural := float_exponent_width; constant fraction_width : natural := float_fraction_width; constant round_style : round_type := float_round_style) return float;
  function to_float (arg : signed; size_res : float; constant round_style : round_type := float_round_style) return float;
  function to_float (arg : std_ulogic_vector; constant exponent_width : natural := float_exponent_width; constant fraction_width : natural := float_fraction_width) return float;
  function to_float (arg : std_ulogic_vector; size_res : float) return float;
  function to_float (arg : ufixed; constant exponent_width : natural := float_exponent_width; constant fraction_width : natural := float_fraction_width; constant round_style : round_type := float_round_style; constant denormalize : boolean := float_denormalize) return float;
  function to_float (arg : sfixed; constant exponent_width : natural := float_exponent_width; constant fraction_width : natural := float_fraction_width; constant round_style : round_type := float_round_style; constant denormalize : boolean := float_denormalize) return float;

  -- Conversions from float.
  function to_unsigned (arg : float; constant size : natural; constant round_style : round_type := float_round_style; constant check_error : boolean := float_check_error) return unsigned;
  function to_signed (arg : float; constant size : natural; constant round_style : round_type := float_round_style; constant check_error : boolean := float_check_error) return signed;
  function to_integer (arg : float; constant round_style : round_type := float_round_style; constant check_error : boolean := float_check_error) return integer;
  function to_real (arg : float; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return real;
  function to_ufixed (arg : float; constant left_index : integer; constant right_index : integer; constant round_style : fixed_round_style_type := fixed_round; constant overflow_style : fixed_overflow_style_type := fixed_saturate; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return ufixed;
  function to_sfixed (arg : float; constant left_index : integer; constant right_index : integer; constant round_style : fixed_round_style_type := fixed_round; constant overflow_style : fixed_overflow_style_type := fixed_saturate; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return sfixed;
  function to_slv (arg : float) return std_logic_vector;
  function to_sulv (arg : float) return std_ulogic_vector;
  alias to_std_logic_vector is to_slv [float return std_logic_vector];
  alias to_std_ulogic_vector is to_sulv [float return std_ulogic_vector];

  -- Special values.
  function zerofp (constant exponent_width : natural := float_exponent_width; constant fraction_width : natural := float_fraction_width) return float;
  function nanfp (constant exponent_width : natural := float_exponent_width; constant fraction_width : natural := float_fraction_width) return float;
  function qnanfp (constant exponent_width : natural := float_exponent_width; constant fraction_width : natural := float_fraction_width) return float;
  function pos_inffp (constant exponent_width : natural := float_exponent_width; constant fraction_width : natural := float_fraction_width) return float;
  function neg_inffp (constant exponent_width : natural := float_exponent_width; constant fraction_width : natural := float_fraction_width) return float;
  function neg_zerofp (constant exponent_width : natural := float_exponent_width; constant fraction_width : natural := float_fraction_width) return float;

  -- IEEE 754 recommended functions.
  function copysign (x, y : float) return float;
  function scalb (y : float; n : integer; constant round_style : round_type := float_round_style; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return float;
  function logb (x : float) return integer;
  function nextafter (x, y : float; constant check_error : boolean := float_check_error; constant denormalize : boolean := float_denormalize) return float;
  function unordered (x, y : float) return boolean;
  function finite (x : float) return boolean;
  function isnan (x : float) return boolean;
  function to_01 (arg : float; xmap : std_ulogic := '0') return float;
  function is_x (arg : float) return boolean;

  -- String conversions.
  function to_string (value : float) return string;
  function to_bstring (value : float) return string;
  function to_ostring (value : float) return string;
  function to_hstring (value : float) return string;
  function from_string (bstring : string; constant exponent_width : natural := float_exponent_width; constant fraction_width : natural := float_fraction_width) return float;
  function from_ostring (bstring : string; constant exponent_width : natural := float_exponent_width; constant fraction_width : natural := float_fraction_width) return float;
  function from_hstring (bstring : string; constant exponent_width : natural := float_exponent_width; constant fraction_width : natural := float_fraction_width) return float;

end package float_generic_pkg;
