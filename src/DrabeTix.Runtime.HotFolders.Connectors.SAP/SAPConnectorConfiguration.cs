// Written from the calls of the invoice application strategy (DalmeVia.Common), in no folder: the
// configurations of the invoice profile's SAP and download hot spots, hot-folder connector
// configurations as the file-system one (146) is.
using System;
using DrabeTix.Runtime.HotFolders;

namespace DrabeTix.Runtime.Link.Connectors.SAP
{
    /// <summary>
    /// The recognition hot spot: the documents that the SAP system holds for extraction, of the
    /// given archive document types, run through the sitemap.
    /// </summary>
    public interface ISAPConnectorConfiguration : IConnectorConfiguration
    {
        SAPLinkConfiguration SAPLinkConfiguration { get; set; }
        string[] DocumentTypes { get; set; }
    }

    /// <summary>
    /// The download hot spot: each run hands the download configuration to the sitemap.
    /// </summary>
    public interface ISAPDownloadConnectorConfiguration : IConnectorConfiguration
    {
        DownloadConfiguration DownloadConfiguration { get; set; }
    }

    /// <summary>
    /// What both configurations hold as every connector configuration does; stored by the engine
    /// as XML.
    /// </summary>
    [Serializable]
    public abstract class SAPHotSpotConfiguration : IConnectorConfiguration
    {
        private ConnectorSchedule schedule = new ConnectorSchedule();

        protected SAPHotSpotConfiguration()
        {
        }

        protected SAPHotSpotConfiguration(Guid instanceGuid)
        {
            InstanceGuid = instanceGuid;
        }

        public abstract Guid ConnectorGuid { get; }
        public Guid InstanceGuid { get; set; }
        public string InstanceName { get; set; }
        public string Tag { get; set; }
        public string SiteMap { get; set; }
        public bool Enabled { get; set; }

        public ConnectorSchedule Schedule
        {
            get { return schedule; }
            set { schedule = value; }
        }

        public string LocationName
        {
            get { return InstanceName; }
        }
    }

    [Serializable]
    public class SAPConnectorConfiguration : SAPHotSpotConfiguration, ISAPConnectorConfiguration
    {
        public SAPConnectorConfiguration()
        {
        }

        public SAPConnectorConfiguration(Guid instanceGuid) : base(instanceGuid)
        {
        }

        public override Guid ConnectorGuid
        {
            get { return new Guid(SAPConnector.ConnectorGuid); }
        }

        public SAPLinkConfiguration SAPLinkConfiguration { get; set; }
        public string[] DocumentTypes { get; set; }
    }

    [Serializable]
    public class SAPDownloadConnectorConfiguration : SAPHotSpotConfiguration, ISAPDownloadConnectorConfiguration
    {
        private DownloadConfiguration downloadConfiguration = new DownloadConfiguration();

        public SAPDownloadConnectorConfiguration()
        {
        }

        public SAPDownloadConnectorConfiguration(Guid instanceGuid) : base(instanceGuid)
        {
        }

        public override Guid ConnectorGuid
        {
            get { return new Guid(SAPDownloadConnector.ConnectorGuid); }
        }

        public DownloadConfiguration DownloadConfiguration
        {
            get { return downloadConfiguration; }
            set { downloadConfiguration = value; }
        }
    }
}
