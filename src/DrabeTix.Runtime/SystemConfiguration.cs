/*
 * Holds the runtime settings of an instance: start-up mode, cluster master node and port, client
 * id, timeouts, plugin and cache locations, and cache behaviour. Each constructor calls Init,
 * which reads SaveIntermediateResult, CacheSize and CacheLifetime from the executable's
 * appSettings through ConfigurationManagerWrapper. Those values are kept both as parsed fields and
 * as raw strings, and a raw string that is present and parsable wins over anything assigned later
 * through the property setters. Setters replace empty or out-of-range input with defaults or
 * bounds instead of throwing, and Clone copies through those setters into a fresh instance.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using DrabeTix.Runtime.Processor;
using Microsoft.Win32;
using DrabeTix.ApplicationEnvironment;

namespace DrabeTix.Runtime
{
	public class SystemConfiguration : ICloneable
	{
		private int iRetries = 0;
		private string sPluginFolder = "plugins";
		private int iCacheSize = 32;
		private string sMasterNodeName = "";
		private int iMasterNodePort = 23000;
		private int iProcessorModuleTimeout = 1800;
		private string sClientId = "";
		private StartUpMode eStartUpMode = StartUpMode.Local;
        private bool cancelOperationsOnShutdown = true;

        private string cacheFolder = String.Empty;

        private bool saveIntermediateResult = true;
        /// <summary>
        /// Raw appSettings strings; they are non-null only when Init parsed the key, and then they
        /// override the matching fields in the getters.
        /// </summary>
        private string saveIntermediateResultConfigValue = null;
        private string cacheSizeConfigValue = null;

        private DrabeTix.Runtime.Processor.CacheLifetime cacheLifetime = DrabeTix.Runtime.Processor.CacheLifetime.Buffered;
        private string cacheLifetimeConfigValue = null;

        public SystemConfiguration()
		{
			Init();
			sClientId = CreateUniqueClientID();
			sMasterNodeName = Environment.MachineName;
		}

		public SystemConfiguration(StartUpMode startUpMode)
		{
			Init();
			eStartUpMode = startUpMode;
			sClientId = CreateUniqueClientID();
			sMasterNodeName = Environment.MachineName;
		}

		public SystemConfiguration(StartUpMode startUpMode, string clientID)
		{
			// Empty is rejected like null, both with ArgumentNullException.
			if ((clientID == null) || (clientID == string.Empty))
			{
				throw new ArgumentNullException ("clientID");
			}

			Init();
			eStartUpMode = startUpMode;
			sClientId = clientID;
			sMasterNodeName = Environment.MachineName;
		}

		/// <summary>
		/// This constructor keeps the default Local start-up mode.
		/// </summary>
		public SystemConfiguration(string masterNodeName)
		{
			if ((masterNodeName == null) || (masterNodeName == string.Empty))
			{
				throw new ArgumentNullException ("masterNodeName");
			}
			
			Init();
			this.sMasterNodeName = masterNodeName;
			sClientId = CreateUniqueClientID();
		}

		/// <summary>
		/// Builds the id from the executable file name without extension, an underscore and a new
		/// GUID, so two instances get different ids.
		/// </summary>
		private string CreateUniqueClientID()
		{
			return Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName) 
					+ "_" + Guid.NewGuid().ToString();
		}


		[Description("Identification of the client")]
		[Category("Cluster")]
		public string ClientId
		{
			get { return this.sClientId; }
			set { 
				// Null or empty assigns a freshly generated id instead of clearing it.
				if ((value == null) || (value == string.Empty))
				{
					this.sClientId = CreateUniqueClientID();
					return;
				}
				this.sClientId = value;
			}
		}

		[Description("Start up mode for the instance")]
		[Category("General")]
		public StartUpMode StartUpMode
		{
			get { return this.eStartUpMode; }
			set { this.eStartUpMode = value; }
		}

		[Description("Number of retries")]
		[Category("Cluster")]
		[DefaultValue("0")]
		public int Retries
		{
			get { return this.iRetries; }
			set { this.iRetries = value; }
		}

		[Description("Hostname of cluster master node")]
		[Category("Cluster")]
		[DefaultValue("localhost")]
		public string MasterNodeName
		{
			get { return this.sMasterNodeName; }
			set { 
				// Only the empty string maps to the machine name; any other value, "localhost"
				// included, is stored as given and resolved in MasterLoadManagerURL.
				if (value == string.Empty)
				{
					this.sMasterNodeName =  Environment.MachineName;
					return;
				}
				this.sMasterNodeName = value;
			}
		}

		[Description("Port of cluster master node")]
		[Category("Cluster")]
		[DefaultValue(23000)]
		public int MasterNodePort
		{
			get { return this.iMasterNodePort; }
			set { 
				// Negative ports fall back to the default 23000; zero and values above the TCP
				// port range are stored unchanged.
				if (value < 0)
				{
					this.iMasterNodePort = 23000;
					return;
				}
				this.iMasterNodePort = value;
			}
		}

		[Description("Timeout in seconds for processor node")]
		[Category("Cluster")]
		[DefaultValue(1800)]
		public int ProcessorModuleTimeout
		{
			get { return this.iProcessorModuleTimeout; }
			set { 
				// Negative timeouts fall back to 1800 seconds; zero is kept.
				if (value < 0)
				{
					this.iProcessorModuleTimeout = 1800;
					return;
				}
				this.iProcessorModuleTimeout = value;
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		[Browsable(false)]
		public string MasterLoadManagerURL
		{
			get 
			{
				string sHost = "";
				// The comparison is case-insensitive through ToLower, so "LocalHost" is also
				// replaced by this machine's name; the port follows after a colon, then a fixed
				// service path.
				if (sMasterNodeName.ToLower() == "localhost")
				{
					sHost = Environment.MachineName;
				}
				else
				{
					sHost = sMasterNodeName;
				}
				return string.Format("tcp://{0}:{1}/DrabeTix.Cluster.Application", 
					sHost, iMasterNodePort);
			}
		}

		[Browsable(false)]
		public string PluginFolder
		{
			get 
			{ 
				return this.sPluginFolder; 
			}
			set
			{
				// Only the empty string is replaced by the default folder name; null is stored.
				if (value == string.Empty)
				{
					this.sPluginFolder = "plugins";
					return;
				}
				this.sPluginFolder = value;
			}
		}

		public String GetDefaultCacheFolder()
		{
			// The folder is resolved once and kept in cacheFolder for later calls.
			if (string.IsNullOrEmpty(cacheFolder))
			{
                try
                {
                    // Three registry values under HKEY_LOCAL_MACHINE\SOFTWARE are tried in turn,
                    // and the first non-empty one is used; Registry.GetValue returns null when a
                    // key is absent.
                    String subKey = "CacheFolder";
                    //1st: 32 bit
                    cacheFolder = (String)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\AlraVia\\Capture Document Reader", subKey, String.Empty);
                    //2nd: 64 bit without executable path
                    if (string.IsNullOrEmpty(cacheFolder))
                    {
                        cacheFolder = (String)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\AlraVia\\AlraVia Capture Document Reader", subKey, String.Empty);
                    }
                    if (string.IsNullOrEmpty(cacheFolder))
                    {
                        cacheFolder = (String)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\AlraVia\\DrabeTix Professional", subKey, String.Empty);
                    }
                    // The directory is created only for a registry path; an empty string makes
                    // CreateDirectory throw, and the empty catch swallows that along with any
                    // registry or IO error.
                    if (cacheFolder != null) Directory.CreateDirectory(cacheFolder);
                }
                catch { }

                // The fallback is a Cache folder under the temp path and the product name and
                // version folders; this path is not created here.
                if (string.IsNullOrEmpty(cacheFolder))
				{
					cacheFolder = Path.Combine(
						Path.Combine(
						SpecialFolders.GetTempPath(), 
						Path.Combine(ProductInfo.Name,  ProductInfo.Version)),
						"Cache");
				}
			}

			return cacheFolder;
		}

		[Description("Size of cache")]
		[Category("Cache")]
		[DefaultValue(32)]
		public int CacheSize
		{
			get 
			{ 
                // A parsable CacheSize from appSettings always wins and is not clamped: with
                // "100000" in the config, the getter returns 100000 whatever was assigned.
                if (cacheSizeConfigValue != null)
                {
                    try {
                        return int.Parse(cacheSizeConfigValue);
                    } catch (Exception ) 
                    {

                    }
                    
                }
				return this.iCacheSize; 
			}
			set
			{
				// Assigned values are clamped to 0..60000; for example, -5 stores 0 and 70000
				// stores 60000.
				if (value < 0)
				{
					this.iCacheSize = 0;
					return;
				}
				if (value > 60000)
				{
					this.iCacheSize = 60000;
					return ;
				}
				this.iCacheSize = value;
			}
		}

        public bool CancelOperationsOnShutdown
        {
            get 
            {
                return cancelOperationsOnShutdown; 
            }
            set 
            { 
                cancelOperationsOnShutdown = value; 
            }
        }

        
        public bool SaveIntermediateResult
        {
            get 
            {
                // As with CacheSize, a parsable appSettings string takes priority over the field,
                // which only the setter changes.
                if (saveIntermediateResultConfigValue != null)
                {
                    try
                    {
                        return bool.Parse(saveIntermediateResultConfigValue);
                    } catch(Exception)
                    {
                    }
                }
              
                return saveIntermediateResult; 
            }
            set
            {
                saveIntermediateResult = value;
            }
        }

        public CacheLifetime CacheLifetime
        {
            get
            {
                if (cacheLifetimeConfigValue != null)
                {
                    try
                    {
                        // Enum.Parse is case-sensitive here and also accepts numeric strings; an
                        // unknown name falls through to the field.
                        return (CacheLifetime)Enum.Parse(typeof(CacheLifetime), cacheLifetimeConfigValue);
                    } catch(Exception)
                    {
                    }
                    
                }
                return cacheLifetime; 
            }
            set 
            { 
                cacheLifetime = value; 
            }
        }

        public void Init()
        {
            Init(new ConfigurationManagerWrapper());
        }

        public void Init(ConfigurationManagerWrapper config)
        {
           
            // All three keys share one try block, so a parse failure stops the reads that follow:
            // an invalid SaveIntermediateResult leaves CacheSize and CacheLifetime at their
            // defaults. Each raw string is stored only after its parse has succeeded.
            try
            {
                

                if (config.GetValue("SaveIntermediateResult") != null)
                {
                    saveIntermediateResult = bool.Parse(config.GetValue("SaveIntermediateResult"));
                    saveIntermediateResultConfigValue = config.GetValue("SaveIntermediateResult");
                }


                if (config.GetValue("CacheSize") != null)
                {
                    iCacheSize = int.Parse(config.GetValue("CacheSize"));
                    cacheSizeConfigValue = config.GetValue("CacheSize");
                }

                if (config.GetValue("CacheLifetime") != null)
                {
                    cacheLifetime = (CacheLifetime)Enum.Parse(typeof(CacheLifetime), config.GetValue("CacheLifetime"));
                    cacheLifetimeConfigValue = config.GetValue("CacheLifetime");
                }
             
            }
            catch (Exception )
            {
            }
        }


        #region ICloneable Members

        public object Clone()
        {
            // The new instance runs its own Init, and values are copied through the setters, so
            // clamping and defaulting apply, and the clone keeps the same ClientId.
            SystemConfiguration config = new SystemConfiguration();

            config.CacheSize = this.CacheSize;
            config.ClientId = this.ClientId;
            config.MasterNodeName = this.MasterNodeName;
            config.MasterNodePort = this.MasterNodePort;
            config.PluginFolder = this.PluginFolder;
            config.ProcessorModuleTimeout = this.ProcessorModuleTimeout;
            config.Retries = this.Retries;
            config.StartUpMode = this.StartUpMode;
            config.SaveIntermediateResult = this.SaveIntermediateResult;
            config.CacheLifetime = this.CacheLifetime;

            return config;
        }

        #endregion
        public static bool WiringEnabled
        {
            get
            {
                // Read from the registry on every access; a missing key gives null, whose ToString
                // throws into the catch, and a missing or non-numeric value leaves 0, all of which
                // mean false.
                Int32 value = 0;
                try
                {
                    object o = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\AlraVia\\Capture Document Reader\\22.4", "EnableWiring", 0);
                    Int32.TryParse(o.ToString() , out value);
                }
                catch
                {
                }
                return value != 0;
            }
        }
	}



    public class ConfigurationManagerWrapper
    {

        /// <summary>
        /// Stays null when OpenExeConfiguration throws; GetValue then throws
        /// NullReferenceException, which SystemConfiguration.Init catches.
        /// </summary>
        private System.Configuration.Configuration config;

        public ConfigurationManagerWrapper()
        {
            try
            {
                //http://stackoverflow.com/questions/3170779/read-values-in-app-config-file-dynamically-at-runtime

                config =
                   ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            }
            catch
            {

            }

           
        }

        public virtual String GetValue(String key)
        {
            // Returns null for a missing key, which Init treats as not configured.
            if (config.AppSettings.Settings[key] != null)
            {
                return config.AppSettings.Settings[key].Value;
            }

            return null;
        }


    }

}
