library ieee;
use ieee.std_logic_1164.all;
use ieee.numeric_std.all;

package helpers_pkg is
  constant BYTE_WIDTH : natural := 8;
  type state_t is (IDLE, RUN, DONE);
  function bits_for(value : natural) return natural;
end package helpers_pkg;

package body helpers_pkg is
  function bits_for(value : natural) return natural is
    variable n : natural := 1;
  begin
    while 2 ** n <= value loop
      n := n + 1;
    end loop;
    return n;
  end function bits_for;
end package body helpers_pkg;
