using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;

namespace Dravotro.Common
{
	/// <summary>
	/// Property-grid converter for V3sEnumBase types. It shows each value's DisplayName and accepts
	/// display names as input instead of internal names.
	/// </summary>
	public class EnumToStringUsingDescription<T> : TypeConverter where T : V3sEnumBase<T>, new()
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType.Equals(typeof(string));

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => destinationType.Equals(typeof(string));

		// This method is called when you type in a string value into the Property Editor
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			string text = value as string;
			if (string.IsNullOrEmpty(text))
			{
				throw new InvalidCastException("EnumToStringUsingDescription<T> failed!");
			}

			// The comparison is exact and case-sensitive. Text that matches no display name gives
			// InvalidNull instead of an exception; only null or empty text throws.
			T result = V3sEnumBase<T>.GetAll().Where(x => x.DisplayName == text).FirstOrDefault();
			if (result == null)
			{
				result = V3sEnumBase<T>.InvalidNull;
			}

			return result;
		}

		// Tells the IDE that we do implement Standard Values
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (!destinationType.Equals(typeof(string)))
			{
				throw new ArgumentException("Can only convert to string.", nameof(destinationType));
			}
			// Only direct subclasses of V3sEnumBase<T> pass this check. A null value passes and
			// converts to "".
			if (value != null && value.GetType().BaseType.Equals(typeof(V3sEnumBase<T>)) == false)
			{
				throw new ArgumentException("Can only convert an instance of V3sEnumBase<T>.", nameof(value));
			}

			V3sEnumBase<T> item = value as T;
			return item?.DisplayName ?? "";
		}

		// Converts from a T value (value) to a string
		private string GetDescription(T value)
		{
			return value.DisplayName;
		}

		private List<string> GetAllDescriptions()
		{
			return V3sEnumBase<T>.GetDisplayNames().ToList();
		}

		// Tells the IDE what the standard values are
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The standard values are the instances themselves, not their display names.
			return new StandardValuesCollection(V3sEnumBase<T>.GetAll().ToArray());
		}
	}
}
