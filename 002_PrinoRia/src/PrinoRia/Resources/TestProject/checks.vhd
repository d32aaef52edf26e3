library ieee;
use ieee.std_logic_1164.all;

entity checks is
  port (a : in std_logic; y : out std_logic);
end entity checks;

architecture rtl of checks is
  signal unused : std_logic;
begin
  y <= a and missing;
end architecture rtl;
