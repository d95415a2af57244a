using System;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.Security;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// How the scan configuration is kept: in this machine's registry only, or synchronised with
	/// a shared configuration file (the value "SCANCONFIGMODE" of the scan key).
	/// </summary>
	public enum ConfigurationMode
	{
		ConfigModeRegistry = 0,
		ConfigModeFile = 1
	}

	/// <summary>
	/// What the application's states share: the three configuration trees, the user's rights, the
	/// settings read from the machine configuration, the stock of documents and the processing core.
	/// </summary>
	public abstract class AppGlobals
	{
		private readonly IConfigNode m_machineMachineConfig;
		private readonly IConfigNode m_machineConfig;
		private readonly IConfigNode m_userConfig;
		private readonly UserRights m_rights = new UserRights();
		private readonly GeneralSettings m_generalSettings;
		private readonly IndexSettings m_indexSettings;
		private readonly GroupSettings m_staticGroups;
		private readonly ScanBatchSettings m_staticBatches;
		private readonly ScanFolderSettings m_staticFolders;
		private readonly ScanningSettings m_scanningSettings;
		private readonly CommandAliasList m_commandAliasList = new CommandAliasList();
		private ConfigurationManipulator m_manipulator;

		protected AppGlobals(IConfigNode machineMachineConfig, IConfigNode machineConfig, IConfigNode userConfig)
		{
			m_machineMachineConfig = machineMachineConfig;
			m_machineConfig = machineConfig;
			m_userConfig = userConfig;
			m_rights.Initialize(machineConfig.GetSubNode("UserRights"));
			m_generalSettings = new GeneralSettings(machineConfig);
			m_indexSettings = new IndexSettings(machineConfig);
			m_staticGroups = new GroupSettings(machineConfig);
			m_staticBatches = new ScanBatchSettings(machineConfig);
			m_staticFolders = new ScanFolderSettings(machineConfig);
			m_scanningSettings = new ScanningSettings(machineConfig);
		}

		/// <summary>The machine-wide configuration (HKLM).</summary>
		public IConfigNode MachineMachineConfig { get { return m_machineMachineConfig; } }

		/// <summary>The configuration of this machine as the user sees it.</summary>
		public IConfigNode MachineConfig { get { return m_machineConfig; } }

		/// <summary>The user's own settings.</summary>
		public IConfigNode UserConfig { get { return m_userConfig; } }

		public UserRights Rights { get { return m_rights; } }

		public GeneralSettings GeneralSettings { get { return m_generalSettings; } }
		public IndexSettings IndexSettings { get { return m_indexSettings; } }
		public GroupSettings StaticGroups { get { return m_staticGroups; } }
		public ScanBatchSettings StaticBatches { get { return m_staticBatches; } }
		public ScanFolderSettings StaticFolders { get { return m_staticFolders; } }
		public ScanningSettings ScanningSettings { get { return m_scanningSettings; } }

		/// <summary>The command that an alias (a sibling control) currently stands for.</summary>
		public CommandAliasList CommandAliasList { get { return m_commandAliasList; } }

		/// <summary>The configuration mode read from "SCANCONFIGMODE"; the registry when it is not set.</summary>
		public ConfigurationMode ConfigMode
		{
			get
			{
				try
				{
					IConfigNode appSettings = new RegistryConfigNode(RegistryRoot.HKCU, "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan");
					return (ConfigurationMode)Convert.ToInt32(appSettings.GetString("SCANCONFIGMODE"));
				}
				catch (Exception)
				{
					return ConfigurationMode.ConfigModeRegistry;
				}
			}
		}

		/// <summary>Exports, imports and shares the configuration of this machine.</summary>
		public ConfigurationManipulator Manipulator
		{
			get
			{
				if (m_manipulator == null)
					m_manipulator = new ConfigurationManipulator(m_machineMachineConfig, m_machineConfig, true, m_rights, TARGET_PLATFORM.LOCAL_MACHINE);
				return m_manipulator;
			}
		}

		/// <summary>The help file beside the application.</summary>
		public string HelpFilePath
		{
			get { return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EnterpriseScan.chm"); }
		}

		/// <summary>The customer's own help file, configured as "CustomerHelpFile" of the custom settings.</summary>
		public string CustomerHelpFilePath
		{
			get
			{
				try
				{
					return m_machineConfig.GetSubNode("CustomSettings").GetString("CustomerHelpFile");
				}
				catch (MissingValueException)
				{
					return string.Empty;
				}
			}
		}

		public abstract IPersistentStock PersistentStock { get; }

		public abstract ProcessingCore ProcessingCore { get; }

		public abstract void ReloadConfiguration();

		public abstract void ShutdownActions();
	}
}
