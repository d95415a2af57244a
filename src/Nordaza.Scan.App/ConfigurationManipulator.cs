using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.Security;

namespace Nordaza.Scan.App
{
	/// <summary>Which registry hive a shared configuration is written to.</summary>
	public enum TARGET_PLATFORM
	{
		LOCAL_MACHINE,
		CURRENT_USER
	}

	/// <summary>
	/// Moves the scan configuration: exports the current one to a file, imports one from a file,
	/// makes it the shared configuration of the machine or removes that, and keeps the
	/// configuration file of the file mode up to date.
	/// </summary>
	public class ConfigurationManipulator
	{
		private readonly IConfigNode m_sharedRoot;
		private readonly IConfigNode m_current;
		private readonly UserRights m_rights;
		private readonly TARGET_PLATFORM m_target;

		public ConfigurationManipulator(IConfigNode sharedRoot, IConfigNode current, bool showGUI, UserRights rights, TARGET_PLATFORM target)
		{
			m_sharedRoot = sharedRoot;
			m_current = current;
			m_rights = rights;
			m_target = target;
			ShowGUI = showGUI;
			Message = string.Empty;
		}

		/// <summary>Whether file names are asked for and errors shown in dialogs.</summary>
		public bool ShowGUI { get; set; }
		public string OutputPath { get; set; }
		public string InputPath { get; set; }
		public bool OverWrite { get; set; }
		/// <summary>Whether an import replaces the current configuration (else it is merged in).</summary>
		public bool Replace { get; set; }
		/// <summary>Why the last operation failed.</summary>
		public string Message { get; private set; }

		/// <summary>Writes the current configuration to OutputPath (asked for when ShowGUI is set).</summary>
		public bool ExportConfiguration()
		{
			Message = string.Empty;
			string path = OutputPath;
			if (ShowGUI)
			{
				using (SaveFileDialog dlg = new SaveFileDialog())
				{
					dlg.Filter = "Configuration (*.xml)|*.xml|All files (*.*)|*.*";
					if (dlg.ShowDialog() != DialogResult.OK)
						return false;
					path = dlg.FileName;
				}
			}
			else if (File.Exists(path) && !OverWrite)
			{
				Message = "The file '" + path + "' exists.";
				return false;
			}
			FileConfigNode file = new FileConfigNode();
			ConfigNodeOperations.Copy(file, m_current);
			file.Save(path);
			Trace.WriteLine("configuration exported to " + path, "4.LOGSEV");
			return true;
		}

		/// <summary>Reads a configuration from InputPath (asked for when ShowGUI is set) into the current one.</summary>
		public bool ImportConfiguration()
		{
			Message = string.Empty;
			string path = InputPath;
			if (ShowGUI)
			{
				using (OpenFileDialog dlg = new OpenFileDialog())
				{
					dlg.Filter = "Configuration (*.xml)|*.xml|All files (*.*)|*.*";
					if (dlg.ShowDialog() != DialogResult.OK)
						return false;
					path = dlg.FileName;
				}
			}
			FileConfigNode file = new FileConfigNode();
			try
			{
				file.Load(path);
			}
			catch (Exception e)
			{
				Message = "The configuration '" + path + "' cannot be read: " + e.Message;
				if (ShowGUI)
					MessageBox.Show(Message, "Import Configuration", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			if (Replace)
				ConfigNodeOperations.Clear(m_current);
			ConfigNodeOperations.Copy(m_current, file);
			Trace.WriteLine("configuration imported from " + path, "4.LOGSEV");
			return true;
		}

		/// <summary>Makes the current configuration the shared one (administrators only).</summary>
		public void MakeConfigurationShared()
		{
			if (m_rights != null && !m_rights.IsUserAdministrator(true) && !m_rights.IsUserAdminGroup())
				throw new UnauthorizedAccessException("Only an administrator can share the configuration.");
			ConfigNodeOperations.Clear(m_sharedRoot);
			ConfigNodeOperations.Copy(m_sharedRoot, m_current);
			Trace.WriteLine("configuration shared (" + m_target + ")", "4.LOGSEV");
		}

		/// <summary>Removes the shared configuration (administrators only).</summary>
		public void RemoveSharedConfiguration()
		{
			if (m_rights != null && !m_rights.IsUserAdministrator(true) && !m_rights.IsUserAdminGroup())
				throw new UnauthorizedAccessException("Only an administrator can remove the shared configuration.");
			ConfigNodeOperations.Clear(m_sharedRoot);
			Trace.WriteLine("shared configuration removed (" + m_target + ")", "4.LOGSEV");
		}

		/// <summary>
		/// In the file mode: writes the configuration (an IConfigNode) to the configuration file
		/// named by "ConfigurationFile" of its "ConfigurationSetting" node.
		/// </summary>
		public static void SynchConfiguration(object machineConfig)
		{
			IConfigNode node = machineConfig as IConfigNode;
			if (node == null)
				return;
			try
			{
				string path = node.GetSubNode("ConfigurationSetting").GetString("ConfigurationFile");
				FileConfigNode file = new FileConfigNode();
				lock (typeof(ConfigurationManipulator))
				{
					ConfigNodeOperations.Copy(file, node);
					file.Save(path);
				}
				Trace.WriteLine("configuration synchronised to " + path, "7.LOGSEV");
			}
			catch (Exception e)
			{
				Trace.WriteLine("configuration not synchronised: " + e.Message, "3.LOGSEV");
			}
		}
	}
}
