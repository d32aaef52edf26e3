/*
 * Holds a single token flag, IsIncomplete, at bit 0x01.
 */
namespace PrinoRia.LanguagePackage.Irony.Parsing.Scanner {
    public enum TokenFlags {
      IsIncomplete = 0x01
    }
}
