using System;
using System.ComponentModel;

namespace Dravotro.Common
{
	/// <summary>
	/// Shows floats with exactly two decimals in invariant culture, wrapped in the context's prefix
	/// and postfix. For example, 3.14159 becomes "3.14" and 2 becomes "2.00".
	/// </summary>
	public class FloatTypeConverter : TypeConverter
	{
		// Converts the float value into the string representation.
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// The value must be a boxed float; a boxed double or int fails the cast.
			if (destinationType == typeof(string))
			{
				// Create the string representation.
				string stringRepresentation = string.Format(
					System.Globalization.NumberFormatInfo.InvariantInfo,
					"{0:0.00}",
					(float) value);

				// Add prefix and postfix.
				return context.Prefix() + stringRepresentation + context.Postfix();
			}

			// It is some other type.
			// Let the base class handle it.
			return base.ConvertTo(
				context,
				culture,
				value,
				destinationType);
		}
	}
}
