namespace PrinoRia.ProjectPackage
{
	using System;

	/// 
	/// This interface defines the structure of a command handler class. 
	/// 
	/// <history>
	///   <revision number="1" date="2019-08-06">
	///     Refactor command handler into project subpackage to support separate installer
	///   </revision>
	/// </history>
	internal interface ICommandHandler
	{
		#region [] Methods (3)

		#region [X] Public Methods (3)

		/// 
		/// This method is executed just before the command gets executed and lets
		/// the command determine what changes need to occur to what visible properties.
		/// 
		void OnBeforeQuery(object sender, EventArgs args);

		/// 
		/// This method is executed if one of the visible properties has changed, i.e.
		/// the menu item state has changed.
		/// 
		void OnChange(object sender, EventArgs args);

		/// 
		/// This method gets called when the command is executed, e.g. when the user
		/// clicks the command handler in the menu.
		/// 
		/// 
		void OnInvoke(object sender, EventArgs args);

		#endregion [X] Public Methods (3)

		#endregion [] Methods (3)
	}
}
