/*
 * Wraps a link configuration for XML storage by recording its concrete type's full name, its
 * assembly's simple name, and the string returned by its Save method, so the configuration can be
 * rebuilt later. LoadFromXmlString and SaveToXmlString pass through to the base class's XML
 * helpers.
 */
using System.Xml.Serialization;
using DrabeTix.Dispatch.Base;

namespace DrabeTix.Link
{
    public class LinkConfigurationSerializer : XmlSerializableBase<LinkConfigurationSerializer>
    {
        [XmlAttribute] public string LinkConfigurationTypeName;

        [XmlAttribute] public string LinkConfigurationAssemblyName;

        [XmlElement] public string LinkConfigurationSerialized;

        public LinkConfigurationSerializer()
        {
        }

        public LinkConfigurationSerializer(ILinkConfiguration linkConfiguration)
        {
            LinkConfigurationTypeName = linkConfiguration.GetType()
                .FullName;
            LinkConfigurationAssemblyName = linkConfiguration.GetType()
                .Assembly.GetName()
                .Name;

            LinkConfigurationSerialized = linkConfiguration.Save();
        }

        public static LinkConfigurationSerializer LoadFromXmlString(string serialized)
        {
            return DeserializeFromXmlString(serialized);
        }

        public string SaveToXmlString()
        {
            return SerializeToXmlString();
        }
    }
}
