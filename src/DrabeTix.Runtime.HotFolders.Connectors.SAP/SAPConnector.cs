// Written from the calls of the invoice application strategy (DalmeVia.Common), in no folder: the
// connector types of the invoice profile's SAP and download hot spots, which the hot-folder engine
// loads by this assembly's Connectors.*.dll name.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.HotFolders;

namespace DrabeTix.Runtime.Link.Connectors.SAP
{
    /// <summary>
    /// Reads the documents that the SAP system holds for extraction through the extraction link;
    /// each document's data pool carries its activity, so that the sitemap returns the results.
    /// </summary>
    public class SAPConnector : IConnector
    {
        public const string ConnectorGuid = "E1E3CC80-911E-4C79-90BE-5F2F3AAF6189";
        /// <summary>How many documents one run takes at most.</summary>
        private const int MaxDocuments = 100;

        private SAPConnectorConfiguration configuration;
        private readonly Dictionary<string, DataPool> documents = new Dictionary<string, DataPool>();

        public Guid Guid { get { return new Guid(ConnectorGuid); } }
        public string DisplayName { get { return "SAP"; } }
        public Type ConfigurationControlType { get { return typeof(SAPHotSpotConfigurationControl); } }
        public bool NeedFinishedInformations { get { return false; } }
        public bool NewInstanceEnabled { get { return false; } }

        public byte[] GetIcon()
        {
            return null;
        }

        public IConnectorConfiguration GetEmptyConfiguration()
        {
            return new SAPConnectorConfiguration(Guid.NewGuid());
        }

        public IConnectorConfiguration GetCurrentConfiguration()
        {
            return configuration;
        }

        public void SetConfiguration(IConnectorConfiguration configuration)
        {
            this.configuration = (SAPConnectorConfiguration)configuration;
        }

        public void CheckConfiguration(IConnectorConfiguration configuration)
        {
        }

        public string[] GetCurrentDocuments()
        {
            documents.Clear();
            ExtractionLink link = new ExtractionLink(new LinkConfiguration(configuration.SAPLinkConfiguration));
            foreach (IExtractionActivity activity in link.GetActivities(configuration.DocumentTypes, MaxDocuments))
            {
                if (activity.DataPool != null)
                {
                    documents[activity.DocumentId] = activity.DataPool;
                }
            }
            return new List<string>(documents.Keys).ToArray();
        }

        public object GetDocument(string documentId)
        {
            DataPool pool;
            return documents.TryGetValue(documentId, out pool) ? pool : null;
        }

        public void RemoveDocument(string documentId)
        {
            documents.Remove(documentId);
        }

        public void OnFinished(FinishedArgs args)
        {
        }
    }

    /// <summary>
    /// Hands the download configuration to the sitemap once a run: a data pool whose annotation
    /// "DrabeTix.Runtime.Link.DownloadConfiguration" holds it, as the download sitemap's RFC
    /// pipeline selects its documents.
    /// </summary>
    public class SAPDownloadConnector : IConnector
    {
        public const string ConnectorGuid = "AF71B009-51DA-4111-A471-D7C70DC21765";
        public const string DownloadConfigurationAnnotation = "DrabeTix.Runtime.Link.DownloadConfiguration";

        private SAPDownloadConnectorConfiguration configuration;

        public Guid Guid { get { return new Guid(ConnectorGuid); } }
        public string DisplayName { get { return "SAP download"; } }
        public Type ConfigurationControlType { get { return typeof(SAPHotSpotConfigurationControl); } }
        public bool NeedFinishedInformations { get { return false; } }
        public bool NewInstanceEnabled { get { return false; } }

        public byte[] GetIcon()
        {
            return null;
        }

        public IConnectorConfiguration GetEmptyConfiguration()
        {
            return new SAPDownloadConnectorConfiguration(Guid.NewGuid());
        }

        public IConnectorConfiguration GetCurrentConfiguration()
        {
            return configuration;
        }

        public void SetConfiguration(IConnectorConfiguration configuration)
        {
            this.configuration = (SAPDownloadConnectorConfiguration)configuration;
        }

        public void CheckConfiguration(IConnectorConfiguration configuration)
        {
        }

        public string[] GetCurrentDocuments()
        {
            return new[] { configuration.InstanceName };
        }

        public object GetDocument(string documentId)
        {
            DataPool pool = new DataPool();
            pool.RootNode.Annotations.Add(new Annotation(pool, DownloadConfigurationAnnotation, configuration.DownloadConfiguration.SerializeToString()));
            return pool;
        }

        public void RemoveDocument(string documentId)
        {
        }

        public void OnFinished(FinishedArgs args)
        {
        }
    }

    /// <summary>
    /// The configuration tool's editor of both hot spots: their settings in a property grid.
    /// </summary>
    public class SAPHotSpotConfigurationControl : UserControl, IConfigurationControl
    {
        private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill };

        public SAPHotSpotConfigurationControl()
        {
            Controls.Add(grid);
        }

        public IConnectorConfiguration Configuration
        {
            get { return (IConnectorConfiguration)grid.SelectedObject; }
            set { grid.SelectedObject = value; }
        }
    }
}
