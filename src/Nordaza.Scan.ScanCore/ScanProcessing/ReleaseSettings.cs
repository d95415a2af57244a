using System;
using ScanCore = Nordaza.Scan.ScanCore;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Konfiguration von Freigabeviews.
	/// </summary>
	public class ReleaseSettings
	{
		public enum ReleaseViewType
		{
			Thumbnails   = 0,
			Simple       = 1,
			ProgressOnly = 2,
		}

		IConfigNode                   m_machineConfig;
		ScanCore.ReleaseViewSettings  m_releaseViewSettings = null;

		public ReleaseSettings(IConfigNode machineConfig)
		{
			m_machineConfig = machineConfig;
			Reset();
		}

		///<summary>
		/// Resets the configuration to the default machine config settings
		///</summary>
		public void Reset()
		{
			lock(this)
			{
				m_releaseViewSettings        = null;
			}
		}

		///<summary>
		/// Die momentane Freigabeview
		///</summary>
		public ReleaseViewType ReleaseView
		{
			get
			{
				if(CheckInit())
					return m_releaseViewSettings.ReleaseView;
				// If the "ReleaseViewSetting" node can't be read, the view falls back to
				// ProgressOnly; the getter takes no lock.
				return ReleaseViewType.ProgressOnly;
			}
			set
			{
				lock(this)
				{
					// A failed load is ignored here, so the default object is written back and
					// overwrites the unreadable node on Save.
					CheckInit();
					m_releaseViewSettings.ReleaseView = value;
					Save();
				}
			}
		}

		///<summary>
		/// Überprüft ob die interne Konfiguration schon geladen wurde
		///</summary>
		private bool CheckInit()
		{
			if(m_releaseViewSettings != null)
			{
				return true;
			}
			// Assigned before loading, so after a failed load later calls return true and use the
			// default object instead of retrying.
			m_releaseViewSettings = new ScanCore.ReleaseViewSettings ( );
			try
			{
				ConfigNodeOperations.Transform(m_releaseViewSettings, m_machineConfig.GetSubNode("ReleaseViewSetting"), false);
			}
			catch(Exception)
			{
				return false;
			}
			return true;
		}
		///<summary>
		/// Speichert die aktuelle Konfigureation in der Konfigurationsdatei oder in der Registry ab.
		///</summary>
		private void Save()
		{
			ConfigNodeOperations.Transform(m_machineConfig.GetSubNode("ReleaseViewSetting"), m_releaseViewSettings);
		}
	}
}
