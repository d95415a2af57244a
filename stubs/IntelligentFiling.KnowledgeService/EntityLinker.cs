// Stand-in for the knowledge service's entity-linking engine (not served by any registry): it links
// a document's plain text to the candidate records whose values stand in it. A candidate that names
// a doctype is linked only when that doctype is given; its confidence is the share of its values
// found in the text, and links under the setup's minimum confidence are dropped.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

namespace IntelligentFiling.KnowledgeService
{
    public enum SerializationFormat { xml }

    public class DoctypeInfo
    {
        public string Doctype;
        public int Confidence;
    }

    public class Candidate
    {
        public string Id;
        public string Doctype;
        [XmlElement("Value")]
        public string[] Values;
    }

    public class EntityLinkerSetup
    {
        public int MinimumConfidence;
    }

    public class EntityLink
    {
        public string CandidateId;
        public string Doctype;
        public int Confidence;
    }

    public class EntityLinker
    {
        private EntityLinkerSetup setup = new EntityLinkerSetup();

        public void Configure(EntityLinkerSetup setup)
        {
            this.setup = setup;
        }

        public EntityLink[] Extract(string text, DoctypeInfo[] doctypes, Candidate[] candidates)
        {
            string plain = Normalize(text);
            return (candidates ?? new Candidate[0])
                .Where(c => string.IsNullOrEmpty(c.Doctype) || (doctypes ?? new DoctypeInfo[0]).Any(d => d.Doctype == c.Doctype))
                .Select(c => new EntityLink
                {
                    CandidateId = c.Id,
                    Doctype = c.Doctype,
                    Confidence = c.Values == null || c.Values.Length == 0 ? 0
                        : 100 * c.Values.Count(v => plain.Contains(Normalize(v))) / c.Values.Length
                })
                .Where(l => l.Confidence > 0 && l.Confidence >= setup.MinimumConfidence)
                .OrderByDescending(l => l.Confidence)
                .ToArray();
        }

        private static string Normalize(string text)
        {
            return Regex.Replace(text ?? "", @"\s+", " ").Trim().ToLowerInvariant();
        }
    }

    public static class Serialization
    {
        public static T Deserialize<T>(string text, SerializationFormat format)
        {
            using (var reader = new StringReader(text))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        public static string SerializeAsFragment(object value, SerializationFormat format)
        {
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add("", "");
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                new XmlSerializer(value.GetType()).Serialize(writer, value, namespaces);
            return text.ToString();
        }
    }
}
