/*
 * Three error levels ordered from Info (0) to Error (2).
 */
namespace PrinoRia.LanguagePackage.Irony.Utilities {
  public enum ErrorLevel {
    Info, 
    Warning,
    Error,
  }
}
