using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime.HotFolders
{
    /// <summary>
    /// The engine's configuration service for the configuration tool, published by .NET remoting on
    /// the engine's base port as "IHotFolderConfigurationService.rem".
    /// </summary>
    public class HotFolderConfigurationService : MarshalByRefObject, IHotFolderConfigurationService
    {
        static readonly ITrace tracer = TraceManager.GetTracer(typeof(HotFolderConfigurationService));

        private readonly Engine engine;

        public HotFolderConfigurationService(Engine engine)
        {
            this.engine = engine;
        }

        /// <summary>
        /// Publishes the service of the engine on the process's TCP channel, which is opened on the
        /// port when the process has none yet; a failure is traced and leaves the engine running
        /// without it.
        /// </summary>
        internal static void Publish(Engine engine, int port)
        {
            try
            {
                TrustedChannels.RegisterTcpChannel(port);
                RemotingServices.Marshal(new HotFolderConfigurationService(engine), typeof(IHotFolderConfigurationService).Name + ".rem");
                tracer.WriteInfo("Configuration service published on port " + port);
            }
            catch (Exception ex)
            {
                tracer.WriteError("Publishing the configuration service failed: " + ex.Message, ex);
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public ConnectorTypeInfo[] GetConnectorTypes()
        {
            List<ConnectorTypeInfo> result = new List<ConnectorTypeInfo>();
            foreach (Type type in engine.GetConnectorTypes())
            {
                IConnector connector = (IConnector)Activator.CreateInstance(type);
                ConnectorTypeInfo info = new ConnectorTypeInfo();
                info.Guid = connector.Guid;
                info.DisplayName = connector.DisplayName;
                info.TypeName = type.FullName;
                info.ConfigurationControlType = connector.ConfigurationControlType.AssemblyQualifiedName;
                info.Icon = connector.GetIcon();
                info.NewInstanceEnabled = connector.NewInstanceEnabled;
                result.Add(info);
            }
            return result.ToArray();
        }

        public InstanceInfo[] GetConnectorInstances()
        {
            List<InstanceInfo> result = new List<InstanceInfo>();
            foreach (ConnectorHandle handle in engine.GetInstances())
            {
                if (handle.Deleted)
                {
                    continue;
                }
                InstanceInfo info = new InstanceInfo();
                info.Config = handle.Connetor.GetCurrentConfiguration();
                info.InstanceGuid = info.Config.InstanceGuid.ToString();
                info.State = handle.State;
                info.Lastrun = handle.GetLastRunTime();
                info.LastResult = handle.GetLastResult();
                info.InterimResult = handle.GetInterimResult();
                info.CanMonitorConsumer = handle.CanMonitorConsumer;
                info.ErrorDocuments = handle.GetErrorDocuments().Length;
                if (info.CanMonitorConsumer)
                {
                    info.PendingDocuments = handle.GetPendingDocuemtns();
                }
                result.Add(info);
            }
            return result.ToArray();
        }

        public IConnectorConfiguration CreateNewInstance(string connectorGuid)
        {
            return engine.CreateEmptyInstance(new Guid(connectorGuid));
        }

        public void SaveInstance(IConnectorConfiguration config)
        {
            engine.Save(config);
        }

        public void RemoveInstance(string instanceGuid)
        {
            engine.RemoveInstance(new Guid(instanceGuid));
        }

        public void RunNow(string instanceGuid)
        {
            engine.RunNow(new Guid(instanceGuid));
        }

        public ErrorDocument[] GetErrorDocuments(string instanceGuid)
        {
            return engine.GetErrorDocuments(new Guid(instanceGuid));
        }

        public void Restart(string instanceGuid, string documentName)
        {
            engine.Restart(new Guid(instanceGuid), documentName);
        }

        public void Delete(string instanceGuid, string documentName)
        {
            engine.Delete(new Guid(instanceGuid), documentName);
        }
    }
}
