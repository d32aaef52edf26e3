using System;

namespace Dravotro.Common
{
    /// <summary>
    /// Text shown before and after the value of a property in the Properties window, e.g.
    /// [V3sPropertyFormat("", "kb")]; read by the Prefix/Postfix extensions of
    /// ITypeDescriptorContext.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class V3sPropertyFormatAttribute : Attribute
    {
        public V3sPropertyFormatAttribute(string prefix, string postfix)
        {
            Prefix = prefix;
            Postfix = postfix;
        }

        public string Prefix { get; }

        public string Postfix { get; }
    }
}
