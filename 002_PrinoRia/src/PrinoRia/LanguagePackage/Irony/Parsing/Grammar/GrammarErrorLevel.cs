namespace PrinoRia.LanguagePackage.Irony.Parsing.Grammar {
  /// <summary>
  /// Defines parsing/compiling error level. 
  /// </summary>
  public enum GrammarErrorLevel {
    ///<summary>No errors found.</summary>
    NoError,
    ///<summary>Information provided about grammar consistency and construction.</summary>
    Info,
    ///<summary>Warning. Not an error, but a warning about a possible problem.</summary>
    Warning,
    ///<summary>Conflict -- grammar is found ambiguous.</summary>
    Conflict,
    /// <summary>Grammar is wrong.</summary>
    Error,
    /// <summary>Programming error - a bug or logic error.</summary>
    InternalError
  } 

}
