/*
 * Defines the client-side configuration: a default server-configuration locator plus any number of
 * further locators, read from and written to XML. Reading goes through the shared helpers in
 * ConfigBase, passing this class's own XML namespace and type.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace DalmeVia.Common
{
    public class ClientConfig : ConfigBase
    {
        #region Public Constants
        public const string Namespace = "http://www.DrabeTix.com/Flow/ClientConfig/V03";
        public const string Filename = "ClientConfig.dfc";
        public const string ProductName = "DrabeTix Dispatch";
        #endregion

        #region Public static fields
        public static readonly string Manufacturer = "Lorvidex";
        /// <summary>
        /// Built by plain concatenation with backslash separators under the common application data
        /// folder.
        /// </summary>
        public static readonly string DefaultLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\" + Manufacturer + @"\DrabeTix Dispatch\ClientConfig.dfc";
        #endregion

        #region Fields
        [XmlElement]
        public ServerConfigLocator DefaultServerConfigLocator;

        /// <summary>
        /// Naming the array element makes each locator a repeated sibling element with no wrapping
        /// list element.
        /// </summary>
        [XmlElement("ServerConfigLocator")]
        public ServerConfigLocator[] ServerConfigLocators;
        #endregion

        #region Constructors
        public ClientConfig()
        {
        }
        #endregion

        #region ReadFromXml
        /// <summary>
        /// Reads a ClientConfig file from XML into a ClientConfig object.
        /// </summary>
        public static ClientConfig ReadFromXml(string filename)
        {
            // The base reader wraps every failure, including a missing file, in an exception. A
            // result of another type becomes null through the cast.
            return (ReadFromXml(filename, Namespace, typeof(ClientConfig)) as ClientConfig);
        }

        /// <summary>
        /// Reads a ClientConfig from the stream.
        /// </summary>
        public static ClientConfig ReadFromXmlStream(Stream stream)
        {
            return (ReadFromXmlStream(stream, Namespace, typeof(ClientConfig)) as ClientConfig);
        }
        #endregion
    }
}
