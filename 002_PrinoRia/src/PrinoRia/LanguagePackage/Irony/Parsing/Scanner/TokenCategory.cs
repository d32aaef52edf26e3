/*
 * Lists five token categories, from content through error.
 */
namespace PrinoRia.LanguagePackage.Irony.Parsing.Scanner {
  public enum TokenCategory {
    Content,
    Outline,
    Comment,
    Directive,
    Error
  }

}
