using System.Xml;

namespace DrabeTix.Diagnostics.Tracing
{
    /// <summary>
    /// Decides per message whether it is logged; settings must survive a ToXml then FromXml round
    /// trip.
    /// </summary>
    public interface IFilter
    {
        /// <summary>
        /// Decides whether a message should be logged.
        /// </summary>
        bool IsVisible(TraceMessage message, bool inProcess);
        /// <summary>
        /// Serializes to xml-format.
        /// </summary>
        /// <param name="xmlDocument">Base xmldocument to create node from.</param>
        /// <returns>XmlNode for nested serializing.</returns>
        XmlNode ToXml(XmlDocument xmlDocument);
        /// <summary>
        /// Deserializes from xml-format.
        /// </summary>
        /// <param name="xmlFilter">Node to create from.</param>
        void FromXml(XmlNode xmlFilter);
    }
}
