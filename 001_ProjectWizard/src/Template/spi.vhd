library ieee;
use ieee.std_logic_1164.all;

library spi_lib;
use spi_lib.spi_pkg.all;

-- Loads a word, then shifts it out on mosi, most significant bit first.
entity spi_master is
  port (
    sclk : in  std_logic;
    load : in  std_logic;
    data : in  spi_word;
    mosi : out std_logic);
end entity spi_master;

architecture rtl of spi_master is
  signal shift : spi_word := (others => '0');
begin
  process (sclk)
  begin
    if rising_edge(sclk) then
      if load = '1' then
        shift <= data;
      else
        shift <= shift(SPI_WIDTH - 2 downto 0) & '0';
      end if;
    end if;
  end process;

  mosi <= shift(SPI_WIDTH - 1);
end architecture rtl;
