/*
 * Holds one parser diagnostic as read-only fields: level, location, message, input snippet and
 * parser state. LogMessageList collects these messages and offers a comparer that orders them by
 * location.
 */
using System.Collections.Generic;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.Irony.Parsing.Data;

namespace PrinoRia.LanguagePackage.Irony.Utilities {
  public class LogMessage {
    public readonly ErrorLevel Level;
    public readonly ParserState ParserState;
    public readonly SourceLocation Location;
    public readonly string Message;
    public readonly string CurrentInput;

    public LogMessage(ErrorLevel level, SourceLocation location, string message, string currentInput, ParserState parserState) {
      Level = level;
      Location = location;
      Message = message;
      ParserState = parserState;
      // A null input is stored as "...", so CurrentInput is never null.
      CurrentInput = currentInput ?? "...";
    }

    public override string ToString() {
      return Message;
    }
  }

  public class LogMessageList : List<LogMessage> {
        /// <summary>
        /// Comparison for List.Sort that orders messages by source location through
        /// SourceLocation.Compare.
        /// </summary>
        public static int ByLocation(LogMessage x, LogMessage y)
        {
            return SourceLocation.Compare(x.Location, y.Location);
        }
    }

}
