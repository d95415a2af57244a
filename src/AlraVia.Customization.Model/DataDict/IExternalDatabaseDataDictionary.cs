using AlraVia.Cafe.Model;
using System.Xml;

namespace AlraVia.Customization.Model.DataDict
{
    /// <summary>
    /// Represents the storage of an external data dictionary
    /// An external data dictionary contains external data dictionary objects
	/// </summary>
    public interface IExternalDatabaseDataDictionary : IEntity, IDataDictionary, IArchiveStoredItem
    {
        /// <summary>
        /// The dictionary parsed from the stored content, as shown by XmlDocument.
        /// </summary>
        IExternalDataDictionary ExternalDataDictionary { get; }

        /// <summary>
        /// The external dictionary object built from the same stored XML content.
        /// </summary>
        IExternalDDO ExternalDDO { get; }

        /// <summary>
        /// Gets the xml document created out of CurrentXmlContent
        ///</summary>
        XmlDocument XmlDocument { get; }
    }
}
