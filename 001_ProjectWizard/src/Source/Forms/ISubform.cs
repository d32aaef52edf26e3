/*
 * Defines one wizard page: its name, description, own step, neighbouring steps, and an input check
 * that reports an error message.
 */
namespace ProjectWizard.Source.Forms
{
    interface ISubform
    {
        string NameOfStep { get; }
        string DescriptionOfStep { get; }
        WizardStep Step { get; }
        WizardStep NextStep { get; }
        WizardStep PreviousStep { get; }
        string ErrorMessage { get; }
        bool CheckInput();
    }
}
