-- Library STD, package ENV.
-- Plain declaration-only form, shipped for symbol lookup (completion, quick info, goto,
-- checks). It names the routines that end a simulation and ask for its time resolution.

package env is

  procedure stop (status : integer);
  procedure stop;
  procedure finish (status : integer);
  procedure finish;

  function resolution_limit return delay_length;

end package env;
