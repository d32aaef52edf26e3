// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Dravotro.Core.Types;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// Object shown in the Properties window for a node. It describes itself to the property grid
    /// through DesignPropertyDescriptors and keeps the V3S settings of a file both in the item's
    /// metadata (saved with the project) and in the file's entry of the scope tree manager.
    /// </summary>
    [ComVisible(true)]
    public class NodeProperties : ICustomTypeDescriptor, IVsBrowseObject
    {
        public NodeProperties(HierarchyNode node)
        {
            Node = node;
        }

        [Browsable(false)]
        public HierarchyNode Node { get; }

        /// <summary>
        /// Title of the Properties window for this kind of node.
        /// </summary>
        public virtual string GetClassName()
        {
            return GetType().FullName;
        }

        /// <summary>
        /// Wraps a property of this object for the property grid.
        /// </summary>
        public virtual DesignPropertyDescriptor CreateDesignPropertyDescriptor(PropertyDescriptor propertyDescriptor)
        {
            return new DesignPropertyDescriptor(propertyDescriptor);
        }

        /// <summary>
        /// Takes the settings of another node's properties; nothing to take here.
        /// </summary>
        public virtual void CopyFrom(NodeProperties src)
        {
        }

        /// <summary>
        /// Takes the settings stored in a project item; nothing to take here.
        /// </summary>
        public virtual void CopyFrom(ProjectElement src)
        {
        }

        /// <summary>
        /// A setting or statistic of the node's file: the item's metadata, else the file's entry in
        /// the scope tree manager, else the default.
        /// </summary>
        public string GetProperty(V3sNodeProperties property, string defaultValue)
        {
            return GetProperty(property.Name, defaultValue);
        }

        public string GetProperty(string name, string defaultValue)
        {
            string value = Node.ItemNode?.GetMetadata(name);
            if (string.IsNullOrEmpty(value))
            {
                value = V3sCore.ScopeTreeManager.GetFile(Node.Url)?.GetProperty(name);
            }
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        /// <summary>
        /// Stores a setting in the item's metadata and hands it to the scope tree manager, whose
        /// file entry reacts to it (language, library, reparse).
        /// </summary>
        public void SetProperty(V3sNodeProperties property, string value)
        {
            Node.ItemNode?.SetMetadata(property.Name, value, false);
            V3sCore.ScopeTreeManager.SetProperty(Node.Url, property, value);
        }

        #region ICustomTypeDescriptor

        public virtual PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        /// <summary>
        /// The browsable properties of this object, each wrapped by CreateDesignPropertyDescriptor.
        /// The collection may be changed by the caller.
        /// </summary>
        public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this, attributes, true);
            var result = new PropertyDescriptor[properties.Count];
            for (int i = 0; i < properties.Count; i++)
            {
                result[i] = CreateDesignPropertyDescriptor(properties[i]);
            }
            return new PropertyDescriptorCollection(result);
        }

        public AttributeCollection GetAttributes() => TypeDescriptor.GetAttributes(this, true);

        public string GetComponentName() => Node.Caption;

        public TypeConverter GetConverter() => TypeDescriptor.GetConverter(this, true);

        public EventDescriptor GetDefaultEvent() => null;

        public PropertyDescriptor GetDefaultProperty() => null;

        public object GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);

        public EventDescriptorCollection GetEvents() => EventDescriptorCollection.Empty;

        public EventDescriptorCollection GetEvents(Attribute[] attributes) => EventDescriptorCollection.Empty;

        public object GetPropertyOwner(PropertyDescriptor pd) => this;

        #endregion

        /// <summary>
        /// Tells the shell which node these properties belong to.
        /// </summary>
        int IVsBrowseObject.GetProjectItem(out IVsHierarchy pHier, out uint pItemid)
        {
            pHier = Node.ProjectMgr;
            pItemid = Node.ID;
            return VSConstants.S_OK;
        }
    }
}
