/*
 * Represents one entry of a tree stored as a flat list in depth-first order. Each node knows its
 * position (Index) and depth (Level) and, once SetChildren has run, how many direct children and
 * descendants it has; all descendants lie in the RecursiveChildCount slots right after it.
 * Children are found by scanning that range for nodes one level deeper, so Index must match the
 * node's real position in the shared list, and levels must be consistent. Parent links give upward
 * navigation, and GetWalker returns a cursor over the same list positioned at this node.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell;

namespace PrinoRia.LanguagePackage.ScopeTree
{
    using Dravotro.Core.Types;
    public class V3sFlatTreeNode
    {
        /// <summary>
        /// The list this node lives in; it is shared by every node of the tree and by any walker
        /// created from them.
        /// </summary>
        readonly List<V3sFlatTreeNode> _nodeList;
        public V3sFlatTreeNode(List<V3sFlatTreeNode> nodeList, int level, V3sFlatTreeNode parent, int index, V3sNodeID nodeId, string name, string text, SourceSpan span, V3sTokenColor tokenColor, V3sFlatTreeNode callee, int parameter_index)
        {
            Parent      = parent;
            Level       = level;
            Text        = text;
            Span        = span;
            Name        = name;
            TokenColor  = tokenColor;
            NodeID = nodeId;
            Index       = index;
            Callee      = callee;
            ParameterIndex = parameter_index;
            _nodeList = nodeList;
        }

        public int ParameterIndex { get; private set; }
        public V3sFlatTreeNode Callee { get; private set; }

        public V3sTokenColor TokenColor { get; private set; }
        
        public string Text { get; private set; }

        public SourceSpan Span { get; private set; }
        
        public IEnumerable<V3sFlatTreeNode> Children
        {
            get
            {
                // Scans forward from the slot after this node, and GetChild moves idx past deeper
                // descendants to the next node exactly one level down. Example: a level-1 node at
                // index 3 with ChildCount 2 and RecursiveChildCount 4, followed by levels 2, 3, 3,
                // 2, yields index 4, skips 5 and 6, and yields 7. If the range runs out early, cnt
                // is forced to ChildCount to end the loop.
                int idx = Index + 1;
                int cnt = 0;

                V3sFlatTreeNode childNode = null;
                if (ChildCount > 0)
                {
                    do
                    {
                        childNode = GetChild(ref idx);

                        if (childNode == null)
                        {
                            cnt = ChildCount;
                        }
                        else
                        {
                            cnt++;
                            yield return childNode;
                        }
                        idx++;
                    } while (cnt < ChildCount);
                }
            }
        }
        public int Level { get; private set; }
        public string Name { get; private set; }
        public V3sFlatTreeNode Parent { get; private set; }
        public V3sNodeID NodeID { get; private set; }

        public int RecursiveChildCount { get; private set; }
        public int ChildCount { get; private set; }
        public int Index { get; private set; }

        private V3sFlatTreeNode GetChild(ref int startIndex)
        {
            while (startIndex <= Index + RecursiveChildCount)
            {
                var node = _nodeList[startIndex];
                if (node.Level == Level + 1)
                {
                    return node;
                }
                startIndex++;
            }
            return null;
        }
        /// <summary>
        /// Only the list's count is used, and the caller supplies the descendant total; both must
        /// be set before Children or the walker's subtree skipping give correct results.
        /// </summary>
        public void SetChildren(List<V3sFlatTreeNode> children, int recursiveChildCount)
        {
            ChildCount = children.Count;
            RecursiveChildCount = recursiveChildCount;
        }

        public V3sFlatTreeWalker GetWalker()
        {
            var walker = new V3sFlatTreeWalker(_nodeList);
            walker.MoveToNode(this);
            return walker;
        }

        public VerilogFlatTreeWalker GetVerilogWalker()
        {
            var walker = new VerilogFlatTreeWalker(_nodeList);
            walker.MoveToNode(this);
            return walker;
        }
        
        public bool CheckNodeForName(string value)
        {
            return Name == value;
        }

        public bool CheckNodeForName(V3sNodeID id)
        {
            return NodeID == id;
        }

        public override string ToString()
        {
            return Name + " (" + Index + ")";
        }

        public string PrintParents()
        {
            var text = Name + Environment.NewLine;
            // Lists the ancestors nearest first, each prefixed by its level, after the node's own
            // name.
            for (V3sFlatTreeNode node = Parent; node != null; node = node.Parent)
            {
                text += node.Level + ": " + node.Name + Environment.NewLine;
            }

            return text;
        }
    }
}
