/*
 * Prints the library view's tree as text. Three user options are set first: medium detail,
 * standard libraries shown, and alphabetical sort. Then the tool window is shown and its tree is
 * read back as a single string and written in one call. The identifier dictionary is not read; the
 * output depends only on the loaded project and these options.
 */
using Microsoft.VisualStudio.Text.Editor;
using System.Collections.Generic;
using Dravotro.Common;
using Dravotro.Core.Language;
using Dravotro.Core;
using Microsoft.VisualStudio.Language.StandardClassification;
using Dravotro.Core.Language.Vhdl.Parsing;
using Microsoft.VisualStudio.Text;
using System.Windows;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio;
using static Microsoft.VisualStudio.VSConstants;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Core.Types;
using static PrinoRia.Debug.V3sReleaseTests;
using System.Windows.Media.Animation;
using System.Diagnostics.CodeAnalysis;
using Microsoft.VisualStudio.Shell.Interop;
using Dravotro.Core.Scope;
using PrinoRia.LanguagePackage.VHDL;
using PrinoRia.LanguagePackage.VHDL.Parser;
using EnvDTE;
using EnvDTE80;
using Ionic.Zip;
using PrinoRia.LanguagePackage.ScopeTree;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.VisualStudio.Shell;

namespace PrinoRia.Debug
{
  [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter names should begin with lower-case letter", Justification = "<Pending>")]
  [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
  [SuppressMessage("Design", "CA1822:Mark members as static", Justification = "<Pending>")]
  internal class TestcaseLibraryView : V3sTestcase
  {
    public TestcaseLibraryView()
      : base("LibraryView-Tests", "LibView", "Prints the tree of the library view using some predefined settings (medium details, sorted a-z, with default libs)")
    {
    }

    protected override void Execute(Dictionary<DravotroFileHandler, List<TestIdentifierInfo>> identifiers, V3sTestcaseWriter writer)
    {
      // Detail level and sort mode are stored as ints, so the enum values are cast; all three
      // options are set before the window is shown.
      V3sCore.Settings.UserOptions.LibraryViewDetails = (int)LibraryViewDetail.Medium;
      V3sCore.Settings.UserOptions.LibraryViewShowStdLibs = true;
      V3sCore.Settings.UserOptions.LibraryViewSort = (int)LibraryViewSortMode.alphabetical;

      V3sCore.ToolWindows.LibraryView.Show();
      // The whole tree arrives as one string and is written as it is.
      string tree = V3sCore.ToolWindows.LibraryView.TreeAsString();
      writer.WriteLine(tree);
    }
  }
}
