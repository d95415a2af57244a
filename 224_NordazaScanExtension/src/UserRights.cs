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

		public bool IsUserAdministrator()
		{
			return IsUserAdministrator(false);
		}

		/// <summary>Whether the user is a member of the administrators group by its name.</summary>
		public bool IsUserAdminGroup()
		{
			return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole("Administrators");
		}
	}
}
