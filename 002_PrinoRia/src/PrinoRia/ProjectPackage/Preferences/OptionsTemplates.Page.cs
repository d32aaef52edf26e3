using System;
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;

namespace PrinoRia.ProjectPackage.Preferences
{
    public partial class OptionsTemplates
    {
        /// <summary>
        /// The templates in the order of the list items.
        /// </summary>
        private readonly List<TemplateTypes> _templates = TemplateTypes.GetAll().ToList();

        /// <summary>
        /// Cleared while a template is loaded into the text box, so that loading it does not
        /// write it back.
        /// </summary>
        private bool _eventEnabled = true;

        public OptionsTemplates()
        {
            InitializeComponent();
            lstTemplates.Items.AddRange(_templates.Select(x => x.DisplayName).ToArray());
            lstTemplates.SelectedIndex = 0;
        }

        private void lstTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstTemplates.SelectedIndex < 0)
                return;

            TemplateTypes template = _templates[lstTemplates.SelectedIndex];
            _eventEnabled = false;
            // The text box needs Windows line breaks to show the lines.
            txtTemplate.Text = V3sCore.Settings.General.GetTemplate(template).ToWindowsNewlines();
            txtDescription.Text = template.Description;
            _eventEnabled = true;
        }

        private void txtTemplate_TextChanged(object sender, EventArgs e)
        {
            if (_eventEnabled && lstTemplates.SelectedIndex >= 0)
            {
                V3sCore.Settings.General.SetTemplate(_templates[lstTemplates.SelectedIndex], txtTemplate.Text);
            }
        }
    }
}
