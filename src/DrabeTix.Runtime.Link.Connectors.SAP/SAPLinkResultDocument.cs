/*
 * Describes one archived document produced by a SAP link and lets callers read its content through
 * that link.
 */
using System;
using System.IO;
using DrabeTix.Runtime.Link;

namespace DrabeTix.Runtime.Link.Connectors.SAP
{
	/// <summary>
	/// LinkResultDokument für SAPLink.
	/// </summary>
	class SAPLinkResultDocument : ICustomResultDocument {
        private SAPLink link;
        private String documentId = "";
        private Uri documentUri;
        /// <summary>
        /// Stays null until a caller sets it, because the constructor does not fill it.
        /// </summary>
        private ResultField[] resultFields;


        public SAPLinkResultDocument(SAPLink link, String documentId,
                                     Uri documentUri) {
            this.link = link;
            this.documentId = documentId;
            this.documentUri = documentUri;
                                     }

        public String DocumentId {
            get { return this.documentId; }
        }


        public bool CanReadDocument {
            // Reading is possible only when a document URI was given, so a null URI makes this
            // false.
            get { return this.documentUri != null; }
	    }

        public ResultField[] ResultFields {
            get { return this.resultFields; }
            set { this.resultFields = value; }
        }

        public Stream ReadDocument(out string mimeType) {
            // Delegates to the owning link's ReadFromArchive, which also supplies the MIME type.
            return this.link.ReadFromArchive(this.documentUri, out mimeType);
	    }
	}
}
