using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model
{
    /// <summary>
    /// IACLTypeInfo
    /// </summary>
	public interface IACLTypeInfo
    {
        /// <summary>
        /// ACLType
        /// </summary>
        ACLType ACLType { get; }

        /// <summary>
        /// Gets AvailablePermissions
        /// </summary>
        AccessRights[] AvailablePermissions { get; }

        /// <summary>
        /// Get a display string for a specific right
        /// </summary>
        string DisplayString(AccessRights right);
        
        /// <summary>
        /// Returns the permission type of a specific right
        /// </summary>
        PermissionType PermissionType(AccessRights right);

        /// <summary>
        /// Returns true if the right given as paramater is contained in the allowed rights
        /// </summary>
        bool ContainsRight(AccessRights right);
    }
}
