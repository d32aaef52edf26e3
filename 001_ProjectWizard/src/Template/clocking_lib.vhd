library ieee;
use ieee.std_logic_1164.all;

-- Divides the clock by 2 * DIVIDER.
entity clock_divider is
  generic (DIVIDER : positive := 4);
  port (
    clk_in  : in  std_logic;
    clk_out : out std_logic);
end entity clock_divider;

architecture rtl of clock_divider is
  signal count : natural range 0 to DIVIDER - 1 := 0;
  signal clk_q : std_logic := '0';
begin
  process (clk_in)
  begin
    if rising_edge(clk_in) then
      if count = DIVIDER - 1 then
        count <= 0;
        clk_q <= not clk_q;
      else
        count <= count + 1;
      end if;
    end if;
  end process;

  clk_out <= clk_q;
end architecture rtl;
