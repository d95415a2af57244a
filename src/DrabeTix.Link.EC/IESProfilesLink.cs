using System.IO;

namespace DrabeTix.Link.EC
	{
	/// <summary>
	/// Interface for a root link to ES profiles.
	/// </summary>
	public interface IESProfilesLink : IRootLink
		{
		IProfileInfo[] GetProfileInfos();
		/// <summary>
		/// Takes profile content as a stream and returns info for the stored profile.
		/// </summary>
		IProfileInfo StoreProfile(string profileName, Stream profileStream, string displayName, string comment, string metaData);

		string ESContentType        {get; }

		}
	}
