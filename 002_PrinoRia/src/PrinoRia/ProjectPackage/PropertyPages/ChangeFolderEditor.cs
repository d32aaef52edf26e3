using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;

namespace PrinoRia.ProjectPackage.PropertyPages
{
	public class ChangeFolderEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var result = value.ToString();
			var dlg = new FolderBrowserDialog();
			var folder = new DirectoryInfo(value.ToString());

			// select first existing folder
			while (folder.Exists == false && folder.Parent != null)
				folder = folder.Parent;
			dlg.SelectedPath = folder.FullName;

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				result = dlg.SelectedPath;

				// Remove trailing directory separator
				result = result.TrimEnd('/','\\'); // if the result is the root folder, i.e. "C:/", we  get the root directory separator back, otherwise not
			}

			return result;
		}
	}
}
