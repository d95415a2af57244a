namespace DrabeTix.Modules.Art
{
    using System.Globalization;

    using DrabeTix.Data.Xml.Schema.Design;

    /// <summary>
    /// How the voter decides one field (bound by its schema path, such as Invoice/InvoiceDate)
    /// between the extraction and the ART result: the voting mode and the ART confidence that an
    /// ART value needs to win.
    /// </summary>
    public class VoterItem
    {
        private SchemaProxy bindedField = new SchemaProxy();
        private VotingMode votingMode = VotingMode.Automatic;
        private int confidence = 80;

        public VoterItem()
        {
        }

        public VoterItem(SchemaProxy bindedField)
        {
            this.bindedField = bindedField;
        }

        public SchemaProxy BindedField
        {
            get { return bindedField; }
            set { bindedField = value; }
        }

        public VotingMode VotingMode
        {
            get { return votingMode; }
            set { votingMode = value; }
        }

        public int Confidence
        {
            get { return confidence; }
            set { confidence = value; }
        }

        /// <summary>True when the bound path names this field: its last part is the field's name.</summary>
        public bool IsFor(string fieldName)
        {
            string path = bindedField.Path ?? string.Empty;
            return path == fieldName || path.EndsWith("/" + fieldName);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}, mode {1}, confidence {2}", bindedField.Path, votingMode, confidence);
        }
    }
}
