/*
 * Gives members a category whose text is looked up through SR in the current UI culture instead of
 * being shown as written.
 */
using System;
using System.Globalization;
using System.ComponentModel;

namespace Dravotro.Common.MPF
{
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRCategoryAttribute : System.ComponentModel.CategoryAttribute
    {


        public SRCategoryAttribute(string category)
            : base(category)
        {
        }


        protected override string GetLocalizedString(string value)
        {
            // The constructor's string serves as the lookup key.
            return SR.GetString(value, CultureInfo.CurrentUICulture);
        }
    }
}
