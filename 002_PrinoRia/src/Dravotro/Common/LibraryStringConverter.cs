/*
 * Lets a property grid edit a library name. The sorted drop-down offers the scope tree's libraries
 * plus the language service's default libraries. Text that matches a known library is returned as
 * the list's entry; anything else is returned unchanged, so unknown names are not rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Dravotro.Core.Language.Vhdl;
using Dravotro.Common;
using PrinoRia;

namespace Dravotro.Common
{
	public class LibraryStringConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType.Equals(typeof(string));

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => destinationType.Equals(typeof(string));

		// Tells the IDE that we do implement Standard Values
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

		// This method is called when you type in a string value into the Property Editor
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			// The match is decided by the V3sString equality operator against a V3sCiString made
			// from the input, the same test ConvertTo uses.
			string result = (string) GetAllLibraries().Find(elm =>(V3sString) elm == new V3sCiString(value as string));
			if(!string.IsNullOrEmpty(result))
			{
				return result;
			}
			return value;
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			string result = (string) GetAllLibraries().Find(elm => (V3sString) elm == new V3sCiString(value as string));
			if (!string.IsNullOrEmpty(result))
			{
				return result;
			}
			return value;
		}

		private List<V3sCiString> GetAllLibraries()
		{
			if (V3sCore.ScopeTreeManager != null)
			{
				List<V3sCiString> list = V3sCore.ScopeTreeManager.GetAllLibraries().ToList();
				list.AddRange(VhdlLanguageService.DefaultLibraries);
				list.Distinct();
				return list;
			}
			// Without a scope tree manager, only the default libraries are offered.
			return VhdlLanguageService.DefaultLibraries;
		}

		// Tells the IDE what the standard values are
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			List<V3sCiString> list = GetAllLibraries();
			list.Sort();
			// Distinct drops names found both among the project libraries and the defaults, so
			// each appears once in the drop-down.
			return new StandardValuesCollection(list.Select(item => item.Value).Distinct().ToList());
		}
	}
}
