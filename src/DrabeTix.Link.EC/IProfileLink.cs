using System;
using System.IO;

namespace DrabeTix.Link.EC
	{
  /// <summary>
  /// Undefined is 0, so a default ProfileState value reads as Undefined.
  /// </summary>
  public enum ProfileState { Undefined=0, Active=1, Locked=2};

	/// <summary>
	/// Interface for information about profiles in the DrabeTix Engineering Cockpit.
	/// </summary>
	public interface IProfileInfo
		{
		/// <summary>
		/// Each info carries its link, through which fetch and delete are done.
		/// </summary>
		IProfileLink ProfileLink   {get; }
		string ProfileName		 {get; }
		int	ProfileVersionNr   {get; }
		string ContentType		 {get; }
    ProfileState ProfileState  {get; }
		string DisplayName		 {get; }
		string Comment			 {get; }
		string MetaData			   {get; }
    string Machine           {get; }
    string User              {get; }
    DateTime CreationDateUTC {get; }
    DateTime ModificationDateUTC { get; }
		}

	/// <summary>
	/// Link to a profile in the DrabeTix Engineering Cockpit.
	/// </summary>
	public interface IProfileLink	: INodeLink
		{
		/// <summary>
		/// Fills a caller-supplied stream, matching StoreProfile, which takes one.
		/// </summary>
		void FetchProfile(Stream stream);
		void DeleteProfile();
		}
	}
