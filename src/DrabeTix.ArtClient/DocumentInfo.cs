/*
 * Holds a document's id, name and type, fixed at construction. The file also defines a list type
 * for such entries, whose constructor only sets the initial capacity.
 */
using System.Collections.Generic;

namespace DrabeTix.ArtClient
{
    public class DocumentInfo : IDocumentInfo
    {
        private string name;
        private int documentId;
        private string documentType;

        public DocumentInfo(int documentId, string name, string documentType)
        {
            this.documentId = documentId;
            this.name = name;
            this.documentType = documentType;
        }

        public string Name
        {
            get { return name; }
        }
        public int DocumentId
        {
            get { return documentId; }
        }
        public string DocumentType
        {
            get { return documentType; }
        }
    }

    public class DocumentInfoCollection : List<IDocumentInfo>
    {
        public DocumentInfoCollection(int count) : base(count)
        {

        }
    }
}
