/*
 * Builds the factory text of every code template, keyed by the template's Name, and packs them
 * with MakeGroup into a single string. That string can serve as the default of one group key in
 * V3sSettingsDictionary, whose MakeKey(group, item) then reaches a single template inside it. The
 * texts use \r\n line breaks and tab indents. The $...$ placeholders are kept as written so that
 * they can be filled in later.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace PrinoRia.ProjectPackage.Preferences
{
    /// <summary>
    /// Preferences page of the code templates.
    /// </summary>
    public partial class OptionsTemplates : UserControl
    {
        /// <summary>
        /// The default text of every template, by template name, as one settings group. The
        /// $...$ names are the ones TemplateTypes describes.
        /// </summary>
        public static string GetTemplateDefaults()
        {
            // With indexer initializers, a repeated template Name overwrites the earlier text
            // instead of throwing an exception.
            var defaults = new Dictionary<string, string>
            {
                [TemplateTypes.Entity.Name] =
                    "entity $name$ is\r\n\tport (\r\n\t\t$end$\r\n\t);\r\nend entity$endName$\r\n",
                [TemplateTypes.Architecture.Name] =
                    "architecture $name$ of $entity$ is\r\nbegin\r\n\t$end$\r\nend architecture$endName$\r\n",
                [TemplateTypes.EntityArchitecture.Name] =
                    "entity $entity$ is\r\n\tport (\r\n\t\t$end$\r\n\t);\r\nend entity$endEntity$\r\n\r\n" +
                    "architecture $arch$ of $entity$ is\r\nbegin\r\n\r\nend architecture$endArch$\r\n",
                [TemplateTypes.PackageHead.Name] =
                    "package $name$ is\r\n\t$end$\r\nend package$endName$\r\n",
                [TemplateTypes.PackageBody.Name] =
                    "package body $name$ is\r\n\t$end$\r\nend package body$endName$\r\n",
                [TemplateTypes.PackageHeadBody.Name] =
                    "package $name$ is\r\n\t$end$\r\nend package$endName$\r\n\r\npackage body $name$ is\r\n\r\nend package body$endName$\r\n",
                [TemplateTypes.Testbench.Name] =
                    "$libraries$\r\n\r\nentity $entity$ is\r\nend entity $entity$;\r\n\r\n" +
                    "architecture sim of $entity$ is\r\n$signals$\r\nbegin\r\n$dut$\r\n\r\n$clock$\r\n\r\n$reset$\r\n\r\n$stimuli$\r\nend architecture sim;\r\n",
                [TemplateTypes.NewCodeFile.Name] =
                    "library ieee;\r\nuse ieee.std_logic_1164.all;\r\n\r\nentity $entity$ is\r\n\tport (\r\n\t\tclk : in std_logic\r\n\t);\r\nend entity $entity$;\r\n\r\n" +
                    "architecture rtl of $entity$ is\r\nbegin\r\n\r\nend architecture rtl;\r\n",
                [TemplateTypes.NewLibraryFile.Name] =
                    "library ieee;\r\nuse ieee.std_logic_1164.all;\r\n\r\npackage $entity$ is\r\n\r\nend package $entity$;\r\n\r\npackage body $entity$ is\r\n\r\nend package body $entity$;\r\n",
                [TemplateTypes.SyncProcess.Name] =
                    "$label$: process ($clock$, $reset$)\r\nbegin\r\n\tif $reset$ = '1' then\r\n\t\t$end$\r\n\telsif rising_edge($clock$) then\r\n\r\n\tend if;\r\nend process $label$;\r\n",
            };
            // Returns one JSON text holding the whole name-to-text map; V3sSettingsDictionary
            // reads it back with ReadGroup when it needs a single template.
            return V3sSettingsDictionary.MakeGroup(defaults);
        }
    }
}
