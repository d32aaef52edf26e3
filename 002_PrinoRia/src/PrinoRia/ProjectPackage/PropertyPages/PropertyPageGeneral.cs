using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Dravotro.Common.MPF;
using PrinoRia.ProjectPackage;

namespace PrinoRia.ProjectPackage.PropertyPages
{
	/// <summary>
	/// General propeperty page
	/// </summary>
	[ComVisible(true)]
	[Guid("68A97BE7-7B79-4520-9298-BFC5A8795553")]
	public class PropertyPageGeneral : SettingsPage
	{
		/// <summary>
		/// Local variable holds the actual values 
		/// </summary>

		private string _projectName;
		/// <summary>
		/// Name and type are read from project properties, and the path from the project folder.
		/// </summary>
		private string _projectType;
		private string _projectPath;

		/// <summary>
		/// Default Ctor
		/// </summary>
		public PropertyPageGeneral() 
		{
			Name = "General";
		}

		#region Public interface for Properties View

		/// <summary>
		/// The properties have only getters, so the grid shows them read-only. ApplyChanges writes
		/// back the values read in BindProperties.
		/// </summary>
		[Category("General")]
		[DisplayName("Project Name")]
		[Description("Name of the project")]
		public string ProjectName => _projectName;

		[Category("General")]
		[DisplayName("Project Type")]
		[Description("Base type of the project")]
		public string ProjectType => _projectType;

		[Category("General")]
		[DisplayName("Project Path")]
		[Description("Full path, location of the project on disk")]
		public string ProjectPath => _projectPath;

		#endregion

		/// <summary>
		/// Override from base page, to sync the properties
		/// </summary>
		protected override void BindProperties()
		{
			_projectName = ProjectMgr.GetProjectProperty("V3S-Project-Name", true);
			_projectType = ProjectMgr.GetProjectProperty("V3S-Project-Type", true);
			_projectPath = ProjectMgr.ProjectFolder;
		}

		/// <summary>
		/// Applies changed values, called from the dialog windows, but never displayes it.
		/// Saves the project file afterwards.
		/// </summary>
		/// <returns></returns>
		protected override int ApplyChanges()
		{
			// Only name and type are written back, and ProjectPath is never saved. The method
			// always reports S_OK and clears the dirty flag.
			ProjectMgr.SetProjectProperty("V3S-Project-Name", _projectName);
			ProjectMgr.SetProjectProperty("V3S-Project-Type", _projectType);

			IsDirty = false;
			return VSConstants.S_OK;
		}
	}
}
