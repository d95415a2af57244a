namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Constant names for project user group access rights
    /// </summary>
    public class ProjectUserGroupAccessRightIdentifier
    {
        /// <summary>
        /// ChangePersonalSettings
        /// </summary>
        public const string ChangePersonalSettings = "ChangePersonalSettings";
        /// <summary>
        /// AdminIndexing
        /// </summary>
        public const string AdminIndexing = "AdminIndexing";
    }
}
