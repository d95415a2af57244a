namespace DrabeTix.Modules.Engines.Info {
    /// <summary>
    /// One document type of an engine's project, by its name.
    /// </summary>
    public class OcrDocumentType {
        private string name;

        public OcrDocumentType() {
        }

        public OcrDocumentType(string name) {
            this.name = name;
        }

        public string Name {
            get { return name; }
            set { name = value; }
        }
    }
}
