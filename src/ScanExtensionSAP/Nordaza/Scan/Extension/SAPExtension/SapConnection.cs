using System.Reflection;
using System.Runtime.CompilerServices;
using Nordaza.Clients.CommonLibrary;
using SAP.Middleware.Connector;

namespace Nordaza.Scan.Extension.SAPExtension
{
	/// <summary>
	/// A connection to the SAP system of the login settings (Config), through the SAP .NET
	/// connector: an application server with its system number, or a message server with its
	/// service or system ID and logon group.
	/// </summary>
	public class SapConnection
	{
		private readonly Config m_Config;

		public SapConnection(Config config)
		{
			m_Config = config;
		}

		/// <summary>
		/// The connector's assembly; loading this method throws when the connector is missing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Assembly ConnectorAssembly()
		{
			return typeof(RfcDestination).Assembly;
		}

		/// <summary>
		/// The destination of the settings, logged on, or null while they are not filled.
		/// </summary>
		public RfcDestination Destination
		{
			get
			{
				if (!m_Config.IsFilled)
					return null;
				RfcConfigParameters parameters = new RfcConfigParameters();
				parameters[RfcConfigParameters.Name] = "ScanExtensionSAP";
				if (m_Config.ConnectionTypeTraditional)
				{
					parameters[RfcConfigParameters.AppServerHost] = m_Config.ApplicationServer;
					parameters[RfcConfigParameters.SystemNumber] = m_Config.SystemNumber;
				}
				else
				{
					parameters[RfcConfigParameters.MessageServerHost] = m_Config.MessageServer;
					if (m_Config.MessageService != string.Empty) parameters[RfcConfigParameters.MessageServerService] = m_Config.MessageService;
					if (m_Config.SystemID != string.Empty) parameters[RfcConfigParameters.SystemID] = m_Config.SystemID;
					parameters[RfcConfigParameters.LogonGroup] = m_Config.GroupName;
				}
				parameters[RfcConfigParameters.Client] = m_Config.Client;
				parameters[RfcConfigParameters.Language] = m_Config.Language;
				parameters[RfcConfigParameters.User] = m_Config.User;
				parameters[RfcConfigParameters.Password] = new string(SecureStringHelper.ReadSecureString(m_Config.Password));
				return SapNcoAdapter.LogOn(parameters);
			}
		}
	}
}
