using System;
using System.Runtime.InteropServices;
using Dravotro.Common;
using Dravotro.Common.MPF;
using Dravotro.Integration.VisualStudio;

namespace PrinoRia.ProjectPackage
{
	/// <summary>
	/// Creates the project node for .v3sproj files. The Guid is the one of
	/// V3sGuids.GuidV3sProjectFactory, under which the shell knows the project type.
	/// </summary>
	[Guid("e2b4d6f8-1a3c-4e5f-8071-92a3b4c5d6e7")]
	public class V3sProjectFactory : ProjectFactory
	{
		private readonly V3sProjectPackage _package;

		public V3sProjectFactory(V3sProjectPackage package)
			: base(package)
		{
			_package = package;
		}

		/// <summary>
		/// The node is sited with the services the shell gave the factory.
		/// </summary>
		protected override ProjectNode CreateProject()
		{
			V3sProjectNode project = new V3sProjectNode(_package, V3sGuids.GuidV3sProjectFactory, this);
			project.SetSite(Site);
			return project;
		}
	}
}
