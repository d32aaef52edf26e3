namespace ProjectWizard.Source.Creators
{
  using System.Linq;
  using global::ProjectWizard.Source.Forms;

  /// <summary>
  /// Creates an empty project (w/o any files).
  /// </summary>
  class EmptyProjectCreator : ProjectCreator
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="EmptyProjectCreator"/> class.
    /// </summary>
    /// <param name="projectFolder">The project folder.</param>
    public EmptyProjectCreator(string projectFolder)
      : base(projectFolder, ImportType.Automatic)
    {
      // An empty project has no input to check, so creation always succeeds.
      IsCorrect = true;
      return;
    }

    /// <summary>Gets a value indicating whether the project can be created from a template.</summary>
    /// <value><c>true</c> if this instance is from template; otherwise, <c>false</c>.</value>
    public override bool IsFromTemplate { get { return false; } }
  }
}
