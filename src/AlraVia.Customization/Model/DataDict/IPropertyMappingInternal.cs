namespace AlraVia.Customization.Model.DataDict
{
    /// <summary>
    /// internal view on IPropertyMapping
    /// </summary>
    public interface IPropertyMappingInternal
    {
        /// <summary>
        /// Property accessor for the source property type.
        /// </summary>
        IPrimitiveType SourcePropertyType { get; set; }
        /// <summary>
        /// Property accessor for the target property type.
        /// </summary>
        IPrimitiveType TargetPropertyType { get; set; }
        /// <summary>
        /// sets the sourcePropertyTypeIdentifier
        /// In short cases, when creating an entity, the source property type is not yet
        /// set but required to be known
        /// </summary>
        void SetSourcePropertyTypeIdentifier(string identifier);
        /// <summary>
        /// sets the targetPropertyTypeIdentifier
        /// In short cases, when creating an entity, the target property type is not yet
        /// set but required to be known
        /// </summary>
        void SetTargetPropertyTypeIdentifier(string identifier);
        /// <summary>
        /// Indicates if the mapping can be used in the case insensitive search; default is <code>false</code>.
        /// </summary>
        bool IsCaseInsensitiveSearchable { get; set; }
    }

}
