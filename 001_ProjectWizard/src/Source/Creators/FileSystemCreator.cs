namespace ProjectWizard.Source.Creators
{
  using System.Linq;
  using global::ProjectWizard.Source.Forms;

  /// <summary>
  /// Creates a project (not) based on a file system (to be searched for .vhd files).
  /// </summary>
  class FileSystemCreator : ProjectCreator
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FileSystemCreator"/> class.
    /// </summary>
    /// <param name="projectFolder">The project folder.</param>
    public FileSystemCreator(string projectFolder)
      : base(projectFolder, ImportType.Automatic)
    {
      // There is nothing to parse here, so this always succeeds and adds no files.
      IsCorrect = true;
      return;
    }

    /// <summary>Gets a value indicating whether the project can be created from a template.</summary>
    /// <value><c>true</c> if this instance is from template; otherwise, <c>false</c>.</value>
    public override bool IsFromTemplate { get { return false; } }
  }
}
