using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.UserManagement
{
    /// <summary>
    /// A user of the user management server.
    /// </summary>
    public interface IUser : IPrincipal
    {
    }
}
