/*
 * Lets a property grid edit an entity name. The drop-down lists every distinct entity symbol name
 * known to the scope tree manager, sorted. Both conversion directions run the same lookup: they
 * return the matching stored name, or the value unchanged when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Dravotro.Core.Language.Vhdl;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Types;
using Dravotro.Common;

namespace Dravotro.Common
{
	public class EntityStringConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType.Equals(typeof(string));
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => destinationType.Equals(typeof(string));
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true; // Tells the IDE that we do implement Standard Values

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			// Find compares each stored name to a V3sCiString built from the input, using the
			// V3sString equality operator. A hit returns the list's own entry rather than the
			// typed text.
			string result = (string) GetAllEntities().Find(elm => (V3sString) elm == new V3sCiString(value as string));
			if (!string.IsNullOrEmpty(result))
			{
				return result;
			}

			return value;
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			string result = (string) GetAllEntities().Find(elm => (V3sString) elm == new V3sCiString(value as string));
			if (!string.IsNullOrEmpty(result))
			{
				return result;
			}

			return value;
		}

		/// <summary>
		/// Rebuilt on each call. With no scope tree manager the list is empty, so the drop-down
		/// offers nothing.
		/// </summary>
		private List<V3sCiString> GetAllEntities()
		{
			List<V3sCiString> entityNames = new List<V3sCiString>();

			if (V3sCore.ScopeTreeManager != null)
			{
				return V3sCore.ScopeTreeManager.GetAllSymbols(sym => sym.TypeId == SymbolTypeID.Entity).Select(m => m.Name).Distinct().ToList();
			}
			return entityNames;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			List<V3sCiString> list = GetAllEntities();
			list.Sort();
			return new StandardValuesCollection(list.Select(item => item.Value).ToList());
		}
	}
}
