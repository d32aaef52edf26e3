-- Library STD, package STANDARD.
-- Plain declaration-only form, shipped for symbol lookup (completion, quick info, goto,
-- checks). It names the predefined types and subprograms; it is not a simulation model.

package standard is

  type boolean is (false, true);

  type bit is ('0', '1');

  type character is (
    nul, soh, stx, etx, eot, enq, ack, bel,
    bs, ht, lf, vt, ff, cr, so, si,
    dle, dc1, dc2, dc3, dc4, nak, syn, etb,
    can, em, sub, esc, fsp, gsp, rsp, usp,
    ' ', '!', '"', '#', '$', '%', '&', ''',
    '(', ')', '*', '+', ',', '-', '.', '/',
    '0', '1', '2', '3', '4', '5', '6', '7',
    '8', '9', ':', ';', '<', '=', '>', '?',
    '@', 'A', 'B', 'C', 'D', 'E', 'F', 'G',
    'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O',
    'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W',
    'X', 'Y', 'Z', '[', '\', ']', '^', '_',
    '`', 'a', 'b', 'c', 'd', 'e', 'f', 'g',
    'h', 'i', 'j', 'k', 'l', 'm', 'n', 'o',
    'p', 'q', 'r', 's', 't', 'u', 'v', 'w',
    'x', 'y', 'z', '{', '|', '}', '~', del,
    c128, c129, c130, c131, c132, c133, c134, c135,
    c136, c137, c138, c139, c140, c141, c142, c143,
    c144, c145, c146, c147, c148, c149, c150, c151,
    c152, c153, c154, c155, c156, c157, c158, c159,
    ' ', '¡', '¢', '£', '¤', '¥', '¦', '§',
    '¨', '©', 'ª', '«', '¬', '­', '®', '¯',
    '°', '±', '²', '³', '´', 'µ', '¶', '·',
    '¸', '¹', 'º', '»', '¼', '½', '¾', '¿',
    'À', 'Á', 'Â', 'Ã', 'Ä', 'Å', 'Æ', 'Ç',
    'È', 'É', 'Ê', 'Ë', 'Ì', 'Í', 'Î', 'Ï',
    'Ð', 'Ñ', 'Ò', 'Ó', 'Ô', 'Õ', 'Ö', '×',
    'Ø', 'Ù', 'Ú', 'Û', 'Ü', 'Ý', 'Þ', 'ß',
    'à', 'á', 'â', 'ã', 'ä', 'å', 'æ', 'ç',
    'è', 'é', 'ê', 'ë', 'ì', 'í', 'î', 'ï',
    'ð', 'ñ', 'ò', 'ó', 'ô', 'õ', 'ö', '÷',
    'ø', 'ù', 'ú', 'û', 'ü', 'ý', 'þ', 'ÿ'
  );

  type severity_level is (note, warning, error, failure);

  type integer is range -2147483648 to 2147483647;

  type real is range -1.7976931348623157e308 to 1.7976931348623157e308;

  type time is range -9223372036854775807 to 9223372036854775807
    units
      fs;
      ps  = 1000 fs;
      ns  = 1000 ps;
      us  = 1000 ns;
      ms  = 1000 us;
      sec = 1000 ms;
      min = 60 sec;
      hr  = 60 min;
    end units;

  subtype delay_length is time range 0 fs to time'high;

  impure function now return delay_length;

  subtype natural is integer range 0 to integer'high;
  subtype positive is integer range 1 to integer'high;

  type string is array (positive range <>) of character;

  type boolean_vector is array (natural range <>) of boolean;
  type bit_vector is array (natural range <>) of bit;
  type integer_vector is array (natural range <>) of integer;
  type real_vector is array (natural range <>) of real;
  type time_vector is array (natural range <>) of time;

  type file_open_kind is (read_mode, write_mode, append_mode);
  type file_open_status is (open_ok, status_error, name_error, mode_error);

  attribute foreign : string;

  -- The predefined attributes, named here so that uses such as clk'event or v'length resolve.
  attribute base : string;
  attribute left : integer;
  attribute right : integer;
  attribute high : integer;
  attribute low : integer;
  attribute ascending : boolean;
  attribute image : string;
  attribute value : integer;
  attribute pos : integer;
  attribute val : integer;
  attribute succ : integer;
  attribute pred : integer;
  attribute leftof : integer;
  attribute rightof : integer;
  attribute range : integer;
  attribute reverse_range : integer;
  attribute length : natural;
  attribute delayed : bit;
  attribute stable : boolean;
  attribute quiet : boolean;
  attribute transaction : bit;
  attribute event : boolean;
  attribute active : boolean;
  attribute last_event : time;
  attribute last_active : time;
  attribute last_value : bit;
  attribute driving : boolean;
  attribute driving_value : bit;
  attribute simple_name : string;
  attribute instance_name : string;
  attribute path_name : string;
  attribute subtype : string;
  attribute element : string;

  -- Operations the language declares implicitly, named here so that lookups find them.
  function minimum (l, r : integer) return integer;
  function maximum (l, r : integer) return integer;
  function minimum (l, r : real) return real;
  function maximum (l, r : real) return real;
  function minimum (l, r : time) return time;
  function maximum (l, r : time) return time;

  function rising_edge (signal s : boolean) return boolean;
  function falling_edge (signal s : boolean) return boolean;
  function rising_edge (signal s : bit) return boolean;
  function falling_edge (signal s : bit) return boolean;

  function to_string (value : boolean) return string;
  function to_string (value : bit) return string;
  function to_string (value : character) return string;
  function to_string (value : severity_level) return string;
  function to_string (value : integer) return string;
  function to_string (value : real) return string;
  function to_string (value : real; digits : natural) return string;
  function to_string (value : real; format : string) return string;
  function to_string (value : time) return string;
  function to_string (value : time; unit : time) return string;
  function to_string (value : bit_vector) return string;
  function to_bstring (value : bit_vector) return string;
  function to_ostring (value : bit_vector) return string;
  function to_hstring (value : bit_vector) return string;
  alias to_binary_string is to_bstring [bit_vector return string];
  alias to_octal_string is to_ostring [bit_vector return string];
  alias to_hex_string is to_hstring [bit_vector return string];

end package standard;
