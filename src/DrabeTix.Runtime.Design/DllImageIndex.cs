namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// The image of a module in the module list: its index in the list's small image list, where the
	/// module control adds the modules image first. Written from its callers (ModuleManagerControl).
	/// </summary>
	internal enum DllImageIndex
	{
		Available = 0
	}
}
