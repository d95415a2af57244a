/*
 * Declares access to principals: separate user and group collections, lookup by id, by name and
 * type, or among deleted items, and group creation by name.
 */
using AlraVia.Cafe.Model;
using System;

namespace AlraVia.Customization.Model.UserManagement
{
    public interface IUserManagement : IPropertySetInternal
    {
        IModelItemCollection<IUser> Users { get; }
        IModelItemCollection<IGroup> Groups { get; }
        IPrincipal GetItemById(long id);
        IPrincipal GetItemByName(string name, Type type);
        IPrincipal GetDeletedItem(long id, Type type);
        IGroup CreateGroup(string name);
    }
}
