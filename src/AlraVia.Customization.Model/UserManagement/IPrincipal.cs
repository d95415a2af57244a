/*
 * Declares the common contract for principals: an Id, several names and a validity flag. Domain
 * and Class are read-only here.
 */
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.UserManagement
{
    public interface IPrincipal : IModelItem, IPropertySetInternal
    {
        string FullName { get; set; }
        long Id { get; set; }
        string Name { get; set; }
        string Domain { get; }
        string Class { get; }
        string DisplayName { get; set; }
        bool IsValid { get; set; }
    }
}
