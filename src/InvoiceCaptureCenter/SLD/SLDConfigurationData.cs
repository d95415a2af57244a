using System;

namespace InvoiceCaptureCenter.SLD
{
	/// <summary>
	/// Where the SLD data are sent to: the host and port of the SAP System Landscape Directory and
	/// the user that sends them. The service stores it as XML and hands it on by remoting.
	/// </summary>
	[Serializable]
	public class SLDConfigurationData
	{
		#region Public Properties

		public string SLDHost { get; set; }

		public string Port { get; set; }

		public string User { get; set; }

		public string Password { get; set; }

		#endregion
	}
}
