namespace AlraVia.Customization.Model.DataDict.Constants
{
    /// <summary>
    /// Class of constants with which the strings for the properties
    /// of the entity type <see cref="AlraVia.Customization.Model.DataDict.IEntity"/> can be defined.
    /// </summary>
    public static class EntityConstants
    {
        /// <summary>
        /// Name for the DisplayName property
        /// </summary>
        public const string DisplayName = "DisplayName";
        /// <summary>
        /// Name for the CreatedAt property
        /// </summary>
        public const string CreatedAt = "CreatedAt";
        /// <summary>
        /// Name for the Creator property
        /// </summary>
        public const string Creator = "Creator";
        /// <summary>
        /// Name for the LastModifiedAt property
        /// </summary>
        public const string LastModifiedAt = "LastModifiedAt";
        /// <summary>
        /// Name for the Modifier property
        /// </summary>
        public const string Modifier = "Modifier";
        /// <summary>
        /// Name for the OwnerId property
        /// </summary>
        public const string OwnerId = "OwnerId";
    }
}
