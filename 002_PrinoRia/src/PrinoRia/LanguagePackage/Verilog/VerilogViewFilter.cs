/*
 * Verilog view filter that takes its tab behavior from the Verilog settings. Each of its command
 * and refactoring hooks returns false.
 */
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Core.Types;
using System;
using VSConstants = Microsoft.VisualStudio.VSConstants;
using Dravotro.Core.Scope;
using Dravotro.Common;
using PrinoRia.LanguagePackage.Verilog.Parser;
using Dravotro.Core.Language.Verilog.Parsing;

namespace PrinoRia.LanguagePackage.Verilog
{
  // ##############################################################################################

  public class VerilogViewFilter : DravotroViewFilter
  {
    /// <summary>
    /// The tab insertion and tab size settings are read once, when the filter is constructed.
    /// </summary>
    public VerilogViewFilter(CodeWindowManager mgr, IVsTextView view)
      : base(mgr, view, V3sCore.Settings.Verilog.InsertTabs, V3sCore.Settings.Verilog.TabSize)
    {
    }

    /// <summary>
    /// Returning false reports that this hook handled no command.
    /// </summary>
    protected override bool HandlePreExecInternal(ref Guid guidCmdGroup, uint nCmdId)
    {
      return false;
    }

    protected override bool HandlePostExecInternal(ref Guid guidCmdGroup, uint nCmdId)
    {
      return false;
    }

    /// <summary>
    /// Find All References and Rename report false, meaning Verilog handles neither.
    /// </summary>
    protected override bool HandleFindAllReferences()
    {
      return false;
    }

    protected override bool HandleRenameSymbol()
    {
      return false;
    }
    
  }
}
