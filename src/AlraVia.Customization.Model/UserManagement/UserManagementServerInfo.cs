namespace AlraVia.Customization.Model.UserManagement
{
    /// <summary>
    /// Class UserManagementServerInfo
    /// </summary>
	public class UserManagementServerInfo
	{
		/// <summary>
		/// The URL of the user management server
		/// </summary>
		public string userManagementServerURL = "";

		/// <summary>
		/// The client name of the user management server
		/// </summary>
		public string clienteleName = "";
	}
}
