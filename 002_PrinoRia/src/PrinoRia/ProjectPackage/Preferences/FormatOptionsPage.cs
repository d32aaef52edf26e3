/*
 * Declares identifiers for code checks, their severity levels and formatting options.
 */
using System.Diagnostics.CodeAnalysis;

namespace PrinoRia.ProjectPackage.Preferences
{
  /// <summary>
  /// The identifier for all supported check/violation types
  /// </summary>
  public enum CodeCheckType
  {
    /// <summary>
    /// Separator is -1, outside the run of real checks that counts up from SyntaxErrors at 0 to
    /// CannotAssignToSymbol at 15.
    /// </summary>
    Separator = -1,
    SyntaxErrors = 0,
    SymbolAlreadyExists,
    SymbolNotFound,
    NotAllowedInPureFunction,
    SymbolCaseSensitive,
    AttributeNotDeclared,
    UnknownAttributeEntity,
    LabelsDontMatch,
    InvalidAssignmentOperator,
    SymbolNotWritten,
    SymbolNotRead,
    SymbolNotInSensitivityList,    
    RemoveSymbolFromSensitivityList,
    SymbolIsReadonly,
    SymbolIsWriteonly,
    CannotAssignToSymbol,
  }


  /// <summary>
  /// Severity levels for any actionable
  /// </summary>
  public enum CodeCheckSeverity
  {
    None,
    Info,
    Warning,
    Error,
    /// <summary>
    /// Fatal is set to 4 explicitly, the same value it would take by position after Error at 3.
    /// </summary>
    Fatal = 4
  }


  /// <summary>
  /// The identifier for all supported formatting types
  /// </summary>
  public enum CodeFormatType
  {
    /// <summary>
    /// As with the checks, Separator is -1 and the format types count up from 0, ending with
    /// EndIdentifierProtected at 19.
    /// </summary>
    Separator = -1,
    IndentReportSeverity = 0,
    IndentWhenChoices,
    IndentDeclarationArea,
    IndentPortGenericMap,
    IndentUseClause,
    NewlinePortGenericMap,
    NewlinePortGenericDeclarations,
    NewlineRecord,
    NewlineProtected,
    EndIdentifierProcess,
    EndIdentifierComponent,
    EndIdentifierEntity,
    EndIdentifierArchitecture,
    EndIdentifierGenerate,
    EndIdentifierRecord,
    EndIdentifierLoop,
    EndIdentifierFunction,
    EndIdentifierProcedure,
    EndIdentifierPackage,
    EndIdentifierProtected,
  }
}
