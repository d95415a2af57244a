namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// A <code>PermissionProfileProjectUserGroupMapping</code> maps a RecordAccessRightProfile to a combination of
    /// a RecordType and a usergroup.
    /// </summary>
    public interface IPermissionProfileProjectUserGroupMappingInternal : IEntityProjectItemInternal
    {
        /// <summary>
        /// gets the user group Id of this mapping
        /// </summary>
        long UserGroupId { get; set;}

        /// <summary>
        /// gets the record type Id of this mapping
        /// </summary>
        string RecordTypeId { get; set;}

        /// <summary>
        /// gets the profile name for this mapping
        /// </summary>
        string RecordAccessRightProfileName { get; set;}
    }
}
