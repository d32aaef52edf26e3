using System;
using System.Diagnostics.CodeAnalysis;

namespace PrinoRia.ProjectPackage.Preferences
{
  /// <summary>
  /// Denoted all naming specifiers for naming conventions
  /// </summary>
  public enum NamingSpecifiers
  {
    /// <summary>
    /// None has no Description, unlike the other specifiers.
    /// </summary>
    None,

    [System.ComponentModel.Description("Access Type")]
    AccessType,

    [System.ComponentModel.Description("Array Type")]
    ArrayType,

    [System.ComponentModel.Description("Pure Functions")]
    Pure,

    [System.ComponentModel.Description("Impure Functions")]
    Impure
  }



  /// <summary>
  /// Denoted all naming directions for naming conventions
  /// </summary>
  public enum NamingDirections
  {
    /// <summary>
    /// None is zero; In through Buffer follow as 1 to 5.
    /// </summary>
    None,
    In,
    Out,
    InOut,
    Linkage,
    Buffer
  }
}
