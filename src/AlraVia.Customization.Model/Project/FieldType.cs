namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Defines the kinds of fields.
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// Zero means the field kind has not been set.
        /// </summary>
        Unspecified = 0,
        PropertyType = 1,
        Parameter = 2,
        FlattenedPropertyType = 3,
        DCProperty = 4
    }
}
