namespace AlraVia.Customization.Model.DataDict.Constants
{
    /// <summary>
    /// Class of constants with which the strings for the properties
    /// of the entity type <see cref="AlraVia.Customization.Model.DataDict.IIndexDefinition"/> can be defined.
    /// </summary>
    public static class IndexDefinitionConstants
    {
        /// <summary>
        /// Name for the IndexPropertyDescriptors Property
        /// </summary>
        public const string IndexPropertyDescriptors = "IndexPropertyDescriptors";
    }
}
