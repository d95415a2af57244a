using System.Collections;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Services;
using System.Collections.Generic;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Defines the ACL for an administration object.
    /// </summary>
    public interface IAdminACLInternal
    {
        /// <summary>
        /// Create a new ACE for the user or group with the specified <code>userOrGroupId</code>.
        /// <para/>
        /// The created ACE does not be added to the ACL.
        /// <para/>
        /// Throws:
        /// CustomizationException - in case the ACE can not be created
        /// </summary>
        IAdminACEInternal CreateAdminACE(long userOrGroupId, AccessRightsInternal rights);

        /// <summary>
        /// recreate a new ACE for the user or group with the specified <code>userOrGroupId</code>, using the IEntity data.
        /// <para/>
        /// The created ACE does not be added to the ACL.
        /// </summary>
        IAdminACEInternal RecreateAdminACE(long userOrGroupId, AccessRightsInternal rights, IEntity genericEntity);

        /// <summary>
        /// Retrieve the ACE for the user or group with the specified <code>userOrGroupId</code>.
        /// <para/>
        /// Returns the ACE or <code>null</code> in case it does not exist.
        /// <para/>
        /// Throws:
        /// CustomizationException - in case the ACE can not be created
        /// </summary>
        IAdminACEInternal GetAdminACE(long userOrGroupId);

        /// <summary>
        /// Remove the ACE for the user or group with the specified id from this ACL.
        /// <para/>
        /// Throws:
        /// CustomizationException - in case the ACE can not be removed
        /// </summary>
        void RemoveAdminACE(long userOrGroupId);

        /// <summary>
        /// Defines the Rights for an attribute, ...
        /// </summary>
        void SetRights(long userOrGroupId, AccessRightsInternal rights);

        /// <summary>
        /// Get the list of all ACEs of the ACL; The list shall be immutable !
        /// </summary>
        IDictionary<long, AccessRightsInternal> GetRights();

        /// <summary>
        /// Remove the ACEs of the ACL; The list shall be immutable after!
        /// </summary>
        void ClearRights();
    }
}
