using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
	/// Represents a custom connector property type.
	/// </summary>
    public interface IDocuLinkPropertyType: IModelItem
    {
        /// <summary>
        /// Localized description; DisplayedDescription gives the text shown to the user.
        /// </summary>
        LocalizedString Description { get; set; }

        string DisplayedDescription { get; }

        /// <summary>
        /// Gets or sets the docu link data type which is associated to the docu link property type.
        /// </summary>
        DocuLinkDataType DocuLinkDataType { get; set; }

        /// <summary>
        /// Determines the display identifier of the entity type 
        /// where the property type exists for which the custom connector property type is created.
        /// </summary>
        string EntityTypeDisplayIdentifier { get;}

        /// <summary>
        /// Key properties are listed in a folder's DocuLinkFolderKeyPropertyTypes.
        /// </summary>
        bool IsKeyProperty { get;set;}

        /// <summary>
        /// Marks the property as required.
        /// </summary>
        bool IsMandatory { get;set;}

        /// <summary>
        /// Checks whether the value of the property type can be filtered or not.
        /// True, the value property type can be filtered.
        /// False, the value property type can not be filtered.
        /// </summary>
        bool IsFilterable { get; set; }

        /// <summary>
        /// Gets or sets the value length of the docu link property type.
        /// If the docu link property's Version3BaseLength is 0, this value 
        /// is accepted for setting the docu link property's DocuLinkDataTypeSize property.
        /// 
        /// Else the higher value of the two values ( this length property or the
        /// Version3BaseLength property of the source property type ) will be accepted.
        /// The set value must be greater than zero and less than 256.
        /// 
        /// If the value data type is a date, the length property will be initialized with 8.
        /// Else if the value data type is a time, the length property will be initialized with 6.
        /// </summary>
        long Length { get; set;}

        /// <summary>
        /// Gets and setes whether the property type is used by default or not.
        /// If this property type is used by default, the value of the corresponding property
        /// will be automatically shown in the Content Pane.
        /// 
        /// Important:
        /// This property is not the same as the IsShown property.
        /// IsUsedByDefault is a user-settable option and determines the default value for the IsShown property. However, 
        /// the IsShown property can be changed after the property type has been defined.
        /// </summary>
        bool IsUsedByDefault { get; set; }

        /// <summary>
        /// True when the property comes from a relation type rather than a primitive type.
        /// </summary>
        bool IsRelation { get;}

        /// <summary>
        /// The dictionary property type that this connector property is based on.
        /// </summary>
        IPropertyType PropertyType { get;}
    }
}
