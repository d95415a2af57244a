using System;
using ScanCore = Nordaza.Scan.ScanCore;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Konfiguration von Scannenviews.
	/// </summary>
	public class ScanningSettings
	{
		public enum ScanningViewType
		{
			Thumbnails = 0,
			Page       = 1,
			Browse     = 2
		}

		IConfigNode                 m_machineConfig;
		/// <summary>
		/// Null means not loaded; CheckInit loads it from "ScanningViewSetting" on first access.
		/// </summary>
		ScanCore.ScanningViewSettings m_scanningViewSettings = null;

		public ScanningSettings(IConfigNode machineConfig)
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
				m_scanningViewSettings        = null;
			}
		}

		///<summary>
		/// Die momentane Scannenview
		///</summary>
		public ScanningViewType ScanningView
		{
			get
			{
				lock(this)
				{
					CheckInit();
					return m_scanningViewSettings.ScanningView;
				}
			}
			set
			{
				lock(this)
				{
					CheckInit();
					m_scanningViewSettings.ScanningView = value;
					// Each setter writes straight back to the machine config, so every single
					// change is persisted at once.
					Save();
				}
			}
		}

        ///<summary>
        /// Die Zeit nachdem die Anzeige aktualisiert wird
        ///</summary>
        public Int32 UpdateInterval
        {
            get
            {
                lock (this)
                {
                    CheckInit();
                    return m_scanningViewSettings.UpdateInterval;
                }
            }
            set
            {
                lock (this)
                {
                    CheckInit();
                    m_scanningViewSettings.UpdateInterval = value;
                    Save();
                }
            }
        }

		///<summary>
		/// Überprüft ob die interne Konfiguration schon geladen wurde
		///</summary>
		private void CheckInit()
		{
			// Load errors from the config node are not caught here and reach the caller of the
			// property.
			if(m_scanningViewSettings != null)
				return;
			m_scanningViewSettings = new ScanCore.ScanningViewSettings ( );
			ConfigNodeOperations.Transform(m_scanningViewSettings, m_machineConfig.GetSubNode("ScanningViewSetting"), false);
		}
		///<summary>
		/// Speichert die aktuelle Konfigureation in der Konfigurationsdatei oder in der Registry ab.
		///</summary>
		private void Save()
		{
			ConfigNodeOperations.Transform(m_machineConfig.GetSubNode("ScanningViewSetting"), m_scanningViewSettings);
		}
	}
}
