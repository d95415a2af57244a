using DrabeTix.Data.Xml.Schema;
using DrabeTix.Diagnostics.Tracing;

namespace Lorvidex.Data
{
    /// <summary>
    /// Schema item wrapper for a document type. SchemaItem exposes the underlying DrabeTix schema
    /// item that is used to create and complete documents.
    /// </summary>
    public class DocumentTypeDescriptor : SchemaItem
    {

        #region Properties

        public DrabeTix.Data.Xml.Schema.SchemaItem SchemaItem {
            get
            {
                return InnerSchemaItem;
            }
        }
        #endregion

        #region Constructors
        public DocumentTypeDescriptor(Microsoft.Practices.Unity.IUnityContainer services, DrabeTix.Data.Xml.Schema.SchemaItem schemaItem, Data.SchemaItem parent)
            : base(services, schemaItem, parent)
        {
        }
        #endregion

    }
}
