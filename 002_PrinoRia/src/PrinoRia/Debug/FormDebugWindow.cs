using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Parser;
using PrinoRia.LanguagePackage.Verilog.Parser;
using VelsaTo;

namespace PrinoRia.Debug
{
    /// <summary>
    /// Window of the debug build: the syntax tree of the file parsed last (left) and the scope
    /// trees of all files shown in the debug window, i.e. all but the library files (right). The
    /// trees are rebuilt whenever the scope tree manager changes.
    /// </summary>
    public partial class FormDebugWindow : Form
    {
        private readonly GenericTreeView _syntaxTreeView;
        private readonly GenericTreeView _fileTreesView;
        /// <summary>
        /// The scope tree manager's change count the trees were built for.
        /// </summary>
        private int _changeCount = -1;

        /// <summary>
        /// Shows the syntax tree of the file parsed last.
        /// </summary>
        public bool EnableSyntaxTree { get; set; }

        /// <summary>
        /// Shows the scope trees of the files.
        /// </summary>
        public bool EnableFileTrees { get; set; }

        public FormDebugWindow()
        {
            InitializeComponent();

            // GenericTreeView expects the tool window it lives in; this window is a plain form.
            var pane = new ToolWindowPane();
            _syntaxTreeView = new GenericTreeView(pane);
            _fileTreesView = new GenericTreeView(pane);
            splitContainer.Panel1.Controls.Add(_syntaxTreeView);
            splitContainer.Panel2.Controls.Add(_fileTreesView);
        }

        /// <summary>
        /// Shows the window (modeless) with the current trees and keeps them up to date.
        /// </summary>
        public void ShowWindow()
        {
            Show();
            UpdateTrees();
            timerUpdate.Start();
        }

        /// <summary>
        /// The tree view inside a <see cref="GenericTreeView"/>.
        /// </summary>
        private static TreeView TreeOf(GenericTreeView view)
        {
            return (TreeView)view.Controls["treeView"];
        }

        private void UpdateTrees()
        {
            _changeCount = V3sCore.ScopeTreeManager.ChangeCount;
            var files = V3sCore.ScopeTreeManager.GetAllFiles().Where(it => it.ShowInDebugWindow && it.FileScope?.Tree != null).ToList();
            var last = files.OrderByDescending(it => it.FileScope.Tree.ParseTime).FirstOrDefault();

            splitContainer.Panel1Collapsed = !EnableSyntaxTree;
            splitContainer.Panel2Collapsed = !EnableFileTrees;

            // The line DebugOutput of the language services leaves out of the log while this
            // window is open.
            var root = last?.FileScope.Tree.FlatTreeRoot;
            lblInfo.Text = last == null ? "No file parsed." :
                last.Filename + ": Parser: " + last.GetProperty(V3sNodeProperties.ParsingTime) + "; Symbols: " + last.GetProperty(V3sNodeProperties.SymbolTime)
                + "; Nodes: " + (root?.GetWalker().Count ?? 0);

            var syntaxTree = TreeOf(_syntaxTreeView);
            syntaxTree.BeginUpdate();
            syntaxTree.Nodes.Clear();
            if (EnableSyntaxTree && root != null)
            {
                syntaxTree.Nodes.Add(CreateSyntaxNode(root));
                syntaxTree.Nodes[0].Expand();
            }
            syntaxTree.EndUpdate();

            var fileTrees = TreeOf(_fileTreesView);
            fileTrees.BeginUpdate();
            fileTrees.Nodes.Clear();
            if (EnableFileTrees)
            {
                foreach (var file in files)
                {
                    var node = new TreeNode(file.Filename);
                    switch (file.FileScope.Tree.Root)
                    {
                        case VhdlCodeScope vhdl:
                            vhdl.AddDebugTreeNode(node);
                            break;
                        case VerilogCodeScope verilog:
                            verilog.AddDebugTreeNode(node);
                            break;
                    }
                    fileTrees.Nodes.Add(node);
                }
            }
            fileTrees.EndUpdate();
        }

        /// <summary>
        /// Creates the tree node of a syntax tree node and its children: rules show their name,
        /// tokens their name and text.
        /// </summary>
        private static TreeNode CreateSyntaxNode(V3sFlatTreeNode node)
        {
            var tn = node.ChildCount > 0 ? new TreeNode(node.Name) : new TreeNode(node.Name + ": " + node.Text);
            tn.ImageKey = tn.SelectedImageKey = node.ChildCount > 0 ? "Concept" : "Variable";
            foreach (var child in node.Children)
            {
                tn.Nodes.Add(CreateSyntaxNode(child));
            }
            return tn;
        }

        private void timerUpdate_Tick(object sender, EventArgs e)
        {
            if (_changeCount != V3sCore.ScopeTreeManager.ChangeCount)
            {
                UpdateTrees();
            }
        }
    }
}
