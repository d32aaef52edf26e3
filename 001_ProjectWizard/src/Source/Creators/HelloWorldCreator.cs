namespace ProjectWizard.Source.Creators
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using global::ProjectWizard.Source.Forms;

  /// <summary>
  /// Create a project by copying "Hello World" files into the given project folder.
  /// </summary>
  class HelloWorldCreator : ProjectCreator
  {
    /// <summary>
    /// To check physical location of library files to be copied into destination project folder.
    /// </summary>
    public static readonly List<String> FILES = new List<string>() 
    {
      "hello.vhd"
    };

    /// <summary>Gets a value indicating whether the project can be created from a template.</summary>
    /// <value><c>true</c> if this instance is from template; otherwise, <c>false</c>.</value>
    public override bool IsFromTemplate { get { return true; } }

    /// <summary>
    /// Initializes a new instance of the <see cref="HelloWorldCreator"/> class.
    /// </summary>
    /// <param name="projectFolder">The project folder.</param>
    public HelloWorldCreator(string projectFolder)
      : base(projectFolder, ImportType.Automatic)
    {
      // This is the entity name set for the template, independent of the file name hello.vhd.
      TopLevelEntity = "hello_world";

      // The file name is relative and flagged true, unlike the imported absolute paths, which are
      // added with false. The file is placed in the "work" library.
      AddFile("hello.vhd", "work", ContentTypeProperty.Vhdl, true);
      IsCorrect = true;
    }
  }
}
