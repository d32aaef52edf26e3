/*
 * Gives members a description whose text is used as a key and resolved through SR in the current
 * UI culture the first time Description is read.
 */
using System;
using System.Globalization;
using System.ComponentModel;

namespace Dravotro.Common.MPF
{
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRDescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        private bool replaced = false;

        public SRDescriptionAttribute(string description)
            : base(description)
        {
        }
        public override string Description
        {
            get
            {
                // The flag makes the lookup run only once, so later reads return the stored text
                // even if the culture changes.
                if (!replaced)
                {
                    replaced = true;
                    DescriptionValue = SR.GetString(base.Description, CultureInfo.CurrentUICulture);
                }

                return base.Description;
            }
        }
    }
}
