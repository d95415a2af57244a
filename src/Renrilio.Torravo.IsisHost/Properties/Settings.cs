using System.Configuration;

namespace Renrilio.Torravo.IsisHost.Properties
{
	/// <summary>
	/// The host's settings, read from Renrilio.Torravo.IsisHost.exe.config.
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		/// <summary>
		/// Shows the host window with its log; when false the host runs hidden and ends when the
		/// stub connection is lost.
		/// </summary>
		[ApplicationScopedSetting]
		[DefaultSettingValue("False")]
		public bool ShowUI
		{
			get { return (bool)this["ShowUI"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("True")]
		public bool LoadConnectedScanners
		{
			get { return (bool)this["LoadConnectedScanners"]; }
		}
	}
}
