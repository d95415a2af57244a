using System.Collections.Generic;
using System.Collections.ObjectModel;

using DrabeTix.Data.Xml.Schema;

using Microsoft.Practices.Unity;

namespace Lorvidex.Data
{
    /// <summary>
    /// This service provides schema info.
    /// </summary>
    public interface ISchemaService
    {
        /// <summary>
        /// The complete schema.
        /// </summary>
        DataSchema Schema { get; }

        /// <summary>
        /// List of document types in the batch.
        /// </summary>
        ObservableCollection<DocumentTypeDescriptor> DocumentTypes { get; }

        /// <summary>
        ///A list of all document types excluding "Other" and "Not Clarified"
        /// </summary>
        ObservableCollection<DocumentTypeDescriptor> WorkingDocumentTypes { get; }

        /// <summary>
        /// Finds a <see cref="DocumentTypeDescriptor"/> by document type name.
        /// </summary>
        /// <param name="name">Name of the document type.</param>
        /// <returns>The <see cref="DocumentTypeDescriptor"/> for the  document type or null, if it is not found.</returns>
        DocumentTypeDescriptor GetDocumentType(string name);

        /// <summary>
        /// Indicator if the document types are available.
        /// </summary>
        bool HasDocumentTypes { get; }

        /// <summary>
        /// Looks up a schema element by its path in the schema.
        /// </summary>
        SchemaItem GetElementByPath(string path);
    }
}
