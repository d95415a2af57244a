// Stand-in for the document management service factory (Nordaza.Dms.Services) that the logon
// control asks for the user management service of a server; the factory is not part of this
// suite and the user management server is a sign-in service. The URL follows the endpoint form of
// the authentication client (http://server:port/ums/soap); the clientele is the app setting
// "Nordaza.Dms.Services.Clientele", else "default".
using System.Configuration;

namespace Nordaza.Dms.Services
{
	public class DmsServiceFactory
	{
		private static readonly DmsServiceFactory s_instance = new DmsServiceFactory();

		public static DmsServiceFactory getInstance()
		{
			return s_instance;
		}

		public string getUserManagementURL(string server, int port)
		{
			return "http://" + server + ":" + port + "/ums/soap";
		}

		public string getClientele(string server, int port)
		{
			return ConfigurationManager.AppSettings["Nordaza.Dms.Services.Clientele"] ?? "default";
		}
	}
}
