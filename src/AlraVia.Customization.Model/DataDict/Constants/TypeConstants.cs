namespace AlraVia.Customization.Model.DataDict.Constants
{
    /// <summary>
    /// Class of constants with which the strings for the properties
    /// of the entity type <see cref="AlraVia.Customization.Model.DataDict.IType"/> can be defined.
    /// </summary>
    public static class TypeConstants
    {
        /// <summary>
        /// Constant for the ShortDisplayName.
        /// </summary>
        public const string ShortDisplayName = "ShortDisplayName";

        /// <summary>
        /// Constant for the LongDisplayName.
        /// </summary>
        public const string LongDisplayName = "LongDisplayName";

        /// <summary>
        /// Constant for the Description.
        /// </summary>
        public const string Description = "Description";

        /// <summary>
        /// Constant for the ShortDisplayNameEx.
        /// </summary>
        public const string ShortDisplayNameEx = "ShortDisplayNameEx";

        /// <summary>
        /// Constant for the LongDisplayNameEx.
        /// </summary>
        public const string LongDisplayNameEx = "LongDisplayNameEx";

        /// <summary>
        /// Constant for the DescriptionEx.
        /// </summary>
        public const string DescriptionEx = "DescriptionEx";
    }
}
