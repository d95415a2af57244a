/*
 * Adds no members to Principal; both constructors pass their arguments straight to the matching
 * base constructors.
 */
namespace AlraVia.Customization.UserManagement
{
	public class User : Principal
	{

		public User(UserManagementDirectory directory, string[] webResponse,
					ref int index) : base(directory, webResponse, ref index) 
		{
		}
		public User(Principal cpy) : base(cpy)
		{
		}
	}
}
