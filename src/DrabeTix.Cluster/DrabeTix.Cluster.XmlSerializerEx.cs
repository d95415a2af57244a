/*
 * Serializes objects of one fixed type into an XML node belonging to a caller's document, and
 * turns such a node back into an object.
 */
namespace DrabeTix.Cluster
{
  using System;
  using System.IO;
  using System.Xml;
  using System.Xml.Serialization;

  public class XmlSerializerEx {
    private Type type;

    public XmlSerializerEx(Type type) {
      this.type = type;
    }

    /// <summary>
    /// Serializes to a string, parses it again, and takes the root element. It then drops the xsi
    /// and xsd namespace declarations that XmlSerializer adds and imports a deep copy into
    /// xmlDocument. The returned node belongs to xmlDocument but is not yet appended anywhere.
    /// </summary>
    public XmlNode Serialize(XmlDocument xmlDocument, object o) {
      XmlSerializer serializer = new XmlSerializer(type);

      TextWriter writer = new StringWriter();
      serializer.Serialize(writer, o);

      XmlDocument doc = new XmlDocument();
      doc.LoadXml(writer.ToString());

      XmlElement serializedObject = (XmlElement)doc.SelectSingleNode("*");
      serializedObject.RemoveAttribute("xmlns:xsi");
      serializedObject.RemoveAttribute("xmlns:xsd");

      XmlNode parentNode = xmlDocument.ImportNode(serializedObject, true);

      return parentNode;
    }

    /// <summary>
    /// Parses the node's outer XML again; if the root element does not match what XmlSerializer
    /// expects for the type, Deserialize throws.
    /// </summary>
    public object Deserialize(XmlNode parentNode) {
      TextReader reader = new StringReader(parentNode.OuterXml);
      XmlSerializer serializer = new XmlSerializer(type);
      return serializer.Deserialize(reader);
    }
  }
}
