-- Library IEEE, package FIXED_PKG.
-- Plain declaration-only form, shipped for symbol lookup (completion, quick info, goto,
-- checks). The VHDL-2008 instance of FIXED_GENERIC_PKG with its default generics.

library ieee;

package fixed_pkg is new ieee.fixed_generic_pkg
  generic map (
    fixed_round_style    => ieee.fixed_float_types.fixed_round,
    fixed_overflow_style => ieee.fixed_float_types.fixed_saturate,
    fixed_guard_bits     => 3,
    no_warning           => false
  );
