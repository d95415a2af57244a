/*
 * Wraps a Rebex Imap client behind IMailProvider so a connector can sign in to a mailbox, list
 * unseen messages, download them as MailMessage objects and then delete them or move them away.
 * Callers connect with Connect or ConnectSecure, then call Login, then select a folder with
 * SetFolder or SelectFolder before GetMessageList, GetMessage and DeleteMessage act on it. Close
 * and Dispose end the session. Login either passes a password straight to Rebex or obtains an
 * OAuth 2.0 access token through a static MSAL public client application. That application is
 * shared by all instances and is rebuilt only when the client id or authority changes. Each folder
 * check fetches the server's whole folder list again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

using DrabeTix.Diagnostics.Tracing;

using Rebex;
using Rebex.Mail;
using Rebex.Mime;
using Rebex.Mime.Headers;

using Rebex.Net;

namespace DrabeTix.Runtime.HotFolders.Connectors
{
    public class ImapProvider : IMailProvider, IDisposable
	{

		#region Private Variables

        /// <summary>
        /// One tracer is shared by all instances. It is separate from the optional Rebex
        /// communication log file.
        /// </summary>
        static readonly ITrace tracer = TraceManager.GetTracer(typeof(ImapProvider));
		/// <summary>
		/// DeleteMessage reads these names only to check folder writability and to find the copy
		/// target. Selecting a folder still needs SetFolder or SelectFolder.
		/// </summary>
		protected string inboxFolderName;
        protected string deletedFolderName;
        
		/// <summary>
		/// Each instance creates its own session in the constructor and releases it in Dispose.
		/// Every operation shares its connection and its currently selected folder.
		/// </summary>
		Imap _imap;

        // Microsoft App Client ID
        static string clientId = "00000000-0000-0000-0000-000000000000";
        static string tenant = "00000000-0000-0000-0000-000000000000";
        /// <summary>
        /// These hold the client id and authority that clientApp was last built from. Both are null
        /// until the first OAuth login, and Login requires non-empty values, so the first OAuth
        /// login always rebuilds clientApp.
        /// </summary>
        static string clientAppClientId;
        static string clientAppAuthority;
        /// <summary>
        /// The MSAL application is static, so instances share it and its in-memory token cache, and
        /// a token cached by one login can serve a later silent request in the same process.
        /// </summary>
        static Microsoft.Identity.Client.IPublicClientApplication clientApp = Microsoft.Identity.Client.PublicClientApplicationBuilder
                                                                               .Create(clientId)
                                                                               .WithAuthority(Microsoft.Identity.Client.AzureCloudInstance.AzurePublic, tenant, true)
                                                                               .WithDefaultRedirectUri()
                                                                               .Build();

		#endregion Private Variables

		#region Constructors

		/// <summary>
		/// Uses the default folder names. When logging is enabled, Rebex writes its communication
		/// log to logFileName at Debug level and the tracer records the file name.
		/// </summary>
		public ImapProvider(bool enableCommunicationLogging, string logFileName)
		{
            inboxFolderName = "INBOX";
            deletedFolderName = "Deleted Items";

			_imap = new Imap();
			if (enableCommunicationLogging) {
                _imap.LogWriter = new FileLogWriter(logFileName, LogLevel.Debug);
				ImapProvider.tracer.WriteFine(string.Format("Rebex communication log activated. File: {0}, LogLevel: Debug", logFileName));
			}
		}

        /// <summary>
        /// Same setup as the other constructor, but the folder names come from the caller. They are
        /// stored as given and are first checked when DeleteMessage runs.
        /// </summary>
        public ImapProvider(string inboxFolderName, string deletedFolderName, bool enableCommunicationLogging, string logFileName) 
        {
            this.inboxFolderName = inboxFolderName;
            this.deletedFolderName = deletedFolderName;

            _imap = new Imap();
            if (enableCommunicationLogging)
            {
                _imap.LogWriter = new FileLogWriter(logFileName, LogLevel.Debug);
                ImapProvider.tracer.WriteFine(string.Format("Rebex communication log activated. File: {0}, LogLevel: Debug", logFileName));
            }
        }

		#endregion Constructors

		#region Properties

        public string InboxFolderName
        {
            // The folder name of the folder from where the emails will be fetched when
            // using GetMessageList() OR GetMessage()
            set { this.inboxFolderName = value; }
            get { return this.inboxFolderName; }
        }

        public string DeletedFolderName
        {
            // The folder name of the folder where emails that are marked for deletion 
            // will be moved to.
            set { this.deletedFolderName = value; }
            get { return this.deletedFolderName; }
        }

		#endregion Properties

        #region Helper methods

        /// <summary>
        /// Close only disconnects. This method releases the Rebex client itself.
        /// </summary>
        public void Dispose()
        {
            _imap.Dispose();
        }

        #endregion Helper methods

        #region IMailProvider Members

        public void Close()
        {
            _imap.Disconnect();
        }

        /// <summary>
        /// Opens an unencrypted connection and returns the string Rebex reports for it.
        /// </summary>
        public string Connect(string server, int port)
        {
            return _imap.Connect(server, port);
        }

        /// <summary>
        /// Limits TLS to versions 1.0 through 1.2 before connecting. When checkCert is false, Rebex
        /// accepts any server certificate. Implicit mode starts TLS as soon as the connection opens
        /// (as on port 993). Explicit mode connects in plain text and then upgrades the connection.
        /// </summary>
        public string ConnectSecure(string server, int port, bool checkCert, bool useImplicitSecurity)
        {
            // In order to avoid known vulnerabilities in (some) SSL2 and SSL3 ciphers (RC4, SHA1, MD5)
            // We use TLS.
            _imap.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12;
            _imap.Settings.SslAcceptAllCertificates = !checkCert;
            SslMode sslMode = useImplicitSecurity ? SslMode.Implicit : SslMode.Explicit;
            return _imap.Connect(server, port, sslMode);
        }
        
        /// <summary>
        /// Without OAuth, Rebex negotiates the password method itself. With OAuth, an access token
        /// for the IMAP scope is obtained from MSAL and sent as an XOAUTH2 credential string, and
        /// every failure ends as a generic Exception.
        /// </summary>
        public void Login(string userName, string password, OAuthConfiguration oAuthConfig)
        {
            if (!oAuthConfig.UseOAuth)
            {
                try
                {
                    this._imap.Login(userName, password, ImapAuthentication.Auto);
                    return;
                }
                catch (Exception ex)
                {
                    // Only the message text of the original error is kept, not the exception as
                    // InnerException.
                    throw new Exception("Username or Password unknown: " + ex.Message);
                }
            }

            var authUser = "";
            var mailbox = "";

            // "svc/box" signs in as authUser "svc" but opens mailbox "box". The token is requested
            // for authUser, while the credential string names mailbox. A name without a slash uses
            // the same value for both, and any parts after a second slash are ignored.
            var splitUser = userName.Split('/');
            if (splitUser.Length > 1)
            {
                ImapProvider.tracer.WriteInfo("Found shared mailbox suffix");
                authUser = splitUser[0];
                mailbox = splitUser[1];
                ImapProvider.tracer.WriteInfo("Username: " + authUser + ", mailbox: " + mailbox);
            }
            else
            {
                authUser = userName;
                mailbox = userName;
            }

            ImapProvider.tracer.WriteInfo("Trying login with OAuth");

            // Both values must be non-empty. OAuthConfiguration starts them as empty strings, so
            // an unconfigured OAuth setup reaches the exception below.
            if (!oAuthConfig.AuthorityUrl.Equals(string.Empty) && !oAuthConfig.OAuthClientId.Equals(string.Empty))
            {
                // Rebuilding replaces the shared static app and drops its token cache. Instances
                // that alternate between configurations therefore lose cached tokens on each
                // switch.
                if (oAuthConfig.OAuthClientId != clientAppClientId || oAuthConfig.AuthorityUrl != clientAppAuthority)
                {
                    clientApp = Microsoft.Identity.Client.PublicClientApplicationBuilder
                                                                                       .Create(oAuthConfig.OAuthClientId)
                                                                                       .WithAuthority(Microsoft.Identity.Client.AzureCloudInstance.AzurePublic, oAuthConfig.AuthorityUrl, true)
                                                                                       .WithDefaultRedirectUri()
                                                                                       .Build();
                    clientAppClientId = oAuthConfig.OAuthClientId;
                    clientAppAuthority = oAuthConfig.AuthorityUrl;
                }
            }
            else
            {
                throw new Exception("If using OAuth, client id and authority URL cannot be empty.");
            }

            Microsoft.Identity.Client.AuthenticationResult authResult = null;
            // This is the single delegated scope that allows IMAP access as the signed-in user.
            var scopes = new[] { "https://outlook.office365.com/IMAP.AccessAsUser.All" };

            // An empty password tries the cache first and then an interactive sign-in. A non-empty
            // password tries the username-password flow first.
            if (string.IsNullOrEmpty(password))
            {
                // First get silently
                try
                {
                    ImapProvider.tracer.WriteWarning("Trying to get silently");

                    // Task.Run moves the async MSAL call to the thread pool, and GetResult blocks
                    // this synchronous method until it finishes. Without Task.Run, the await could
                    // need the caller's synchronization context.
                    authResult = Task.Run(async () =>
                    {
                        // This succeeds only if the shared app's cache already holds a usable
                        // token or refresh token for authUser, for example from an earlier
                        // interactive login in this process.
                        var accounts = await clientApp.AcquireTokenSilent(scopes, authUser)
                            .ExecuteAsync()
                            .ConfigureAwait(false);
                        return accounts;
                    }).GetAwaiter().GetResult();
                }
                catch (Microsoft.Identity.Client.MsalUiRequiredException ex)
                {
                    // MSAL throws MsalUiRequiredException when no cached token can be used without
                    // the user signing in.
                    ImapProvider.tracer.WriteInfo(("MsalUiRequiredException: " + ex.Message));
                    ImapProvider.tracer.WriteInfo("Could not get silently, trying interactively");

                    // Then interactively
                    try
                    {
                        authResult = Task.Run(async () =>
                        {
                            // Shows an account picker pre-filled with authUser. This needs someone
                            // at the machine to complete it.
                            var accounts = await clientApp.AcquireTokenInteractive(scopes)
                                .WithLoginHint(authUser)
                                .WithPrompt(Microsoft.Identity.Client.Prompt.SelectAccount)
                                .ExecuteAsync()
                                .ConfigureAwait(false);
                            return accounts;
                        }).GetAwaiter().GetResult();
                    }
                    catch (Microsoft.Identity.Client.MsalException exMsal)
                    {
                        // After this error authResult stays null, so Login ends at the "Could not
                        // acquire" exception further down.
                        ImapProvider.tracer.WriteError(string.Format("Error Acquiring Token:{0}{1}", Environment.NewLine, exMsal));
                    }
                    catch (Exception ex2)
                    {
                        // Any other failure of the interactive attempt falls back to integrated
                        // Windows authentication. The original error is logged only once that call
                        // returns, and if the call throws, its exception leaves Login.
                        authResult = Task.Run(async () =>
                        {
                            var accounts = await clientApp.AcquireTokenByIntegratedWindowsAuth(scopes)
                                .ExecuteAsync()
                                .ConfigureAwait(false);
                            return accounts;
                        }).GetAwaiter().GetResult();

                        ImapProvider.tracer.WriteError(string.Format("Error login in with IWA:{0}{1}", Environment.NewLine, ex2));
                    }
                }
            }
            else
            {
                try
                {
                    // The MSAL overload used here takes a SecureString, so the password is copied
                    // into one character by character.
                    var securePassword = new SecureString();
                    foreach (char ch in password)
                    {
                        securePassword.AppendChar(ch);
                    }

                    // This will get by username and password without prompting the user for their credentials
                    authResult = Task.Run(async () =>
                    {
                        // This username-password flow never prompts. It throws
                        // MsalUiRequiredException when the account needs consent or interactive
                        // sign-in. Only that exception is caught here; other MSAL errors from this
                        // call leave Login.
                        var accounts = await clientApp.AcquireTokenByUsernamePassword(scopes, authUser, securePassword)
                            .ExecuteAsync()
                            .ConfigureAwait(false);
                        return accounts;
                    }).GetAwaiter().GetResult();
                }
                catch (Microsoft.Identity.Client.MsalUiRequiredException exUI)
                {
                    // This will get if the user is not logged into this app, which will open a browser to prompt the user for their credentials
                    try 
	                {
                        ImapProvider.tracer.WriteInfo(String.Format("UI required: {0}{1}", Environment.NewLine, exUI));

                        authResult = Task.Run(async () =>
                        {
                            var accounts = await clientApp.AcquireTokenInteractive(scopes)
                                .WithLoginHint(authUser)
                                .WithPrompt(Microsoft.Identity.Client.Prompt.SelectAccount)
                                .ExecuteAsync()
                                .ConfigureAwait(false);
                            return accounts;
                        }).GetAwaiter().GetResult();
	                }
	                catch (Microsoft.Identity.Client.MsalException exMsal)
	                {
                        ImapProvider.tracer.WriteError(string.Format("Error Acquiring Token: {0}{1}", Environment.NewLine, exMsal));
	                }
                    catch (Exception ex2)
                    {
                        authResult = Task.Run(async () =>
                        {
                            var accounts = await clientApp.AcquireTokenByIntegratedWindowsAuth(scopes)
                                .ExecuteAsync()
                                .ConfigureAwait(false);
                            return accounts;
                        }).GetAwaiter().GetResult();

                        ImapProvider.tracer.WriteError(string.Format("Error login in with IWA:{0}{1}", Environment.NewLine, ex2));
                    }
                }
            }
            
            ImapProvider.tracer.WriteInfo("Got token, now trying to log in");

            // authResult is null when a branch's last attempt logged an MSAL error instead of
            // throwing.
            if (authResult == null)
            {
                ImapProvider.tracer.WriteError("Could not acquire OAuth token.");
                throw new Exception("Could not acquire valid OAuth token");
            }

            // Get token and turn it into a base64 string. This then gets return in the Login string that's sent to Rebex
            // Format for credentials: https://learn.microsoft.com/en-us/exchange/client-developer/legacy-protocols/how-to-authenticate-an-imap-pop-smtp-application-by-using-oauth
            var credentialFormat = "user={0}{1}auth=Bearer {2}{1}{1}";
            // Builds "user=" + mailbox, Ctrl-A, "auth=Bearer " + token, and then two Ctrl-A
            // characters. Convert.ToChar(1) supplies the Ctrl-A separator.
            var formattedCreds = string.Format(credentialFormat, mailbox, Convert.ToChar(1), authResult.AccessToken);
            var credsToBytes = Encoding.ASCII.GetBytes(formattedCreds);
            // The credential string is ASCII-encoded, then Base64-encoded, and handed to Rebex
            // with the OAuth 2.0 mechanism.
            var credsBase64 = Convert.ToBase64String(credsToBytes);

            try
            {
                _imap.Login(credsBase64, ImapAuthentication.OAuth20);
                ImapProvider.tracer.WriteInfo("Loggen in with OAuth");
			}
			catch (Exception ex)
			{
                ImapProvider.tracer.WriteError("Error logging in with Imap and OAuth: " + ex.Message);
                // The server's reason for rejecting the login goes only to the trace. Callers see
                // a fixed message.
                throw new Exception("Invalid token for IMAP using OAuth 2.0.");
			}                                
        }

        /// <summary>
        /// Works on the currently selected folder and fetches only the Fast and Envelope fields for
        /// each message, never the bodies. It returns the unique ids of messages without the Seen
        /// flag, so an empty folder, or one where every message is seen, gives an empty array.
        /// </summary>
        public MessageInfo[] GetMessageList()
		{
            // Get list of messages
			ImapMessageCollection list = _imap.GetMessageList(ImapListFields.Fast | ImapListFields.Envelope);

            ImapProvider.tracer.WriteFiner("Found " + list.Count + " emails in IMAP folder.");

            List<MessageInfo> output = new List<MessageInfo>();

            // Go through email list
            foreach (ImapMessageInfo info in list)
            {

                // If flagged as seen, continue.
                if (info.IsSeen)
                {
                    // Seen messages are skipped and traced, so they are never returned for
                    // download.
                    tracer.WriteFinest(string.Format("Email {0} received at {1} is marked as already seen.", info.UniqueId, info.ReceivedDate));
                    continue;
                }

                // Not flagged as seen, so add it to list.
                
                output.Add(new MessageInfo(info.UniqueId));
            }

            return output.ToArray();
		}

        public MailMessage GetMessage(string messageId)
        {
            MemoryStream tmpStream = new MemoryStream();
            // The id is a unique id from GetMessageList. Rebex writes the whole raw message into
            // the stream and returns the byte count, which sizes the buffer. A count above
            // int.MaxValue makes Convert.ToInt32 throw OverflowException.
            int numBytesDL = System.Convert.ToInt32(_imap.GetMessage(messageId, tmpStream));

            // Using Rebex.Mail.MailMessage
            byte[] content = new byte[numBytesDL];
            // The stream must be rewound to the start before copying, because after the download
            // its position sits at the end.
            tmpStream.Position = 0;
            tmpStream.Read(content, 0, numBytesDL);

            return new MailMessage(content);
        }

        /// <summary>
        /// An empty name returns false without touching the session. Otherwise the folder is
        /// selected and true is returned. A failing select throws from Rebex rather than returning
        /// false.
        /// </summary>
        public bool SetFolder(string folderName)
        {
            if (folderName.Length == 0)
            {
                return false;
            }

            _imap.SelectFolder(folderName);

            return true;
        }

        /// <summary>
        /// Writability is checked by folder name, but messageId is resolved in whichever folder is
        /// currently selected. The caller must therefore have selected InboxFolderName for the
        /// check to apply to the right folder.
        /// </summary>
        public void DeleteMessage(string messageId, MailDeleteMode deleteMode)
        {
            switch (deleteMode)
            {
                case MailDeleteMode.Delete:
                    if (FolderIsWritable(InboxFolderName))
                    {
                        _imap.DeleteMessage(messageId);
                        // Purge expunges the messages flagged as deleted in the selected folder,
                        // so the deletion is permanent at once.
                        _imap.Purge();
                    }
                    else
                        throw new Exception(String.Format("IMAP Delete: Folder {0} does not exist or is not writable.", InboxFolderName));
                    break;
                // The move is done as copy, delete, purge. If the copy throws, the delete never
                // runs and the original stays in place.
                case MailDeleteMode.MoveToFolder:
                    if (FolderIsWritable(InboxFolderName))
                    {
                        if (FolderIsWritable(DeletedFolderName))
                        {
                            _imap.CopyMessage(messageId, DeletedFolderName);
                            _imap.DeleteMessage(messageId);
                            _imap.Purge();
                        }
                        else
                            throw new Exception(String.Format("IMAP MoveToFolder: Destination folder {0} does not exist or is not writable.", DeletedFolderName));
                    }
                    else
                        throw new Exception(String.Format("IMAP MoveToFolder: Source folder {0} does not exist or is not writable.", InboxFolderName));
                    break;
                // Any other mode leaves the message untouched.
                default:
                    break;
            }
        }

        /// <summary>
        /// Makes two server round trips: one for the full folder list and one for the folder info.
        /// An unknown folder counts as not writable instead of throwing.
        /// </summary>
        public bool FolderIsWritable(string folderName)
        {
            if (FolderExists(folderName))
            {
                ImapFolder imapFolder = _imap.GetFolderInfo(folderName);
                // If folder is not read-only, return true;
                return !imapFolder.ReadOnly; 
            }
            else
            {
                return false;
            }
        }

        public bool FolderExists(string folderName)
        {
            List<string> folderList = GetFolders();
            // List.Contains compares names exactly and case-sensitively, so "inbox" does not match
            // "INBOX".
            return folderList.Contains(folderName);
        }

        public List<string> GetFolders()
        {
            // The empty folder name starts listing at the root, and the final true argument also
            // lists nested folders.
            ImapFolderCollection collection = _imap.GetFolderList("", ImapFolderListMode.All, true);
            List<string> folderList = new List<string>();
            foreach (ImapFolder folder in collection)
            {
                folderList.Add(folder.Name);
            }
            return folderList;
        }

        /// <summary>
        /// Unlike SetFolder, this passes true as the second argument, which opens the folder
        /// read-only, and it does not reject an empty name.
        /// </summary>
        public void SelectFolder(string name)
        {
            _imap.SelectFolder(name, true);
        }
        #endregion IMailProvider Members
    }
}
