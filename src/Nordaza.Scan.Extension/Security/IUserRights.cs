namespace Nordaza.Scan.Security
{
	/// <summary>
	/// The rights of the user of the scan application, handed to the extensions through
	/// IScanApplication.UserRights.
	/// </summary>
	public interface IUserRights
	{
		/// <summary>Whether the user is an administrator of this machine; bPrompt may ask for elevation.</summary>
		bool IsUserAdministrator(bool bPrompt);
	}
}
