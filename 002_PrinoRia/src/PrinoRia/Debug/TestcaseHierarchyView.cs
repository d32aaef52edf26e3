/*
 * Prints the hierarchy view's tree as text. The sort option in the user settings is set to
 * alphabetical, the tool window is shown, and the tree is read back as a single string and written
 * in one call. The identifier dictionary is not read; the result depends only on the loaded
 * project and the view's settings.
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
  internal class TestcaseHierarchyView : V3sTestcase
  {
    public TestcaseHierarchyView()
      : base("HierarchyView-Tests", "HierView", "Prints the tree of the hierarchy view using some predefined settings (medium details, sorted a-z, with default libs)")
    {
    }

    protected override void Execute(Dictionary<DravotroFileHandler, List<TestIdentifierInfo>> identifiers, V3sTestcaseWriter writer)
    {
      // The sort mode is stored as an int in user options, so the enum value is cast; it is set
      // before the window is shown and read.
      V3sCore.Settings.UserOptions.HierarchyViewSort = (int)LibraryViewSortMode.alphabetical;

      V3sCore.ToolWindows.HierarchyView.Show();
      // The whole tree arrives as one string and is written as it is.
      string tree = V3sCore.ToolWindows.HierarchyView.TreeAsString();
      writer.WriteLine(tree);
    }
  }
}
