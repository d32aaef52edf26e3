/*
 * Enumerates the kinds of named design elements, from architectures and entities to labels, ports
 * and subprograms; multi-word kinds carry a Description with spaced display text.
 */
using System.ComponentModel;

namespace PrinoRia.ProjectPackage.Preferences
{
    public enum NamingSymbols
    {
        /// <summary>
        /// None comes first, so it is 0 and the default value; the others number upward in order,
        /// so inserting or reordering members changes their values.
        /// </summary>
        None,
        Alias,
        Architecture,
        Attribute,
        Entity,
        Enum,

        [Description("Block Label")]
        BlockLabel,

        [Description("Generate Label")]
        GenerateLabel,

        [Description("Instance Label")]
        InstanceLabel,

        [Description("Loop Label")]
        LoopLabel,

        [Description("Process Label")]
        ProcessLabel,

        Package,
        Signal,
        Variable,
        Constant,
        Generic,

        [Description("Port Signal")]
        PortSignal,

        [Description("Port Variable")]
        PortVariable,
        Function,
        Procedure,
        Type,
        Subtype,
    }
}
