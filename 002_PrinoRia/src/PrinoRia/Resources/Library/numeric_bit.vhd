-- Library IEEE, package NUMERIC_BIT.
-- Plain declaration-only form, shipped for symbol lookup (completion, quick info, goto,
-- checks). It names the bit-based UNSIGNED and SIGNED vector types and their arithmetic.

package numeric_bit is

  type unsigned is array (natural range <>) of bit;
  type signed is array (natural range <>) of bit;

  -- Sign operators.
  function "abs" (arg : signed) return signed;
  function "-" (arg : signed) return signed;

  -- Arithmetic operators.
  function "+" (l, r : unsigned) return unsigned;
  function "+" (l, r : signed) return signed;
  function "+" (l : unsigned; r : natural) return unsigned;
  function "+" (l : natural; r : unsigned) return unsigned;
  function "+" (l : signed; r : integer) return signed;
  function "+" (l : integer; r : signed) return signed;
  function "-" (l, r : unsigned) return unsigned;
  function "-" (l, r : signed) return signed;
  function "-" (l : unsigned; r : natural) return unsigned;
  function "-" (l : natural; r : unsigned) return unsigned;
  function "-" (l : signed; r : integer) return signed;
  function "-" (l : integer; r : signed) return signed;
  function "*" (l, r : unsigned) return unsigned;
  function "*" (l, r : signed) return signed;
  function "*" (l : unsigned; r : natural) return unsigned;
  function "*" (l : natural; r : unsigned) return unsigned;
  function "*" (l : signed; r : integer) return signed;
  function "*" (l : integer; r : signed) return signed;
  function "/" (l, r : unsigned) return unsigned;
  function "/" (l, r : signed) return signed;
  function "/" (l : unsigned; r : natural) return unsigned;
  function "/" (l : natural; r : unsigned) return unsigned;
  function "/" (l : signed; r : integer) return signed;
  function "/" (l : integer; r : signed) return signed;
  function "rem" (l, r : unsigned) return unsigned;
  function "rem" (l, r : signed) return signed;
  function "rem" (l : unsigned; r : natural) return unsigned;
  function "rem" (l : natural; r : unsigned) return unsigned;
  function "rem" (l : signed; r : integer) return signed;
  function "rem" (l : integer; r : signed) return signed;
  function "mod" (l, r : unsigned) return unsigned;
  function "mod" (l, r : signed) return signed;
  function "mod" (l : unsigned; r : natural) return unsigned;
  function "mod" (l : natural; r : unsigned) return unsigned;
  function "mod" (l : signed; r : integer) return signed;
  function "mod" (l : integer; r : signed) return signed;
  function "+" (l : unsigned; r : bit) return unsigned;
  function "+" (l : bit; r : unsigned) return unsigned;
  function "+" (l : signed; r : bit) return signed;
  function "+" (l : bit; r : signed) return signed;
  function "-" (l : unsigned; r : bit) return unsigned;
  function "-" (l : bit; r : unsigned) return unsigned;
  function "-" (l : signed; r : bit) return signed;
  function "-" (l : bit; r : signed) return signed;

  -- Comparison operators.
  function ">" (l, r : unsigned) return boolean;
  function ">" (l, r : signed) return boolean;
  function ">" (l : natural; r : unsigned) return boolean;
  function ">" (l : unsigned; r : natural) return boolean;
  function ">" (l : integer; r : signed) return boolean;
  function ">" (l : signed; r : integer) return boolean;
  function "<" (l, r : unsigned) return boolean;
  function "<" (l, r : signed) return boolean;
  function "<" (l : natural; r : unsigned) return boolean;
  function "<" (l : unsigned; r : natural) return boolean;
  function "<" (l : integer; r : signed) return boolean;
  function "<" (l : signed; r : integer) return boolean;
  function "<=" (l, r : unsigned) return boolean;
  function "<=" (l, r : signed) return boolean;
  function "<=" (l : natural; r : unsigned) return boolean;
  function "<=" (l : unsigned; r : natural) return boolean;
  function "<=" (l : integer; r : signed) return boolean;
  function "<=" (l : signed; r : integer) return boolean;
  function ">=" (l, r : unsigned) return boolean;
  function ">=" (l, r : signed) return boolean;
  function ">=" (l : natural; r : unsigned) return boolean;
  function ">=" (l : unsigned; r : natural) return boolean;
  function ">=" (l : integer; r : signed) return boolean;
  function ">=" (l : signed; r : integer) return boolean;
  function "=" (l, r : unsigned) return boolean;
  function "=" (l, r : signed) return boolean;
  function "=" (l : natural; r : unsigned) return boolean;
  function "=" (l : unsigned; r : natural) return boolean;
  function "=" (l : integer; r : signed) return boolean;
  function "=" (l : signed; r : integer) return boolean;
  function "/=" (l, r : unsigned) return boolean;
  function "/=" (l, r : signed) return boolean;
  function "/=" (l : natural; r : unsigned) return boolean;
  function "/=" (l : unsigned; r : natural) return boolean;
  function "/=" (l : integer; r : signed) return boolean;
  function "/=" (l : signed; r : integer) return boolean;
  function "?>" (l, r : unsigned) return bit;
  function "?>" (l, r : signed) return bit;
  function "?<" (l, r : unsigned) return bit;
  function "?<" (l, r : signed) return bit;
  function "?<=" (l, r : unsigned) return bit;
  function "?<=" (l, r : signed) return bit;
  function "?>=" (l, r : unsigned) return bit;
  function "?>=" (l, r : signed) return bit;
  function "?=" (l, r : unsigned) return bit;
  function "?=" (l, r : signed) return bit;
  function "?/=" (l, r : unsigned) return bit;
  function "?/=" (l, r : signed) return bit;

  function minimum (l, r : unsigned) return unsigned;
  function minimum (l, r : signed) return signed;
  function maximum (l, r : unsigned) return unsigned;
  function maximum (l, r : signed) return signed;
  function find_leftmost (arg : unsigned; y : bit) return integer;
  function find_leftmost (arg : signed; y : bit) return integer;
  function find_rightmost (arg : unsigned; y : bit) return integer;
  function find_rightmost (arg : signed; y : bit) return integer;

  -- Shift and rotate functions and operators.
  function shift_left (arg : unsigned; count : natural) return unsigned;
  function shift_left (arg : signed; count : natural) return signed;
  function shift_right (arg : unsigned; count : natural) return unsigned;
  function shift_right (arg : signed; count : natural) return signed;
  function rotate_left (arg : unsigned; count : natural) return unsigned;
  function rotate_left (arg : signed; count : natural) return signed;
  function rotate_right (arg : unsigned; count : natural) return unsigned;
  function rotate_right (arg : signed; count : natural) return signed;
  function "sll" (arg : unsigned; count : integer) return unsigned;
  function "sll" (arg : signed; count : integer) return signed;
  function "srl" (arg : unsigned; count : integer) return unsigned;
  function "srl" (arg : signed; count : integer) return signed;
  function "rol" (arg : unsigned; count : integer) return unsigned;
  function "rol" (arg : signed; count : integer) return signed;
  function "ror" (arg : unsigned; count : integer) return unsigned;
  function "ror" (arg : signed; count : integer) return signed;
  function "sla" (arg : unsigned; count : integer) return unsigned;
  function "sla" (arg : signed; count : integer) return signed;
  function "sra" (arg : unsigned; count : integer) return unsigned;
  function "sra" (arg : signed; count : integer) return signed;

  -- Resize.
  function resize (arg : signed; new_size : natural) return signed;
  function resize (arg : unsigned; new_size : natural) return unsigned;
  function resize (arg, size_res : signed) return signed;
  function resize (arg, size_res : unsigned) return unsigned;

  -- Conversions.
  function to_integer (arg : unsigned) return natural;
  function to_integer (arg : signed) return integer;
  function to_unsigned (arg, size : natural) return unsigned;
  function to_signed (arg : integer; size : natural) return signed;
  function to_unsigned (arg : natural; size_res : unsigned) return unsigned;
  function to_signed (arg : integer; size_res : signed) return signed;

  -- Logical operators.
  function "not" (l : unsigned) return unsigned;
  function "not" (l : signed) return signed;
  function "and" (l, r : unsigned) return unsigned;
  function "and" (l, r : signed) return signed;
  function "or" (l, r : unsigned) return unsigned;
  function "or" (l, r : signed) return signed;
  function "nand" (l, r : unsigned) return unsigned;
  function "nand" (l, r : signed) return signed;
  function "nor" (l, r : unsigned) return unsigned;
  function "nor" (l, r : signed) return signed;
  function "xor" (l, r : unsigned) return unsigned;
  function "xor" (l, r : signed) return signed;
  function "xnor" (l, r : unsigned) return unsigned;
  function "xnor" (l, r : signed) return signed;
  function "and" (l : unsigned) return bit;
  function "and" (l : signed) return bit;
  function "or" (l : unsigned) return bit;
  function "or" (l : signed) return bit;
  function "nand" (l : unsigned) return bit;
  function "nand" (l : signed) return bit;
  function "nor" (l : unsigned) return bit;
  function "nor" (l : signed) return bit;
  function "xor" (l : unsigned) return bit;
  function "xor" (l : signed) return bit;
  function "xnor" (l : unsigned) return bit;
  function "xnor" (l : signed) return bit;

  -- String conversions.
  function to_string (value : unsigned) return string;
  function to_string (value : signed) return string;
  function to_hstring (value : unsigned) return string;
  function to_hstring (value : signed) return string;
  function to_ostring (value : unsigned) return string;
  function to_ostring (value : signed) return string;

end package numeric_bit;
