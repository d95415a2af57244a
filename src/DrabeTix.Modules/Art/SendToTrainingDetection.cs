namespace DrabeTix.Modules.Art
{
    using System.Collections.Generic;

    using DrabeTix.Data.Xml;

    /// <summary>
    /// Decides from the candidates collector's settings whether a document goes to training: always,
    /// when ART found no sample for it, or when at least <c>Number</c> of the listed fields were not
    /// read by their source; except, when so set, when a sample was found or when the value of the
    /// bound field is in the value list.
    /// </summary>
    public class SendToTrainingDetection
    {
        private readonly CandidatesCollectorTransformerSettings settings;

        public SendToTrainingDetection(CandidatesCollectorTransformerSettings settings)
        {
            this.settings = settings;
        }

        public bool SendToTraining(Document doc)
        {
            bool sampleFound = SampleFound(doc);
            bool send = settings.Always
                || (settings.NoSampleFound && !sampleFound)
                || (settings.NumberOfFields && CountFieldsNotRead(doc) >= settings.Number);
            if (send && settings.ExceptSampleFound && sampleFound)
                return false;
            if (send && settings.ExceptInValueList && InValueList(doc))
                return false;
            return send;
        }

        /// <summary>
        /// The sample id that ART set on the document (the voter copies it there) or on its ART
        /// sub-document; 0 or none means no sample was found.
        /// </summary>
        private static bool SampleFound(Document doc)
        {
            foreach (Document candidate in Family(doc))
            {
                int sample;
                string value = candidate.GetAttribute("Sample");
                if ((candidate == doc || candidate.Producer == "DrabeTix ART") && int.TryParse(value, out sample) && sample > 0)
                    return true;
            }
            return false;
        }

        private int CountFieldsNotRead(Document doc)
        {
            int count = 0;
            foreach (CollectFieldItem item in settings.FieldList)
            {
                if (!FieldRead(doc, item))
                    count++;
            }
            return count;
        }

        /// <summary>
        /// True when a document of the item's source holds the field with a value; except for
        /// <see cref="CollectSource.Unmarked"/>, its state must also be Ok.
        /// </summary>
        private static bool FieldRead(Document doc, CollectFieldItem item)
        {
            string name = FieldName(item.BindedField.Path);
            foreach (Document candidate in Family(doc))
            {
                if (!FromSource(candidate, item.Source))
                    continue;
                IField field = candidate.SelectSingleNode(name) as IField;
                if (field != null && !string.IsNullOrEmpty(field.Value)
                    && (item.Source == CollectSource.Unmarked || field.State == DataState.Ok))
                    return true;
            }
            return false;
        }

        private static bool FromSource(Document doc, CollectSource source)
        {
            switch (source)
            {
                case CollectSource.Extraction:
                    return doc.Producer == "DrabeTix Extraction";
                case CollectSource.Recognition:
                    return doc.Producer == "Recognition" || doc.Producer == "RecoStar";
                case CollectSource.Art:
                    return doc.Producer == "DrabeTix ART";
                case CollectSource.Voter:
                    return doc.Producer == "DrabeTix Voter";
                default:
                    return true;
            }
        }

        private bool InValueList(Document doc)
        {
            IField field = doc.SelectSingleNode(FieldName(settings.BindedInValueListField.Path)) as IField;
            return field != null && settings.ValueList.Contains(field.Value);
        }

        /// <summary>The document and its sub-documents at any depth.</summary>
        private static IEnumerable<Document> Family(Document doc)
        {
            yield return doc;
            foreach (Document sub in doc.Documents)
            {
                foreach (Document inner in Family(sub))
                    yield return inner;
            }
        }

        /// <summary>The last part of a schema path: Invoice/InvoiceDate is InvoiceDate.</summary>
        private static string FieldName(string path)
        {
            path = path ?? string.Empty;
            return path.Substring(path.LastIndexOf('/') + 1);
        }
    }
}
