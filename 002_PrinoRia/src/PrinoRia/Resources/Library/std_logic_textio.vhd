-- Library IEEE, package STD_LOGIC_TEXTIO.
-- Plain declaration-only form, shipped for symbol lookup (completion, quick info, goto,
-- checks). Since VHDL-2008 the text routines for STD_ULOGIC and STD_ULOGIC_VECTOR (READ,
-- WRITE, HREAD, HWRITE, OREAD, OWRITE, BREAD, BWRITE) are declared in STD_LOGIC_1164, so this
-- package only keeps older designs that name it compiling.

library ieee;
use ieee.std_logic_1164.all;

package std_logic_textio is

end package std_logic_textio;
