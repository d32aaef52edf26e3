// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using EnvDTE;

namespace Dravotro.Common.MPF.Automation
{
    /// <summary>
    /// The MSBuild properties of a project as automation Properties; Item takes a name or a
    /// 1-based index.
    /// </summary>
    [ComVisible(true)]
    public class OAProperties : Properties
    {
        /// <summary>
        /// Every property reads and writes this node's MSBuild project.
        /// </summary>
        private readonly ProjectNode project;

        public OAProperties(ProjectNode project)
        {
            this.project = project;
        }

        /// <summary>
        /// The names of all property elements in the project XML, deduplicated in order of first
        /// appearance and recomputed on each call. Distinct compares case-sensitively. For example,
        /// Configuration defined in two groups plus Platform once gives 2 names.
        /// </summary>
        private string[] Names => project.BuildProject.Xml.Properties.Select(p => p.Name).Distinct().ToArray();

        public virtual Property Item(object index)
        {
            // A name is not checked against Names. Any string gives a Property, whose Value is
            // looked up in the project when it is read.
            if (index is string name)
            {
                return new OAProperty(this, project, name);
            }
            string[] names = Names;
            // 1-based. With 2 names, 1 and 2 return properties and 0 or 3 return null.
            int position = Convert.ToInt32(index);
            return position >= 1 && position <= names.Length ? new OAProperty(this, project, names[position - 1]) : null;
        }

        /// <summary>
        /// Counts distinct names, so repeated definitions count once.
        /// </summary>
        public virtual int Count => Names.Length;

        /// <summary>
        /// Builds a new OAProperty for each name. Equal names from separate calls are different
        /// objects.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            return Names.Select(n => (Property)new OAProperty(this, project, n)).GetEnumerator();
        }

        public virtual object Application => null;

        /// <summary>
        /// The project's automation object, created on first use by the node.
        /// </summary>
        public virtual object Parent => project.GetAutomationObject();

        public virtual DTE DTE => (DTE)project.Site.GetService(typeof(DTE));
    }

    /// <summary>
    /// One MSBuild property of a project; its Value reads and writes the project file.
    /// </summary>
    [ComVisible(true)]
    public class OAProperty : Property
    {
        /// <summary>
        /// The collection that created this property, returned by Parent and Collection and used
        /// for DTE.
        /// </summary>
        private readonly OAProperties parent;
        private readonly ProjectNode project;

        public OAProperty(OAProperties parent, ProjectNode project, string name)
        {
            this.parent = parent;
            this.project = project;
            // Only the name is kept. The value is never cached, so each read goes to the project.
            Name = name;
        }

        public virtual string Name { get; }

        public virtual object Value
        {
            // Each read asks the project for the property's current value.
            get { return project.GetProjectProperty(Name, true); }
            // Written as a string through ToString. A null value is passed on as null.
            set { project.SetProjectProperty(Name, value?.ToString()); }
        }

        /// <summary>
        /// The COM property-put form. It sets Value like the setter.
        /// </summary>
        public virtual void let_Value(object lppvReturn)
        {
            Value = lppvReturn;
        }

        public virtual object get_IndexedValue(object Index1, object Index2 = null, object Index3 = null, object Index4 = null)
        {
            throw new NotImplementedException();
        }

        public virtual void set_IndexedValue(object Index1, object Index2, object Index3, object Index4, object Val)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Properties here take no indexes.
        /// </summary>
        public virtual short NumIndices => 0;

        public virtual object Application => null;

        public virtual Properties Parent => parent;

        public virtual Properties Collection => parent;

        /// <summary>
        /// Object is another name for Value in both directions.
        /// </summary>
        public virtual object Object
        {
            get { return Value; }
            set { Value = value; }
        }

        public virtual DTE DTE => parent.DTE;
    }
}
