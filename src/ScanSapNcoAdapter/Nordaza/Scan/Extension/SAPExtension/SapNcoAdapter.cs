using SAP.Middleware.Connector;

namespace Nordaza.Scan.Extension.SAPExtension
{
	/// <summary>
	/// The scan client's calls into the SAP .NET connector, kept in an assembly of their own
	/// (ScanSapNcoAdapter.dll) whose reference to the connector SapNcoValidator checks.
	/// </summary>
	public static class SapNcoAdapter
	{
		/// <summary>
		/// Logs on to the SAP system of the parameters and hands back its destination; throws the
		/// connector's exception when the system is not reached or refuses the logon.
		/// </summary>
		public static RfcDestination LogOn(RfcConfigParameters parameters)
		{
			RfcDestination destination = RfcDestinationManager.GetDestination(parameters);
			destination.Ping();
			return destination;
		}
	}
}
