using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using PrinoRia.ProjectPackage.Preferences;
using Dravotro.Common;
using Dravotro.Core.Types;

namespace PrinoRia.LanguagePackage.Verilog
{
  // ##############################################################################################

  public class VerilogSource : V3sSource
  {
    // ---------------------------------------------------------
    // # CTOR

    public VerilogSource(Source src) : this(src.LanguageService, src.GetTextLines(), src.GetColorizer())
    {
    }

    /// <summary>
    /// The Source-based constructor chains here using the existing source's language service, text
    /// lines and colorizer.
    /// </summary>
    public VerilogSource(LanguageService lang, IVsTextLines tl, Colorizer col) : base(lang, tl, col)
    {
    }

    // ---------------------------------------------------------
    // # PUBLIC METHODS

    public override CodeFormatKeywordStyle GetKeywordStyle()
    {
      // Keywords are formatted in lower case.
      return CodeFormatKeywordStyle.LowerCase;
    }
    public override CommentInfo GetCommentFormat()
    {
      // Line comments are preferred, so commenting out code inserts "//".
      return new CommentInfo {
        LineStart = "//",
        BlockStart = "/*",
        BlockEnd = "*/",
        UseLineComments = true,
      };
    }

    public override CompletionSet CreateCompletionSet()
    {
      // Completion entries take their icons from the Verilog language service's image list.
      return new DravotroCompletionSet(V3sCore.Lang.Verilog.LangService.GetImageList(), this);
    }

    // ---------------------------------------------------------
    // # PROTECTED METHODS

    protected override IV3sSmartIndent CreateSmartIndent()
    {
      // Returning null means no smart indenter is created for Verilog.
      return null;
    }

    // ---------------------------------------------------------

  }

  // ##############################################################################################
}
