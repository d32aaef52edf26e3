-- Library IEEE, package STD_LOGIC_MISC (the older vendor helper package).
-- Plain declaration-only form, shipped for symbol lookup (completion, quick info, goto,
-- checks). It names the reduction functions and the strength mapping.

library ieee;
use ieee.std_logic_1164.all;

package std_logic_misc is

  type strength is (strn_x01, strn_x0h, strn_xl1, strn_x0z, strn_xz1,
                    strn_wlh, strn_wlz, strn_wzh, strn_w0h, strn_wl1);

  function strength_map (input : std_ulogic; strength_mode : strength) return std_logic;
  function strength_map_z (input : std_ulogic; strength_mode : strength) return std_logic;

  -- Reduction functions.
  function and_reduce (arg : std_ulogic_vector) return ux01;
  function nand_reduce (arg : std_ulogic_vector) return ux01;
  function or_reduce (arg : std_ulogic_vector) return ux01;
  function nor_reduce (arg : std_ulogic_vector) return ux01;
  function xor_reduce (arg : std_ulogic_vector) return ux01;
  function xnor_reduce (arg : std_ulogic_vector) return ux01;

end package std_logic_misc;
