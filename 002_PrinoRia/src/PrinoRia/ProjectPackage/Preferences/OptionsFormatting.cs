using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PrinoRia.ProjectPackage.Preferences
{
    /// <summary>
    /// Preferences page of the formatting rules.
    /// </summary>
    public partial class OptionsFormatting : UserControl
    {
        /// <summary>
        /// Every rule is on by default but the extra newlines, as the settings group of the
        /// language.
        /// </summary>
        public static string GetFormattingDefaults(string langName)
        {
            var defaults = Enum.GetValues(typeof(CodeFormatType)).Cast<CodeFormatType>().Where(x => x != CodeFormatType.Separator)
                .ToDictionary(x => x.ToString(), x => (!x.ToString().StartsWith("Newline")).ToString());
            return V3sSettingsDictionary.MakeGroup(defaults);
        }
    }
}
