/*
 * Exposes machine-level undo and configuration options as properties. These are backed by two
 * settings objects loaded lazily from the "UndoSetting" and "ConfigurationSetting" subnodes of one
 * config node. Every getter and setter takes the instance lock and calls CheckInit to load any
 * object that is still null. Each setter then writes both objects back through Save at once. Reset
 * drops the cached objects so the next access rereads the config. Two static helpers build a
 * throwaway settings object from two nodes to read a single flag without an instance.
 */
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.ScanCore;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanProcessing
{
	public class GeneralSettings
	{
		/// <summary>
		/// Config node that is both the source for loading and the target for saving. Only its two
		/// subnodes are used.
		/// </summary>
		private IConfigNode m_machineConfig;
		/// <summary>
		/// Null after construction and after Reset. CheckInit fills it from the "UndoSetting"
		/// subnode on first use.
		/// </summary>
		private UndoSettings m_undoSettings;
        /// <summary>
        /// Null after construction and after Reset. CheckInit fills it from the
        /// "ConfigurationSetting" subnode on first use.
        /// </summary>
        private ConfigurationSettings m_configurationSettings;

		public GeneralSettings(IConfigNode machineConfig)
		{
			m_machineConfig = machineConfig;
			// Reset only clears the caches, so nothing is read from the config until a property is
			// first used.
			Reset();
		}

		/// <summary>
		/// Drops both cached objects without saving. Setters save immediately, so no change made
		/// through this class is lost, and the next property access reloads both subnodes.
		/// </summary>
		public void Reset()
		{
			lock (this)
			{
            m_undoSettings = null;
                m_configurationSettings = null;

			}
		}

		/// <summary>
		/// Read from the "UndoSetting" subnode, loaded on first use.
		/// </summary>
		public bool UndoEnabled
		{
			get
			{
				lock (this)
				{
					CheckInit();
					return m_undoSettings.Enabled;
				}
			}
		}
		

		public int UndoLevel
		{
			get
			{
				lock (this)
				{
					CheckInit();
					return m_undoSettings.Level;
				}
			}
		}
		

		/// <summary>
		/// Sets both undo values and saves once, so enabled and level are stored together rather
		/// than in two separate writes.
		/// </summary>
		public void SetUndo(bool enabled, int level)
		{
			lock (this)
			{
				CheckInit();
				m_undoSettings.Enabled = enabled;
				m_undoSettings.Level = level;
				// Save writes both settings objects, so changing the undo values also rewrites the
				// "ConfigurationSetting" subnode from its cached copy, and every configuration
				// setter below likewise rewrites "UndoSetting".
				Save();
			}
		}

    public bool UpdateWarning
    {
      get
      {
        lock (this)
        {
          CheckInit();
          return m_configurationSettings.UpdateConfigurationWarning;
        }
      }
      set
      {
        lock (this)
        {
          CheckInit();
          m_configurationSettings.UpdateConfigurationWarning = value;
                Save();
        }
      }
    }

        public bool SelectScannedDoc
        {
            get
            {
                lock (this)
                {
                    CheckInit();
                    return m_configurationSettings.SelectScannedDoc;
                }
            }
            set
            {
                lock (this)
                {
                    CheckInit();
                    m_configurationSettings.SelectScannedDoc = value;
                    Save();
                }
            }
        }

		public bool LogStatistics
		{
			get 
			{
				lock(this)
				{
					CheckInit();
					return m_configurationSettings.LogStatistics;
				}
			}
			set
			{
				lock(this)
				{
					CheckInit();
					m_configurationSettings.LogStatistics = value;
					Save();
				}
			}			
		}
		public bool ArchiveLogging
		{
			get 
			{
				lock(this)
				{
					CheckInit();
					return m_configurationSettings.ArchiveLogging;
				}
			}
			set
			{
				lock(this)
				{
					CheckInit();
					m_configurationSettings.ArchiveLogging = value;
					Save();
				}
			}			
		}
        public bool SkipArchiveConfirmationDialog
        {
            get { 
                lock (this)
                {
                    CheckInit();
                    return m_configurationSettings.SkipArchiveConfirmationDialog;
                }
            }
            set
            {
                lock (this)
                {
                    CheckInit();
                    m_configurationSettings.SkipArchiveConfirmationDialog = value;
                    Save();
                }
            }
        }
		public bool KeepOnTop
		{
			get 
			{
				lock(this)
				{
					CheckInit();
					return m_configurationSettings.KeepOnTop;
				}
			}
			set
			{
				lock(this)
				{
					CheckInit();
					m_configurationSettings.KeepOnTop = value;
					Save();
				}
			}			
		}

    public bool ShowEmptyTreeviewNodes
    {
      get 
      {
        lock(this)
        {
          CheckInit();
          return m_configurationSettings.ShowEmptyTreeviewNodes;
        }
      }
      set
      {
        lock(this)
        {
          CheckInit();
          m_configurationSettings.ShowEmptyTreeviewNodes = value;
          Save();
        }
      }			
    }    
		public bool NoteEncoding
		{
			get 
			{
				lock(this)
				{
					CheckInit();
					return m_configurationSettings.NoteEncoding;
				}
			}
			set
			{
				lock(this)
				{
					CheckInit();
					m_configurationSettings.NoteEncoding = value;
					Save();
				}
			}			
		}

        public bool PersistGlobalFieldValues
        {
            get
            {
                lock (this)
                {
                    CheckInit();
                    return m_configurationSettings.PersistGlobalFieldValues;
                }
            }
            set
            {
                lock (this)
                {
                    CheckInit();
                    m_configurationSettings.PersistGlobalFieldValues = value;
                    Save();
                }
            }
        }

        public bool RunInitScriptOnArchSubProfileChange
        {
            get
            {
                lock (this)
                {
                    CheckInit();
                    return m_configurationSettings.RunInitScriptOnArchSubProfileChange;
                }
            }
            set
            {
                lock (this)
                {
                    CheckInit();
                    m_configurationSettings.RunInitScriptOnArchSubProfileChange = value;
                    Save();
                }
            }
        }

        /// <summary>
        /// Maps to the LookForTKLKeysInBothDirections value of the configuration settings, so the
        /// stored name differs from this property's name.
        /// </summary>
        public bool AdvancedTKLDependencyHandling
        {
            get
            {
                lock (this)
                {
                    CheckInit();
                    return m_configurationSettings.LookForTKLKeysInBothDirections;
                }
            }
            set
            {
                lock (this)
                {
                    CheckInit();
                    m_configurationSettings.LookForTKLKeysInBothDirections = value;
                    Save();
                }
            }
        }

        /// <summary>
        /// The value is stored as given, with no check here that the font exists.
        /// </summary>
        public string ImprintFontName
        {
            get
            {
                lock (this)
                {
                    CheckInit();
                    return m_configurationSettings.ImprintFontName;
                }
            }
            set
            {
                lock (this)
                {
                    CheckInit();
                    m_configurationSettings.ImprintFontName = value;
                    Save();
                }
            }
        }

        /// <summary>
        /// No range check is made here, so zero or negative sizes are saved as they are.
        /// </summary>
        public int ImprintFontSize
        {
            get
            {
                lock (this)
                {
                    CheckInit();
                    return m_configurationSettings.ImprintFontSize;
                }
            }
            set
            {
                lock (this)
                {
                    CheckInit();
                    m_configurationSettings.ImprintFontSize = value;
                    Save();
                }
            }
        }

        public bool UseLAPI
        {
            get
            {
                lock (this)
                {
                    CheckInit();
                    return m_configurationSettings.UseLAPI;
                }
            }
            set
            {
                lock (this)
                {
                    CheckInit();
                    m_configurationSettings.UseLAPI = value;
                    Save();
                }
            }
        }

        /// <summary>
        /// Reads the update-warning flag without an instance. It fills a fresh settings object from
        /// the first node's "ConfigurationSetting" subnode and then from the second node's.
        /// </summary>
        public static bool GetUpdateWarning(IConfigNode machineMachineConfig, IConfigNode machineConfig)
        {
            ConfigurationSettings tempSettings = new ConfigurationSettings();

            try
            { 
                // Any exception from the first node is swallowed, including one from a null node.
                // In that case only the second node feeds the result.
                ConfigNodeOperations.Transform(tempSettings, machineMachineConfig.GetSubNode("ConfigurationSetting"), true);
            }
            catch
            {
            }

            // Not guarded, so a failure reading the second node reaches the caller.
            ConfigNodeOperations.Transform(tempSettings, machineConfig.GetSubNode("ConfigurationSetting"), false);
            return tempSettings.UpdateConfigurationWarning;
        }

        /// <summary>
        /// Same two-step read as GetUpdateWarning, returning the flag that controls selecting the
        /// scanned document.
        /// </summary>
        public static bool GetSelectScannedDoc(IConfigNode machineMachineConfig, IConfigNode machineConfig)
        {
            ConfigurationSettings tempSettings = new ConfigurationSettings();

            try
            {
                ConfigNodeOperations.Transform(tempSettings, machineMachineConfig.GetSubNode("ConfigurationSetting"), true);
            }
            catch
            {
            }

            ConfigNodeOperations.Transform(tempSettings, machineConfig.GetSubNode("ConfigurationSetting"), false);
            return tempSettings.SelectScannedDoc;
        }
        /// <summary>
        /// Loads each settings object independently and only if it is null, so repeated calls are
        /// cheap. It keeps no lock of its own, and every caller calls it while holding the instance
        /// lock.
        /// </summary>
        private void CheckInit()
        {
            if (m_undoSettings == null)
            {
                m_undoSettings = new UndoSettings();
                ConfigNodeOperations.Transform(m_undoSettings, m_machineConfig.GetSubNode("UndoSetting"), false);
            }
            if (m_configurationSettings == null)
            {
                m_configurationSettings = new ConfigurationSettings();
                ConfigNodeOperations.Transform(m_configurationSettings, m_machineConfig.GetSubNode("ConfigurationSetting"), false);
            }
        }


        /// <summary>
        /// Writes the undo settings first, then the configuration settings. It is called only after
        /// CheckInit under the lock, so neither object is null here.
        /// </summary>
        private void Save()
        {
            ConfigNodeOperations.Transform(m_machineConfig.GetSubNode("UndoSetting"), m_undoSettings);
            ConfigNodeOperations.Transform(m_machineConfig.GetSubNode("ConfigurationSetting"), m_configurationSettings);
        }
    }
}
