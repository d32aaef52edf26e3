// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.ComponentModel;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// Property of a node as the property grid sees it: everything comes from the wrapped
    /// descriptor, except the converter, which a PropertyPageTypeConverterAttribute can name.
    /// </summary>
    public class DesignPropertyDescriptor : PropertyDescriptor
    {
        private readonly PropertyDescriptor property;
        private TypeConverter converter;

        public DesignPropertyDescriptor(PropertyDescriptor prop)
            : base(prop)
        {
            property = prop;
        }

        public override string DisplayName => property.DisplayName;

        public override string Description => property.Description;

        public override string Category => property.Category;

        public override Type ComponentType => property.ComponentType;

        public override bool IsReadOnly => property.IsReadOnly;

        public override Type PropertyType => property.PropertyType;

        /// <summary>
        /// The converter named by PropertyPageTypeConverterAttribute, created once; otherwise the
        /// wrapped descriptor's.
        /// </summary>
        public override TypeConverter Converter
        {
            get
            {
                if (converter == null)
                {
                    var attribute = property.Attributes[typeof(PropertyPageTypeConverterAttribute)] as PropertyPageTypeConverterAttribute;
                    converter = attribute?.ConverterType != null
                        ? (TypeConverter)Activator.CreateInstance(attribute.ConverterType)
                        : property.Converter;
                }
                return converter;
            }
        }

        public override bool CanResetValue(object component) => property.CanResetValue(component);

        public override object GetValue(object component) => property.GetValue(component);

        public override void ResetValue(object component) => property.ResetValue(component);

        public override void SetValue(object component, object value) => property.SetValue(component, value);

        public override bool ShouldSerializeValue(object component) => property.ShouldSerializeValue(component);
    }
}
