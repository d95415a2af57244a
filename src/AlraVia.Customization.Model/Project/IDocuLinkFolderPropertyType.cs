using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
	/// <summary>
	/// Represents a Project folder property type.
	/// </summary>
    public interface IDocuLinkFolderPropertyType : IModelItem
    {
        /// <summary>
        /// Gets or sets the custom connector property type.
        /// </summary>
        IDocuLinkPropertyType DocuLinkPropertyType { get; set; }

        /// <summary>
        /// Indicates whether the folder property type is a key property.
        /// </summary>
        bool IsKeyProperty { get; }

        /// <summary>
        /// Returns the maximum length of the folder property type.
        /// </summary>
        long MaxLength { get; }

        /// <summary>
        /// Returns the info if the value property type can be filtered.
        /// </summary>
        bool Filterable { get; }

        /// <summary>
        /// Returns the value data type of the property type.
        /// </summary>
        DocuLinkDataType DocuLinkDataType { get; }

        /// <summary>
        /// Returns whether the property type is used in a localized display name  or not.
        /// </summary>
        bool IsUsedInLocalizedName { get; }

        /// <summary>
        /// Checks whether the property type is a relation property type or not.
        /// </summary>
        bool IsRelation { get; }

        /// <summary>
        /// Determines the display identifier of the entity type 
        /// where the property type exists for which the folder property type is created.
        /// </summary>
        string EntityTypeDisplayIdentifier { get; }
    }
}
