// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.Collections.Generic;
using System.IO;
using MSBuild = Microsoft.Build.Evaluation;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// The item of a node in the project file. A virtual element has no item: its metadata is kept
    /// in memory only and never saved (library folder and library files).
    /// </summary>
    public class ProjectElement
    {
        private readonly ProjectNode itemProject;
        private readonly Dictionary<string, string> virtualProperties;

        /// <summary>
        /// Wraps an existing item of the project file, or makes a virtual element.
        /// </summary>
        public ProjectElement(ProjectNode project, MSBuild.ProjectItem existingItem, bool virtualFolder)
        {
            itemProject = project;
            if (virtualFolder)
            {
                virtualProperties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            }
            else
            {
                Item = existingItem;
            }
        }

        /// <summary>
        /// Adds a new item of the given type to the project file.
        /// </summary>
        public ProjectElement(ProjectNode project, string itemPath, string itemType)
        {
            itemProject = project;
            Item = project.BuildProject.AddItem(itemType, MSBuild.ProjectCollection.Escape(itemPath))[0];
            project.SetProjectFileDirty(true);
        }

        /// <summary>
        /// The MSBuild item; null for a virtual element.
        /// </summary>
        public MSBuild.ProjectItem Item { get; }

        public bool IsVirtual => virtualProperties != null;

        /// <summary>
        /// The item type, e.g. Content.
        /// </summary>
        public string ItemName
        {
            get { return IsVirtual ? string.Empty : Item.ItemType; }
            set
            {
                if (!IsVirtual && Item.ItemType != value)
                {
                    Item.ItemType = value;
                    itemProject.SetProjectFileDirty(true);
                }
            }
        }

        /// <summary>
        /// Evaluated value of a metadata, or the Include; empty when it is not set.
        /// </summary>
        public string GetMetadata(string attributeName)
        {
            if (IsVirtual)
            {
                return virtualProperties.TryGetValue(attributeName, out string value) ? value : string.Empty;
            }
            if (attributeName == ProjectFileConstants.Include)
            {
                return Item.EvaluatedInclude;
            }
            return Item.GetMetadataValue(attributeName);
        }

        /// <summary>
        /// Sets a metadata, or renames the item when the name is Include. An item written with
        /// others in one element (e.g. a wildcard) is split off unless the value is to go to all
        /// of them.
        /// </summary>
        public void SetMetadata(string attributeName, string attributeValue, bool propagateMetadataToSiblingItems)
        {
            if (IsVirtual)
            {
                virtualProperties[attributeName] = attributeValue;
                return;
            }
            if (attributeName == ProjectFileConstants.Include)
            {
                if (Item.EvaluatedInclude != attributeValue)
                {
                    Item.Rename(attributeValue);
                }
                return;
            }
            if (Item.GetMetadataValue(attributeName) != attributeValue)
            {
                Item.SetMetadataValue(attributeName, attributeValue, propagateMetadataToSiblingItems);
            }
        }

        /// <summary>
        /// Full path of the item's Include, relative ones taken from the project folder.
        /// </summary>
        public string GetFullPathForElement()
        {
            string path = HierarchyNode.ToSystemPath(GetMetadata(ProjectFileConstants.Include));
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            if (!Path.IsPathRooted(path))
            {
                path = Path.Combine(itemProject.ProjectFolder, path);
            }
            return Path.GetFullPath(path);
        }

        /// <summary>
        /// Removes the item from the project file; several nodes may share one item, so an item
        /// that is already gone is left alone.
        /// </summary>
        public void RemoveFromProjectFile()
        {
            if (!IsVirtual && Item != null && Item.Xml.Parent != null)
            {
                itemProject.BuildProject.RemoveItem(Item);
                itemProject.SetProjectFileDirty(true);
            }
        }
    }
}
