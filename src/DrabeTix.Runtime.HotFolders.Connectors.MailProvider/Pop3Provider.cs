/*
 * Implements the mail provider contract over POP3 with the Rebex Pop3 client, and adds OAuth 2.0
 * login through MSAL. A caller constructs the provider, connects with Connect or ConnectSecure,
 * and calls Login. It then lists messages and fetches or deletes them by the unique id that
 * GetMessageList returns, and finally calls Close and Dispose. Every message operation turns the
 * unique id into the session's sequence number by listing the mailbox again. The MSAL public
 * client application is a static field shared by all instances, and is rebuilt only when the OAuth
 * client id or authority changes.
 */
using DrabeTix.Diagnostics.Tracing;
using Microsoft.Identity.Client;
using Rebex;
using Rebex.Net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using Pop3 = Rebex.Net.Pop3;
using SslMode = Rebex.Net.SslMode;
using LogLevel = Rebex.LogLevel;

namespace DrabeTix.Runtime.HotFolders.Connectors
{
    /// <summary>
    ///     MailProvider implementation for Pop3. Uses the Rebex mail component
    /// </summary>
    public class Pop3Provider : IMailProvider
    {
        #region Private Fields

        private static readonly ITrace tracer = TraceManager.GetTracer(typeof(Pop3Provider));
        /// <summary>
        /// One Rebex POP3 session per provider, created in the constructor and released in Dispose.
        /// </summary>
        private readonly Pop3 _pop;

        #endregion Private Fields

        private static string clientId  = "00000000-0000-0000-0000-000000000000";
        private static string tenant    = "00000000-0000-0000-0000-000000000000";
        /// <summary>
        /// Hold the client id and authority that clientApp was last built with. Both start null, so
        /// the first OAuth login with a non-empty configuration always rebuilds clientApp,
        /// replacing the initializer's instance before it requests any token.
        /// </summary>
        private static string clientAppClientId;
        private static string clientAppAuthority;
        private static IPublicClientApplication clientApp = PublicClientApplicationBuilder
            .Create(clientId)
            .WithAuthority(AzureCloudInstance.AzurePublic, tenant, validateAuthority: true)
            .WithDefaultRedirectUri()
            .Build();

        #region Public Constructors

        /// <summary>
        /// With logging enabled, the Rebex protocol trace goes to logFileName at Debug level;
        /// logFileName is ignored otherwise.
        /// </summary>
        public Pop3Provider(bool enableCommunicationLogging, string logFileName)
        {
            _pop = new Pop3();
            if (enableCommunicationLogging)
            {
                _pop.LogWriter = new FileLogWriter(logFileName, LogLevel.Debug);
                tracer.WriteFine(string.Format("Rebex communication log activated. File: {0}, LogLevel: Debug", logFileName));
            }
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        ///     Connects to a POP3 Server
        /// </summary>
        /// <param name="server">
        ///      The server
        /// </param>
        /// <param name="port">
        ///      The port
        /// </param>
        /// <returns>
        ///     The greeting message
        /// </returns>
        public string Connect(string server, int port)
        {
            return _pop.Connect(server, port);
        }

        /// <summary>
        ///     Connects to a POP3S server
        /// </summary>
        /// <param name="server">
        ///      The server
        /// </param>
        /// <param name="port">
        ///      The port
        /// </param>
        /// <param name="checkCert">
        ///     Whether the server certificate should be validated
        /// </param>
        /// <param name="useImplicitSecurity">
        ///     Use implicit SSL/TLS (otherwise explicit)
        /// </param>
        /// <returns>
        ///     The greeting message
        /// </returns>
        public string ConnectSecure(string server, int port, bool checkCert, bool useImplicitSecurity)
        {
            // These settings must be in place before Connect because they govern the TLS handshake
            // done during it; with checkCert false, any server certificate is accepted.
            _pop.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12;
            _pop.Settings.SslAcceptAllCertificates = !checkCert;
            // Implicit mode starts TLS as soon as the connection opens; explicit mode connects in
            // plain text and upgrades with the POP3 STLS command.
            var sslmode = useImplicitSecurity ? SslMode.Implicit : SslMode.Explicit;

            return _pop.Connect(server, port, sslmode);
        }

        /// <summary>
        ///     Logs in using the provided username and password
        /// </summary>
        /// <param name="userName">
        ///     The username
        /// </param>
        /// <param name="password">
        ///     The password
        /// </param>
        /// <param name="oAuthConfig">
        ///     OAuth configuration for use if authentication is done via OAuth
        /// </param>
        public void Login(string userName, string password, OAuthConfiguration oAuthConfig)
        {
            // Without OAuth, the library picks a mechanism the server offers, and any login
            // failure surfaces as the same fixed exception message.
            if (!oAuthConfig.UseOAuth)
            {
                try
                {
                    _pop.Login(userName, password, Pop3Authentication.Auto);
                }
                catch
                {
                    throw new Exception("Username oder Password unknown.");
                }
            }
            else
            {
                string authUser;
                string mailbox;
                // A username such as 'svc/shared' authenticates as 'svc' but opens the mailbox
                // 'shared'. With 'a/b/c', parts after the second are ignored. Without a slash, the
                // full username is used for both.
                string[] userNameParts = userName.Split('/');
                if (userNameParts.Length > 1)
                {
                    tracer.WriteInfo("Found shared mailbox suffix");
                    authUser = userNameParts[0];
                    mailbox = userNameParts[1];
                    tracer.WriteInfo("Username: " + authUser + ", mailbox: " + mailbox);
                }
                else
                {
                    authUser = userName;
                    mailbox = userName;
                }
               
                tracer.WriteInfo("Trying login with OAuth");
                // Both the client id and the authority must be non-empty, or Login throws before
                // any token request.
                if (!(oAuthConfig.AuthorityUrl.Equals(string.Empty) || oAuthConfig.OAuthClientId.Equals(string.Empty)))
                {
                    // Rebuilding only on change keeps the existing application and its in-memory
                    // token cache, which lets the silent acquisition below reuse a token from an
                    // earlier login. The authority value is passed as the tenant argument for the
                    // public Azure cloud.
                    if (oAuthConfig.OAuthClientId != clientAppClientId || oAuthConfig.AuthorityUrl != clientAppAuthority)
                    {
                        clientApp = PublicClientApplicationBuilder.Create(oAuthConfig.OAuthClientId)
                                                        .WithAuthority(AzureCloudInstance.AzurePublic, oAuthConfig.AuthorityUrl, validateAuthority: true)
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

                AuthenticationResult result = null;
                // Requests delegated POP access to Outlook mailboxes on behalf of the signed-in
                // user.
                string[] scopes = new string[] { "https://outlook.office.com/POP.AccessAsUser.All" };
                // An empty password selects cached sign-in first; a non-empty one selects the
                // username/password flow. Both fall back to an interactive prompt when MSAL
                // reports that user interaction is required.
                if (string.IsNullOrEmpty(password))
                {
                    // Try silently first
                    try
                    {
                        tracer.WriteInfo("Trying to get silently");
                        // Login is synchronous, so the async MSAL call runs on the thread pool and
                        // is blocked on. GetAwaiter().GetResult() rethrows the original exception
                        // rather than an AggregateException, which is why the typed catch clauses
                        // can match it.
                        result = Task.Run(async () =>
                        {
                            AuthenticationResult token = await clientApp.AcquireTokenSilent(scopes, authUser)
                                                                        .ExecuteAsync();
                            return token;
                        }).GetAwaiter().GetResult();
                    }
                    catch (MsalUiRequiredException e)
                    {
                        tracer.WriteInfo("MsalUiRequiredException: " + e.Message);
                        tracer.WriteInfo("Could not get silently, trying interactively");
                        try
                        {
                            result = Task.Run(async () =>
                            {
                                AuthenticationResult token = await clientApp.AcquireTokenInteractive(scopes)
                                                                            .WithLoginHint(authUser)
                                                                            .WithPrompt(Prompt.SelectAccount)
                                                                            .ExecuteAsync();
                                return token;
                            }).GetAwaiter().GetResult();
                        }
                        catch (MsalException msalEx)
                        {
                            tracer.WriteError($"Error Acquiring Token:{Environment.NewLine}{msalEx}");
                        }
                        catch (Exception ex)
                        {
                            result = Task.Run(async () =>
                            {
                                AuthenticationResult token = await clientApp.AcquireTokenByIntegratedWindowsAuth(scopes).ExecuteAsync();
                                return token;
                            }).GetAwaiter().GetResult();
                            tracer.WriteError($"Error login in with IWA:{Environment.NewLine}{ex}");
                        }
                    }
                }
                else
                {
                    // In non-interactive scenarios (such as daemon apps), the username and password could be leveraged to enable acquiring tokens.
                    // However, this flow does only support work/school accounts - it will not work for Microsoft accounts.
                    try
                    {
                        // The password is copied one character at a time because this overload of
                        // the username/password call takes a SecureString.
                        SecureString securePassword = new SecureString();
                        foreach (char c in password)
                        {
                            securePassword.AppendChar(c);
                        }
                        result = Task.Run(async () =>
                        {
                            AuthenticationResult token = await clientApp.AcquireTokenByUsernamePassword(scopes, authUser, securePassword)
                                                                        .ExecuteAsync();
                            return token;
                        }).GetAwaiter().GetResult();
                    }
                    catch (MsalUiRequiredException e)
                    {
                        try
                        {
                            tracer.WriteInfo($"UI required: {Environment.NewLine}{e}");
                            result = Task.Run(async () =>
                            {
                                AuthenticationResult token = await clientApp.AcquireTokenInteractive(scopes)
                                                                            .WithLoginHint(authUser)
                                                                            .WithPrompt(Prompt.SelectAccount)
                                                                            .ExecuteAsync();
                                return token;
                            }).GetAwaiter().GetResult();
                        }
                        catch (MsalException msalEx)
                        {
                            tracer.WriteError($"Error Acquiring Token: {Environment.NewLine}{msalEx}");
                        }
                        catch (Exception ex)
                        {
                            result = Task.Run(async () =>
                            {
                                AuthenticationResult token = await clientApp.AcquireTokenByIntegratedWindowsAuth(scopes).ExecuteAsync();
                                return token;
                            }).GetAwaiter().GetResult();
                            tracer.WriteError($"Error login in with IWA:{Environment.NewLine}{ex}");
                        }
                    }
                }


                tracer.WriteInfo("Got token, now trying to log in");

                // result is null only when an MSAL error was caught in one of the interactive
                // fallbacks.
                if (result == null)
                {
                    tracer.WriteError("Could not acquire OAuth token.");
                    throw new Exception("Could not acquire valid OAuth token");
                }
                // Format login string:
                // user=[UsernameHere] ^A     auth=Bearer [AuthTokenHere]       ^A ^A
                string login = $"user={mailbox}{'\x01'}auth=Bearer {result.AccessToken}{'\x01'}{'\x01'}";
                string base64Login = Convert.ToBase64String(Encoding.ASCII.GetBytes(login));

                try
                {
                    // A rejected token is reported with a fixed message; the server's reason
                    // appears only in the trace.
                    _pop.Login(base64Login, Pop3Authentication.XOAuth2);
                }
                catch (Exception e)
                {
                    tracer.WriteError("Error logging in with POP3 and OAuth: " + e.Message);
                    throw new Exception("Invalid token for POP using OAuth 2.0.");
                }
            }
        }

        /// <summary>
        ///     Gets the messages on the server
        /// </summary>
        /// <returns>
        ///     Array of messageinfo objects
        /// </returns>
        public MessageInfo[] GetMessageList()
        {
            // The unique id is kept rather than the sequence number because POP3 unique ids stay
            // the same across sessions while sequence numbers are assigned per session. An empty
            // mailbox yields an empty array.
            var list = _pop.GetMessageList(Pop3ListFields.Fast);
            var res = new List<MessageInfo>();
            foreach (var item in list)
            {
                res.Add(new MessageInfo(item.UniqueId));
            }

            return res.ToArray();
        }

        /// <summary>
        ///     Retrieves the message with the provided id
        /// </summary>
        /// <param name="messageId">
        ///     The message id
        /// </param>
        /// <returns>
        ///     A MailMessage object
        /// </returns>
        public MailMessage GetMessage(string messageId)
        {
            // The mailbox is listed again on every call to map the unique id to the sequence
            // number retrieval needs. An id not on the server throws "Message not found".
            var list = _pop.GetMessageList(Pop3ListFields.Fast);
            Pop3MessageInfo pinfo = null;
            foreach (var item in list)
            {
                if (item.UniqueId == messageId)
                {
                    pinfo = item;
                    break;
                }
            }

            if (pinfo == null)
            {
                throw new Exception("Message not found");
            }

            // GetMessage writes the message into the stream and returns the byte count, e.g. 2048,
            // which sizes the array. The stream must be rewound to 0 first because writing leaves
            // it at the end. Convert.ToInt32 throws OverflowException above int.MaxValue.
            var strm = new MemoryStream();
            var size = Convert.ToInt32(_pop.GetMessage(pinfo.SequenceNumber, strm));
            var arr = new byte[size];
            strm.Position = 0;
            strm.Read(arr, 0, size);
            var rmsg = new MailMessage(arr);

            return rmsg;
        }

        /// <summary>
        ///     Sets the folder in which to operate (Not used by Pop3Provider.
        /// </summary>
        /// <param name="folderName">
        ///     The folder name
        /// </param>
        public bool SetFolder(string folderName)
        {
            // POP3 has one mailbox per login, so there is nothing to select and the call always
            // reports success.
            return true;
        }

        /// <summary>
        ///     Delete a message from the server
        /// </summary>
        /// <param name="messageId">
        ///     The id
        /// </param>
        /// <param name="deleteMode">
        ///     The delete mode
        /// </param>
        public void DeleteMessage(string messageId, MailDeleteMode deleteMode)
        {
            // Same lookup as GetMessage; an id that is not on the server throws rather than being
            // ignored.
            var list = _pop.GetMessageList(Pop3ListFields.Fast);
            Pop3MessageInfo pinfo = null;
            foreach (var item in list)
            {
                if (item.UniqueId == messageId)
                {
                    pinfo = item;
                    break;
                }
            }

            if (pinfo == null)
            {
                throw new Exception("Message not found");
            }

            // In POP3 this only marks the message; the server removes it when the session is ended
            // with Close.
            _pop.Delete(pinfo.SequenceNumber);
        }

        /// <summary>
        ///     Close and disconnect
        /// </summary>
        public void Close()
        {
            // Passing false keeps the deletions marked in this session instead of rolling them
            // back, so they take effect as the connection closes.
            _pop.Disconnect(false);
        }

        #endregion Public Methods

        #region IDisposable Members

        public void Dispose()
        {
            // Releases the Rebex client; Close is a separate step and is not called here.
            _pop.Dispose();
        }

        #endregion IDisposable Members
    }
}
