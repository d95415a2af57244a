/*
 * Supplies the data schema's document types and named schema items. Document type descriptors are
 * built lazily from the schema root's children of type "documentType", and only once. They are
 * kept in two collections: all types, and those whose name is neither empty nor "unknown"
 * (ignoring case). One lock guards that build and name lookups. The wrapped root type is cached on
 * first access, and path lookups walk from it by name through document types and field types.
 */
using System.Collections.ObjectModel;
using Microsoft.Practices.Composite;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Unity;
using Lorvidex.Services;
using DrabeTix.Data.Xml.Schema;

namespace Lorvidex.Data
{
    public class SchemaService : ISchemaService
    {
        #region Fields

        /// <summary>
        /// Filled together with the next field by ForceCollections. It stays null until
        /// DocumentTypes or WorkingDocumentTypes is first read; after that both hold the same
        /// descriptor instances.
        /// </summary>
        private ObservableCollection<DocumentTypeDescriptor> documentTypeDescriptors;
        private ObservableCollection<DocumentTypeDescriptor> documentTypeWithoutUnknownDescriptors;
        private readonly IUnityContainer container;
        private readonly object lockObject = new object();
        /// <summary>
        /// Cached wrapper of Schema.RootType. It stays null while the schema has no root type, so
        /// creation is attempted again on each access.
        /// </summary>
        private SchemaItem rootType;

        #endregion

        #region Properties
        public DataSchema Schema
        {
            get;
            private set;
        }

        /// <summary>
        /// Reading this triggers the lazy build through DocumentTypes.
        /// </summary>
        public bool HasDocumentTypes
        {
            get
            {
                return DocumentTypes.Count > 0;
            }
        }

        /// <summary>
        /// Returns the shared collection itself. The lock covers creation and the return, not any
        /// enumeration a caller does afterwards.
        /// </summary>
        public ObservableCollection<DocumentTypeDescriptor> DocumentTypes
        {
            get
            {
                lock (lockObject)
                {
                    ForceCollections();
                    return documentTypeDescriptors;
                }
            }
        }

        public ObservableCollection<DocumentTypeDescriptor> WorkingDocumentTypes
        {
            get
            {
                lock (lockObject)
                {
                    ForceCollections();
                    return documentTypeWithoutUnknownDescriptors;
                }
            }
        }

        #endregion

        public SchemaService(IUnityContainer container, DataSchema schema)
        {
            this.container = container;
            Schema = schema;
        }

        /// <summary>
        /// Linear, case-sensitive match on descriptor Name that returns the first hit. If nothing
        /// matches, a high-priority warning naming the type is logged through the container's
        /// ILoggerService and null is returned. DocumentTypes takes the same lock again on this
        /// thread, which a C# lock permits.
        /// </summary>
        public DocumentTypeDescriptor GetDocumentType(string name)
        {
            lock (lockObject)
            {
                foreach (DocumentTypeDescriptor documentType in DocumentTypes)
                {
                    if (documentType.Name == name)
                    {
                        return documentType;
                    }
                }
                container.Resolve<ILoggerService>().Warning(string.Format("SchemaService '{0}' can't find document type '{1}'", GetType(), name), Priority.High);
                return null;
            }
        }

        /// <summary>
        /// Using a path expression, retrieves a SchemaItem. Path is a slash (/) separated list
        /// of schemaItem names that follows the structure of available schema datatypes.
        /// First element of the path has to be a child of RootType and rootType follows the
        /// context of the path.
        /// </summary>
        public SchemaItem GetElementByPath(string path)
        {
            if (string.IsNullOrEmpty(path) || RootType == null)
            {
                return null;
            }

            // Example: "Invoice/Total" gives two segments. Invoice is looked up among RootType's
            // children, then Total among Invoice's children, and the Total item is returned.
            string[] parts = path.Split('/');
            SchemaItem context = RootType;

            foreach (string part in parts)
            {
                context = GetChildren(context, part);
                // As soon as a segment finds no child, context is null and the loop stops, so a
                // partial match returns null rather than an intermediate item.
                if (context == null)
                {
                    break;
                }
            }

            return context;
        }

        public SchemaItem RootType
        {
            get
            {
                if (rootType != null)
                {
                    return rootType;
                }

                // The wrapper is created with no parent, which marks it as the top of the item
                // tree.
                if (Schema.RootType != null)
                {
                    rootType = new SchemaItem(container, Schema.RootType, null);
                }
                return rootType;
            }
        }

        /// <summary>
        /// Must be called while holding lockObject. The null check on documentTypeDescriptors makes
        /// the body run at most once. When Schema is null, both collections are created and stay
        /// empty.
        /// </summary>
        private void ForceCollections()
        {
            if (documentTypeDescriptors == null)
            {
                documentTypeDescriptors = new ObservableCollection<DocumentTypeDescriptor>();
                documentTypeWithoutUnknownDescriptors = new ObservableCollection<DocumentTypeDescriptor>();

                if (Schema != null)
                {
                    foreach (DrabeTix.Data.Xml.Schema.SchemaItem schemaItem in Schema.GetChildren(Schema.RootType))
                    {
                        if (Schema.IsTypeOf(schemaItem, "documentType"))
                        {
                            // Each descriptor gets the wrapped RootType as its parent. The same
                            // instance goes into both collections.
                            DocumentTypeDescriptor documentTypeDescriptor = new DocumentTypeDescriptor(container, schemaItem, RootType);
                            documentTypeDescriptors.Add(documentTypeDescriptor);
                            // Example: children named invoice, Unknown and letter give three
                            // entries in DocumentTypes and two (invoice, letter) in
                            // WorkingDocumentTypes.
                            if (!string.IsNullOrEmpty(schemaItem.Name) && !schemaItem.Name.Equals("unknown", System.StringComparison.InvariantCultureIgnoreCase))
                            {
                                documentTypeWithoutUnknownDescriptors.Add(documentTypeDescriptor);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches item.DocumentTypes first, then item.FieldTypes, skipping whichever is null. It
        /// returns the first item whose name equals part exactly, so a document type hides a field
        /// type of the same name.
        /// </summary>
        private SchemaItem GetChildren(SchemaItem item, string part)
        {
            ObservableCollection<SchemaItem>[] collections = new [] { item.DocumentTypes, item.FieldTypes};
            foreach (ObservableCollection<SchemaItem> collection in collections)
            {
                if (collection != null)
                {
                    foreach (SchemaItem collectionItem in collection)
                    {
                        if (collectionItem.Name.Equals(part))
                        {
                            return collectionItem;
                        }
                    }
                }
            }
            return null;
        }
    }
}
