/*
 * Shows the project's libraries as a tree of library nodes, optional file nodes and VHDL symbols,
 * shaped by stored user options for sort order, detail level and whether standard libraries
 * appear. Toolbar handlers write those options and call UpdateGui, which re-themes the controls,
 * syncs the button checks, saves the settings and calls UpdateTable to rebuild the tree from the
 * scope tree manager. Each node's Tag holds the symbol or file object it stands for, and the
 * click, key and context-menu handlers read that Tag to navigate, find references, rename or
 * create a testbench. TreeAsString writes the current tree out as indented text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dravotro.Common;
using Dravotro.Core.Language;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.VHDL.Parser;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace PrinoRia.ProjectPackage.ToolWindows
{
  public class V3sLibraryControl : UserControl
  {
    /// <summary>
    /// Counts nodes built during a rebuild; UpdateTable resets it to zero before building, and
    /// CreateTreeNode increments it.
    /// </summary>
    private int _totalNodes = 0;
    private System.ComponentModel.IContainer components;
    private TreeView tvLibraries;
    private ToolStrip toolStrip;
    private ToolStripButton btnSortName;
    private ToolStripButton btnSortType;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripButton btnDetailsFew;
    private ToolStripButton btnDetailsNormal;
    private ToolStripButton btnDetailsAll;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripButton btnRefresh;
    private ToolStripSeparator toolStripSeparator3;
    private ToolStripButton btnShowStdLibs;
    private ToolStripButton btnSortLocation;
    private ContextMenuStrip cxtMenu;
    private ToolStripMenuItem gotoDeclarationToolStripMenuItem;
    private ToolStripMenuItem findReferencesToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator4;
    private ToolStripMenuItem renameToolStripMenuItem;
    private ToolStripMenuItem createTestbenchToolStripMenuItem;
    private ToolStripButton btnHelp;

    /// <summary>
    /// The image list must be filled before the first build, because CreateTreeNode passes glyph
    /// indices that refer to it; UpdateGui(true) then builds the tree once at construction.
    /// </summary>
    public V3sLibraryControl()
    {
      InitializeComponent();

      tvLibraries.ImageList = new ImageList();
      tvLibraries.ImageList.Images.AddRange(V3sCore.Glyphs.V3sGlyphs.ToArray());
      UpdateGui(true);
    }


    /// <summary>
    /// Collapses the top-level nodes and drops the selection before clearing, all inside
    /// BeginUpdate/EndUpdate so the control repaints once.
    /// </summary>
    public void Clear()
    {
      tvLibraries.BeginUpdate();
      foreach (var node in tvLibraries.Nodes)
      {
        (node as TreeNode)?.Collapse();
      }

      tvLibraries.SelectedNode = null;
      tvLibraries.Nodes.Clear();
      tvLibraries.EndUpdate();
    }

    /// <summary>
    /// Walks the tree depth-first with an explicit stack. Siblings are pushed in descending
    /// invariant-culture order so they pop in ascending order: roots "b","a" are pushed b then a,
    /// and "a" prints first. The output therefore ignores the current node sorter. Each line is
    /// indented two spaces per level. Nodes whose Tag is not a VhdlSymbolBase, such as library
    /// nodes, print as "work (@)".
    /// </summary>
    public string TreeAsString()
    {
      string s = "";
      var nodeStack = new Stack<TreeNode>();
      tvLibraries.Nodes.Cast<TreeNode>().OrderByDescending(x => x.Text, StringComparer.InvariantCulture).ForEach(x => nodeStack.Push(x));
      while (nodeStack.Count > 0)
      {
        var node = nodeStack.Pop();
        var sym = node.Tag as VhdlSymbolBase;
        s += "".PadLeft(node.Level * 2, ' ') + $"{node.Text} ({sym?.Filename}@{sym?.Location})" + Environment.NewLine;
        node.Nodes.Cast<TreeNode>().OrderByDescending(x => x.Text, StringComparer.InvariantCulture).ForEach(x => nodeStack.Push(x));
      }

      return s;
    }

    /// <summary>
    /// Settings are saved on every call, so an option changed by a button handler is stored before
    /// the tree is rebuilt.
    /// </summary>
    public void UpdateGui(bool updateTable)
    {
      ThemeColorizer.ToolStripButton(btnDetailsAll);
      ThemeColorizer.ToolStripButton(btnDetailsNormal);
      ThemeColorizer.ToolStripButton(btnDetailsFew);
      ThemeColorizer.ToolStripButton(btnSortName);
      ThemeColorizer.ToolStripButton(btnSortType);
      ThemeColorizer.ToolStripButton(btnSortLocation);
      ThemeColorizer.ToolStripButton(btnRefresh);
      ThemeColorizer.ToolStripButton(btnShowStdLibs);
      ThemeColorizer.ToolStrip(toolStrip);
      ThemeColorizer.UserControl(this);
      ThemeColorizer.TreeView(tvLibraries);


      // At most one sort button ends up checked; a stored value matching no mode leaves all three
      // unchecked.
      btnSortName.Checked = V3sCore.Settings.UserOptions.LibraryViewSort == (int)LibraryViewSortMode.alphabetical;
      btnSortType.Checked = V3sCore.Settings.UserOptions.LibraryViewSort == (int)LibraryViewSortMode.type;
      btnSortLocation.Checked = V3sCore.Settings.UserOptions.LibraryViewSort == (int)LibraryViewSortMode.location;

      btnDetailsFew.Checked = V3sCore.Settings.UserOptions.LibraryViewDetails == (int)LibraryViewDetail.Few;
      btnDetailsNormal.Checked = V3sCore.Settings.UserOptions.LibraryViewDetails == (int)LibraryViewDetail.Medium;
      btnDetailsAll.Checked = V3sCore.Settings.UserOptions.LibraryViewDetails == (int)LibraryViewDetail.All;

      btnShowStdLibs.Checked = V3sCore.Settings.UserOptions.LibraryViewShowStdLibs;

      V3sCore.Settings.SaveToStore();

      if (updateTable)
        UpdateTable();
    }

    /// <summary>
    /// InitializeComponent wires all three sort buttons to this handler, and the sender decides the
    /// mode.
    /// </summary>
    private void btnSortName_Click(object sender, EventArgs e)
    {
      if (sender == btnSortName)
      {
        V3sCore.Settings.UserOptions.LibraryViewSort = (int)LibraryViewSortMode.alphabetical;
      }
      else if (sender == btnSortType)
      {
        V3sCore.Settings.UserOptions.LibraryViewSort = (int)LibraryViewSortMode.type;
      }
      else if (sender == btnSortLocation)
      {
        V3sCore.Settings.UserOptions.LibraryViewSort = (int)LibraryViewSortMode.location;
      }
      UpdateGui(true);
    }

    /// <summary>
    /// InitializeComponent wires the three detail buttons to this handler in the same way.
    /// </summary>
    private void btnDetailsFew_Click(object sender, EventArgs e)
    {
      if (sender == btnDetailsFew)
      {
        V3sCore.Settings.UserOptions.LibraryViewDetails = (int)LibraryViewDetail.Few;
      }
      else if (sender == btnDetailsNormal)
      {
        V3sCore.Settings.UserOptions.LibraryViewDetails = (int)LibraryViewDetail.Medium;
      }
      else if (sender == btnDetailsAll)
      {
        V3sCore.Settings.UserOptions.LibraryViewDetails = (int)LibraryViewDetail.All;
      }
      UpdateGui(true);
    }

    private void btnRefresh_Click(object sender, EventArgs e)
    {
      UpdateGui(true);
    }

    private void UpdateTable()
    {
      // Expand state and the selected node's unique name are captured first because Clear destroys
      // the nodes they come from.
      var expandState = tvLibraries.Nodes.GetTreeViewState();
      var selected = tvLibraries.SelectedNode?.UniqueName();

      var sw = new Stopwatch();
      sw.Start();

      _totalNodes = 0;
      Clear();

      // The switch has no default branch, so a stored value outside the three modes keeps
      // whichever sorter was set before.
      switch (V3sCore.Settings.UserOptions.LibraryViewSort)
      {
        case (int)LibraryViewSortMode.alphabetical:
          tvLibraries.TreeViewNodeSorter = new TreeViewNameSorter();
          break;
        case (int)LibraryViewSortMode.type:
          tvLibraries.TreeViewNodeSorter = new TreeViewTypeSorter();
          break;
        case (int)LibraryViewSortMode.location:
          tvLibraries.TreeViewNodeSorter = new TreeViewLocationSorter();
          break;
      }

      var libraries = V3sCore.ScopeTreeManager.GetAllLibraries().ToList();

      var nodesToInsert = new List<TreeNode>();

      foreach (var lib in libraries)
      {
        // Standard libraries are skipped unless the option is on, but "work" is always shown even
        // if it is listed among the default libraries.
        if (!V3sCore.Settings.UserOptions.LibraryViewShowStdLibs && lib != "work" && VhdlLanguageService.DefaultLibraries.Contains(lib))
          continue;

        var libNode = CreateTreeNode(lib, (int)GlyphID.Library, null);
        _totalNodes++;
        nodesToInsert.Add(libNode);

        // Code files are filtered per library by name, so each file appears only under the library
        // it belongs to.
        var files = V3sCore.ScopeTreeManager.GetAllCodeFiles().Where(it => it.Library == lib).ToList();
        foreach (var file in files)
        {
          if (!V3sCore.Settings.UserOptions.LibraryViewShowStdLibs && file.IsDravotroLibraryFile)
            continue;

          // A file whose scope tree is null passes null here, and AddCodeScope then adds nothing
          // for it.
          AddCodeScope(libNode, file.FileScope.Tree?.Root);

        }

      }

      // Library nodes are built detached and added in one AddRange. When no library survives the
      // filters, the tree stays empty and expand state and selection are not restored.
      if (nodesToInsert.Count > 0)
      {
        tvLibraries.BeginUpdate();
        tvLibraries.Nodes.AddRange(nodesToInsert.ToArray());
        tvLibraries.EndUpdate();

        tvLibraries.Nodes.SetTreeViewState(expandState); // apply expand state

        // Reselects the first node whose unique name equals the one captured before clearing, and
        // scrolls it into view.
        tvLibraries.Nodes
          .AllChildren()
          .Where(it => it.UniqueName() == selected)
          .FirstOrDefault()
          .Do(it =>
          {
            tvLibraries.SelectedNode = it;
            it?.EnsureVisible();
          });

      }
    }

    /// <summary>
    /// Only scopes of type File produce nodes. At the All detail level, a file node is inserted
    /// between the library and its symbols. Any language other than VHDL gets the Verilog file
    /// glyph.
    /// </summary>
    private void AddCodeScope(TreeNode parent, IV3sCodeScope cs)
    {
      if (cs?.Type == ScopeType.File)
      {
        if (V3sCore.Settings.UserOptions.LibraryViewDetails == (int)LibraryViewDetail.All)
        {
          int img = cs.FileScope.LanguageService != HdlLanguageType.Vhdl ? (int)GlyphID.VerilogFile : (int)GlyphID.VhdlFile;
          var tn = CreateTreeNode(cs.FileScope.Filename, img, cs.FileScope);
          parent.Nodes.Add(tn);
          parent = tn;
        }

        // Children that are not VhdlCodeScope, or that have no associated symbol, arrive as null
        // and are skipped by AddSymbol.
        cs.Children.ForEach(it => AddSymbol(parent, (it as VhdlCodeScope)?.AssociatedSymbol, true));
      }
    }

    /// <summary>
    /// Few adds the symbol without children. Medium adds only direct children, because addChildren
    /// is false below, and leaves out the listed kinds. All recurses through the whole symbol tree.
    /// </summary>
    private void AddSymbol(TreeNode parent, VhdlSymbolBase sym, bool addChildren)
    {
      if (sym == null)
        return;

      var tn = CreateTreeNode(sym.ShortSignature(), sym.GlyphIndex, sym);
      parent.Nodes.Add(tn);

      if (V3sCore.Settings.UserOptions.LibraryViewDetails != (int)LibraryViewDetail.Few && addChildren)
      {
        foreach (var s in sym.Children)
        {
          switch (V3sCore.Settings.UserOptions.LibraryViewDetails)
          {
            case (int)LibraryViewDetail.Medium: //normal

              if (!s.TypeId.MatchesAnyOf(SymbolTypeID.Process, SymbolTypeID.Generate, SymbolTypeID.Instance, SymbolTypeID.Block, SymbolTypeID.Unit, SymbolTypeID.Label, SymbolTypeID.Context, SymbolTypeID.Enum, SymbolTypeID.DefaultAssignment, SymbolTypeID.UseClause))
              {
                AddSymbol(tn, s, false);
              }

              break;
            case (int)LibraryViewDetail.All: //detailed (all)

              if (!s.TypeId.MatchesAnyOf(SymbolTypeID.Label, SymbolTypeID.Context, SymbolTypeID.Enum, SymbolTypeID.Unit, SymbolTypeID.DefaultAssignment, SymbolTypeID.UseClause))
              {
                AddSymbol(tn, s, true);
              }
              else if (s.TypeId.MatchesAnyOf(SymbolTypeID.Enum, SymbolTypeID.Unit) && (tn.Tag as VhdlSymbolBase)?.TypeId.MatchesAnyOf(SymbolTypeID.Type, SymbolTypeID.Unit) == true)
              {
                AddSymbol(tn, s, true);
              }
              break;
          }
        }
      }

    }

    /// <summary>
    /// The same glyph index is used for the normal and the selected image. Signal nodes get their
    /// HDL code as a tooltip, which the tree shows because ShowNodeToolTips is enabled.
    /// </summary>
    private TreeNode CreateTreeNode(string text, int imgIdx, object tag)
    {
      var tn = new TreeNode(text, imgIdx, imgIdx);
      _totalNodes++;

      tn.Tag = tag;

      if ((tag as IV3sSymbolBase)?.TypeId == SymbolTypeID.Signal)
      {
        tn.ToolTipText = (tag as IV3sSymbolBase).HdlCode();
      }

      return tn;
    }

    private void btnShowStdLibs_Click(object sender, EventArgs e)
    {
      V3sCore.Settings.UserOptions.LibraryViewShowStdLibs = !V3sCore.Settings.UserOptions.LibraryViewShowStdLibs;
      UpdateGui(true);
    }

    /// <summary>
    /// Returns the first item whose Name contains the fragment, ignoring case; for example "goto"
    /// matches gotoDeclarationToolStripMenuItem. Returns null when no item matches.
    /// </summary>
    private ToolStripItem GetItem(ContextMenuStrip strip, string partOfName)
    {
      foreach (ToolStripItem mi in strip.Items)
      {
        if (mi.Name.ToLowerFast().Contains(partOfName.ToLowerFast()))
        {
          return mi;
        }
      }

      return null;
    }

    private void tvLibraries_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {

      tvLibraries.SelectedNode = e.Node ?? tvLibraries.SelectedNode;

      if (e.Button == MouseButtons.Left)
      {
        // A left click opens the declaration only when it lands right of the node's left bounds
        // edge, so clicks on the expander or icon area only select the node.
        if (e.X > e.Node?.Bounds.Left)
          gotoDeclarationToolStripMenuItem_Click(sender, e);
      }
      else if (e.Button == MouseButtons.Right)
      {
        // Menu items are enabled by Tag type. Library nodes have a null Tag and get only disabled
        // entries. Rename is also refused for symbols from default libraries.
        GetItem(cxtMenu, "goto").Enabled = e.Node?.Tag != null;
        GetItem(cxtMenu, "testbench").Enabled = e.Node?.Tag is SymbolEntity || e.Node?.Tag is SymbolInstance;
        GetItem(cxtMenu, "references").Enabled = e.Node?.Tag is VhdlSymbolBase;
        GetItem(cxtMenu, "rename").Enabled = e.Node?.Tag is VhdlSymbolBase && !(e.Node.Tag as VhdlSymbolBase).IsDefaultLibSymbol;
        cxtMenu.Show(tvLibraries, e.Location);

      }


    }

    private void tvLibraries_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return)
      {
        e.Handled = true;
        // Enter is turned into a synthetic left click with X = int.MaxValue, which always passes
        // the bounds check, so Enter opens the selected node's declaration.
        tvLibraries_NodeMouseClick(sender, new TreeNodeMouseClickEventArgs(tvLibraries.SelectedNode, MouseButtons.Left, 2, int.MaxValue, 0));
      }
    }

    private void tvLibraries_MouseMove(object sender, MouseEventArgs e)
    {
      Point pos = e.Location;
      var node = tvLibraries.GetNodeAt(pos);

      // The hand cursor appears only over a node's label bounds, matching the area where a left
      // click navigates.
      if (node?.Bounds.Contains(pos) == true)
      {
        tvLibraries.Cursor = Cursors.Hand;
      }
      else
      {
        tvLibraries.Cursor = Cursors.Default;
      }
    }

    /// <summary>
    /// Three Tag kinds are handled. Symbols jump to their source location, while file handlers and
    /// file scopes open at the default location. Any other Tag, or no selection, does nothing.
    /// </summary>
    private void gotoDeclarationToolStripMenuItem_Click(object sender, EventArgs e)
    {
      var tn = tvLibraries.SelectedNode;

      if (tn?.Tag is VhdlSymbolBase)
      {
        var s = tn.Tag as VhdlSymbolBase;
        DteHelper.GotoLocation(s.FullPath, s.Location, true);
      }
      else if (tn?.Tag is DravotroFileHandler)
      {
        DteHelper.GotoLocation((tn.Tag as DravotroFileHandler).FullPath, default(SourceLocation), true);
      }
      else if (tn?.Tag is IV3sFileScope)
      {
        DteHelper.GotoLocation((tn.Tag as IV3sFileScope).FullPath, default(SourceLocation), false);
      }

    }

    private void findReferencesToolStripMenuItem_Click(object sender, EventArgs e)
    {
      V3sFindReferences.ShowFindReferences(tvLibraries.SelectedNode?.Tag as VhdlSymbolBase);
    }

    private void renameToolStripMenuItem_Click(object sender, EventArgs e)
    {
      var s = tvLibraries.SelectedNode?.Tag as VhdlSymbolBase;
      if (s != null)
      {
        // The rename dialog gets the source object for the symbol's file and a list holding just
        // this symbol.
        DravotroRenameSymbol.ShowRenameSymbol(V3sCore.Lang.GetOrCreateSource(s.FullPath), new VhdlSymbolList(s));
      }
    }
    private void createTestbenchToolStripMenuItem_Click(object sender, EventArgs e)
    {
      V3sCreateTestbench.ShowCreateTestbenchDialog(tvLibraries.SelectedNode?.Tag as VhdlSymbolBase);
    }

    private void btnHelp_Click(object sender, EventArgs e)
    {
      // Opens the library view documentation URL through the shell.
      System.Diagnostics.Process.Start(WebHelper.GetDocumentationUrl(WebHelper.Doc.LibraryView));
    }

    #region Component Designer generated code

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The components container owns the context menu, so disposing it also releases the menu.
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// The three sort buttons share btnSortName_Click and the three detail buttons share
    /// btnDetailsFew_Click. The context-menu item Names set here are what GetItem matches against.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
      Justification = "This method was generated by Visual Studio 2010 and unfortunately can't be refactored/decreased.")]
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.tvLibraries = new System.Windows.Forms.TreeView();
      this.toolStrip = new System.Windows.Forms.ToolStrip();
      this.btnSortName = new System.Windows.Forms.ToolStripButton();
      this.btnSortType = new System.Windows.Forms.ToolStripButton();
      this.btnSortLocation = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.btnDetailsFew = new System.Windows.Forms.ToolStripButton();
      this.btnDetailsNormal = new System.Windows.Forms.ToolStripButton();
      this.btnDetailsAll = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.btnShowStdLibs = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.btnHelp = new System.Windows.Forms.ToolStripButton();
      this.btnRefresh = new System.Windows.Forms.ToolStripButton();
      this.cxtMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.gotoDeclarationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.findReferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
      this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.createTestbenchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStrip.SuspendLayout();
      this.cxtMenu.SuspendLayout();
      this.SuspendLayout();
      // 
      // tvLibraries
      // 
      this.tvLibraries.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.tvLibraries.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tvLibraries.HideSelection = false;
      this.tvLibraries.HotTracking = true;
      this.tvLibraries.Location = new System.Drawing.Point(0, 27);
      this.tvLibraries.Name = "tvLibraries";
      this.tvLibraries.ShowNodeToolTips = true;
      this.tvLibraries.Size = new System.Drawing.Size(366, 519);
      this.tvLibraries.TabIndex = 1;
      this.tvLibraries.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvLibraries_NodeMouseClick);
      this.tvLibraries.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvLibraries_KeyDown);
      this.tvLibraries.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tvLibraries_MouseMove);
      // 
      // toolStrip
      // 
      this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
      this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnSortName,
            this.btnSortType,
            this.btnSortLocation,
            this.toolStripSeparator1,
            this.btnDetailsFew,
            this.btnDetailsNormal,
            this.btnDetailsAll,
            this.toolStripSeparator3,
            this.btnShowStdLibs,
            this.toolStripSeparator2,
            this.btnHelp,
            this.btnRefresh});
      this.toolStrip.Location = new System.Drawing.Point(0, 0);
      this.toolStrip.Name = "toolStrip";
      this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
      this.toolStrip.Size = new System.Drawing.Size(366, 27);
      this.toolStrip.TabIndex = 2;
      this.toolStrip.Text = "toolStrip1";
      // 
      // btnSortName
      // 
      this.btnSortName.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnSortName.Image = global::PrinoRia.V3sResources.sort_name;
      this.btnSortName.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.btnSortName.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnSortName.Name = "btnSortName";
      this.btnSortName.Size = new System.Drawing.Size(23, 24);
      this.btnSortName.Text = "toolStripButton1";
      this.btnSortName.ToolTipText = "Sort by name (A-Z)";
      this.btnSortName.Click += new System.EventHandler(this.btnSortName_Click);
      // 
      // btnSortType
      // 
      this.btnSortType.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnSortType.Image = global::PrinoRia.V3sResources.sort_type;
      this.btnSortType.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.btnSortType.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnSortType.Name = "btnSortType";
      this.btnSortType.Size = new System.Drawing.Size(23, 24);
      this.btnSortType.Text = "toolStripButton2";
      this.btnSortType.ToolTipText = "Sort by type/category";
      this.btnSortType.Click += new System.EventHandler(this.btnSortName_Click);
      // 
      // btnSortLocation
      // 
      this.btnSortLocation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnSortLocation.Image = global::PrinoRia.V3sResources.sort_location;
      this.btnSortLocation.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.btnSortLocation.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnSortLocation.Name = "btnSortLocation";
      this.btnSortLocation.Size = new System.Drawing.Size(23, 24);
      this.btnSortLocation.Text = "toolStripButton1";
      this.btnSortLocation.ToolTipText = "Sort by location (order of declaration)";
      this.btnSortLocation.Click += new System.EventHandler(this.btnSortName_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(6, 27);
      // 
      // btnDetailsFew
      // 
      this.btnDetailsFew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnDetailsFew.Image = global::PrinoRia.V3sResources.details1;
      this.btnDetailsFew.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.btnDetailsFew.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnDetailsFew.Name = "btnDetailsFew";
      this.btnDetailsFew.Size = new System.Drawing.Size(23, 24);
      this.btnDetailsFew.Text = "toolStripButton3";
      this.btnDetailsFew.ToolTipText = "View details: Basic (Packages, Entites, Architectures only; Does not include chil" +
    "dsymbols)";
      this.btnDetailsFew.Click += new System.EventHandler(this.btnDetailsFew_Click);
      // 
      // btnDetailsNormal
      // 
      this.btnDetailsNormal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnDetailsNormal.Image = global::PrinoRia.V3sResources.details2;
      this.btnDetailsNormal.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.btnDetailsNormal.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnDetailsNormal.Name = "btnDetailsNormal";
      this.btnDetailsNormal.Size = new System.Drawing.Size(23, 24);
      this.btnDetailsNormal.Text = "toolStripButton4";
      this.btnDetailsNormal.ToolTipText = "View details: Normal (Everything except Processes, Instances, Generate-Blocks, Bl" +
    "ocks; Does not include Childsymbols)";
      this.btnDetailsNormal.Click += new System.EventHandler(this.btnDetailsFew_Click);
      // 
      // btnDetailsAll
      // 
      this.btnDetailsAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnDetailsAll.Image = global::PrinoRia.V3sResources.details3;
      this.btnDetailsAll.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.btnDetailsAll.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnDetailsAll.Name = "btnDetailsAll";
      this.btnDetailsAll.Size = new System.Drawing.Size(23, 24);
      this.btnDetailsAll.Text = "toolStripButton5";
      this.btnDetailsAll.ToolTipText = "View details: All (Everything, including childsymbols)";
      this.btnDetailsAll.Click += new System.EventHandler(this.btnDetailsFew_Click);
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Size = new System.Drawing.Size(6, 27);
      // 
      // btnShowStdLibs
      // 
      this.btnShowStdLibs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnShowStdLibs.Image = global::PrinoRia.V3sResources.show_std_libs;
      this.btnShowStdLibs.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.btnShowStdLibs.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnShowStdLibs.Name = "btnShowStdLibs";
      this.btnShowStdLibs.Size = new System.Drawing.Size(23, 24);
      this.btnShowStdLibs.Text = "toolStripButton1";
      this.btnShowStdLibs.ToolTipText = "Include standard libraries (STD, IEEE)";
      this.btnShowStdLibs.Click += new System.EventHandler(this.btnShowStdLibs_Click);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new System.Drawing.Size(6, 27);
      // 
      // btnHelp
      // 
      this.btnHelp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.btnHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnHelp.Image = global::PrinoRia.V3sResources.icon_help;
      this.btnHelp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.btnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Size = new System.Drawing.Size(24, 24);
      this.btnHelp.Text = "toolStripButton1";
      this.btnHelp.ToolTipText = "Open V3S Online Help";
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // btnRefresh
      // 
      this.btnRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnRefresh.Image = global::PrinoRia.V3sResources.refresh_16x16;
      this.btnRefresh.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.btnRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnRefresh.Name = "btnRefresh";
      this.btnRefresh.Size = new System.Drawing.Size(23, 24);
      this.btnRefresh.Text = "toolStripButton1";
      this.btnRefresh.ToolTipText = "Refresh the Library View";
      this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
      // 
      // cxtMenu
      // 
      this.cxtMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.gotoDeclarationToolStripMenuItem,
            this.findReferencesToolStripMenuItem,
            this.toolStripSeparator4,
            this.renameToolStripMenuItem,
            this.createTestbenchToolStripMenuItem});
      this.cxtMenu.Name = "cxtMenu";
      this.cxtMenu.Size = new System.Drawing.Size(175, 98);
      // 
      // gotoDeclarationToolStripMenuItem
      // 
      this.gotoDeclarationToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
      this.gotoDeclarationToolStripMenuItem.Name = "gotoDeclarationToolStripMenuItem";
      this.gotoDeclarationToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
      this.gotoDeclarationToolStripMenuItem.Text = "Goto Declaration";
      this.gotoDeclarationToolStripMenuItem.Click += new System.EventHandler(this.gotoDeclarationToolStripMenuItem_Click);
      // 
      // findReferencesToolStripMenuItem
      // 
      this.findReferencesToolStripMenuItem.Name = "findReferencesToolStripMenuItem";
      this.findReferencesToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
      this.findReferencesToolStripMenuItem.Text = "Find References";
      this.findReferencesToolStripMenuItem.Click += new System.EventHandler(this.findReferencesToolStripMenuItem_Click);
      // 
      // toolStripSeparator4
      // 
      this.toolStripSeparator4.Name = "toolStripSeparator4";
      this.toolStripSeparator4.Size = new System.Drawing.Size(171, 6);
      // 
      // renameToolStripMenuItem
      // 
      this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
      this.renameToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
      this.renameToolStripMenuItem.Text = "Rename...";
      this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
      // 
      // createTestbenchToolStripMenuItem
      // 
      this.createTestbenchToolStripMenuItem.Name = "createTestbenchToolStripMenuItem";
      this.createTestbenchToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
      this.createTestbenchToolStripMenuItem.Text = "Create Testbench...";
      this.createTestbenchToolStripMenuItem.Click += new System.EventHandler(this.createTestbenchToolStripMenuItem_Click);
      // 
      // V3sLibraryControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tvLibraries);
      this.Controls.Add(this.toolStrip);
      this.Name = "V3sLibraryControl";
      this.Size = new System.Drawing.Size(366, 546);
      this.toolStrip.ResumeLayout(false);
      this.toolStrip.PerformLayout();
      this.cxtMenu.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
