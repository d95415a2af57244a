using System;
using System.IO;
using System.Xml.Serialization;

namespace FENVABEX
{
    /// <summary>
    /// Turns the learned models (syntax, entity model) into the text that the operators store and
    /// back: XML of their public members.
    /// </summary>
    public static class LUPLUtils
    {
        public static string Serialize(object model)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(model.GetType()).Serialize(writer, model);
                return writer.ToString();
            }
        }

        public static object Deserialize(string text, Type type)
        {
            using (StringReader reader = new StringReader(text))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }
    }
}
