library ieee;
use ieee.std_logic_1164.all;
use ieee.numeric_std.all;

library helpers;
use helpers.helpers_pkg.all;

entity top is
  port (clk : in std_logic; rst : in std_logic; leds : out std_logic_vector(BYTE_WIDTH - 1 downto 0));
end entity top;

architecture rtl of top is
  signal count : unsigned(BYTE_WIDTH - 1 downto 0);
  signal state : state_t;
begin
  leds <= std_logic_vector(count);

  u_counter : entity work.counter
    generic map (WIDTH => BYTE_WIDTH)
    port map (clk => clk, rst => rst, en => '1', count => count);

  fsm : process (clk)
  begin
    if rising_edge(clk) then
      case state is
        when IDLE => state <= RUN;
        when RUN => state <= DONE;
        when others => state <= IDLE;
      end case;
    end if;
  end process fsm;
end architecture rtl;
