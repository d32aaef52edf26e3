/*
 * Shows a VHDL design hierarchy as a tree of instances in a WinForms tool window, starting from a
 * chosen root scope. The root comes from one of three origins: the project's top-level entity, the
 * active source file, or a scope the user picked. GetRoot turns the stored origin into a scope
 * each time the tree is rebuilt. UpdateGui is the central refresh: it themes the toolbar, syncs
 * the sort menu with the user setting and, when asked, rebuilds through UpdateTable. UpdateTable
 * walks scopes recursively through AddScope, AddItem and AddInstance, following each instance into
 * its architecture. The text filter only highlights matching nodes, and activating a node jumps to
 * its scope's start location.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.VHDL.Parser;

namespace PrinoRia.ProjectPackage.ToolWindows {
    /// <summary>
    /// Tool window control showing the design hierarchy
    /// </summary>
    public class V3sHierarchyControl:UserControl {
        /// <summary>
        /// Scope whose subtree is shown; UpdateGui recomputes it from _origin on every rebuild, and
        /// it is null when nothing could be resolved.
        /// </summary>
        private IV3sCodeScope _root;
        /// <summary>
        /// Count of nodes created during the last rebuild, reset in UpdateTable and incremented for
        /// each added node, recursion markers included.
        /// </summary>
        private int _totalNodes;
        /// <summary>
        /// How the root is chosen; starts as TopLevelEntity, the enum's zero value.
        /// </summary>
        private HierarchyOrigin _origin;
        /// <summary>
        /// Path of the file used by the SourceFile and CustomScope origins; empty means no file.
        /// </summary>
        private string _originFile = "";
        /// <summary>
        /// Lower-case scope names from the file's tree root down to the chosen scope, with file
        /// scopes left out; read only for CustomScope.
        /// </summary>
        private List<string> _originScope = new List<string>();

        private IContainer components;
        private ToolStrip toolStrip;
        private ToolStripSeparator toolStripSeparator1;
        private TreeView tvHierarchy;
        private ToolStripButton btnRefresh;
        private ToolStripButton btnReset;
        private ContextMenuStrip cxtMenu;
        private ToolStripMenuItem gotoDeclarationToolStripMenuItem;
        private ToolStripMenuItem setAsRootToolStripMenuItem;
        private ToolStripButton btnHelp;
        private ToolStripButton btnSetToFile;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton btnFreeze;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripTextBox txtFilter;
        private ToolStripButton btnClearFilter;
        private ToolStripDropDownButton btnSortBy;
        private ToolStripMenuItem btnSortByName;
        private ToolStripMenuItem btnSortByLocation;
        private ToolStripMenuItem btnSortByType;

        /// <summary>
        /// Set only inside this control: toggled by the freeze button and cleared whenever the user
        /// picks a new root; here it drives only the button's checked state.
        /// </summary>
        public bool Freeze
        {
            get;
            private set;
        }

        public V3sHierarchyControl() {
            InitializeComponent();
            // Image indexes follow the glyph list order, so the (int)GlyphID casts used for nodes
            // below select images from this list.
            tvHierarchy.ImageList = new ImageList();
            tvHierarchy.ImageList.Images.AddRange(V3sCore.Glyphs.V3sGlyphs.ToArray());
            // Initial build: resolves the root and fills the tree with the filter cleared.
            UpdateGui(true, true);
        }

        /// <summary>
        /// Even with a null root the rebuild recomputes the root from the current origin.
        /// </summary>
        public void Clear() {
            SetRoot(null, true, true);
        }

        /// <summary>
        /// Produces a text dump by a depth-first, pre-order walk. Children are pushed in descending
        /// text order so they pop in ascending order. Each line is indented two spaces per level,
        /// so a node at Level 2 gets four spaces, and ends with its symbol's file and location when
        /// its Tag is a VhdlSymbolBase.
        /// </summary>
        public string TreeAsString() {
            var res = "";
            var nodes = new Stack<TreeNode>();
            ((from TreeNode n in tvHierarchy.Nodes select n).OrderByDescending(x => x.Text, StringComparer.InvariantCulture)).ForEach(x => nodes.Push(x));
            while (nodes.Count > 0) {
                var n = nodes.Pop();
                var sym = n.Tag as VhdlSymbolBase;
                res += "".PadLeft(n.Level * 2, ' ') + $"{n.Text} ({sym?.Filename}@{sym?.Location})" + Environment.NewLine;
                (from TreeNode x in n.Nodes select x).OrderByDescending(x => x.Text, StringComparer.InvariantCulture).ForEach(x => nodes.Push(x));
            }
            return res;
        }
        /// <summary>
        /// With updateTable the root is recomputed from _origin, so callers set _origin before
        /// calling; clearFilter empties the filter during the rebuild, and a filter that is still
        /// set is reapplied afterwards as highlighting.
        /// </summary>
        public void UpdateGui(bool updateTable, bool clearFilter) {
            ThemeColorizer.ToolStripDropDown(btnSortBy);
            ThemeColorizer.ToolStripText(txtFilter);
            ThemeColorizer.ToolStripButton(btnClearFilter);
            ThemeColorizer.ToolStripButton(btnFreeze);
            ThemeColorizer.ToolStripButton(btnRefresh);
            ThemeColorizer.ToolStripButton(btnReset);
            ThemeColorizer.ToolStripButton(btnSetToFile);
            ThemeColorizer.ToolStrip(toolStrip);
            ThemeColorizer.UserControl(this);


            btnReset.Enabled = true;
            btnSortByName.Checked = false;
            btnSortByType.Checked = false;
            btnSortByLocation.Checked = false;
            // At most one sort item ends up checked, and the drop-down button shows its icon; an
            // unknown setting leaves all three unchecked and the icon unchanged.
            if (V3sCore.Settings.UserOptions.HierarchyViewSort == (int)LibraryViewSortMode.alphabetical) {
                btnSortByName.Checked = true;
                btnSortBy.Image = btnSortByName.Image;
            } else if (V3sCore.Settings.UserOptions.HierarchyViewSort == (int)LibraryViewSortMode.type) {
                btnSortByType.Checked = true;
                btnSortBy.Image = btnSortByType.Image;
            } else if (V3sCore.Settings.UserOptions.HierarchyViewSort == (int)LibraryViewSortMode.location) {
                btnSortByLocation.Checked = true;
                btnSortBy.Image = btnSortByLocation.Image;
            }

            btnClearFilter.Enabled = !string.IsNullOrEmpty(txtFilter.Text);
            btnFreeze.Checked = Freeze;
            // Settings are saved on every call, which persists the sort mode written by the sort
            // buttons.
            V3sCore.Settings.SaveToStore();
            if (updateTable) {
                _root = GetRoot(_origin);
                UpdateTable(clearFilter);
                if (!string.IsNullOrEmpty(txtFilter.Text)) {
                    UpdateFilter(txtFilter.Text);
                }
            }
        }

        /// <summary>
        /// Captures the expansion state and the selected node's unique name, clears the view, picks
        /// the sorter, builds nodes under a detached root and then moves them into the view,
        /// restoring expansion and selection by unique name.
        /// </summary>
        private void UpdateTable(bool clearFilter) {
            var open = tvHierarchy.Nodes.GetTreeViewState();
            var selected = tvHierarchy.SelectedNode?.UniqueName();
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            _totalNodes = 0;
            tvHierarchy.BeginUpdate();
            foreach (var node in tvHierarchy.Nodes) {
                (node as TreeNode)?.Collapse();
            }

            tvHierarchy.SelectedNode = null;
            tvHierarchy.Nodes.Clear();
            tvHierarchy.EndUpdate();
            if (clearFilter) {
                txtFilter.Text = "";
            }

            // The sorter follows the user setting; an unknown value keeps the previous sorter.
            switch (V3sCore.Settings.UserOptions.HierarchyViewSort) {
                case (int)LibraryViewSortMode.alphabetical:
                    tvHierarchy.TreeViewNodeSorter =  new TreeViewNameSorter();
                    break;
                case (int)LibraryViewSortMode.type:
                    tvHierarchy.TreeViewNodeSorter = new TreeViewTypeSorter();
                    break;
                case (int)LibraryViewSortMode.location:
                    tvHierarchy.TreeViewNodeSorter = new TreeViewLocationSorter();
                    break;
            }
            // Fallback chain: when the stored origin gives no scope, the top-level entity is tried
            // and then the active document, and _origin is overwritten with whichever was tried
            // last.
            if (_root == null) {
                _origin = HierarchyOrigin.TopLevelEntity;
                _root = GetRoot(_origin);
            }

            if (_root == null) {
                _origin = HierarchyOrigin.SourceFile;
                _originFile = V3sCore.VsDTE2.ActiveDocument?.FullName ?? "";
                _root = GetRoot(_origin);
            }
  

            // Nodes are first built under this detached node, whose Tag stays null; AddScope
            // relies on that to show an architecture node only at top level.
            var root = new TreeNode();
            if (_root != null) {
                root = new TreeNode("", 0, 0) {Tag = null};
                AddScope(root, _root as VhdlCodeScope);
            }

            // A placeholder node keeps the result from being empty when no scope produced any
            // node.
            if (root.Nodes.Count == 0) {
                root.Nodes.Add("<noting selected to display>");
            }

            // The view is filled only when the first top-level node has non-empty text; otherwise
            // it stays empty after the clear above.
            if (root.Nodes.Count>=1 && !root.Nodes[0].Text.IsNullOrEmpty()) {
                tvHierarchy.BeginUpdate();
                ThemeColorizer.TreeView(tvHierarchy);
                foreach (var n in root.Nodes) {
                    tvHierarchy.Nodes.Add(n as TreeNode);
                }

                tvHierarchy.EndUpdate();

                // Expansion state can be restored only once the nodes are in the view; then the
                // node whose unique name matches the old selection, if any, is selected and
                // scrolled into view.
                tvHierarchy.Nodes.SetTreeViewState(open);

                tvHierarchy.Nodes.AllChildren().Where(it => it.UniqueName() == selected).FirstOrDefault()?.Do(it => {
                    tvHierarchy.SelectedNode = it;
                    it?.EnsureVisible();
                });
    
            }
        }

        /// <summary>
        /// Case-insensitive substring match on node text: matches turn black on yellow and every
        /// other node goes back to the view colors, so nothing is hidden. For example, "cpu"
        /// highlights "core: u_CPU". An empty filter matches nothing and so clears all highlights.
        /// </summary>
        private void UpdateFilter(string txt) {
            txt = txt.ToLowerFast();
            Predicate<string> s;
            if (string.IsNullOrEmpty(txt)) {
                s = (it) => false;
            } else {
                s = (it) => it.ToLowerFast().Contains(txt);
            }

            tvHierarchy.BeginUpdate();
            foreach (TreeNode n in tvHierarchy.Nodes.AllChildren()) {
                if (s(n.Text)) {
                    n.ForeColor = Color.Black;
                    n.BackColor = Color.Yellow;
                } else {
                    n.ForeColor = tvHierarchy.ForeColor;
                    n.BackColor = tvHierarchy.BackColor;
                }
            }
            tvHierarchy.EndUpdate();
        }

        /// <summary>
        /// With addItem, adds a node tagged with the scope and returns it; otherwise returns null.
        /// With processChildren, each child scope goes under the new node, or under parent when no
        /// node was made, which flattens that scope level into its parent.
        /// </summary>
        private TreeNode AddItem(TreeNode parent, VhdlCodeScope scope, bool addItem, bool processChildren, string name = "", int glyph = 0) {
            TreeNode new_parent = null;
            if (addItem) {
                new_parent = new TreeNode(name, glyph, glyph) {Tag = scope};
                _totalNodes++;
                parent.Nodes.Add(new_parent);
            }

            if (processChildren) {
                scope.Children.ForEach(it => AddScope(new_parent ?? parent, it)); 
            }
            return new_parent;
        }
        /// <summary>
        /// Maps scope type to tree shape. Files and generates get their own node, blocks are
        /// flattened, and instances go through AddInstance. An architecture gets a node only
        /// directly under the detached root (Tag null); elsewhere it is flattened into its instance
        /// node. Scopes of other types are skipped together with their children.
        /// </summary>
        private void AddScope(TreeNode parent, VhdlCodeScope scope) {
            if (scope == null) {
                return;
            }
            if (scope.Type == ScopeType.File) {
                AddItem(parent, scope, true, true, scope.ScopeTree?.FileScope?.Filename ?? scope.Name, (int)GlyphID.File);
                return;
            }
            if (scope.Type == ScopeType.Instance) {
                AddInstance(parent, scope, scope?.AssociatedSymbol as SymbolInstance);
                return;
            }
            if (scope.Type == ScopeType.Block) {
                AddItem(parent, scope, false, true, "", 0);
                return;
            }
            if (scope.Type == ScopeType.Generate) {
                AddItem(parent, scope, true, true, scope.Name, (int)GlyphID.Generate);
                return;
            }
            if (scope.Type == ScopeType.Architecture) {
                AddItem(parent, scope, parent.Tag==null, true, scope.Name, (int)GlyphID.Architecture);
                return;
            }
        }

        /// <summary>
        /// Adds a node named "entity: label" and follows the instance into its corresponding
        /// architecture, whose scope is added under that node. A null instance adds nothing.
        /// </summary>
        private void AddInstance(TreeNode parent, VhdlCodeScope scope, SymbolInstance instance) {
            if (instance != null) {
                // If any ancestor node is tagged with this same scope object, an error node is
                // added instead of descending, which ends the expansion when an architecture leads
                // back to itself.
                for (var p = parent; p != null; p = p.Parent) {
                    if (p.Tag == scope) {
                        _totalNodes++;
                        parent.Nodes.Add(new TreeNode($"!!Recursion Detected ({instance.Name})!!", (int)GlyphID.ErrorIcon, (int)GlyphID.ErrorIcon));
                        return;
                    }
                }

                var name = scope.Name.ToString();
                if (instance != null) {
                    name = instance.EntityName.ToString();
                    name += ": " + (instance?.Label.Name ?? "");
                }

            
                // processChildren is false: the node's content comes from the architecture added
                // below, not from the instance scope's own children.
                var node = AddItem(parent, scope, true, false, name, (int)GlyphID.Instance);

                var arch = instance.GetCorrespondingArchitecture();
                AddScope(node, arch?.AssociatedScope);
            }
        }
        /// <summary>
        /// The hand cursor is shown only while the mouse is over a node
        /// </summary>
        private void tvHierarchy_MouseMove(object sender, MouseEventArgs e) {
            var p = e.Location;
            var node = tvHierarchy.GetNodeAt(p);
            var n = node != null && node.Bounds.Contains(p);
            if (n) {
                tvHierarchy.Cursor = Cursors.Hand;
            }
            else {
                tvHierarchy.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Jumps to the start location of the selected node's scope in its file; a Tag that is not
        /// a VhdlCodeScope does nothing.
        /// </summary>
        private void gotoDeclarationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var sym = tvHierarchy.SelectedNode.Tag as VhdlCodeScope;
            sym?.FullPath.GotoLocation(sym.StartLocation, true);
        }

        /// <summary>
        /// Enter is handled as a left click with X set to int.MaxValue, which always passes the
        /// bounds check in tvHierarchy_NodeMouseClick and so navigates to the selected node.
        /// </summary>
        private void tvHierarchy_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                tvHierarchy_NodeMouseClick(sender,
                    new TreeNodeMouseClickEventArgs(tvHierarchy.SelectedNode, MouseButtons.Left, 2, int.MaxValue, 0));
            }
        }

        /// <summary>
        /// Returns the first item whose Name contains partOfName, compared case-insensitively, or
        /// null when none does.
        /// </summary>
        private ToolStripItem GetItem(ContextMenuStrip strip, string partOfName)
        {
            foreach (ToolStripItem itm in strip.Items)
            {
                if (itm.Name.ToLowerFast().Contains(partOfName.ToLowerFast()))
                    return itm;
            }
            return null;
        }

        /// <summary>
        /// Selects the clicked node first. A left click navigates only when it lands right of the
        /// node's left bound, so clicks on the expand glyph or icon just select. A right click
        /// enables the menu items according to the node's Tag and opens the context menu at the
        /// click point.
        /// </summary>
        private void tvHierarchy_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            tvHierarchy.SelectedNode = e.Node ?? tvHierarchy.SelectedNode;
            if (e.Button == MouseButtons.Left)
            {
                // nothing to goto
                if (e.Node == null || e.X <= e.Node.Bounds.Left){
                    return;
                }
                // else goto declaration
                gotoDeclarationToolStripMenuItem_Click(sender, e);
            }
            // right click
            else if (e.Button == MouseButtons.Right)
            {
                // Items are found by name fragment: "goto" and "root" match the two menu item
                // names set in InitializeComponent.
                var itm = GetItem(cxtMenu, "goto");
                itm.Enabled = e.Node?.Tag != null;
                itm = GetItem(cxtMenu, "root");
                itm.Enabled = e.Node?.Tag is VhdlCodeScope;
                cxtMenu.Show(tvHierarchy, e.Location);
            }
        }

        /// <summary>
        /// Stores the selected scope as a CustomScope origin: its file path plus the lower-case
        /// names from the scope upward, file scopes skipped, reversed into root-first order. For
        /// example, a generate "g1" inside architecture "rtl" gives ["rtl", "g1"].
        /// </summary>
        private void setAsRootToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Freeze = false;
            _origin = HierarchyOrigin.CustomScope;
            _originScope.Clear();
            var scope = tvHierarchy.SelectedNode?.Tag as IV3sCodeScope;
            _originFile = scope?.FullPath ?? "";
            for (var s = scope; s != null; s = s.Parent)
            {
                if (s.Type == ScopeType.File)
                    continue;
                _originScope.Add(s.Name.Lower);
            }
            _originScope.Reverse();
            SetRoot(GetRoot(_origin), true, true);
        }
        /// <summary>
        /// Reads the active project's "TopLevelEntity" property and returns the first entity symbol
        /// with exactly that name; an empty value or any exception gives null.
        /// </summary>
        private SymbolEntity GetTopLevelEntity() {
            try {
                var tle = DteHelper.GetActiveProject()?.Properties.Item("TopLevelEntity")?.Value?.ToString();
                if (!string.IsNullOrEmpty(tle)) {
                    return V3sCore.ScopeTreeManager.GetAllSymbols(it => it.TypeId == SymbolTypeID.Entity && it.Name == tle).FirstOrDefault() as SymbolEntity;
                }
            }
            catch {
                // ignored
            }
            return null;
        }
        /// <summary>
        /// The rebuild triggered here recomputes _root from _origin, so the origin decides what is
        /// finally shown.
        /// </summary>
        private void SetRoot(IV3sCodeScope root, bool update, bool clearFilter) {
            _root = root;
            if (update) {
                UpdateGui(true, clearFilter);
            }
        }

        /// <summary>
        /// Returns null whenever the origin cannot be resolved. TopLevelEntity takes the first
        /// architecture found for the entity, SourceFile takes the root of the file's scope tree,
        /// and CustomScope walks down from the file's tree root matching each stored name against
        /// child names in turn.
        /// </summary>
        private IV3sCodeScope GetRoot(HierarchyOrigin origin) {
            if (origin == HierarchyOrigin.TopLevelEntity) {
                var entity = GetTopLevelEntity();
                if (entity != null) {
                    var arch = entity.GetCorrespondingArchitectures().FirstOrDefault();
                    return arch?.AssociatedScope;
                }

                return null;
            }

            if (origin == HierarchyOrigin.SourceFile) {
                if (!_originFile.IsNullOrEmpty()) {
                    V3sCore.ScopeTreeManager.TryGetFile(_originFile, out DravotroFileHandler fh);
                    return fh?.FileScope?.Tree?.Root;
                }

                return null;
            }

            if (origin == HierarchyOrigin.CustomScope) {
                if (V3sCore.ScopeTreeManager.TryGetFileScope<IV3sFileScope>(_originFile, out var fs)) {
                    IV3sCodeScope scope = fs.Tree.Root;
                    foreach (var scopeName in _originScope) {
                        // The first child with a matching name is taken; a missing name ends the
                        // walk with null, and UpdateTable then falls back to the top-level entity.
                        scope = scope.Children.Where(it => it.Name.Lower == scopeName).FirstOrDefault();
                        if (scope == null) {
                            break;
                        }
                    }

                    return scope;
                }

                return null;
            }

            return null;
        }

        private void btnHelp_Click(object sender, EventArgs e) {
            Process.Start(WebHelper.GetDocumentationUrl(WebHelper.Doc.HierarchyView));
        }

        /// <summary>
        /// With no active document the path is empty, GetRoot returns null and the rebuild falls
        /// back as in UpdateTable.
        /// </summary>
        private void btnSetToFile_Click(object sender, EventArgs e) {
            Freeze = false;
            _origin = HierarchyOrigin.SourceFile;
            _originFile = V3sCore.VsDTE2.ActiveDocument?.FullName ?? "";
            SetRoot(GetRoot(_origin), true, true);
        }

        private void btnRefresh_Click(object sender, EventArgs e) {
            UpdateGui(true, true);
        }

        private void btnReset_Click(object sender, EventArgs e) {
            Freeze = false;
            _origin = HierarchyOrigin.TopLevelEntity;
            SetRoot(GetRoot(HierarchyOrigin.TopLevelEntity), true, true);
        }

        /// <summary>
        /// Setting the text raises TextChanged, which removes the highlighting and disables this
        /// button.
        /// </summary>
        private void BtnClearFilter_Click(object sender, EventArgs e) {
            txtFilter.Text = "";
        }

        private void BtnFreeze_Click(object sender, EventArgs e) {
            Freeze = !Freeze;
            UpdateGui(false, false);
        }

        /// <summary>
        /// The selection is cleared and UpdateGui runs without a rebuild, only to refresh the
        /// button states, before the highlighting is recomputed.
        /// </summary>
        private void TxtFilter_TextChanged(object sender, EventArgs e) {
            tvHierarchy.SelectedNode = null;
            UpdateGui(false, false);
            UpdateFilter(txtFilter.Text ?? "");
        }

        private void BtnSortByName_Click(object sender, EventArgs e) {
            // The setting is written first because UpdateGui and UpdateTable read it to check the
            // item and pick the sorter.
            V3sCore.Settings.UserOptions.HierarchyViewSort = (int)LibraryViewSortMode.alphabetical;
            UpdateGui(true, true);
        }

        private void BtnSortByType_Click(object sender, EventArgs e) {
            V3sCore.Settings.UserOptions.HierarchyViewSort = (int)LibraryViewSortMode.type;
            UpdateGui(true, true);
        }

        private void BtnSortByLocation_Click(object sender, EventArgs e) {
            V3sCore.Settings.UserOptions.HierarchyViewSort = (int)LibraryViewSortMode.location;
            UpdateGui(true, true);
        }

        /// <summary>
        /// Ctrl+F is intercepted before child controls handle it and moves focus to the filter box
        /// with its text selected.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            if (keyData == (Keys.F | Keys.Control)) {
                txtFilter.Focus();
                txtFilter.SelectAll();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar, tree view and context menu and wires their events; the toolbar's
        /// item order sets the button layout, and btnHelp is aligned to the right.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            toolStrip = new ToolStrip();
            btnSortBy = new ToolStripDropDownButton();
            btnSortByName = new ToolStripMenuItem();
            btnSortByLocation = new ToolStripMenuItem();
            btnSortByType = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            btnReset = new ToolStripButton();
            btnSetToFile = new ToolStripButton();
            btnHelp = new ToolStripButton();
            toolStripSeparator5 = new ToolStripSeparator();
            btnRefresh = new ToolStripButton();
            btnFreeze = new ToolStripButton();
            toolStripSeparator2 = new ToolStripSeparator();
            txtFilter = new ToolStripTextBox();
            btnClearFilter = new ToolStripButton();
            tvHierarchy = new TreeView();
            cxtMenu = new ContextMenuStrip(components);
            gotoDeclarationToolStripMenuItem = new ToolStripMenuItem();
            setAsRootToolStripMenuItem = new ToolStripMenuItem();
            toolStrip.SuspendLayout();
            cxtMenu.SuspendLayout();
            SuspendLayout();
            // 
            // toolStrip
            // 
            toolStrip.BackColor = SystemColors.Control;
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip.ImageScalingSize = new Size(20, 20);
            toolStrip.Items.AddRange(new ToolStripItem[] {
                btnSortBy,
                toolStripSeparator1,
                btnReset,
                btnSetToFile,
                btnHelp,
                toolStripSeparator5,
                btnRefresh,
                btnFreeze,
                toolStripSeparator2,
                txtFilter,
                btnClearFilter});
            toolStrip.Location = new Point(0, 0);
            toolStrip.Name = "toolStrip";
            toolStrip.Padding = new Padding(0, 5, 1, 7);
            toolStrip.RenderMode = ToolStripRenderMode.System;
            toolStrip.Size = new Size(523, 41);
            toolStrip.TabIndex = 1;
            toolStrip.Text = "toolStrip1";
            // 
            // btnSortBy
            // 
            btnSortBy.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnSortBy.DropDownItems.AddRange(new ToolStripItem[] {
                btnSortByName,
                btnSortByLocation,
                btnSortByType});
            btnSortBy.Image = V3sResources.sort_name;
            btnSortBy.ImageTransparentColor = Color.Magenta;
            btnSortBy.Name = "btnSortBy";
            btnSortBy.Size = new Size(37, 25);
            btnSortBy.Text = "toolStripDropDownButton1";
            btnSortBy.ToolTipText = "Sort by...";
            // 
            // btnSortByName
            // 
            btnSortByName.Checked = true;
            btnSortByName.CheckState = CheckState.Checked;
            btnSortByName.Image = V3sResources.sort_name;
            btnSortByName.Name = "btnSortByName";
            btnSortByName.Size = new Size(243, 30);
            btnSortByName.Text = "Name";
            btnSortByName.Click += BtnSortByName_Click;
            // 
            // btnSortByLocation
            // 
            btnSortByLocation.Image = V3sResources.sort_location;
            btnSortByLocation.Name = "btnSortByLocation";
            btnSortByLocation.Size = new Size(243, 30);
            btnSortByLocation.Text = "Location";
            btnSortByLocation.Click += BtnSortByLocation_Click;
            // 
            // btnSortByType
            // 
            btnSortByType.Image = V3sResources.sort_type;
            btnSortByType.Name = "btnSortByType";
            btnSortByType.Size = new Size(243, 30);
            btnSortByType.Text = "Type";
            btnSortByType.Click += BtnSortByType_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(6, 29);
            // 
            // btnReset
            // 
            btnReset.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnReset.Image = V3sResources.top;
            btnReset.ImageTransparentColor = Color.Magenta;
            btnReset.Name = "btnReset";
            btnReset.Size = new Size(31, 25);
            btnReset.Text = "toolStripButton1";
            btnReset.ToolTipText = "Set Top-Level-Entity as root";
            btnReset.Click += btnReset_Click;
            // 
            // btnSetToFile
            // 
            btnSetToFile.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnSetToFile.Image = V3sResources.crosshair;
            btnSetToFile.ImageScaling = ToolStripItemImageScaling.None;
            btnSetToFile.ImageTransparentColor = Color.Magenta;
            btnSetToFile.Name = "btnSetToFile";
            btnSetToFile.Size = new Size(31, 25);
            btnSetToFile.ToolTipText = "Set current file as root";
            btnSetToFile.Click += btnSetToFile_Click;
            // 
            // btnHelp
            // 
            btnHelp.Alignment = ToolStripItemAlignment.Right;
            btnHelp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnHelp.Image = V3sResources.icon_help;
            btnHelp.ImageScaling = ToolStripItemImageScaling.None;
            btnHelp.ImageTransparentColor = Color.Magenta;
            btnHelp.Name = "btnHelp";
            btnHelp.Size = new Size(31, 25);
            btnHelp.Text = "toolStripButton1";
            btnHelp.ToolTipText = "Open V3S Online Help";
            btnHelp.Click += btnHelp_Click;
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new Size(6, 29);
            // 
            // btnRefresh
            // 
            btnRefresh.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnRefresh.Image = V3sResources.refresh_16x16;
            btnRefresh.ImageTransparentColor = Color.Magenta;
            btnRefresh.Name = "btnRefresh";
            btnRefresh.Size = new Size(31, 25);
            btnRefresh.Text = "toolStripButton1";
            btnRefresh.ToolTipText = "Refresh the view";
            btnRefresh.Click += btnRefresh_Click;
            // 
            // btnFreeze
            // 
            btnFreeze.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnFreeze.Image = V3sResources.no_refresh_16x16;
            btnFreeze.ImageTransparentColor = Color.Magenta;
            btnFreeze.Name = "btnFreeze";
            btnFreeze.Size = new Size(31, 25);
            btnFreeze.Text = "Freeze (don't auto-refresh)";
            btnFreeze.Click += BtnFreeze_Click;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(6, 29);
            // 
            // txtFilter
            // 
            txtFilter.MaxLength = 256;
            txtFilter.Name = "txtFilter";
            txtFilter.Size = new Size(120, 29);
            txtFilter.ToolTipText = "Text filter (no wildcards)";
            txtFilter.TextChanged += TxtFilter_TextChanged;
            // 
            // btnClearFilter
            // 
            btnClearFilter.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnClearFilter.Enabled = false;
            btnClearFilter.Image = V3sResources.clear_16x16;
            btnClearFilter.ImageTransparentColor = Color.Magenta;
            btnClearFilter.Name = "btnClearFilter";
            btnClearFilter.Size = new Size(31, 25);
            btnClearFilter.ToolTipText = "Clear filter";
            btnClearFilter.Click += BtnClearFilter_Click;
            // 
            // tvHierarchy
            // 
            tvHierarchy.BorderStyle = BorderStyle.None;
            tvHierarchy.Dock = DockStyle.Fill;
            tvHierarchy.HideSelection = false;
            tvHierarchy.HotTracking = true;
            tvHierarchy.Location = new Point(0, 41);
            tvHierarchy.Margin = new Padding(4);
            tvHierarchy.Name = "tvHierarchy";
            tvHierarchy.ShowNodeToolTips = true;
            tvHierarchy.Size = new Size(523, 419);
            tvHierarchy.TabIndex = 2;
            tvHierarchy.NodeMouseClick += tvHierarchy_NodeMouseClick;
            tvHierarchy.KeyDown += tvHierarchy_KeyDown;
            tvHierarchy.MouseMove += tvHierarchy_MouseMove;
            // 
            // cxtMenu
            // 
            cxtMenu.ImageScalingSize = new Size(20, 20);
            cxtMenu.Items.AddRange(new ToolStripItem[] {
                gotoDeclarationToolStripMenuItem,
                setAsRootToolStripMenuItem});
            cxtMenu.Name = "cxtMenu";
            cxtMenu.Size = new Size(217, 60);
            // 
            // gotoDeclarationToolStripMenuItem
            // 
            gotoDeclarationToolStripMenuItem.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            gotoDeclarationToolStripMenuItem.Name = "gotoDeclarationToolStripMenuItem";
            gotoDeclarationToolStripMenuItem.Size = new Size(216, 28);
            gotoDeclarationToolStripMenuItem.Text = "Goto Declaration";
            gotoDeclarationToolStripMenuItem.Click += gotoDeclarationToolStripMenuItem_Click;
            // 
            // setAsRootToolStripMenuItem
            // 
            setAsRootToolStripMenuItem.Name = "setAsRootToolStripMenuItem";
            setAsRootToolStripMenuItem.Size = new Size(216, 28);
            setAsRootToolStripMenuItem.Text = "Set as Root";
            setAsRootToolStripMenuItem.Click += setAsRootToolStripMenuItem_Click;
            // 
            // V3sHierarchyControl
            // 
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tvHierarchy);
            Controls.Add(toolStrip);
            Margin = new Padding(4);
            Name = "V3sHierarchyControl";
            Size = new Size(523, 460);
            toolStrip.ResumeLayout(false);
            toolStrip.PerformLayout();
            cxtMenu.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Sources from which GetRoot resolves the displayed root.
        /// </summary>
        private enum HierarchyOrigin {
            TopLevelEntity = 0,
            SourceFile = 1,
            CustomScope = 2,
        }
    }
}
