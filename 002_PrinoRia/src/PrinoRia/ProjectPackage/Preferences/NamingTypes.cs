/*
 * Enumerates the data types as members whose Description holds the lowercase underscore spelling
 * of each type name, plus two members that name type categories instead.
 */
using System.ComponentModel;

namespace PrinoRia.ProjectPackage.Preferences
{
    public enum NamingTypes
    {
        /// <summary>
        /// None has no Description and, being first, is 0 and the default value; the numbers of all
        /// later members depend on their order.
        /// </summary>
        None,

        [Description("bit")]
        Bit,

        [Description("bit_vector")]
        BitVector,

        [Description("boolean")]
        Boolean,

        [Description("boolean_vector")]
        BooleanVector,

        [Description("integer")]
        Integer,

        [Description("integer_vector")]
        IntegerVector,

        [Description("real")]
        Real,

        [Description("real_vector")]
        RealVector,

        [Description("character")]
        Character,

        [Description("natural")]
        Natural,

        [Description("positive")]
        Positive,

        [Description("string")]
        String,

        [Description("time")]
        Time,

        [Description("std_logic")]
        StdLogic,

        [Description("std_logic_vector")]
        StdLogicVector,

        [Description("std_ulogic")]
        StdULogic,

        [Description("std_ulogic_vector")]
        StdULogicVector,

        /// <summary>
        /// Unlike the entries above, Record and Enum carry capitalised category phrases, so their
        /// Description text is not a type name.
        /// </summary>
        [Description("Record Types")]
        Record,

        [Description("Enum Types")]
        Enum,
    }
}
