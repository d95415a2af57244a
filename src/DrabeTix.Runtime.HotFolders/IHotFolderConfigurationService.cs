using System;

namespace DrabeTix.Runtime.HotFolders
{
    /// <summary>
    /// The engine's configuration service, published by .NET remoting as
    /// "tcp://&lt;server&gt;:23062/IHotFolderConfigurationService.rem"; instances are named by their guid's string.
    /// </summary>
    public interface IHotFolderConfigurationService
    {
        ConnectorTypeInfo[] GetConnectorTypes();
        InstanceInfo[] GetConnectorInstances();
        IConnectorConfiguration CreateNewInstance(string connectorGuid);
        void SaveInstance(IConnectorConfiguration config);
        void RemoveInstance(string instanceGuid);
        void RunNow(string instanceGuid);
        ErrorDocument[] GetErrorDocuments(string instanceGuid);
        void Restart(string instanceGuid, string documentName);
        void Delete(string instanceGuid, string documentName);
    }

    /// <summary>
    /// A connector type that the engine loaded.
    /// </summary>
    [Serializable]
    public class ConnectorTypeInfo
    {
        public Guid Guid;
        public string DisplayName;
        public string TypeName;
        /// <summary>The assembly-qualified name of the type's configuration control.</summary>
        public string ConfigurationControlType;
        public byte[] Icon;
        public bool NewInstanceEnabled;
    }

    /// <summary>
    /// A connector instance with its configuration and the state of its runs.
    /// </summary>
    [Serializable]
    public class InstanceInfo
    {
        public IConnectorConfiguration Config;
        public string InstanceGuid;
        public ConnectorState State;
        public DateTime Lastrun;
        public Library.RunningResult LastResult;
        public Library.RunningResult InterimResult;
        public bool CanMonitorConsumer;
        public int ErrorDocuments;
        public int PendingDocuments;
    }
}
