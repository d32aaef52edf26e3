namespace PrinoRia.ProjectPackage
{
	/// <summary>
	/// Solution Explorer commands of the project nodes in the group V3sGuids.GuidV3sCustomCommands.
	/// V3sLanguagePackage registers hidden handlers for 0x001 (new virtual folder) and 0x003
	/// (existing folder); 0x004 is the testbench command, so IncludeInModelSim takes 0x002.
	/// </summary>
	public enum CommandIds : uint
	{
		AddVirtualFolder = 0x001,
		IncludeInModelSim = 0x002,
		ImportFolderRecursive = 0x003,
	}
}
