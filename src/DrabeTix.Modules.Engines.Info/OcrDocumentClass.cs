/*
 * Holds one document class: a name plus lists of its fields and document types, which
 * GetDocumentClasses fills after construction; both lists start empty and their setters replace
 * them outright.
 */
using System.Collections.Generic;

namespace DrabeTix.Modules.Engines.Info {
    public class OcrDocumentClass {
        private string name;
        private List<OcrField> fields = new List<OcrField>();
        private List<OcrDocumentType> documentTypes = new List<OcrDocumentType>();

        public OcrDocumentClass() {
            this.name = "Unknown"; // so as not to be points to null reference
        }

        /// <summary>
        /// Takes the name as given, so a null argument stays null here.
        /// </summary>
        public OcrDocumentClass(string name) {
            this.name = name;
        }

        public string Name {
            get { return name; }
            set { name = value; }
        }

        public List<OcrField> Fields {
            get { return fields; }
            set { fields = value; }
        }

        public List<OcrDocumentType> DocumentTypes {
            get { return documentTypes; }
            set { documentTypes = value; }
        }
    }
}
