namespace Nordaza.Scan.Security
{
	/// <summary>
	/// The rights of the user of the scan application, handed to the extensions through
	/// IScanApplication.UserRights.
	/// </summary>
	public interface IUserRights
	{
	}
}
