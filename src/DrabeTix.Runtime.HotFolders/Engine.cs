/*
 * Runs the hot-folder engine as a lazily created, process-wide singleton guarded by a named global
 * mutex. Construction loads connector types from matching assemblies beside the program, reads the
 * folder settings and removes stale lock files. Start then restores one connector instance per
 * saved XML configuration, pairs each with a consumer, and starts the connector and DSP runners
 * and the configuration service. Instances live in a dictionary keyed by instance Guid, which
 * Save, RunNow and the error-document calls reach into. Stop asks every instance to stop and waits
 * a bounded time for running ones to finish.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using System.Reflection;

using System.Collections.Generic;
using System.Windows.Forms;

using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime.HotFolders
{
    public class Engine
    {
        static readonly ITrace tracer = TraceManager.GetTracer(typeof(Engine));
        static Engine instance;
        static object sync_instance = new object();
        static System.Threading.Mutex instanceMutex;


        #region consts

        public const String FOLDERNAME_DONE = "Done";
        public const String FOLDERNAME_ERROR = "Error";
        public const String FOLDERNAME_EVENTS = "Events";
        public const String FOLDERNAME_IN = "In";
        public const String FOLDERNAME_WORKING = "Work";

        #endregion


        #region fields

        private readonly String assemblyFolder;
        private readonly String configurationFolder;
        private readonly String connectorBaseFolder;
        private readonly String customConsumerClass;

        /// <summary>
        /// Maps each connector's Guid to its class. Filled only during construction and used to
        /// create fresh connector objects.
        /// </summary>
        private readonly Dictionary<Guid, Type> connectorTypes = new Dictionary<Guid, Type>();
        /// <summary>
        /// Keyed by instance Guid. Instances and GetInstances hand out copies, so callers iterate a
        /// snapshot.
        /// </summary>
        private readonly Dictionary<Guid, ConnectorHandle> instances = new Dictionary<Guid, ConnectorHandle>();

        private readonly Object lastRunSync = new Object();
        private ManualResetEvent shutdownEvent = new ManualResetEvent(false);
        #endregion


        #region ctor methods

        private Engine(String captureInstanceName)
        {
            // These start before the mutex check, so they are running even when construction then
            // fails.
            GcHelper.Instance.Start(); // trigger regular garbage collection
            DoneFolderCleaner.Start(); // trigger regular clean up of done folder
            // If an earlier construction in this process already took the mutex, it is reused and
            // isNew stays true. Otherwise a new named mutex is requested with initial ownership,
            // and isNew reports whether it was created here.
            bool isNew = instanceMutex != null;
            System.Threading.Mutex mutex = instanceMutex ?? new System.Threading.Mutex(true, @"Global\A4BE603A-43AA-450c-8693-1E74389D8DA3", out isNew);
            // The mutex already existed under this name, which the Global prefix makes
            // machine-wide, so construction stops.
            if (!isNew)
            {
                throw new OnlyOneInstanceException();
            }
            instanceMutex = mutex;
            // the program's folder: under Mono the main module is the runtime, not the program
            assemblyFolder = AppDomain.CurrentDomain.BaseDirectory;

            //loading connectors
            tracer.WriteInfo(String.Format("Creating hotspot engines from [{0}]. Scanning for 'DrabeTix.Runtime.HotFolders.Connectors.*.dll'", assemblyFolder));
            foreach (String dllName in Directory.GetFiles(assemblyFolder, "DrabeTix.Runtime.HotFolders.Connectors.*.dll"))
            {
                try
                {
                    Assembly assembly = Assembly.LoadFile(dllName);
                    bool hasConnector = false;

                    foreach (Type type in assembly.GetExportedTypes())
                    {
                        // Every exported class assignable to IConnector is instantiated through
                        // its parameterless constructor. It is registered only if its
                        // ConfigurationControlType both implements IConfigurationControl and
                        // derives from a Windows Forms Control.
                        if (type.IsClass && typeof(IConnector).IsAssignableFrom(type))
                        {
                            try
                            {
                                IConnector connector = (IConnector)Activator.CreateInstance(type);
                                if (!typeof(IConfigurationControl).IsAssignableFrom(connector.ConfigurationControlType)
                                    || !typeof(Control).IsAssignableFrom(connector.ConfigurationControlType))
                                {
                                    throw new Exception("No valid configuration control");
                                }

                                // A second type with the same Guid makes Add throw. That is caught
                                // below, so the type loaded first keeps the Guid.
                                connectorTypes.Add(connector.Guid, type);
                                hasConnector = true;
                                tracer.WriteInfo("Hotspot connector type " + type.Name + " loaded.");
                            }
                            catch (Exception e)
                            {
                                tracer.WriteError(String.Format("Loading connector [{0}] of type [{1}] failed.", dllName, type.Name), e);
                            }
                        }
                    }

                    if (!hasConnector)
                    {
                        tracer.WriteInfo(String.Format("[{0}] is not a hotspot connector: No public class implementing IConnector found.", dllName));
                    }
                }
                catch (Exception e)
                {
                    // A failure to load or enumerate an assembly is traced as fatal but does not
                    // stop the scan of the remaining files.
                    tracer.WriteFatal(String.Format("Loading connector [{0}] failed.", dllName), e);
                }
            }

            //initializing engine
            try
            {
                // Unlike the assembly scan, failures from here on abort construction.
                configurationFolder = HotSpotServiceConfiguration.Instance.EngineConfiguration.ConnectorConfigurationFolder;
                connectorBaseFolder = HotSpotServiceConfiguration.Instance.EngineConfiguration.ConnectorWorkingFolder;
                customConsumerClass = HotSpotServiceConfiguration.Instance.EngineConfiguration.CustomConsumerClass;

                CreateDirectory(configurationFolder);
                CreateDirectory(connectorBaseFolder);
            }
            catch (Exception e)
            {
                tracer.WriteFatal(String.Format("Loading hotspot configuration failed. {0}", e.Message), e);
                throw;
            }

            try
            // delete old run files
            {
                // Lock files left in the configuration folder are deleted, and one that cannot be
                // removed fails the whole construction.
                foreach (String file in Directory.GetFiles(configurationFolder, "*.lck"))
                {
                    DeleteFile(file);
                }
            }
            catch (Exception e)
            {
                tracer.WriteFatal("Deleting old run files failed.", e);
                throw;
            }

            tracer.WriteInfo("Hotspot engines created.");
        }



        /// <summary>
        /// Wraps any failure in an Exception whose message names the path, appends the cause and
        /// keeps it as the inner exception.
        /// </summary>
        void DeleteFile(String path)
        {
            try
            {
                File.Delete(path);
            }
            catch (System.Exception ex)
            {
                throw new Exception(String.Format("Unable to delete file '{0}'.", path) + ex.Message, ex);
            }
        }



        DirectoryInfo CreateDirectory(String path)
        {
            try
            {
                return Directory.CreateDirectory(path);
            }
            catch (System.Exception ex)
            {
                throw new Exception(String.Format("Unable to create directory '{0}'.", path) + ex.Message, ex);
            }
        }
        #endregion



        /// <summary>
        /// The first caller creates the engine under the lock. If construction throws, instance
        /// stays null and the next access tries again.
        /// </summary>
        public static Engine Instance
        {
            get
            {
                lock (sync_instance)
                {
                    if (instance == null)
                    {
                        instance = CreateEngine("Capture");
                    }
                    return instance;
                }
            }
        }



        /// <summary>
        /// Logs a failure to both the trace and the event log, then rethrows it unchanged.
        /// </summary>
        static Engine CreateEngine(string captureInstanceName)
        {
            try
            {
                return new Engine(captureInstanceName);
            }
            catch (System.Exception ex)
            {
                String message = "Unable to create hotspot engine.";
                tracer.WriteError(message, ex);
                EventLogHelper.WriteError(message, ex);
                throw;
            }
        }


        public String ConnectorBaseFolder
        {
            get
            {
                return connectorBaseFolder;
            }
        }

        /// <summary>
        /// A snapshot copy, so the runner's timers can iterate while instances are added.
        /// </summary>
        internal List<ConnectorHandle> Instances
        {
            get
            {
                return new List<ConnectorHandle>(this.instances.Values);
            }
        }

        public String ConfigurationFolder
        {
            get
            {
                return configurationFolder;
            }
        }

        /// <summary>
        /// Exposed for callers to lock on; this class never locks it itself.
        /// </summary>
        public Object LastRunSync
        {
            get
            {
                return lastRunSync;
            }
        }








        /// <summary>
        /// Configuration files are expected to be named
        /// "&lt;connectorGuid&gt;_&lt;instanceGuid&gt;.xml", as getConfigFileName writes them. Only
        /// the part before the first underscore is parsed, and files whose connector type was not
        /// loaded are skipped silently.
        /// </summary>
        public void Start()
        {
            tracer.WriteFine("Starting hotspot engine.");

            foreach (String filePath in Directory.GetFiles(configurationFolder, "*.xml"))
            {
                try
                {
                    String fileName = Path.GetFileName(filePath);
                    // A name without an underscore makes IndexOf return -1 and Substring throw.
                    // That file is then traced as a failed load and the remaining files continue.
                    String id = fileName.Substring(0, fileName.IndexOf("_"));
                    Guid connectorGuid = new Guid(id);

                    if (!connectorTypes.ContainsKey(connectorGuid))
                    {
                        continue;
                    }

                    Type connectorType = connectorTypes[connectorGuid];
                    // A throwaway instance is needed only to learn the concrete configuration type
                    // for the serializer.
                    IConnector temp = (IConnector)Activator.CreateInstance(connectorType);

                    Type connectorConfigurationType = temp.GetEmptyConfiguration().GetType();
                    XmlSerializer serializer = new XmlSerializer(connectorConfigurationType);
                    IConnectorConfiguration config = null;
                    using (Stream fStream = File.OpenRead(filePath))
                    {
                        config = (IConnectorConfiguration)serializer.Deserialize(fStream);
                    }

                    // for downward compaibility
                    if (String.IsNullOrEmpty(config.InstanceName))
                    {
                        config.InstanceName = config.LocationName;
                    }

                    // The connector is created from the Guid stored inside the file, not the one
                    // in the file name.
                    IConnector connector = getConnector(config.ConnectorGuid);
                    connector.SetConfiguration(config);
                    ConnectorHandle handle = this.GetNewConnectorHandle(connector);
                    // Deleted handles are not kept: their instance Guid is reported to DspRunner
                    // and the handle is destroyed.
                    if (!handle.Deleted)
                    {
                        this.instances.Add(config.InstanceGuid, handle);
                    }
                    else
                    {
                        DspRunner.AddDeleted(config.InstanceGuid);
                        handle.Destroy();
                    }
                }
                catch (Exception e)
                {
                    tracer.WriteError(String.Format("Loading connector instance failed. {0} Filename={1}", e.Message, filePath), e);
                }
            }

            // The runners start only after every saved instance is registered, so their first
            // ticks see the full set.
            ConnectorRunner.Instance.Start();
            DspRunner.StatisticServerUrl = Properties.Settings.Default.StatisticServerUrl;
            DspRunner.Instance.Start(this.connectorBaseFolder);
            HotFolderConfigurationService.Publish(this, BasePort);

            tracer.WriteInfo("Started hotspot engine.");
        }



        /// <summary>
        /// Uses the configured custom consumer class when it is non-blank, otherwise the file-based
        /// DspFilesQueueConsumer. The consumer is initialised only for handles not marked deleted,
        /// with the instance Guid as its id and the SiteMap as its configuration string.
        /// </summary>
        private ConnectorHandle GetNewConnectorHandle(IConnector connector)
        {
            var customConsumerClassName = TrimToNull(this.customConsumerClass);

            IConsumer newConsumer = customConsumerClassName != null ? CreateCustomConsumer(customConsumerClassName) : new DspFilesQueueConsumer();
            ConnectorHandle newHandle = new ConnectorHandle(connector, newConsumer);
            if (!newHandle.Deleted)
            {
                newConsumer.InitConsumerInstance(connector.GetCurrentConfiguration().InstanceGuid.ToString(), connector.GetCurrentConfiguration().SiteMap);
            }

            return newHandle;
        }

        private IConsumer CreateCustomConsumer(string customConsumerClass)
        {
            Type type = null;
            try
            {
                // Resolves with throwOnError set, so a type outside this assembly and mscorlib
                // needs an assembly-qualified name. Failures in resolving, checking or
                // instantiating the type all surface as exceptions naming the class.
                type = Type.GetType(customConsumerClass, true);
            }
            catch (System.Exception ex)
            {
                throw new Exception(String.Format("Unable create custom consumer type '{0}'.", customConsumerClass) + " " + ex.Message, ex);
            }

            if (!typeof(IConsumer).IsAssignableFrom(type))
            {
                throw new Exception(string.Format("Custom consumer type '{0}' does not implement '{1}'.", type.FullName, typeof(IConsumer).Name));
            }

            try
            {
                IConsumer consumer = (IConsumer)Activator.CreateInstance(type);
                return consumer;
            }
            catch (System.Exception ex)
            {
                throw new Exception(String.Format("Unable create custom consumer instance of '{0}'.", type.FullName) + " " + ex.Message, ex);
            }
        }



        /// <summary>
        /// Returns null for null, empty or whitespace-only input, and otherwise the trimmed text;
        /// for example, " X " becomes "X".
        /// </summary>
        private string TrimToNull(string s)
        {
            if (s == null)
            {
                return null;
            }
            s = s.Trim();
            if (s.Length <= 0)
            {
                return null;
            }
            return s;
        }




        /// <summary>
        /// The runners stop first, so no new work is queued while the handles are told to stop.
        /// </summary>
        public void Stop()
        {
            tracer.WriteFine("Stopping hotspot engine.");

            ConnectorRunner.Instance.Stop();
            DspRunner.Instance.Stop();

            foreach (ConnectorHandle connector in this.GetInstances())
            {
                connector.Stop();
            }

            // Polls every 200 ms for up to 20 seconds, about 100 checks, then logs a warning and
            // returns even if instances are still running.
            DateTime timeout = DateTime.Now + TimeSpan.FromSeconds(20);
            while (this.GetInstances().Exists(delegate(ConnectorHandle connectorHandle) { return connectorHandle.State == ConnectorState.Running; }))
            {
                if (DateTime.Now > timeout)
                {
                    tracer.WriteWarning("Stopping hotspot engine due to timeout while one or more connectors are still running.");
                    break;
                }
                Thread.Sleep(200);
            }

            tracer.WriteInfo("Stopped hotspot engine.");
        }



        public IConnectorConfiguration CreateEmptyInstance(Guid id)
        {
            IConnector connector = getConnector(id);
            IConnectorConfiguration config = connector.GetEmptyConfiguration();
            return config;
        }




        internal List<ConnectorHandle> GetInstances()
        {
            return new List<ConnectorHandle>(this.instances.Values);
        }




        private IConnector getConnector(Guid connectorTypeId)
        {
            if (!connectorTypes.ContainsKey(connectorTypeId))
            {
                throw new Exception("Unknown connector type");
            }
            return (IConnector)Activator.CreateInstance(connectorTypes[connectorTypeId]);
        }



        private String getConfigFileName(IConnectorConfiguration config)
        {
            return Path.Combine(configurationFolder, config.ConnectorGuid.ToString() + "_" + config.InstanceGuid.ToString() + ".xml");
        }




        /// <summary>
        /// The configuration is validated only when enabled, so a disabled one is saved as it is.
        /// File.Create overwrites any existing file of the same name. A known instance gets the new
        /// configuration on its existing connector; an unknown one gets a new connector, handle and
        /// consumer.
        /// </summary>
        public void Save(IConnectorConfiguration config)
        {
            IConnector connector = getConnector(config.ConnectorGuid);
            if (config.Enabled)
            {
                connector.CheckConfiguration(config);
            }

            String fileName = getConfigFileName(config);
            XmlSerializer serializer = new XmlSerializer(config.GetType());
            using (FileStream fStream = File.Create(fileName))
            {
                serializer.Serialize(fStream, config);
                fStream.Close();
            }

            // Only the dictionary update is under this lock; the file write above happens outside
            // it.
            lock (this.instances)
            {
                if (this.instances.ContainsKey(config.InstanceGuid))
                {
                    this.instances[config.InstanceGuid].Connetor.SetConfiguration(config);
                }
                else
                {
                    IConnector cnnct = getConnector(config.ConnectorGuid);
                    cnnct.SetConfiguration(config);
                    this.instances.Add(config.InstanceGuid, this.GetNewConnectorHandle(cnnct));
                }
            }
        }



        internal List<Type> GetConnectorTypes()
        {
            return new List<Type>(connectorTypes.Values);
        }



        public void CheckConfiguration(IConnectorConfiguration config)
        {
            IConnector connector = this.getConnector(config.ConnectorGuid);
            connector.CheckConfiguration(config);
        }



        /// <summary>
        /// Only flags the request. ConnectorRunner's run-now timer picks it up within about half a
        /// second, provided the runner is active.
        /// </summary>
        public void RunNow(Guid guid)
        {
            if (instances.ContainsKey(guid))
            {
                this.instances[guid].SetState_RunNowRequested();
            }
            else
            {
                throw new Exception("Instance not found.");
            }
        }



        /// <summary>
        /// Unlike Restart and Delete, an unknown Guid here and in GetErrorDocuments surfaces as the
        /// dictionary's KeyNotFoundException.
        /// </summary>
        public void RemoveInstance(Guid guid)
        {
            this.instances[guid].DeleteInstance();
        }



        public ErrorDocument[] GetErrorDocuments(Guid guid)
        {
            return this.instances[guid].GetErrorDocuments();
        }



        public void Restart(Guid connectorGuid, String documentName)
        {
            if (instances.ContainsKey(connectorGuid))
            {
                this.instances[connectorGuid].Restart(documentName);
            }
            else
            {
                throw new ArgumentException("Connector id unknown", "connectorGuid");
            }
        }



        public void Delete(Guid connectorGuid, String documentName)
        {
            if (instances.ContainsKey(connectorGuid))
            {
                this.instances[connectorGuid].Delete(documentName);
            }
            else
            {
                throw new ArgumentException("Connector id unknown", "connectorGuid");
            }
        }



        public static int BasePort
        {
            get { return Properties.Settings.Default.BasePort; }
        }



        /// <summary>
        /// Set by Shutdown, or from outside through ShuttingDown. Once true, Shutdown returns
        /// without stopping again.
        /// </summary>
        bool shuttingDown = false;


        public bool ShuttingDown
        {
            get
            {
                return shuttingDown;
            }
            set
            {
                shuttingDown = value;
            }
        }



        /// <summary>
        /// Stops at most once. A caller that set ShuttingDown to true beforehand also turns this
        /// into a no-op.
        /// </summary>
        public void Shutdown()
        {
            if (shuttingDown)
            {
                return; // already shuting down due to other reason
            }
            shuttingDown = true;
            this.Stop();
        }
    }
}
