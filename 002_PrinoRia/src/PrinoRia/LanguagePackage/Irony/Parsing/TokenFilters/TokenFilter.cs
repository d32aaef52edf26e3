/*
 * Base class for token filters that sit between the scanner and the parser. The default
 * BeginFiltering yields nothing, and Reset and OnSetSourceLocation are empty hooks for subclasses;
 * TokenFilterList is a list of filters.
 */
using System.Collections.Generic;
using PrinoRia.LanguagePackage.Irony.Parsing.Parser;
using PrinoRia.LanguagePackage.Irony.Parsing.Scanner;


namespace PrinoRia.LanguagePackage.Irony.Parsing.TokenFilters {

public class TokenFilter {
  public virtual IEnumerable<Token> BeginFiltering(ParsingContext context, IEnumerable<Token> tokens) {
    yield break; 
  }
  public virtual void Reset() { 
  }

  protected internal virtual void OnSetSourceLocation(Dravotro.Core.Types.SourceLocation location) {
  }
}
public class TokenFilterList : List<TokenFilter> { }

}
