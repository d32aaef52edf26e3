using Dravotro.Common;

namespace PrinoRia.ProjectPackage.ToolWindows
{
    public class QuickSearchWrapper
    {
        private QuickSearch _form;

        public void Show()
        {
            // Settings may be null before initialisation, in which case nothing is shown.
            if (V3sCore.Settings != null && V3sCore.Settings.General.EnableQuickSearch)
            {
                // A new form is created on every call. Hide only affects the latest one.
                _form = new QuickSearch();
                _form.Location = DteHelper.GetActiveWindowWrapper().SetFormToCenterOfWindow(_form, 0.2f);
                // Seam for Mono, whose WinForms takes only its own windows as owners; the IDE's is not one here.
                _form.Show(System.Type.GetType("Mono.Runtime") == null ? DteHelper.GetActiveWindowWrapper() : null);
            }
        }

        public void Hide()
        {
            _form?.Hide();
        }
    }
}
