using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DrabeTix.Runtime.Link.Properties;

namespace DrabeTix.Runtime.Link
{
    /// <summary>
    /// The configuration of a link: the custom link configuration of a connector (SAP, ...), which
    /// names the custom link type that LinkFactory creates. Stored in XML as the element of the
    /// custom configuration's type (attribute "type", assembly qualified) holding that configuration.
    /// </summary>
    [Serializable]
    public class LinkConfiguration : XmlSerializableBase, IXmlSerializable
    {
        private ICustomLinkConfiguration customLinkConfiguration;

        public LinkConfiguration()
        {
        }

        public LinkConfiguration(ICustomLinkConfiguration customLinkConfiguration)
        {
            this.customLinkConfiguration = customLinkConfiguration;
        }

        /// <summary>
        /// A configuration of the same custom link configuration.
        /// </summary>
        public LinkConfiguration(LinkConfiguration linkConfiguration)
        {
            this.customLinkConfiguration = linkConfiguration.customLinkConfiguration;
        }

        public ICustomLinkConfiguration CustomLinkConfiguration
        {
            get { return customLinkConfiguration; }
            set { customLinkConfiguration = value; }
        }

        /// <summary>
        /// The label of the custom configuration; null without one.
        /// </summary>
        public string Label
        {
            get { return customLinkConfiguration == null ? null : customLinkConfiguration.Label; }
        }

        public static LinkConfiguration DeserializeFromString(string s)
        {
            return DeserializeFromString<LinkConfiguration>(s);
        }

        /// <summary>
        /// A copy read back from this configuration's XML, its custom configuration without user data.
        /// </summary>
        public LinkConfiguration CloneAndStripUserData()
        {
            LinkConfiguration copy = DeserializeFromString(SerializeToString());
            if (copy.CustomLinkConfiguration != null)
                copy.CustomLinkConfiguration.StripUserData();
            return copy;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            string typeName = reader.GetAttribute("type");
            if (reader.IsEmptyElement || string.IsNullOrEmpty(typeName))
            {
                reader.Skip();
                return;
            }
            Type type;
            try
            {
                type = Type.GetType(typeName, true);
            }
            catch (Exception ex)
            {
                throw new Exception(Resources.UnableToGetLinkConfigurationType + " " + Resources.Type + " = " + typeName + ".", ex);
            }
            if (!typeof(ICustomLinkConfiguration).IsAssignableFrom(type))
                throw new Exception(Resources.StoredXMLElementIsNotAnICustomLinkConfiguration + " " + Resources.Type + " = " + typeName + ".");
            reader.ReadStartElement();
            reader.MoveToContent();
            try
            {
                customLinkConfiguration = (ICustomLinkConfiguration)new XmlSerializer(type).Deserialize(reader);
            }
            catch (Exception ex)
            {
                throw new Exception(Resources.UnableToReadCustomLinkConfigurationFromXML + " " + ex.Message, ex);
            }
            reader.MoveToContent();
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            if (customLinkConfiguration == null)
                return;
            Type type = customLinkConfiguration.GetType();
            writer.WriteAttributeString("type", type.AssemblyQualifiedName);
            try
            {
                XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                namespaces.Add("", "");
                new XmlSerializer(type).Serialize(writer, customLinkConfiguration, namespaces);
            }
            catch (Exception ex)
            {
                throw new Exception(Resources.UnableToSerializeConfiguration + " " + ex.Message, ex);
            }
        }
    }
}
