namespace DrabeTix.Link.EC
	{
	/// <summary>
	/// Interface for a root link to profiles in the DrabeTix Engineering Cockpit
	/// </summary>
	public interface IECProfilesLink : IRootLink
		{
		/// <summary>
		/// Returns only names, not profile info objects as IESProfilesLink does.
		/// </summary>
		string[] GetProfileNames();
		}
	 }
