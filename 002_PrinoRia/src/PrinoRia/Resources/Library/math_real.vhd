-- Library IEEE, package MATH_REAL.
-- Plain declaration-only form, shipped for symbol lookup (completion, quick info, goto,
-- checks). It names the real constants and the elementary functions on REAL.

package math_real is

  -- Constants.
  constant math_e             : real := 2.71828182845905;
  constant math_1_over_e      : real := 0.367879441171442;
  constant math_pi            : real := 3.14159265358979;
  constant math_2_pi          : real := 6.28318530717959;
  constant math_1_over_pi     : real := 0.318309886183791;
  constant math_pi_over_2     : real := 1.5707963267949;
  constant math_pi_over_3     : real := 1.0471975511966;
  constant math_pi_over_4     : real := 0.785398163397448;
  constant math_3_pi_over_2   : real := 4.71238898038469;
  constant math_log_of_2      : real := 0.693147180559945;
  constant math_log_of_10     : real := 2.30258509299405;
  constant math_log2_of_e     : real := 1.44269504088896;
  constant math_log10_of_e    : real := 0.434294481903252;
  constant math_sqrt_2        : real := 1.4142135623731;
  constant math_1_over_sqrt_2 : real := 0.707106781186547;
  constant math_sqrt_pi       : real := 1.77245385090552;
  constant math_deg_to_rad    : real := 0.0174532925199433;
  constant math_rad_to_deg    : real := 57.2957795130823;

  -- Rounding and sign.
  function sign (x : real) return real;
  function ceil (x : real) return real;
  function floor (x : real) return real;
  function round (x : real) return real;
  function trunc (x : real) return real;
  function "mod" (x, y : real) return real;
  function realmax (x, y : real) return real;
  function realmin (x, y : real) return real;

  -- Pseudo-random numbers in the open interval 0.0 to 1.0.
  procedure uniform (variable seed1, seed2 : inout positive; variable x : out real);

  -- Roots, powers and logarithms.
  function sqrt (x : real) return real;
  function cbrt (x : real) return real;
  function "**" (x : integer; y : real) return real;
  function "**" (x : real; y : real) return real;
  function exp (x : real) return real;
  function log (x : real) return real;
  function log2 (x : real) return real;
  function log10 (x : real) return real;
  function log (x : real; base : real) return real;

  -- Trigonometric and hyperbolic functions.
  function sin (x : real) return real;
  function cos (x : real) return real;
  function tan (x : real) return real;
  function arcsin (x : real) return real;
  function arccos (x : real) return real;
  function arctan (y : real) return real;
  function arctan (y : real; x : real) return real;
  function sinh (x : real) return real;
  function cosh (x : real) return real;
  function tanh (x : real) return real;
  function arcsinh (x : real) return real;
  function arccosh (x : real) return real;
  function arctanh (x : real) return real;

end package math_real;
