namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Defines the kinds of configuration files which can be attached to an entity type.
    /// </summary>
    public enum AttachedConfigurationFileType
    {
        /// <summary>
        /// Zero means the file kind has not been set.
        /// </summary>
        Unspecified = 0,
        AdcProperties = 1,
        GuiConfig = 2,
        DocRouting = 3
    }
}
