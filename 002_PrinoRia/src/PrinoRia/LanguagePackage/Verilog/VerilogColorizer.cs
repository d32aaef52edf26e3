/*
 * Colorizer that tells the Verilog line scanner which buffer line is being scanned before the base
 * class tokenizes it. This applies both when token info is requested and when a line is colorized.
 */
using System;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.Verilog.Parser;

namespace PrinoRia.LanguagePackage.Verilog
{
  // ##############################################################################################

  internal class VerilogColorizer : V3sColorizer
  {
    public VerilogColorizer(LanguageService svc, IVsTextLines buffer, IScanner scanner)
      : base(svc, buffer, scanner)
    { }

    /// <summary>
    /// Overridden implementation to update the scanner lines for triggers
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="line"></param>
    /// <param name="colorState"></param>
    /// <returns></returns>
    public override TokenInfo[] GetLineInfo(IVsTextLines buffer, int line, IVsTextColorState colorState)
    {
      // Locking on this instance makes setting the scanner's line and the base scan one step, so
      // two calls cannot interleave and scan with the wrong line.
      lock (this)
      {
        // The cast requires the scanner to be a VerilogLineScanner; any other scanner type throws
        // an InvalidCastException here.
        if (Scanner != null)
          ((VerilogLineScanner)Scanner).SetSourceLine(line);

        return base.GetLineInfo(buffer, line, colorState);
      }
    }

    /// <summary>
    /// Same line-setting sequence as GetLineInfo, used for colorizing a line.
    /// </summary>
    public override int ColorizeLine(int line, int length, IntPtr ptr, int state, uint[] attrs)
    {
      lock (this)
      {
        if (Scanner != null)
          ((VerilogLineScanner)Scanner).SetSourceLine(line);

        return base.ColorizeLine(line, length, ptr, state, attrs);
      }
    }
  }

  // ##############################################################################################
}
