library ieee;
use ieee.std_logic_1164.all;

-- The word the SPI master shifts out.
package spi_pkg is
  constant SPI_WIDTH : positive := 8;
  subtype spi_word is std_logic_vector(SPI_WIDTH - 1 downto 0);
end package spi_pkg;
