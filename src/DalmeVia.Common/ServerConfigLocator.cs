/*
 * Describes one server-configuration location: a display name as an attribute and a path as
 * element text, with loopback-share defaults.
 */
using System.Xml.Serialization;

namespace DalmeVia.Common
{
    public class ServerConfigLocator
    {
        public static string DefaultVisualName = "localhost";
        internal static string DefaultLocation = @"\\127.0.0.1\DrabeTixDispatchData\Config";
        public static string DefaultReference = DefaultLocation + @"\ServerConfig.dfc";

        [XmlAttribute]
        public string VisualName;

        /// <summary>
        /// Stored as element text, so the path sits between the element's tags.
        /// </summary>
        [XmlText]
        public string Reference;

        public ServerConfigLocator()
        {
        }
    }
}
