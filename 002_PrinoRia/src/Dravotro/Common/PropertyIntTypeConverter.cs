/*
 * Shows an int property as a grouped number between a prefix and a postfix from the descriptor
 * context.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Dravotro.Common
{
    public class PropertyIntTypeConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Invariant grouping turns 1234567 into 1,234,567; value must be a boxed int.
                var result = ((int)value).ToString("N0", NumberFormatInfo.InvariantInfo);
                return context.Prefix() + result + context.Postfix();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
