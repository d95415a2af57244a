/*
 * Declares a group as a principal whose members are principals, so a group can contain groups.
 */
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.UserManagement
{
    public interface IGroup : IPrincipal
    {
        IModelItemCollection<IPrincipal> Members { get; }
    }
}
