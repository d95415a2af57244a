namespace AlraVia.Customization.Model.Project
{
    using AlraVia.Customization.Model.DataDict;

    /// <summary>
    /// Defines the ACE for an administration object; note that this interface is not exposed to the customer.
    /// </summary>
    public interface IAdminACEInternal : IEntityProjectItemInternal
    {
        /// <summary>
        /// Gets and sets the permissions of the user or group this ACE refers to.
        /// </summary>
        AccessRightsInternal Permissions { get; set; }

        /// <summary>
        /// Gets the user group id of the user or group this ACE refers to.
        /// </summary>
        long UserGroupId { get; set; }

    }
}
