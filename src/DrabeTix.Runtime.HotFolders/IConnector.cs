using System;

namespace DrabeTix.Runtime.HotFolders
{
    /// <summary>
    /// A source of documents that the hot folder engine polls: a connector type is loaded from a
    /// "DrabeTix.Runtime.HotFolders.Connectors.*.dll" assembly and runs once per configured instance.
    /// </summary>
    public interface IConnector
    {
        Guid Guid { get; }
        string DisplayName { get; }
        Type ConfigurationControlType { get; }
        bool NeedFinishedInformations { get; }
        /// <summary>Whether the configuration tool may create new instances of the type.</summary>
        bool NewInstanceEnabled { get; }

        /// <summary>The icon (.ico bytes) that the configuration tool shows for the type.</summary>
        byte[] GetIcon();

        IConnectorConfiguration GetEmptyConfiguration();
        IConnectorConfiguration GetCurrentConfiguration();
        void SetConfiguration(IConnectorConfiguration configuration);
        void CheckConfiguration(IConnectorConfiguration configuration);

        string[] GetCurrentDocuments();
        /// <summary>Returns a DataPool or a ConnectorDocument, or null when the document is gone.</summary>
        object GetDocument(string documentId);
        void RemoveDocument(string documentId);
        void OnFinished(FinishedArgs args);
    }

    /// <summary>
    /// The settings of one connector instance, stored as "&lt;ConnectorGuid&gt;_&lt;InstanceGuid&gt;.xml".
    /// </summary>
    public interface IConnectorConfiguration
    {
        Guid ConnectorGuid { get; }
        Guid InstanceGuid { get; }
        string InstanceName { get; set; }
        /// <summary>What the instance was made for (a profile's hot spot is tagged with the profile's id), as the applications find it again.</summary>
        string Tag { get; set; }
        string LocationName { get; }
        string SiteMap { get; set; }
        bool Enabled { get; set; }
        ConnectorSchedule Schedule { get; set; }
    }

    /// <summary>
    /// The editor of a connector's configuration (a Windows Forms control).
    /// </summary>
    public interface IConfigurationControl
    {
        IConnectorConfiguration Configuration { get; set; }
    }

    public enum ConnectorState
    {
        Idle,
        Running,
        NotEnabled,
        NotCompletelySaved
    }
}

namespace DrabeTix.Runtime.HotFolders.Common.Configuration
{
    /// <summary>
    /// A configuration whose sitemap may come from each document (its "Sitemap" annotation).
    /// </summary>
    public interface IConnectorConfiguration2 : IConnectorConfiguration
    {
        bool VirtualSitemap { get; }
    }
}
