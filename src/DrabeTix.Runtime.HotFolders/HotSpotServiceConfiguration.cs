using System;
using System.IO;
using System.Xml.Serialization;
using DrabeTix;
using DrabeTix.ApplicationEnvironment;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime.HotFolders
{
	/// <summary>
	/// Configuration for the hot spot service.
	/// </summary>
	public class HotSpotServiceConfiguration
	{
		// Members
		private static HotSpotServiceConfiguration instance;
		private static readonly ITrace tracer = TraceManager.GetTracer(typeof(HotSpotServiceConfiguration));
        private static string XmlNamespace = "http://www.DrabeTix.com/HotSpotService/V01";

		/// <summary>
		/// Default configuration folder.
		/// </summary>
        internal static readonly string ServiceBaseFolder = Path.Combine(SpecialFolders.GetCommonApplicationDataPath(), @"Lorvidex\DrabeTix Professional\3.0\HotFolders");
        /// <summary>
        /// Both default folders sit under the common application data folder, so all users of the
        /// machine share them.
        /// </summary>
        public static readonly string DefaultConfigurationFolder = Path.Combine(ServiceBaseFolder, "Configuration");

		/// <summary>
		/// Default working folder.
		/// </summary>
		public static readonly string DefaultWorkingFolder = Path.Combine(ServiceBaseFolder, "Connectors");

		/// <summary>
		/// If set, the default folders are not applied and the configured values are checked instead.
		/// </summary>
		public bool InhibitDefaults;

		/// <summary>
		/// Current configuration.
		/// </summary>
		public static HotSpotServiceConfiguration Instance
		{
			get
			{
				// Initialize a new configuration if this will be the default instance.
				if (instance == null)
				{
					// The first read loads and validates the file; a failure throws here and
					// leaves instance null, so the next access retries the load.
					instance = GetHotSpotServiceConfiguration();
				}

				// The instance is cached for the process lifetime; file changes made after the
				// first access are not seen.
				return instance;
			}
		}

		/// <summary>
		/// Retrieves configuration from configuration file
		/// </summary>
        /// <returns>HotSpotServiceCofiguration</returns>
		private static HotSpotServiceConfiguration GetHotSpotServiceConfiguration()
		{
			// get the filename
            string filename = GetConfigurationFilename();

			// load the configuration file
			HotSpotServiceConfiguration configuration = File.Exists(filename) ? HotSpotServiceConfiguration.Load(filename) : new HotSpotServiceConfiguration();

			// initialize the defaults
			if (!configuration.InhibitDefaults)
			{
				// Defaults overwrite whatever folders the file held, so configured folder values
				// only take effect when InhibitDefaults is set.
				configuration.EngineConfiguration.ConnectorConfigurationFolder = HotSpotServiceConfiguration.DefaultConfigurationFolder;
                configuration.EngineConfiguration.ConnectorWorkingFolder = HotSpotServiceConfiguration.DefaultWorkingFolder;
			}

			// check the default have been set correctly
			else
			{
				// With defaults inhibited, all three engine settings are required; any blank or
				// whitespace value stops the configuration from loading.
				if (string.IsNullOrWhiteSpace(configuration.EngineConfiguration.ConnectorConfigurationFolder))
				{
					throw new Exception("The hot spot service configuration folder is not defined.");
				}

				if (string.IsNullOrWhiteSpace(configuration.EngineConfiguration.ConnectorWorkingFolder))
				{
					throw new Exception("The hot spot service working folder is not defined.");
				}

				if (string.IsNullOrWhiteSpace(configuration.EngineConfiguration.CustomConsumerClass))
				{
					throw new Exception("The hot spot service consumer plugin is not defined.");
				}
			}

			return configuration;
		}

        /// <summary>
        /// The file name is fixed under the shared service base folder, not the per-user folder.
        /// </summary>
        public static string GetConfigurationFilename()
        {
            try
            {
                return Path.Combine(ServiceBaseFolder, @"HotFolders.hcx");
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to get hot spot service configuration file name by base folder '{0}'.", ServiceBaseFolder) + " " + ex.Message, ex);
            }
        }

		/// <summary>
		/// Cotnains configuration information required to run the hot spot service.
		/// </summary>
		public EngineConfiguration EngineConfiguration = new EngineConfiguration();

        /// <summary>
        /// Load HotSpotServiceConfiguration from file
        /// </summary>
        public static HotSpotServiceConfiguration Load(string filename)
        {
            try
            {
                // The serializer must use this same namespace as Save, or files written by Save
                // will not deserialize.
                XmlSerializer serializer = new XmlSerializer(typeof(HotSpotServiceConfiguration), XmlNamespace);
                using (Stream str = File.OpenRead(filename))
                {
                    return (HotSpotServiceConfiguration)serializer.Deserialize(str);
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is appended so callers that log only Message still
                // see the cause.
                throw new Exception(string.Format("Unable to load hot spot configuration from file '{0}'.", filename) + " " + ex.Message, ex);
            }
        }

		/// <summary>
		/// Saves configurattion to a file.
		/// </summary>
		/// <param name="filename">Destination file.</param>
		public void Save(string filename)
		{
			try
			{
                XmlSerializer serializer = new XmlSerializer(typeof(HotSpotServiceConfiguration), XmlNamespace);
				// File.Create truncates an existing file, so a failure during serialization leaves
				// a partial or empty file behind.
				using (FileStream stream = File.Create(filename))
				{
					serializer.Serialize(stream, this);
					stream.Close();
				}
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("Unable to save hot spot configuration to file '{0}'.", filename) + " " + ex.Message, ex);
			}
		}
	}
}
