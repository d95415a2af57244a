using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Lorvidex.Data
{
    public static class SerializationExtensions
    {
        /// <summary>
        /// Serializes using DataContractSerializer (use DataContract attribute)
        /// </summary>
        /// <typeparam name="T">Object to serialize</typeparam>
        /// <param name="obj">Object to serialize</param>
        /// <returns>Serialized object</returns>
        public static string Serialize<T>(this T obj)
        {
            // The runtime type is used rather than T, so a value passed through a base type or
            // object serializes as its actual contract; a null obj throws here.
            var serializer = new DataContractSerializer(obj.GetType());

            using (var output = new StringWriter())
            using (var writer = new XmlTextWriter(output))
            {
                // Written to a StringWriter, the XML declaration (if any) reports UTF-16
                // regardless of how the text is later stored.
                serializer.WriteObject(writer, obj);
                return output.ToString();
            }
        }

        /// <summary>
        /// Deserialize an XML fragment to an object.
        /// </summary>
        /// <typeparam name="T">Type of the object to create</typeparam>
        /// <param name="serialized">Serialized object</param>
        /// <returns>Deserialized object</returns>
        public static T Deserialize<T>(this string serialized)
        {
            var serializer = new DataContractSerializer(typeof (T));

            using (var stream = new StringReader(serialized))
            using (var reader = new XmlTextReader(stream))
            {
                // Clearing the resolver stops external entities and DTD references in the input
                // from being fetched during the read.
                reader.XmlResolver = null;
                // The root element must match T's data contract name and namespace, or ReadObject
                // throws.
                return (T) serializer.ReadObject(reader);
            }
        }
    }
}
