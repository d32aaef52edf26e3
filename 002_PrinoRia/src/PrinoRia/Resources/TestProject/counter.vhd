library ieee;
use ieee.std_logic_1164.all;
use ieee.numeric_std.all;

entity counter is
  generic (WIDTH : natural := 8);
  port (clk : in std_logic; rst : in std_logic; en : in std_logic; count : out unsigned(WIDTH - 1 downto 0));
end entity counter;

architecture rtl of counter is
  signal value : unsigned(WIDTH - 1 downto 0);
begin
  count <= value;

  process (clk)
  begin
    if rising_edge(clk) then
      if rst = '1' then
        value <= (others => '0');
      elsif en = '1' then
        value <= value + 1;
      end if;
    end if;
  end process;
end architecture rtl;
