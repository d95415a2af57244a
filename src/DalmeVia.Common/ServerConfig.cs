using System;
using System.Linq;
using System.IO;

namespace DalmeVia.Common
{
    /// <summary>
    /// XmlSerializer fills the public properties through their setters, so read files get the same
    /// validation. Values missing from the file keep the field initializers as defaults.
    /// </summary>
    public class ServerConfig : ConfigBase
    {
        #region Public Constants
        public const string Namespace = "http://www.DrabeTix.com/Flow/ServerConfig/V02";
        public const string DefaultFilename = "ServerConfig.dfc";
        public const string ProductName = "DrabeTix Dispatch";
        #endregion

        #region Public static fields
        public static readonly string Manufacturer = "Lorvidex";
        public static readonly string DefaultLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\" + Manufacturer + @"\DrabeTix Dispatch\data\config\ServerConfig.dfc";
        #endregion

        #region Constructors
        public ServerConfig()
        {
        }
        /// <summary>
        /// Rejects both null and empty hosts with ArgumentNullException.
        /// </summary>
        public ServerConfig(string infoServicesHost)
        {
            if (infoServicesHost == null || infoServicesHost.Length <= 0)
                throw new ArgumentNullException("infoServicesHost");
            this.infoServicesHost = infoServicesHost;
            this.repositoryLocation = "";

        }
        #endregion

        #region Fields
        private string infoServicesHost = "SERVERNAME";
        private string infoServicesAccessor;

        private string statisticsServiceUrl;

        /// <summary>
        /// Empty by default, although the RepositoryLocation setter rejects empty values.
        /// </summary>
        private string repositoryLocation = "";
        private string repositoryName = "Standard";

        /// <summary>
        /// Defaults to the bare file name, with no folder.
        /// </summary>
        private string flowConfigReference = DefaultFilename;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the value of the InfoServicesHost.
        /// </summary>
        public string InfoServicesHost
        {
            get { return infoServicesHost; }
            // CheckNull trims the value and throws on empty or whitespace-only input. During
            // ReadFromXml this surfaces wrapped as a read error.
            set { infoServicesHost = CheckNull(value, "InfoServicesHost"); }
        }

        /// <summary>
        /// Gets or sets the value of the InfoServicesAccessor.
        /// </summary>
        public string InfoServicesAccessor
        {
            get { return infoServicesAccessor; }
            // Optional: empty or whitespace input is stored as null.
            set { infoServicesAccessor = TrimNull(value); }
        }
        /// <summary>
        /// Gets or sets the value of the StatisticsServiceUrl.
        /// </summary>
        public string StatisticsServiceUrl
        {
            get { return null; }
            set { statisticsServiceUrl = TrimNull(value); }
        }

        /// <summary>
        /// Gets or sets the value of the RepositoryLocation.
        /// </summary>
        public string RepositoryLocation
        {
            get { return repositoryLocation; }
            set { repositoryLocation = CheckNull(value, "RepositoryLocation"); }
        }
        /// <summary>
        /// Gets or sets the value of the RepositoryName.
        /// </summary>
        public string RepositoryName
        {
            get { return repositoryName; }
            set { repositoryName = CheckNull(value, "RepositoryName"); }
        }

        /// <summary>
        /// Gets or sets the value of the FlowConfigReference.
        /// </summary>
        public string FlowConfigReference
        {
            get { return flowConfigReference; }
            set { flowConfigReference = CheckNull(value, "FlowConfigReference"); }
        }

        #endregion

        #region ReadFromXml
        /// <summary>
        /// Reads a ServerConfig file from XML into a ServerConfig object. The method ensures that default values are used
        /// where defaults exist and the ServerConfig file does not contain values.
        /// </summary>
        public static ServerConfig ReadFromXml(string filename)
        {
            return (ReadFromXml(filename, Namespace, typeof(ServerConfig)) as ServerConfig);
        }

        /// <summary>
        /// Reads a ServerConfig from the stream (used for ClickOnce deployment).
        /// A System.Xml.Serialization.XmlSerializer is instantiated under a lock, as
        /// serializer initialization is not thread-safe.
        /// </summary>
        public static ServerConfig ReadFromXmlStream(Stream stream)
        {
            return (ReadFromXmlStream(stream, Namespace, typeof(ServerConfig)) as ServerConfig);
        }
        #endregion

        #region private methods
        /// <summary>
        /// For example, "  host  " gives "host", while "   " and "" give null.
        /// </summary>
        private string TrimNull(string text)
        {
            if (text == null) return null;
            text = text.Trim();
            if (text.Length > 0) return text;
            return null;
        }

        /// <summary>
        /// Returns the trimmed text or throws a plain Exception naming the property.
        /// </summary>
        private string CheckNull(string text, string propertyName)
        {
            text = TrimNull(text);
            if (text == null)
                throw new Exception("ServerConfig." + propertyName + ": value must not be null or empty");
            return text;
        }
        #endregion
    }

}
