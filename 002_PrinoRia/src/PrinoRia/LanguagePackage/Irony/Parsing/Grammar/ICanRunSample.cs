namespace PrinoRia.LanguagePackage.Irony.Parsing.Grammar {
  /// <summary>
  /// Its one method returns output as a string, so callers decide where to show it.
  /// </summary>
  public interface ICanRunSample {
    //Evaluates the node and returns a string with console output.
    string RunSample(RunSampleArgs args);
  }
}
