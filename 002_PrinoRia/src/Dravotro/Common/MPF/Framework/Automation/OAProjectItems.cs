// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using EnvDTE;

namespace Dravotro.Common.MPF.Automation
{
    /// <summary>
    /// The items under a node (the project or a folder), in tree order; Item takes a 1-based
    /// index or a name.
    /// </summary>
    [ComVisible(true)]
    public class OAProjectItems : ProjectItems
    {
        /// <summary>
        /// Supplies Parent, DTE and ContainingProject.
        /// </summary>
        private readonly OAProject project;
        /// <summary>
        /// The node whose direct children are listed: the project root or a folder.
        /// </summary>
        private readonly HierarchyNode node;

        public OAProjectItems(OAProject project, HierarchyNode node)
        {
            this.project = project;
            this.node = node;
        }

        /// <summary>
        /// Rebuilt on every read by walking FirstChild and NextSibling, so Count, Item and
        /// GetEnumerator always see the current tree. Children whose automation object is not a
        /// ProjectItem are skipped, so Count can be lower than the number of child nodes. The order
        /// is the tree's: lower SortPriority first, so folders (500) come before files (1000), then
        /// by caption.
        /// </summary>
        private List<ProjectItem> Items
        {
            get
            {
                var items = new List<ProjectItem>();
                for (HierarchyNode child = node.FirstChild; child != null; child = child.NextSibling)
                {
                    if (child.GetAutomationObject() is ProjectItem item)
                    {
                        items.Add(item);
                    }
                }
                return items;
            }
        }

        public virtual int Count => Items.Count;

        /// <summary>
        /// A string index matches the first item whose Name is equal ignoring case, so "readme.txt"
        /// finds "ReadMe.txt". No match gives null.
        /// </summary>
        public virtual ProjectItem Item(object index)
        {
            List<ProjectItem> items = Items;
            if (index is string name)
            {
                return items.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
            }
            // Any other index is converted to a 1-based position. With 3 items, 1 gives items[0]
            // and 3 gives items[2], while 0 and 4 give null. A null index converts to 0 and so
            // gives null.
            int position = Convert.ToInt32(index);
            return position >= 1 && position <= items.Count ? items[position - 1] : null;
        }

        /// <summary>
        /// Enumerates a fresh list, so changes to the tree during enumeration do not affect it.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        /// <summary>
        /// The project for the root collection; otherwise the folder's automation object.
        /// </summary>
        public virtual object Parent => node == project.ProjectNode ? (object)project : node.GetAutomationObject();

        public virtual DTE DTE => project.DTE;

        public virtual string Kind => EnvDTE.Constants.vsProjectItemsKindSolutionItems;

        public virtual Project ContainingProject => project;

        public virtual ProjectItem AddFromFile(string FileName)
        {
            throw new NotImplementedException();
        }

        public virtual ProjectItem AddFromDirectory(string Directory)
        {
            throw new NotImplementedException();
        }

        public virtual ProjectItem AddFromTemplate(string FileName, string Name)
        {
            throw new NotImplementedException();
        }

        public virtual ProjectItem AddFolder(string Name, string Kind = "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}")
        {
            throw new NotImplementedException();
        }

        public virtual ProjectItem AddFromFileCopy(string FilePath)
        {
            throw new NotImplementedException();
        }
    }
}
