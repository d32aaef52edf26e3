library ieee;
use ieee.std_logic_1164.all;

library clocking_lib;
library spi_lib;
use spi_lib.spi_pkg.all;

-- Sends a pattern over SPI with a divided clock, and over the UART.
entity top is
  port (
    clk  : in  std_logic;
    load : in  std_logic;
    mosi : out std_logic;
    tx   : out std_logic);
end entity top;

architecture rtl of top is
  component uart_tx is
    port (
      clk   : in  std_logic;
      start : in  std_logic;
      data  : in  std_logic_vector(7 downto 0);
      tx    : out std_logic);
  end component uart_tx;

  constant PATTERN : spi_word := x"A5";
  signal sclk : std_logic;
begin
  u_clk : entity clocking_lib.clock_divider
    generic map (DIVIDER => 4)
    port map (clk_in => clk, clk_out => sclk);

  u_spi : entity work.spi_master
    port map (sclk => sclk, load => load, data => PATTERN, mosi => mosi);

  u_uart : uart_tx
    port map (clk => clk, start => load, data => PATTERN, tx => tx);
end architecture rtl;
