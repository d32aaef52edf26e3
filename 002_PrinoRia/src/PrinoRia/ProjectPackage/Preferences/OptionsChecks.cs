/*
 * Builds the default severity of each code check, keyed by check name, and packs the map into one
 * settings group string through V3sSettingsDictionary.MakeGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PrinoRia.ProjectPackage.Preferences
{
    /// <summary>
    /// Preferences page of the code checks and their severities.
    /// </summary>
    public partial class OptionsChecks : UserControl
    {
        /// <summary>
        /// The default severity of every check, as the settings group of the language.
        /// </summary>
        public static string GetCheckDefaults(string langName)
        {
            var defaults = new Dictionary<string, string>();
            // Separator is skipped here just as the check grid skips it, so the defaults cover the
            // same checks as the grid rows.
            foreach (CodeCheckType check in Enum.GetValues(typeof(CodeCheckType)).Cast<CodeCheckType>().Where(x => x != CodeCheckType.Separator))
            {
                // Any check not named in the switch keeps Error.
                CodeCheckSeverity severity = CodeCheckSeverity.Error;
                switch (check)
                {
                    case CodeCheckType.SymbolCaseSensitive:
                    case CodeCheckType.RemoveSymbolFromSensitivityList:
                        severity = CodeCheckSeverity.Info;
                        break;
                    case CodeCheckType.AttributeNotDeclared:
                    case CodeCheckType.UnknownAttributeEntity:
                    case CodeCheckType.SymbolNotWritten:
                    case CodeCheckType.SymbolNotRead:
                    case CodeCheckType.SymbolNotInSensitivityList:
                        severity = CodeCheckSeverity.Warning;
                        break;
                }
                // Keys and values are enum names, e.g. SymbolNotRead gives "SymbolNotRead" mapped
                // to "Warning".
                defaults[check.ToString()] = severity.ToString();
            }
            return V3sSettingsDictionary.MakeGroup(defaults);
        }
    }
}
