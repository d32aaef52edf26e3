// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.ComponentModel;
using System.Globalization;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// Display name of a property taken from the string table by key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    internal sealed class LocDisplayNameAttribute : DisplayNameAttribute
    {
        private readonly string name;

        public LocDisplayNameAttribute(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Falls back to the key itself when the string table has no text for it.
        /// </summary>
        public override string DisplayName
        {
            get { return SR.GetString(name, CultureInfo.CurrentUICulture) ?? name; }
        }
    }

    /// <summary>
    /// Type converter the property grid uses for a property of a node.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class PropertyPageTypeConverterAttribute : Attribute
    {
        public PropertyPageTypeConverterAttribute(Type converterType)
        {
            ConverterType = converterType;
        }

        public Type ConverterType { get; }
    }

    /// <summary>
    /// Whether a property of a node is offered to automation clients.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class AutomationBrowsableAttribute : Attribute
    {
        public AutomationBrowsableAttribute(bool browsable)
        {
            Browsable = browsable;
        }

        public bool Browsable { get; }
    }
}
