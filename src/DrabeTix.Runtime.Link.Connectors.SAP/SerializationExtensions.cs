/*
 * Adds extension methods that write any object to an XML string with DataContractSerializer and
 * read such a string back as T. Serialize uses the object's runtime type, so T in Deserialize must
 * accept that XML.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace DrabeTix.Runtime.Link.Connectors.SAP
{
    public static class SerializationExtensions
    {
        public static string Serialize<T>(this T obj)
        {
            var serializer = new DataContractSerializer(obj.GetType());
            using (var writer = new StringWriter())
            using (var fragmentWriter = new XmlTextWriter(writer))
            {
                serializer.WriteObject(fragmentWriter, obj);
                return writer.ToString();
            }
        }

        public static T Deserialize<T>(this string serialized)
        {
            var serializer = new DataContractSerializer(typeof (T));
            // The XML reader prohibits DTDs and has no resolver, so input containing a DTD fails
            // to read.
            using (var reader = new StringReader(serialized))
            using (var fragmentReader = new XmlTextReader(reader) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })
            {
                return (T) serializer.ReadObject(fragmentReader);
            }
        }
    }
}
