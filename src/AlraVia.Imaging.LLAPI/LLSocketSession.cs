/*
 * Session over a socket. It only supplies LapiSocketRequest objects for the server name and port,
 * and leaves parameter building, authentication and lazy initialization to LLSession.
 */
using System.Text;
using System.IO;
using System.Security;
using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
	public class LLSocketSession : LLSession
	{
		public LLSocketSession(string serverName, int port, string userName, SecureString password, string domain) 
			: base(serverName, port, userName, password, domain)
		{
		}

		public LLSocketSession(string serverName, int port, string cookie)
			: base(serverName, port, cookie)
		{
		}

		#region Overridden calling functions

		protected override LapiRequest CreateLapiRequest(LLAssoc parameters, Encoding encoding, Base.ServerTimeZoneConverter timeZoneConverter)
		{
			return new LapiSocketRequest(ServerName, Port, parameters, encoding, timeZoneConverter);
		}

		protected override LapiRequest CreateLapiRequest(LLAssoc parameters, Stream fileData, string fileName, Encoding encoding, Base.ServerTimeZoneConverter timeZoneConverter)
		{
			// The file name is not passed to LapiSocketRequest; the parameters' FilePath entry
			// already carries it.
			return new LapiSocketRequest(ServerName, Port, parameters, fileData, encoding, timeZoneConverter);
		}

		#endregion
		
	}
}
