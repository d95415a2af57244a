namespace AlraVia.Cafe.Model
{
    /// <summary>
    /// Interface IProjectAdminPermission
    /// </summary>
	public interface IProjectAdminPermission : IModelItem
	{
        /// <summary>
        /// Gets/sets UserGroupId
        /// </summary>
		long UserGroupId { get; set; }

        /// <summary>
        /// Gets/sets FullAccess
        /// </summary>
        bool FullAccess { get; set; }

        /// <summary>
        /// Gets/sets ReadAccess
        /// </summary>
		bool ReadAccess { get; set; }

        /// <summary>
        /// Gets/sets ModifyGUIProfiles
        /// </summary>
        bool ModifyGUIProfiles { get; set; }

        /// <summary>
        /// Gets/sets ManageUserGroups
        /// </summary>
        bool ManageUserGroups { get; set; }
	}
}
