using System;

using Nordaza.Scan.Extension;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Extension.Livelink
{
	/// <summary>
	/// Manages the Livelink session(s)
	/// </summary>
	[Guid("700442C2-EFB7-4744-9573-7700DDDADE1C")]
	[ComVisible(true)]
	public interface ISessionManager
	{
		/// <summary>
		/// Returns the session used for configuration and other static actions.
		/// </summary>
		ILapiSession StaticSession
		{
			// Shared session, separate from the sessions used for export.
			get;
		}

		/// <summary>
		/// Configures all information to access Livelink.
		/// </summary>
		void ConfigManager();

		/// <summary>
		/// Stored connection settings from configuration.
		/// </summary>
		string ConfigServer { get; }
		int ConfigPort { get; }
		bool ConfigSSOMode { get; }
		string ConfigUser { get; }
        /// <summary>
        /// Records management settings.
        /// </summary>
        bool ConfigUseRMService { get; }
        string ConfigRMAuthenticationUrl { get; }
        string ConfigRMRecordsManagementUrl { get; }
        /// <summary>
        /// Returns true if connected Content Server version is 16.3 and above
        /// otherwise returns false;
        /// </summary>
        bool IsCSREST { get; }
    }
}
