using System.ComponentModel;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict.Designer;

namespace AlraVia.Customization.Model.DataDict
{
    /// <summary>
    /// IACL access control list interface.
    /// </summary>
	[TypeConverter(typeof(ACLConverter))]
	public interface IACL : IModelItem
    {
        /// <summary>
        /// Gets or sets the Aces
        /// </summary>
        IModelItemCollection<IACE> Aces { get; }

        /// <summary>
		/// Sets the access right for the user or user group.
		/// </summary>
		IACE SetAccessRight(long userOrGroupId, AccessRights accessRight);

		/// <summary>
		/// Gets the access rights.
		/// </summary>
        AccessRights GetAccessRight(long userOrGroupId);

        /// <summary>
        /// Returns True, if the requested permission is set.
        /// </summary>
        bool HasAccessRight(long userOrGroupId, AccessRights accessRight);

        /// <summary>
        /// Removes a specific rights for a specified user or user group.
        /// </summary>
        void RemoveAccessRights(long userOrGroupId, AccessRights accessRight);
    }
}
