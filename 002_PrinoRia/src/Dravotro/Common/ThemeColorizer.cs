using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;

namespace Dravotro.Common
{
    /// <summary>
    /// Paints WinForms controls in the colours of the current IDE theme.
    /// </summary>
    public static class ThemeColorizer
    {
        /// <summary>
        /// The theme colours the extension uses.
        /// </summary>
        public static class V3sColorKeys
        {
            public static ThemeResourceKey ToolWindowBackgroundColorKey => EnvironmentColors.ToolWindowBackgroundColorKey;
            public static ThemeResourceKey ToolWindowTextColorKey => EnvironmentColors.ToolWindowTextColorKey;
            public static ThemeResourceKey ToolWindowContentGridColorKey => EnvironmentColors.ToolWindowContentGridColorKey;
            /// <summary>
            /// The command bar background uses the gradient's begin colour as one flat colour.
            /// </summary>
            public static ThemeResourceKey CommandBarBackgroundColorKey => EnvironmentColors.CommandBarGradientBeginColorKey;
            public static ThemeResourceKey CommandBarTextColorKey => EnvironmentColors.CommandBarTextActiveColorKey;
            public static ThemeResourceKey ButtonBackgroundColorKey => EnvironmentColors.SystemButtonFaceColorKey;
            public static ThemeResourceKey ButtonTextColorKey => EnvironmentColors.SystemButtonTextColorKey;
        }

        /// <summary>
        /// The theme colour of the key; the matching system colour where no theme is available.
        /// </summary>
        public static Color GetColor(ThemeResourceKey key)
        {
            try
            {
                return VSColorTheme.GetThemedColor(key);
            }
            catch (Exception)
            {
                // The fallback goes by the key's name: a name containing "Text" (case-sensitive)
                // gets ControlText and any other gets Control. E.g. ToolWindowTextColorKey gives
                // ControlText, and ToolWindowContentGridColorKey gives Control.
                bool text = key.Name.Contains("Text");
                return text ? SystemColors.ControlText : SystemColors.Control;
            }
        }

        public static void Form(Form form) => Paint(form, V3sColorKeys.ToolWindowBackgroundColorKey, V3sColorKeys.ToolWindowTextColorKey);
        public static void UserControl(UserControl control) => Paint(control, V3sColorKeys.ToolWindowBackgroundColorKey, V3sColorKeys.ToolWindowTextColorKey);
        public static void TreeView(TreeView treeView) => Paint(treeView, V3sColorKeys.ToolWindowBackgroundColorKey, V3sColorKeys.ToolWindowTextColorKey);
        public static void Button(Button button) => Paint(button, V3sColorKeys.ButtonBackgroundColorKey, V3sColorKeys.ButtonTextColorKey);
        public static void ToolStrip(ToolStrip toolStrip) => Paint(toolStrip, V3sColorKeys.CommandBarBackgroundColorKey, V3sColorKeys.CommandBarTextColorKey);

        /// <summary>
        /// Tool strip items are not Controls, so they cannot go through Paint and set their colours
        /// directly.
        /// </summary>
        public static void ToolStripButton(ToolStripButton button)
        {
            button.BackColor = GetColor(V3sColorKeys.CommandBarBackgroundColorKey);
            button.ForeColor = GetColor(V3sColorKeys.CommandBarTextColorKey);
        }

        public static void ToolStripDropDown(ToolStripDropDownButton button)
        {
            button.BackColor = GetColor(V3sColorKeys.CommandBarBackgroundColorKey);
            button.ForeColor = GetColor(V3sColorKeys.CommandBarTextColorKey);
        }

        /// <summary>
        /// A tool strip text box takes tool window colours, not command bar ones.
        /// </summary>
        public static void ToolStripText(ToolStripTextBox textBox)
        {
            textBox.BackColor = GetColor(V3sColorKeys.ToolWindowBackgroundColorKey);
            textBox.ForeColor = GetColor(V3sColorKeys.ToolWindowTextColorKey);
        }

        /// <summary>
        /// Colours are read once per call, so a control keeps them after a theme change until this
        /// runs again.
        /// </summary>
        private static void Paint(Control control, ThemeResourceKey back, ThemeResourceKey fore)
        {
            control.BackColor = GetColor(back);
            control.ForeColor = GetColor(fore);
        }
    }
}
