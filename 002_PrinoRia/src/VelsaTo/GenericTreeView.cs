/*
 * A WinForms user control that fills its Visual Studio tool window with a single tree view and
 * gives it an image list of node icons keyed by name. The owning tool window pane is kept so the
 * control can reach its package's options page.
 */
using System;
using System.Windows.Forms;

using Microsoft;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using IServiceProvider = System.IServiceProvider;
using static Microsoft.VisualStudio.Shell.VsTaskRunContext;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common.Licensing;

namespace VelsaTo
{
    public partial class GenericTreeView : UserControl
    {
        private ToolWindowPane _parent;

        private ImageList imageList;

        public GenericTreeView(ToolWindowPane Parent)
        {
            if (Parent == null)
                throw new ArgumentNullException("mainWindow");

            // Must run first because it creates treeView, which the image list is assigned to
            // below.
            this.InitializeComponent();

            this.Dock = DockStyle.Fill;

            this._parent = Parent;

            // create the image list for the TreeView and initalize it
            imageList = new ImageList();
            // String keys let tree nodes select an icon by name rather than by index.
            imageList.Images.Add("Class", Properties.Resources.Class);
            imageList.Images.Add("Method", Properties.Resources.Method);
            imageList.Images.Add("Variable", Properties.Resources.Variable);
            imageList.Images.Add("Concept", Properties.Resources.Concept);
            imageList.Images.Add("Type", Properties.Resources.Type);
            treeView.ImageList = imageList;
          
        }

        #region Properties

        /// <summary>
        /// Gets the general options page of the owning package.
        /// </summary>
        internal DialogPage UserOptions
        {
            get
            {
                // The cast throws InvalidCastException if the pane's package is not the project
                // package type.
                return ((Dravotro.Integration.VisualStudio.V3sProjectPackage)this._parent.Package).GetDialogPage(typeof(Dravotro.Integration.VisualStudio.V3sOptionPage));
            }
        }


        #endregion Properties
    }
}
