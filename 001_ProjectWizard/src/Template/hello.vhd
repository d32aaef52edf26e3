-- Hello World: reports a greeting once when simulated.
entity hello_world is
end entity hello_world;

architecture sim of hello_world is
begin
  process
  begin
    report "Hello, World!";
    wait;
  end process;
end architecture sim;
