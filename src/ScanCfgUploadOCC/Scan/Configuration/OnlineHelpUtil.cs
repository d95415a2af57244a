using System;
using Nordaza.Clients.CommonLibrary;

namespace Scan.Configuration
{
	/// <summary>
	/// Static helpers that pick the help server URL. The registry value is used when it is a
	/// well-formed absolute URI; otherwise the library's default is used.
	/// </summary>
	public class OnlineHelpUtil
	{
		#region public methods

		/// <summary>
		/// <para>Reads registry key from, for help server settings are defined.
		/// The string value S:PrivateHelpServer is read from the GlobalSettings registry node.</para>
		/// <para>Returns private help server url string.</para>
		/// </summary>
		/// <returns></returns>
		public static string GetPrivateHelpServerFromRegistry()
		{
			// This stays empty when the key or value is missing or the read fails, and the caller
			// treats empty as "use the default server".
			string privateHelpServer = string.Empty;

			try
			{
				Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\IXOS\IXOS_ARCHIVE\6.0\Scan\GlobalSettings");
				if (key != null)
				{
					// GetValue returns null when the value is absent. A value of another type
					// makes the cast throw, which lands in the catch below.
					privateHelpServer = (string)key.GetValue("S:PrivateHelpServer");
					key.Close();
				}
				else
				{
					System.Diagnostics.Trace.WriteLine("Failed to read private help server information from registry. GlobalSettings registry node does not exist.", "3.LOGSEV");
				}
			}
			catch (System.Exception e)
			{
				System.Diagnostics.Trace.WriteLine("Failed to read private help server information from registry: " + e.Message, "3.LOGSEV");
			}

			return privateHelpServer;
		}

		/// <summary>
		/// Configures online hosted help using specified private help server url.
		/// </summary>
		/// <param name="privateHelpServer">Private help server url.</param>
		public static void ConfigureOnlineHostedHelp(string privateHelpServer)
		{
			try
			{
				string onlineHelpUrl = Nordaza.Clients.CommonLibrary.HtmlHelpWrapper.DefaultOnlineHelpUrl;
				// Null, empty and whitespace-only input all fall through to the default URL
				// without a log entry.
				if (!string.IsNullOrWhiteSpace(privateHelpServer))
				{
					// Only absolute URIs are accepted. A bare host name such as "helpsrv" is
					// rejected and logged.
					if (Uri.IsWellFormedUriString(privateHelpServer, UriKind.Absolute))
					{
						onlineHelpUrl = privateHelpServer;
					}
					else
					{
						System.Diagnostics.Trace.WriteLine("Entered private help server is not a valid url. Application will use the default help server.", "3.LOGSEV");
					}
				}

				Nordaza.Clients.CommonLibrary.HtmlHelpWrapper.ConfigureOnlineHelp(onlineHelpUrl);
			}
			catch (Exception ex)
			{
				// Failures are only logged, so the dialog still opens when help cannot be
				// configured.
				System.Diagnostics.Trace.WriteLine("Failed to configure online hosted help: " + ex.Message, "2.LOGSEV");
			}
		}


		/// <summary>
		/// <para>Reads registry key from, for help server settings are defined. If private help server
		/// settings are defined than sets private hosted help server otherwise sets the default hosted help server. The private help server is set during the setup.</para>
		/// <para>The string value S:PrivateHelpServer is read from the GlobalSettings registry node.</para>
		/// <para>If private help is not defined in registry than ConfigureOnlineHostedHelp() is called with empty parameter.
		/// This will cause setting the default online help.</para>
		/// </summary> 
		public static void ConfigureOnlineHostedHelp()
		{
			string privateHelpServer = GetPrivateHelpServerFromRegistry();

			ConfigureOnlineHostedHelp(privateHelpServer);
		}

		#endregion
	}
}
