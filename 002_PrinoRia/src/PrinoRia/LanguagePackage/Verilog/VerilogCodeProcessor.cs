/*
 * Verilog code processor that passes each kind of source (file, buffer, view or source object) to
 * the base class with an empty second argument. Every location query answers with an empty result:
 * a null token, no token info, or an empty symbol list.
 */
using Dravotro.Core.Types;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Dravotro.Common;

namespace PrinoRia.LanguagePackage.Verilog
{
  // ##############################################################################################

  public class VerilogCodeProcessor : V3sCodeProcessor
  {

    // ----------------------------------------------------------------------------------

    public VerilogCodeProcessor(string file) : base(file, "") { }
    /// <summary>
    /// Each constructor passes an empty string as the base class's second argument.
    /// </summary>
    public VerilogCodeProcessor(IVsTextLines buffer) : base(buffer, "") { }
    public VerilogCodeProcessor(IVsTextView view) : base(view, "") { }
    public VerilogCodeProcessor(V3sSource source) : base(source, "") { }

    // ----------------------------------------------------------------------------------

    public override string GetTokenAtLocation(int line, int col, out TextSpan wordSpan, out string selectedNamePrefix, out int listIndex)
    {
      // The out values are set to no prefix, index -1 and an empty span, so callers see no
      // selection; the null return means no token.
      selectedNamePrefix = "";
      listIndex = -1;

      wordSpan = new TextSpan();

      return null;
    }


    public override VhdlSymbolList GetSymbolsAtLocation(string filename, int line, int col)
    {
      // An empty list rather than null, so callers can enumerate it without a null check.
      return new VhdlSymbolList();
    }


    public override string GetTokenAtLocation(int line, int col)
    {
      return null;
    }


    public override V3sTokenInfo GetTokenInfoAtLocation(int line, int col)
    {
      return null;
    }

    // ----------------------------------------------------------------------------------

  }

  // ##############################################################################################
}
