// Stand-in for Solution Explorer and the Properties window: the user's actions on the nodes of a
// project go to the project's hierarchy as the IDE sends them (commands after asking their state,
// then to the package's command handlers if the project doesn't know them; in-place rename
// through the edit label, delete through the node or the delete handler, drag and drop), and the
// Properties window shows a node's browse object through its property descriptors.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;

namespace V3sHost
{
    public class SolutionExplorer
    {
        private readonly VsHost _host;

        public SolutionExplorer(VsHost host, IVsHierarchy project)
        {
            _host = host;
            Project = project;
        }

        public IVsHierarchy Project { get; }

        /// <summary>
        /// The item id of the node reached by the captions, e.g. "Design/RTL/counter.vhd"; "" is
        /// the project node. Nil if there is no such node.
        /// </summary>
        public uint Find(string captions)
        {
            return _host.Ui.Invoke(() =>
            {
                uint id = VSConstants.VSITEMID_ROOT;
                foreach (var caption in captions.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    id = Children(id).FirstOrDefault(c => Caption(c) == caption);
                    if (id == 0)
                        return VSConstants.VSITEMID_NIL;
                }
                return id;
            });
        }

        public IEnumerable<uint> Children(uint id)
        {
            var result = new List<uint>();
            Project.GetProperty(id, (int)__VSHPROPID.VSHPROPID_FirstChild, out object child);
            for (uint c = Convert.ToUInt32(child); c != VSConstants.VSITEMID_NIL;)
            {
                result.Add(c);
                Project.GetProperty(c, (int)__VSHPROPID.VSHPROPID_NextSibling, out object next);
                c = Convert.ToUInt32(next);
            }
            return result;
        }

        public string Caption(uint id)
        {
            Project.GetProperty(id, (int)__VSHPROPID.VSHPROPID_Caption, out object caption);
            return caption as string;
        }

        /// <summary>
        /// The state of a command on the node, as its menu asks for it.
        /// </summary>
        public OLECMDF Status(uint id, Guid group, uint cmd)
        {
            return _host.Ui.Invoke(() =>
            {
                var cmds = new[] { new OLECMD { cmdID = cmd } };
                ((IVsUIHierarchy)Project).QueryStatusCommand(id, ref group, 1, cmds, IntPtr.Zero);
                // A command the node doesn't know goes on to the packages' command handlers.
                if (cmds[0].cmdf == 0)
                    ((IOleCommandTarget)_host.MenuCommands).QueryStatus(ref group, 1, cmds, IntPtr.Zero);
                return (OLECMDF)cmds[0].cmdf;
            });
        }

        /// <summary>
        /// Runs a command on the node, if its menu offers it enabled; else OLECMDERR_E_DISABLED.
        /// A command the project doesn't handle goes on to the package's command handlers, as
        /// the IDE routes it.
        /// </summary>
        public int Command(uint id, Guid group, uint cmd)
        {
            var status = Status(id, group, cmd);
            if ((status & OLECMDF.OLECMDF_ENABLED) == 0 || (status & OLECMDF.OLECMDF_INVISIBLE) != 0)
                return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_DISABLED;
            return _host.Ui.Invoke(() =>
            {
                int hr = ((IVsUIHierarchy)Project).ExecCommand(id, ref group, cmd, 0, IntPtr.Zero, IntPtr.Zero);
                if (hr == (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED || hr == (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_UNKNOWNGROUP)
                    hr = ((IOleCommandTarget)_host.MenuCommands).Exec(ref group, cmd, 0, IntPtr.Zero, IntPtr.Zero);
                return hr;
            });
        }

        /// <summary>
        /// Double-click on the node: its default action (a file opens in its editor).
        /// </summary>
        public int DoubleClick(uint id)
        {
            var group = VSConstants.GUID_VsUIHierarchyWindowCmds;
            return _host.Ui.Invoke(() => ((IVsUIHierarchy)Project).ExecCommand(id, ref group, (uint)VSConstants.VsUIHierarchyWindowCmdIds.UIHWCMDID_DoubleClick, 0, IntPtr.Zero, IntPtr.Zero));
        }

        /// <summary>
        /// In-place rename: only a node with an edit label can be renamed; the new label is set
        /// as the edit label. E_NOTIMPL if the node offers no edit label.
        /// </summary>
        public int Rename(uint id, string label)
        {
            return _host.Ui.Invoke(() =>
            {
                Project.GetProperty(id, (int)__VSHPROPID.VSHPROPID_EditLabel, out object current);
                if (current == null)
                    return VSConstants.E_NOTIMPL;
                return Project.SetProperty(id, (int)__VSHPROPID.VSHPROPID_EditLabel, label);
            });
        }

        /// <summary>
        /// Delete: a node that handles the Delete command does it itself; else the project's
        /// delete handler is asked whether the node may be removed, and removes it.
        /// </summary>
        public int Delete(uint id)
        {
            var delete = (uint)VSConstants.VSStd97CmdID.Delete;
            if ((Status(id, VSConstants.GUID_VSStandardCommandSet97, delete) & OLECMDF.OLECMDF_ENABLED) != 0)
                return Command(id, VSConstants.GUID_VSStandardCommandSet97, delete);
            return _host.Ui.Invoke(() =>
            {
                var handler = (IVsHierarchyDeleteHandler)Project;
                uint operation = (uint)__VSDELETEITEMOPERATION.DELITEMOP_RemoveFromProject;
                handler.QueryDeleteItem(operation, id, out int canDelete);
                return canDelete == 0 ? VSConstants.E_ABORT : handler.DeleteItem(operation, id);
            });
        }

        /// <summary>
        /// The effect Solution Explorer shows while files are dragged over the node; S_OK if the
        /// node takes them.
        /// </summary>
        public int DragOver(uint id)
        {
            return _host.Ui.Invoke(() =>
            {
                uint effect = 1;
                return ((IVsHierarchyDropDataTarget)Project).DragOver(0, id, ref effect);
            });
        }

        /// <summary>
        /// The Properties window of the node: its title and each browsable property as the grid
        /// shows it (category, display name, value as text, read-only).
        /// </summary>
        public (string title, List<(string category, string name, string value, bool readOnly)> rows) Properties(uint id)
        {
            return _host.Ui.Invoke(() =>
            {
                var browse = BrowseObject(id);
                var rows = TypeDescriptor.GetProperties(browse).Cast<PropertyDescriptor>().Where(p => p.IsBrowsable)
                    .Select(p => (p.Category, p.DisplayName, p.Converter.ConvertToString(new Context(browse, p), p.GetValue(browse)), p.IsReadOnly)).ToList();
                return (((ICustomTypeDescriptor)browse).GetClassName(), rows);
            });
        }

        /// <summary>
        /// Sets a property in the Properties window: the text is converted as the grid does.
        /// </summary>
        public void SetProperty(uint id, string displayName, string value)
        {
            _host.Ui.Invoke(() =>
            {
                var browse = BrowseObject(id);
                var property = TypeDescriptor.GetProperties(browse).Cast<PropertyDescriptor>().First(p => p.IsBrowsable && p.DisplayName == displayName);
                if (property.IsReadOnly)
                    throw new InvalidOperationException(displayName + " is read-only");
                property.SetValue(browse, property.Converter.ConvertFromString(new Context(browse, property), value));
            });
        }

        /// <summary>
        /// The project designer: the property pages whose class ids the project lists, each made
        /// from the class the registry names for it and given the project's browse object.
        /// </summary>
        public List<IPropertyPage> PropertyPages()
        {
            return _host.Ui.Invoke(() =>
            {
                ErrorHandler.ThrowOnFailure(Project.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID2.VSHPROPID_PropertyPagesCLSIDList, out object list));
                Project.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_BrowseObject, out object browse);
                return ((string)list).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(clsid =>
                {
                    using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(PackageRegistration.Root + "\\CLSID\\" + Guid.Parse(clsid).ToString("B")))
                    {
                        var type = System.Reflection.Assembly.LoadFrom((string)key.GetValue("CodeBase")).GetType((string)key.GetValue("Class"), true);
                        var page = (IPropertyPage)Activator.CreateInstance(type);
                        page.SetObjects(1, new[] { browse ?? Project });
                        return page;
                    }
                }).ToList();
            });
        }

        private object BrowseObject(uint id)
        {
            ErrorHandler.ThrowOnFailure(Project.GetProperty(id, (int)__VSHPROPID.VSHPROPID_BrowseObject, out object browse));
            return browse;
        }

        private class Context : ITypeDescriptorContext
        {
            public Context(object instance, PropertyDescriptor property) { Instance = instance; PropertyDescriptor = property; }
            public IContainer Container => null;
            public object Instance { get; }
            public PropertyDescriptor PropertyDescriptor { get; }
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
            public object GetService(Type serviceType) => null;
        }
    }
}
