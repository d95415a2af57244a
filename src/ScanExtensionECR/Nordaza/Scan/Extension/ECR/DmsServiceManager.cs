/*
 * Keeps one lazily created manager per process, holding the connection configuration read from the
 * registry, and a static customization-model session that every caller shares. Init loads the
 * configuration once; Session then returns the live session or, when there is none, tries Connect
 * with the stored settings and falls back to a modal login dialog. Connect builds a fresh model,
 * asks the context server's DmsService for the user management server and clientele, then logs in
 * to that server and to the context server, installing a certificate check only for the duration
 * of an HTTPS attempt. FreshSession logs out and drops the session so that the next Session call
 * reconnects. Two static flags let the relation retriever stop repeated login prompts once the
 * user has cancelled one.
 */
using Nordaza.Scan.Extension.ECR;
using AlraVia.Customization.Model;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Customization.Model.UserManagement;

namespace Nordaza.Scan.Extension.ECR
{
	#region Definitions

	/// <summary>
	/// The state that matters for connecting sits in m_Cfg and the static customizationModel;
	/// callers normally go through Instance and the static properties.
	/// </summary>
	public class DmsServiceManager
	{
		/// <summary>
		/// Created on first Instance access and then kept for the process lifetime; only the
		/// Instance getter assigns it.
		/// </summary>
		private static DmsServiceManager m_dmsManagerUnique = null;
		/// <summary>
		/// Shared session; null means "not connected". Connect, FreshSession and a failed login
		/// reset it, and GetUserManagementServerInfoFromContextServer writes to it, so it must
		/// already hold a model when that method runs.
		/// </summary>
		private static AlraVia.Customization.Model.WS.CustomizationModel customizationModel;

		/// <summary>
		/// Parent window
		/// Set by Initialize and used by PrivateSession to create a new session
		/// </summary>
		private System.Windows.Forms.IWin32Window m_Parent = null;

		/// <summary>
		/// Holds the configuration for the current connection
		/// </summary>
		ConfigECR m_Cfg;

		/// <summary>
		/// Initialization state of the component
		/// </summary>
		bool m_Init;

		// RelationRetriever.
		private static bool m_loginCancelled = false;

		// RelationRetriever.
		public static bool m_relationRetriever = false;
		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the DmsServiceManager class
		/// </summary>
		public DmsServiceManager()
		{
			// Initialize member with a ConfigECR object
			m_Cfg = new ConfigECR();
		}
		#endregion

		#region Properties


		/// <summary>
		/// Singleton access to the DmsServiceManager
		/// </summary>
		public static DmsServiceManager Instance
		{
			// If construction throws, the error is traced, shown and rethrown; the field stays
			// null, so the next access tries again.
			get
			{
				if (m_dmsManagerUnique == null)
				{
					try
					{
						m_dmsManagerUnique = new DmsServiceManager();
					}
					catch (Exception exception)
					{
						System.Diagnostics.Trace.WriteLine(exception, "2.LOGSEV");
						MessageBox.Show("Exception when doing: new DmsServiceManager(): " + exception.ToString(), "DEBUG - ERROR");
						throw;
					}
				}
				return (m_dmsManagerUnique);
			}
		}

		/// <summary>
		/// Returns the Session instance to the DmsServiceManager.
		/// </summary>
		public static AlraVia.Customization.Model.ICustomizationModel Session
		{
			// Goes through the private instance property, which may connect or open the login
			// dialog and can return null.
			get
			{
				// access instance private session property
				return Instance.PrivateSession;
			}
		}

		/// <summary>
		/// Initializes the component.
		/// </summary>
		/// <returns>
		/// true if the component is successfully initialized, otherwise false.
		/// </returns>
		public static bool Init
		{
			// Each read calls Initialize(); after the first success it only builds the registry
			// node objects again and returns true.
			get
			{
				// access instance initialize
				return (Instance.Initialize());
			}
		}

		/// <summary>
		/// Read again from HKCU on every call, including each certificate validation during
		/// Connect.
		/// </summary>
		public bool IgnoreSSLCertificateErrors
		{
			get
			{
				bool isFlagChecked = false;

				try
				{
					// A missing key makes OpenSubKey return null, so the chained GetValue throws;
					// the catch logs at severity 3 and returns false. A non-string value fails the
					// cast the same way.
					string registryValue = (string)Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\CustomSettings").GetValue("B:IgnoreSSLCertificateErrors");

					if (!string.IsNullOrEmpty(registryValue))
					{
						// True only for the text "true" in any letter case; "1" or "yes" give
						// false.
						isFlagChecked = registryValue.Equals("true", StringComparison.CurrentCultureIgnoreCase);
						if (isFlagChecked)
						{
							// Logged only when the flag is on; the off case is silent.
							Trace.WriteLine("IgnoreSSLCertificateErrors " + Convert.ToString(isFlagChecked), "6.LOGSEV");
						}
					}
				}
				catch (Exception exception)
				{
					Trace.WriteLine("Unable to read IgnoreSSLCertificateErrors flag", "3.LOGSEV");
					Trace.WriteLine(exception.Message, "3.LOGSEV");
				}

				return (isFlagChecked);
			}
		}
		/// <summary>
		/// Get the current Customization Model Session instance
		/// </summary>
		/// <remarks>
		/// This instance can return null if we can't connect correctly to 
		/// the archive.
		/// </remarks>
		private ICustomizationModel PrivateSession
		{
			// Returns the shared session, connecting or prompting only when there is none.
			get
			{
				// Return existing session if already connected to archive
				if (customizationModel != null)
				{
					return customizationModel;
				}

				// The cursor is saved because Connect and the login dialog change it.
				Cursor cursor = Cursor.Current;
				// Not connected to archive, create a new customizationModel instance
				if (!m_Cfg.IsFilled || Instance.Connect(m_Parent) == null)
				{
					// RelationRetriever.
					if (m_relationRetriever == false || m_loginCancelled == false)
					{
						// Reached when the configuration reports itself incomplete (Connect is
						// then not attempted) or when Connect failed after showing its own error.
						// The dialog is skipped only when relation-retriever mode is on and a
						// login was cancelled before, e.g. both flags true returns null without
						// prompting.
						DisplayLogin(m_Parent);
					}

				}
				Cursor.Current = cursor;
				// Returns whatever customizationModel holds after the dialog, possibly null.
				return customizationModel;

			}
		}

		/// <summary>
		/// Create and Get a Fresh customizationModel session
		/// </summary>
		/// <remarks>
		/// This instance can also return null if we can't connect correctly to 
		/// the archive.
		/// </remarks>
		public static ICustomizationModel FreshSession
		{
			get
			{
				// Logout and create new session from scratch
				if (customizationModel != null)
				{
					// Logout runs before the reference is dropped; setting null then forces
					// Session to connect anew.
					customizationModel.Logout();
					customizationModel = null;
				}
				// Session may prompt for login, so FreshSession can also return null.
				return Session;
			}
		}




		/// <summary>
		/// Gets the configuration settings.
		/// </summary>
		public ConfigECR Config
		{
			get { return m_Cfg; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Return a new customization model instance connected to the archive
		/// </summary>
		/// <param name="window">
		/// The parent window to show a dialog</param>
		/// <returns> Return a new customization model instance or null
		/// if there is an error
		/// </returns>
		public ICustomizationModel Connect(IWin32Window window)
		{
			// Saved so that finally restores it whether login succeeds or fails.
			Cursor cursor = Cursor.Current;

			try
			{
				// 6.5x: Change connection to be HTTPS compliant
				if (m_Cfg.Protocol.ToLower().Equals("https"))
				{
					// Added only for https and removed again in finally, so the check applies just
					// to this connection attempt.
					System.Net.ServicePointManager.ServerCertificateValidationCallback += CertificationValidationCallBack;
				}
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

				// A new model replaces the shared one before any login, and the following Logout
				// clears any state the new instance carries.
				customizationModel = new AlraVia.Customization.Model.WS.CustomizationModel(true);

				customizationModel.Logout();

				UserManagementServerInfo userMngtServer = null;
				// Must come after the assignment above, because the static method sets
				// SourceObject and Connected on customizationModel.
				userMngtServer = DmsServiceManager.GetUserManagementServerInfoFromContextServer(m_Cfg.Server, m_Cfg.Port, m_Cfg.Protocol);

				// The user management login comes first, using the URL and clientele reported by
				// the context server; the context server login follows with the same domain, user
				// and password.
				customizationModel.LoginToUserManagementServer(
					userMngtServer.userManagementServerURL, userMngtServer.clienteleName,
					m_Cfg.Domain, m_Cfg.Username, m_Cfg.Password);

				customizationModel.LoginToContextServer(
					m_Cfg.Server, m_Cfg.Port, m_Cfg.Protocol, m_Cfg.Domain, m_Cfg.Username, m_Cfg.Password);
			}
			catch (Exception exception)
			{
				// Log the login failed and don't store the session
				customizationModel = null;
				//
				string innerError = exception.InnerException != null ? exception.InnerException.Message : exception.Message;
				//
				m_Cfg.Password = "";

				// Failure path: the session is discarded, the stored password is blanked, and the
				// inner exception's message is shown when there is one, otherwise the outer
				// message.
				System.Diagnostics.Trace.WriteLine("displaying error message to scan operator", "4.LOGSEV");
				System.Diagnostics.Trace.WriteLine(exception.Message, "2.LOGSEV");
				System.Diagnostics.Trace.WriteLine(exception.StackTrace, "2.LOGSEV");

				// Show the message to the end-user
				System.Windows.Forms.MessageBox.Show(window, StringTable.GetString("Error occured during logon. ") + innerError,
						Caption.EnterpriseScan, MessageBoxButtons.OK, MessageBoxIcon.Error);

			}
			finally
			{
				// 6.5x: Remove the CertificationValidationCallBack handler if it was created
				if (m_Cfg.Protocol.ToLower().Equals("https"))
				{
					// Removing with a newly built delegate works because delegate equality
					// compares target and method.
					System.Net.ServicePointManager.ServerCertificateValidationCallback -= new System.Net.Security.RemoteCertificateValidationCallback(CertificationValidationCallBack);
				}
				// Restore previous cursor
				System.Windows.Forms.Cursor.Current = cursor;
			}

			// null after any failure, otherwise the logged-in model.
			return customizationModel;
		}


		/// <summary>
		///  Connect to a Context Server using the specified credentials
		/// </summary>
		/// <param name="serverName">The server name, e.g. "host.com"</param>
		/// <param name="portNumber">The port number, e.g. 8080</param>
		/// <param name="protocolName">The protocol name, e.g. "http" or "https"</param>
		/// <returns>The UserManagementServerInfo object, which includes the UserManagementServerInfo URL and the Clientele name.</returns>
		public static UserManagementServerInfo GetUserManagementServerInfoFromContextServer(string serverName, int portNumber, string protocolName)
		{
			UserManagementServerInfo userMngtServer = null;

			// The result is returned only when both values were found; otherwise an exception
			// leaves this method.
			userMngtServer = new UserManagementServerInfo();

			// create the context server web service URL
			string serviceEndpointAddress = protocolName + "://" + serverName + ":" + portNumber + "/archive/ws/DmsService";

			// 6.5x: Change connection to be HTTPS compliant            
			AlraVia.WSService.WSDmsClient wsDmsClient;
			if (protocolName.ToLower().Equals("https"))
			{
				wsDmsClient = new AlraVia.WSService.WSDmsClient("WSDmsPortSSL", serviceEndpointAddress);
			}
			else
			{
				wsDmsClient = new AlraVia.WSService.WSDmsClient("WSDmsPort", serviceEndpointAddress);
			}
			// - END - 6.5x: Change connection to be HTTPS compliant

			customizationModel.SourceObject = wsDmsClient;
			// Connected is set before the first server call; if GetServerInfo throws, Connect's
			// catch nulls the model again.
			customizationModel.Connected = true;

			AlraVia.WSService.OTAuthentication authentication = wsDmsClient.CreateOTAuthentication();

			// The only server round trip here; its property map supplies both values read next.
			AlraVia.WSService.WSServerInfo serverInfo = wsDmsClient.GetServerInfo(ref authentication);

			// get the user management URL.
			AlraVia.WSService.WSSimpleProperty userMgtUrl = serverInfo.WSPropertiesMap["USER_MGMT_URL"] as AlraVia.WSService.WSSimpleProperty;
			// get the clientele for the user management server 
			AlraVia.WSService.WSSimpleProperty clientele = serverInfo.WSPropertiesMap["CLIENTELE"] as AlraVia.WSService.WSSimpleProperty;

			// Both USER_MGMT_URL and CLIENTELE must be simple properties; otherwise a localized
			// error is thrown and Connect shows it.
			if (userMgtUrl != null && clientele != null)
			{
				userMngtServer.userManagementServerURL = userMgtUrl.value;
				userMngtServer.clienteleName = clientele.value;
			}
			else
			{
				Trace.WriteLine("DmsServiceManager.GetUserManagementServerInfoFromContextServer_NullReferenceError: Either wsListProperty is null or wsSimpleProperty.", "2.LOGSEV");
				throw new Exception(StringTable.GetString("ErrorWhileGettingUserMngtServerInfo"));
			}

			// VC34947 - handle the case when the clientele is empty.
			//if no connection to an user management server was established and povided in context server,
			//then use "defaultclientele" as clienteleName
			if (userMngtServer.clienteleName == "")
				userMngtServer.clienteleName = "defaultclientele";

			// Before this return, an empty clientele name from the server has been replaced by
			// defaultclientele; a null one is kept.
			return userMngtServer;
		}

		/// <summary>
		/// Handles the certification of the server. Uses the HTTPS resources.
		/// </summary>
		/// <param name="sender">Sender information.</param>
		/// <param name="cert">Certificates.</param>
		/// <param name="chain">Authentication chain.</param>
		/// <param name="sslError">SSL errors, if any.</param>
		/// <returns>True if there are no SSL errors or they are configured to be ignored; otherwise an exception is thrown.</returns>
		public bool CertificationValidationCallBack(object sender, System.Security.Cryptography.X509Certificates.X509Certificate cert, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslError)
		{
			// Returns true when errors are configured to be ignored or none occurred; otherwise it
			// throws with the SslPolicyErrors name appended, e.g. RemoteCertificateNameMismatch,
			// which fails the request inside Connect.
			if (IgnoreSSLCertificateErrors || sslError == System.Net.Security.SslPolicyErrors.None)
			{
				return true;
			}
			else
			{
				// throw a server certificate exception
				throw new Exception("Error.CannotValidateServerCertificate" + sslError.ToString());
			}
		}

		/// <summary>
		/// Initializes the component using a specified configuration node.
		/// </summary>
		/// <param name="ConfigHklmHklmNode">
		/// Configuration node in the Local machine hive, local machine section.
		/// </param>
		/// <param name="ConfigHkcuHklmNode">
		/// Configuration node in the Current user hive, local machine section.
		/// </param>
		/// <param name="ConfigHkcuHkcuNode">
		/// Configuration node in the Current user hive, current user section.
		/// </param>
		/// <param name="parent">
		/// Specifies the parent window. The parent window is required for displaying
		/// message boxes.
		/// </param>
		/// <remarks>
		///	Read configuration settings from the specified configuration nodes.
		/// </remarks>
		public void Initialize(
			IConfigNode ConfigHklmHklmNode,
			IConfigNode ConfigHkcuHklmNode,
			IConfigNode ConfigHkcuHkcuNode,
			IWin32Window parent)
		{
			// Unlike the parameterless overload, this one has no m_Init guard, reloads the
			// configuration on every call and keeps parent for later dialogs.
			m_Cfg.ConfigHklmHklmNode = ConfigHklmHklmNode;
			m_Cfg.ConfigHkcuHklmNode = ConfigHkcuHklmNode;
			m_Cfg.ConfigHkcuHkcuNode = ConfigHkcuHkcuNode;

			// Deserialize has to follow the three node assignments above, since it reads from
			// them.
			m_Cfg.Deserialize();

			m_Parent = parent;

		}

		/// <summary>
		/// Initializes the component using a configuration node pointing
		/// to the DmsServiceManager location (registry).
		/// </summary>
		/// <returns>
		/// true if the component is successfully initialized, otherwise false.
		/// </returns>
		public bool Initialize()
		{
			// Must be entered only once

			try
			{
				// The nodes are built on every call, before the m_Init check, so only the
				// deserialization below is done once.
				IConfigNode appBaseHklm = new RegistryConfigNode(RegistryRoot.LocalMachine, "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM");
				IConfigNode appBaseHkcuHklm = new RegistryConfigNode(RegistryRoot.CurrentUser, "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM");
				IConfigNode appBaseHkcuHkcu = new RegistryConfigNode(RegistryRoot.CurrentUser, "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKCU");

				IConfigNode ConfigHklmHklmNode = appBaseHklm.GetSubNode("Extensions\\Nordaza.Scan.Extension.ConfigureServerAndPipeline");
				IConfigNode ConfigHkcuHklmNode = appBaseHkcuHklm.GetSubNode("Extensions\\Nordaza.Scan.Extension.ConfigureServerAndPipeline");
				IConfigNode ConfigHkcuHkcuNode = appBaseHkcuHkcu.GetSubNode("Extensions\\Nordaza.Scan.Extension.ConfigureServerAndPipeline");

				// The configuration is loaded only on the first successful call; later calls
				// return true without reading the registry again.
				if (m_Init == false)
				{
					m_Cfg.ConfigHklmHklmNode = ConfigHklmHklmNode;
					m_Cfg.ConfigHkcuHklmNode = ConfigHkcuHklmNode;
					m_Cfg.ConfigHkcuHkcuNode = ConfigHkcuHkcuNode;

					// Deserialize the configuration
					m_Cfg.Deserialize();

					// Now complete
					m_Init = true;

					// Clears any parent set by the other overload, so dialogs opened later have no
					// owner window.
					m_Parent = null;
				}

				return true;
			}
			catch (Exception exception)
			{
				// On any exception m_Init stays false, so the next call retries; the message is
				// traced and shown before false is returned.
				System.Diagnostics.Trace.WriteLine(exception.Message, "2.LOGSEV");
				System.Windows.Forms.MessageBox.Show(exception.Message);
			}
			return false;
		}

		/// <summary>
		/// Opens a modal login form.
		/// </summary>
		/// <param name="parent">
		/// The parent window for displaying the message for failed connection attempts. Using null
		/// as parent window will cause the dialog to popup on the primary monitor.
		/// </param>
		/// <returns>
		/// DialogResult.OK - if the user provided valid login credentials and they were tested.
		/// DialogResult.Cancel - if the canceled the login.
		/// </returns>
		/// <remarks>
		/// This call will serialize configuration settings is returning DialogResult.OK
		/// </remarks>
		public DialogResult DisplayLogin(IWin32Window parent)
		{
			// Create a login form
			LoginFormECR loginForm = new LoginFormECR(this);

			// Display the dialog window modal to the parent. Loop as long as the
			// dialog returns DialogResult.Abort.
			do
			{
			} while (loginForm.ShowDialog(parent) == DialogResult.Abort);

			// Store configuration if the Login was successful
			if (loginForm.DialogResult == DialogResult.OK)
			{
				// Write serialized configuration
				m_Cfg.Serialize();

				// Reached once the form returns anything other than Abort, since the empty loop
				// shows it again on Abort; only OK writes the configuration back.
				return DialogResult.OK;
			}
			else if (loginForm.DialogResult == DialogResult.Cancel)
			{
				// RelationRetriever.
				if (m_relationRetriever == true)
				{
					// Recorded only in relation-retriever mode; PrivateSession then stops opening
					// the dialog.
					m_loginCancelled = true;
				}
			}

			// Didn't store serialized stuff because login was canceled
			return loginForm.DialogResult;
		}
		#endregion
	}
}
