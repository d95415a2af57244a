using AlraVia.Customization.Model.DataDict;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
	/// Defines a UserGroup internal. This includes internal methods for the customization API
	/// </summary>
    public interface IProjectUserGroupInternal : IEntityProjectItemInternal
    {
        /// <summary>
        /// gets the userGroupId of the userGroup.
        /// </summary>
        long UserGroupId { get; }

        /// <summary>
        /// returns the user group ui profile
        /// </summary>
        IUIProfileInternal UIProfile { get; set;}

        /// <summary>
        /// returns the user group permission profile
        /// </summary>
        IUserGroupPermissionProfileInternal FunctionalPermissionProfile { get;}

    }
}
