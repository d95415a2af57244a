using System.Security.Principal;

namespace Nordaza.Scan.Security
{
	/// <summary>
	/// The rights of the user who runs the scan application.
	/// </summary>
	public class UserRights : IUserRights
	{
		/// <summary>
		/// Whether the user is an administrator of this machine; bPrompt asks for no elevation here.
		/// </summary>
		public bool IsUserAdministrator(bool bPrompt)
		{
			WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
			return principal.IsInRole(WindowsBuiltInRole.Administrator);
		}
	}
}
