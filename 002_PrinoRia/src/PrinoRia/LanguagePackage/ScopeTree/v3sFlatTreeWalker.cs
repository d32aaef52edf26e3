/*
 * Provides a cursor over the flat depth-first node list shared with V3sFlatTreeNode, where a
 * node's descendants are the RecursiveChildCount entries right after it and Level gives depth.
 * Navigation works on the index alone: moving forward visits nodes in document order, adding
 * RecursiveChildCount + 1 skips a whole subtree, and Parent links walk upward. The Goto and Move
 * methods leave the cursor where their search ended, while the Get and Has queries either save and
 * restore the index or follow Parent links only. VerilogFlatTreeWalker changes only how subtree
 * text is read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dravotro.Common;

namespace PrinoRia.LanguagePackage.ScopeTree
{
    using Dravotro.Core.Types;
    public class V3sFlatTreeWalker
    {
        /// <summary>
        /// The node list is kept by reference, not copied, so the nodes and every walker over them
        /// see the same data.
        /// </summary>
        protected readonly List<V3sFlatTreeNode> _nodes;
        /// <summary>
        /// Can be -1 after MoveToNode(null), or outside the list after MoveToNode(int); Current
        /// then returns null.
        /// </summary>
        protected int _index;
        /// <summary>
        /// There is only one saved slot: SaveState and RestoreState do not nest, and each search
        /// that saves overwrites the previous value.
        /// </summary>
        protected int _savedIndex;

        public V3sFlatTreeWalker(List<V3sFlatTreeNode> nodes)
        {
            _nodes = nodes;
        }

        protected V3sFlatTreeWalker(List<V3sFlatTreeNode> nodes, int index)
        {
            _nodes = nodes;
            _index = index;
        }

        /// <summary>
        /// The copy shares the list and starts at the same index but has its own saved index; it is
        /// always a plain V3sFlatTreeWalker, even when cloned from a VerilogFlatTreeWalker.
        /// </summary>
        public V3sFlatTreeWalker Clone()
        {
            return new V3sFlatTreeWalker(_nodes, _index);
        }

        /// <summary>
        /// Current index in list
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }
        }
        /// <summary>
        /// Flag to determin if there is a next element in list
        /// </summary>
        public bool HasNext
        {
            get
            {
                return _index < _nodes.Count - 1;
            }
        }
        /// <summary>
        /// Current node in list
        /// </summary>
        public V3sFlatTreeNode Current
        {
            get
            {
                if (_index >= 0 && _index < _nodes.Count)
                    return _nodes[_index];
                else
                    return null;
            }
        }
       /// <summary>
        /// Next node in list
        /// </summary>
        public V3sFlatTreeNode Next
        {
            get
            {
                var i = _index + 1;
                if(i < _nodes.Count)
                {
                    return _nodes[i];
                }
                return null;
            }
        }
        /// <summary>
        /// Next node in list with a level lower or equal to the current one.
        /// </summary>
        public V3sFlatTreeNode NextWithSameOrLowerLevel
        {
            get
            {
                // Skips the current subtree: at index 3 with RecursiveChildCount 4 this gives
                // index 8. Past the end, the current node is returned instead of null.
                var i = _index + Current.RecursiveChildCount + 1;
                if (i < Count)
                {
                    return _nodes[i];
                }
                return Current;
            }
        }
        /// <summary>
        /// Previous node in list
        /// </summary>
        public V3sFlatTreeNode Previous
        {
            get
            {
                var i = _index - 1;
                if (i >= 0)
                {
                    return _nodes[i];
                }
                return null;
            }
        }
        /// <summary>
        /// Number of nodes in list
        /// </summary>
        public int Count
        {
            get
            {
                return _nodes.Count;
            }
        }

        /// <summary>
        /// Move to a specific node which is offset nodes from current
        /// </summary>
        /// <param name="offset">The offset of nodes to the new position</param>
        /// <returns>Returns true if move is successful</returns>
        public bool MoveByOffset(int offset)
        {
            // Only the upper end is checked. Example: with Count 10, index 7 and offset 5, pos is
            // 12, so the walker lands on index 9 and returns false.
            var pos = _index + offset;
            if (pos < Count)
            {
                MoveToNode(pos);
                return true;          
            }
            MoveToNode(Count-1);
            return false;
        }

        /// <summary>
        /// Move to a specific node by index
        /// </summary>
        /// <param name="index">The index of the node to move to</param>
        public void MoveToNode(int index)
        {
            _index = index;
        }

        /// <summary>
        /// Move to a specific node by reference
        /// </summary>
        /// <param name="node">The node to move to</param>
        public void MoveToNode(V3sFlatTreeNode node)
        {
            if (node != null)
            {
                MoveToNode(node.Index);
            }
            else
            {
                // A null node parks the walker at -1, before the first node; Current is null
                // there, and MoveNext goes to index 0.
                MoveToNode(-1);
            }
        }

        void SaveState()
        {
            _savedIndex = _index;
        }

        void RestoreState()
        {
            _index = _savedIndex;
        }

        /// <summary>
        /// Move one node forward
        /// </summary>
        /// <returns>Returns true if move is successful</returns>
        public bool MoveNext()
        {
            if (_index == _nodes.Count - 1) return false;
            else
            {
                _index++;
                return true;
            }
        }
        /// <summary>
        /// Move one node backward
        /// </summary>
        /// <returns>Returns true if move is successful</returns>
        public bool MoveBack()
        {
            if (_index == 0) return false;
            else
            {
                _index--;
                return true;
            }
        }
      
        /// <summary>
        /// Jumps subtree by subtree until the current level is below level, or stops on the last
        /// node. Example: called with 2 from a level-3 node, it skips level-3 and level-2 subtrees
        /// and stops on the first level-1 node.
        /// </summary>
        public void GotoNodeWithLowerLevel(int level)
        {
            while (Current.Level >= level)
            {
                if (!MoveByOffset(Current.RecursiveChildCount + 1)) break;
            }
        }

        /// <summary>
        /// Moves to the next sibling or, if there is none, to the next shallower node; past the end
        /// it is clamped to the last node of the list.
        /// </summary>
        public void GotoNodeWithSameOrLowerLevel()
        {
            MoveByOffset(Current.RecursiveChildCount + 1);
        }

        /// <summary>
        /// Tests the current node first, then moves forward in document order while levels stay at
        /// or above min_level. On failure the walker rests on the first shallower node, which is
        /// left untested, or on the last node of the list.
        /// </summary>
        public bool GotoNodeWithName(string value, int min_level)
        {
            do
            {
                if (Current.CheckNodeForName(value))
                {
                    return true;
                }
            } while (MoveNext() && Current.Level >= min_level);
            return false;
        }

        /// <summary>
        /// Same search as GotoNodeWithName, but it compares the node's Text exactly.
        /// </summary>
        public bool GotoNodeWithText(string text, int min_level)
        {
            do
            {
                if (Current.Text == text)
                {
                    return true;
                }
            } while (MoveNext() && Current.Level >= min_level);
            return false;
        }
        public bool GotoNodeWithName(V3sNodeID id, int min_level)
        {
            do
            {
                if (Current.CheckNodeForName(id))
                {
                    return true;
                }
            } while (MoveNext() && Current.Level >= min_level);
            return false;
        }

        /// <summary>
        /// Searches forward among nodes that start on the current line for a span that covers col
        /// at both ends. Example: column 5 with length 3 matches col 5 to 8. The search ends on the
        /// first node of another line.
        /// </summary>
        public bool GotoNodeInColumn(int col)
        {
            int start_line =  Current.Span.Location.Line;
            do
            {
                if(Current.Span.Location.Line == start_line &&
                   Current.Span.Location.Column <= col &&
                   Current.Span.Location.Column + Current.Span.Length >= col)
                {
                    return true;
                }
            } while (Current.Span.Location.Line == start_line && MoveNext()); 
            return false;
        }

        /// <summary>
        /// Returns an empty string when no node matches, leaving the walker where the failed search
        /// stopped.
        /// </summary>
        public string GotoNodeByNameAndGetText(string value, int min_level)
        {
            if (GotoNodeWithName(value, min_level))
            {
                return MoveAndGetFullText();
            }
            return "";
        }

        public string GotoNodeByNameAndGetText(V3sNodeID id, int min_level)
        {
            if (GotoNodeWithName(id, min_level))
            {
                return MoveAndGetFullText();
            }
            return "";
        }

        /// <summary>
        /// The walker moves only when a matching ancestor exists; otherwise it stays where it is.
        /// </summary>
        public bool GotoParentWithName(V3sNodeID id)
        {
            var parent = GetParentWithName(id);
            if(parent != null)
            {
                MoveToNode(parent);
                return true;
            }
            return false;
        }

        public bool GotoParentWithName(string name)
        {
            var parent = GetParentWithName(name);
            if (parent != null)
            {
                MoveToNode(parent);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns all descendant nodes with the given ID
        /// </summary>
        public List<V3sFlatTreeNode> GetAllChildrenByName(V3sNodeID id)
        {
            // Collects matching descendants at any depth, in document order, until it reaches a
            // node at or above the start level; the index is restored afterwards.
            SaveState();
            var list = new List<V3sFlatTreeNode>();
            int level = Current.Level;
            while(MoveNext() && Current.Level > level)
            {
                if (Current.CheckNodeForName(id))
                {
                    list.Add(Current);
                }
            }
            RestoreState();
            return list;
        }

        public bool IsTerminal()
        {
            return Current.ChildCount == 0;
        }

        /// <summary>
        /// Builds the text of the current node and all its descendants and leaves the walker on the
        /// last descendant; the loop checks Next first, so it never steps onto a node outside the
        /// subtree.
        /// </summary>
        public virtual string MoveAndGetFullText(bool removeBraces = false)
        {
            var level = Current.Level;
            var sb = new StringBuilder();

            // With removeBraces, braces counts nesting of ( and [. It is raised before appending
            // and lowered after, so the brackets themselves and everything between them are left
            // out.
            int braces = 0; 
            do
            {
                var name = Current.Name;
                var childCount = Current.ChildCount;


                if (removeBraces && Current.Text.MatchesAnyOf("(", "["))
                {
                    braces++;
                }
                
                // Appending stops once 16 * 1024 = 16384 characters are reached, but the walk goes
                // on to the end of the subtree, so the final position does not change; a single
                // append can pass the limit.
                if (sb.Length < 16 * 1024)
                {
                    if (!removeBraces || braces == 0)
                    {
                        string text = Current.Text;
                        if (text == ",")
                        {
                            sb.Append(", ");
                        }
                        else
                        {
                            if (sb.Length>0 && sb.ToString().Last().IsV3sIdentifierChar("+-*/)") &&
                               text.Length > 0 && text.First().IsV3sIdentifierChar("+-*/"))
                            {
                                sb.Append(" " + text);
                            }
                            else
                            {
                            sb.Append(text);
                            }
                        }
                    }
                }
                if (removeBraces && Current.Text.MatchesAnyOf(")", "]"))
                {
                    braces--;
                }
            } while (Next != null && Next.Level > level && MoveNext());
            
            return sb.ToString();
        }

        /// <summary>
        /// Finds the first matching descendant at any depth, not only among direct children, and
        /// restores the index before returning.
        /// </summary>
        public V3sFlatTreeNode GetFirstChildByName(string name)
        {
            SaveState();
            V3sFlatTreeNode ret = null;
            var initial_level = Current.Level;
            while (MoveNext() && Current.Level > initial_level)
            {
                if (Current.CheckNodeForName(name))
                {
                    ret = Current;
                    break;
                }
            }
            RestoreState();
          
            return ret;
        }

        public V3sFlatTreeNode GetChildAtLocation(SourceLocation location)
        {
            // Descends toward location: a node whose span contains it is recorded and entered
            // through its first child, and any other node's subtree is skipped. The last node
            // recorded is the deepest match. The start node is tested first, and the index is
            // restored at the end.
            SaveState();
            V3sFlatTreeNode resultNode = null;

            var initialLevel = Current.Level;
            do
            {
                if (Current.Span.Contains(location))
                {
                  resultNode = Current;
                  MoveNext();
                }
                else
                {
                  MoveByOffset(Current.RecursiveChildCount + 1);
                }
            } while (Current != null && Current.Level > initialLevel);
            RestoreState();

            return resultNode;
        }
        /// <summary>
        /// Climbs Parent links without moving the walker; maxLevels counts the ancestors checked,
        /// so 1 tests only the direct parent and 0 tests none.
        /// </summary>
        public V3sFlatTreeNode GetParentWithName(V3sNodeID id, int maxLevels = int.MaxValue)
        {
            var parent = Current.Parent;

            while(parent != null && maxLevels > 0)
            {
                if(parent.NodeID == id)
                {
                    return parent;
                }
                parent = parent.Parent;
                maxLevels--;
            }

            return null;
        }
        public V3sFlatTreeNode GetParentWithName(string name, int maxLevels = int.MaxValue)
        {
            var parent = Current.Parent;

            while (parent != null && maxLevels > 0)
            {
                if (parent.Name == name)
                {
                    return parent;
                }
                parent = parent.Parent;
                maxLevels--;
            }

            return null;
        }

        /// <summary>
        /// With includeCurrent the current node is checked first; after that, ancestors are tried
        /// nearest first.
        /// </summary>
        public V3sFlatTreeNode GetFirstParentOfList(List<string> names, bool includeCurrent)
        {
            if (names.Contains(Current.Name) && includeCurrent)
            {
                return Current;
            }

            var parent = Current.Parent;

            while (parent != null)
            {
                if (names.Contains(parent.Name))
                {
                    return parent;
                }
                parent = parent.Parent;
            }

            return null;
        }

        /// <summary>
        /// Names are tried in list order, each against the whole ancestor chain, so the first
        /// listed name that matches wins even when a later name sits on a closer ancestor.
        /// </summary>
        public bool HasAnyParentWithName(IEnumerable<string> names, out V3sFlatTreeNode node, int maxLevels = int.MaxValue)
        {
            node = null;
            foreach (var name in names)
            {
                node = GetParentWithName(name, maxLevels);
                if(node != null)
                {
                    return true;
                }
            }
            return false;
        }


        public bool HasParentWithName(V3sNodeID id, int maxLevels = int.MaxValue)
        {
            return GetParentWithName(id, maxLevels) != null;
        }
        public bool HasParentWithName(string name, int maxLevels = int.MaxValue)
        {
            return GetParentWithName(name, maxLevels) != null;
        }

        /// <summary>
        /// Scans forward while levels exceed min_excl_level, so a bound below the current node's
        /// level also covers following siblings, not only descendants; the index is restored on
        /// both return paths.
        /// </summary>
        public bool HasFollowerWithName(V3sNodeID name, int min_excl_level)
        {
            SaveState();
            while (MoveNext() && Current.Level > min_excl_level)
            {
                if (Current.CheckNodeForName(name))
                {
                    RestoreState();
                    return true;
                }
            }
            RestoreState();
            return false;
        }
    }

    /// <summary>
    /// Verilog variant whose MoveAndGetFullText returns only the node's own text.
    /// </summary>
    public class VerilogFlatTreeWalker : V3sFlatTreeWalker
    {
        public VerilogFlatTreeWalker(List<V3sFlatTreeNode> nodes) : base(nodes)
        {
        }

        private VerilogFlatTreeWalker(List<V3sFlatTreeNode> nodes, int index) : base(nodes, index)
        {
        }

        /// <summary>
        /// Returns the current node's own Text and jumps to its last descendant, where the base
        /// method would also stop; removeBraces is ignored.
        /// </summary>
        public override string MoveAndGetFullText(bool removeBraces = false)
        {
            var level = Current.Level;
            var text = Current.Text;
            MoveByOffset(Current.RecursiveChildCount);
            return text;
        }
    }
}
