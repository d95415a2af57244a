namespace DrabeTix.Modules.Engines.Info {
    /// <summary>
    /// One field of a document class in an engine's project, by its name. The subtypes in
    /// OcrFields.cs mark the kinds of field.
    /// </summary>
    public class OcrField {
        private string name;

        public OcrField() {
        }

        public string Name {
            get { return name; }
            set { name = value; }
        }
    }
}
