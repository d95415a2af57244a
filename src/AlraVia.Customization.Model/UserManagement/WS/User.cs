using AlraVia.Customization.UserManagement;

namespace AlraVia.Customization.Model.UserManagement.WS
{
	/// <summary>
	/// Usermanagement wrapper: Represents a User management's user object.
	/// </summary>
	public class User : Principal, IUser
	{
		public User() : base()
		{
			Class = TypeText;
		}

		public User(string identifier) : base(identifier)
		{
			Class = TypeText;
		}

		/// <summary>
		/// Unlike the other constructors, Class is not set here and comes from the source type name
		/// on read.
		/// </summary>
		public User(AlraVia.Customization.UserManagement.Principal umPrincipal) : base(umPrincipal)
		{
		}
	}
}
