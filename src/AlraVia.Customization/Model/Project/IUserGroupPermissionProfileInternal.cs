namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Defines a UserGoupPermissionProfile. This includes internal methods for the customization API
    /// 
    /// </summary>
    public interface IUserGroupPermissionProfileInternal : IEntityProjectItemInternal
    {
        /// <summary>
        /// Gets and sets the changePersonalSettings
        /// </summary>
        IDynamicRightInternal ChangePersonalSettings { get; set;}

        /// <summary>
        /// Gets and sets the adminIndexing
        /// </summary>
        IDynamicRightInternal AdminIndexing { get; set; }
    }
}
