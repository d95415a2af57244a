using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Describes a configuration file which can be attached to an entity type. 
    /// These files can be localization, GUI config, docrouting or adc.properties files.
    /// </summary>
    public interface IAttachedConfigurationFile : IModelItem
    {
        /// <summary>
        /// Identifier of the entity type that the file is attached to.
        /// </summary>
        string EntityTypeIdentifier { get; set; }

        string FileName { get; set; }

        string MimeType { get; set; }

        /// <summary>
        /// The file content stream.
        /// </summary>
        System.IO.Stream Content { get; set; }
    }
}
