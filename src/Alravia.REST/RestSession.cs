using Nordaza.Clients.CommonLibrary;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Alravia.REST
{
    public class RestSession : IRestSession
    {
        /// <summary>
        /// Client id sent in the authorization request, the code exchange and the refresh request
        /// alike.
        /// </summary>
        private const string _clientID = "enterprisescanclientid";
        /// <summary>
        /// Loopback port picked by GetRandomUnusedPort; it is part of _redirectURI, and
        /// GetAuthorizationCode reuses it if it has to create the listener again.
        /// </summary>
        private int _redirectUriPort;
        /// <summary>
        /// Modal login dialog. GetAuthorizationCode closes it once a code arrives, and its
        /// FormClosed handler marks the login as failed when no access token exists yet.
        /// </summary>
        private Form _webBrowserFrom;
        /// <summary>
        /// Shared by GetRandomUnusedPort, which starts it, GetAuthorizationCode, which accepts one
        /// redirect on it, and the FormClosed handler, which stops it.
        /// </summary>
        private TcpListener _tcpListner = null;
        private string _impersonateUserName;
        private string _userName;

        /// <summary>
        /// Ticket from basic or Windows login, or set through SetOTCSTicket. While it is empty, the
        /// next read of Ticket in those modes logs in again.
        /// </summary>
        private string _ticket;
        /// <summary>
        /// Second ticket used in place of _ticket while impersonating. It is cleared on a name
        /// change, on a 401, and after a fresh basic login.
        /// </summary>
        private string _impersonateUserTicket;
        /// <summary>
        /// Set by performCodeExchange and ReniewOAuthToken. In two-factor mode the Ticket getter
        /// returns it, and Execute treats an empty value after a refresh as a failed login.
        /// </summary>
        private string _accessToken;
        private string _refreshToken;
        /// <summary>
        /// Filled in by GetAccessToken; ReniewOAuthToken posts to it, so a refresh only has a
        /// target after an interactive login has run.
        /// </summary>
        private string _tokenEndpoint = "";
        private string _baseRestUrl;
        private string _redirectURI = "";
        /// <summary>
        /// Once true, all three login paths skip the server and return whatever is cached, which
        /// may be empty; nothing here sets it back to false.
        /// </summary>
        private bool _authenticationFailed;
        /// <summary>
        /// Anti-forgery value echoed back in the redirect and compared in GetAuthorizationCode. 32
        /// random bytes give 44 base64 characters with one '=', so 43 remain after stripping.
        /// </summary>
        private readonly string _state = randomDataBase64url(32);
        /// <summary>
        /// PKCE verifier, fixed for the session's life. GetAccessToken sends its SHA-256 hash as
        /// the challenge, and the code exchange and refresh send it in plain form.
        /// </summary>
        private readonly string _codeVerifier = randomDataBase64url(32);
        private string _authorizationCode = string.Empty;
        /// <summary>
        /// Cached by the Boundary property so the Content-Type header and the body of one request
        /// use the same separator.
        /// </summary>
        private string _boundary;
        /// <summary>
        /// Decides whether the certificate callback is registered; computed once in the constructor
        /// from the URL scheme.
        /// </summary>
        private bool _https;
        SecureString _password = new SecureString();

        /// <summary>
        /// Only stores settings; no network traffic happens until a request or the Ticket getter
        /// needs a login.
        /// </summary>
        public RestSession(string contentServerURL, string userName, SecureString password)
        {
            _baseRestUrl = contentServerURL;
            _userName = userName;
            _password = password;
            _impersonateUserTicket = string.Empty;
            _impersonateUserName = string.Empty;
            _https = !string.IsNullOrEmpty(contentServerURL) && new Uri(contentServerURL).Scheme == Uri.UriSchemeHttps;
            Trace.WriteLine(string.Format("REST session has been initiated at {0}/{1}", contentServerURL, "api"), "7.LOGSEV");
        }

        /// <summary>
        /// Same as the file overload with no file, so the body is form-urlencoded or absent.
        /// </summary>
        public RestResult Execute(string resource, HttpVerbs verb, RestParameters parameters)
        {
            return Execute(resource, verb, parameters, null, null);
        }

        /// <summary>
        /// Throws for any final status other than 200 OK, using the server's "error" text, and
        /// rethrows transport failures after logging them. The certificate callback is removed in
        /// every outcome.
        /// </summary>
        public RestResult Execute(string resource, HttpVerbs verb, RestParameters parameters, Stream fileData, string fileName)
        {
            // The first log line shows the parameters as the caller passed them; the second one,
            // after encoding, shows what is actually sent.
            string parameterReport = parameters == null || parameters.Count == 0 ? "no parameter" : parameters.ToQuery();
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                parameterReport += " fileName=" + fileName;
            }

            Trace.WriteLine(string.Format("Calling REST at '{0}' using '{1}' with parameter '{2}'.", resource, verb, parameterReport), "7.LOGSEV");

            if(parameters?.Count > 0)
            {
                // Url Encode 
                parameters = Utility.UrlEncodeParameters(parameters);
                // Re-print
                parameterReport = parameters == null || parameters.Count == 0 ? "no parameter" : parameters.ToQuery();
                if (!string.IsNullOrWhiteSpace(fileName))
                {
                    parameterReport += " fileName=" + fileName;
                }
                Trace.WriteLine(string.Format("Calling REST at '{0}' using '{1}' with parameter (after url encoding) '{2}'.", resource, verb, parameterReport), "7.LOGSEV");
            }

            try
            {
                string rawResult;

                var httpStatus = SendRequest(resource, verb, parameters, fileData, fileName, out rawResult);

                // Only a 401 triggers the renewal path; any other error status goes straight to
                // SummarizeRestResult and becomes an exception.
                if (httpStatus == HttpStatusCode.Unauthorized)
                {
                    Trace.WriteLine("Renewing Connection...", "7.LOGSEV");
                    
                    // Clearing both tickets makes the Ticket getter log in again when
                    // PrepareRequest builds the retried request.
                    _ticket = string.Empty;
                    _impersonateUserTicket = string.Empty;
                    
                    // Try Relogin;
                    if (!string.IsNullOrEmpty(_accessToken))
                    {
                        // Blocks until the refresh finishes. ReniewOAuthToken empties _accessToken
                        // on failure, which sends control into the branch below.
                        string token = Task.Run(ReniewOAuthToken).Result;
                    }

                    // In basic and Windows modes _accessToken is never set, so this branch runs on
                    // every 401 in those modes.
                    if (string.IsNullOrEmpty(_accessToken))  // login error
                    {
                        // Relogin on CS Session if Possible
                        ShowCSLogin();
                    }

                    // Retrieve new Token for Impersonated User
                    GetImpersonateUserTicket();

                    // Retry Call Again
                    httpStatus = Call(resource, verb, parameters, fileData, fileName, out rawResult);
                }

                var result = SummarizeRestResult(httpStatus, rawResult);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    // ErrorMessageShort is the server's "error" field, or a parse-failure message
                    // when the body was not JSON.
                    throw new Exception(result.ErrorMessageShort);
                }

                return result;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("REST exception: {0}", ex.Message), "6.LOGSEV");
                throw;
            }
            finally
            {
                // Removes one registration of the certificate callback that PrepareRequest added.
                Close();
            }
        }

        /// <summary>
        /// Works through reflection. It loads the named assembly, creates its SessionManager, sets
        /// the private m_Session field to null, and then reads the Session property purely for the
        /// getter's side effects. Any failure is only logged, so Execute goes on to its retry
        /// anyway.
        /// </summary>
        public static void ShowCSLogin()
        {
            try
            {
                var assembly = Assembly.Load("ScanExtensionLivelink");
                var sessionManagerType = assembly.GetType("Nordaza.Scan.Extension.Livelink.SessionManager", true, true);
                var obtainedSessionManagerHandle = Activator.CreateInstance(sessionManagerType);
                var fieldSession = sessionManagerType.GetField("m_Session", BindingFlags.NonPublic | BindingFlags.Instance);
                fieldSession.SetValue(obtainedSessionManagerHandle, null);

                var sessionProperty = sessionManagerType.GetProperty("Session");
                var sessionGetter = sessionProperty.GetGetMethod();
                sessionGetter.Invoke(obtainedSessionManagerHandle, null);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Failed to initialize CS Session from assembly 'ScanExtensionLivelink'. Error: " + ex.Message + "\n"+ex.StackTrace, "2.LOGSEV");
                if (null != ex.InnerException)
                {
                    Trace.WriteLine(ex.InnerException.ToString(), "2.LOGSEV");
                }
            }
        }
        /// <summary>
        /// Because it is attached to the process-wide ServicePointManager, it judges every
        /// HttpWebRequest in the process while registered. On any SSL policy error it throws a
        /// RestException rather than returning false, unless IgnoreSSLCertificateErrors is set.
        /// </summary>
        public bool CertificationValidationCallBack(
            Object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors sslError)
        {
            if (IgnoreSSLCertificateErrors || (sslError == SslPolicyErrors.None))
            {
                return true;
            }

            throw new RestException("Error.CannotValidateServerCertificate", sslError.ToString());
        }
        /// <summary>
        /// Each -= removes one registration added by PrepareRequest, GetDALMEMEXUrl,
        /// GetDALMEMEXLogInUrl or the login thread in Ticket.
        /// </summary>
        public void Close()
        {
            if (_https)
            {
                ServicePointManager.ServerCertificateValidationCallback -= CertificationValidationCallBack;
            }
        }
        /// <summary>
        /// Uses the refresh_token grant against _tokenEndpoint with the stored refresh token,
        /// redirect URI, client id and verifier. On success both tokens are replaced; a JSON parse
        /// error or an HTTP error empties both. Exceptions while opening or writing the request
        /// stream happen outside the try and surface through the returned Task.
        /// </summary>
        private async Task<string> ReniewOAuthToken()
        {
            string tokenEndpointDecoded = _tokenEndpoint;

            var tokenRequestBody = $"refresh_token={_refreshToken}" +
                   $"&redirect_uri={Uri.EscapeDataString(_redirectURI)}" +
                   $"&client_id={_clientID}" +
                   $"&code_verifier={_codeVerifier}" +
                   $"&grant_type=refresh_token";

            HttpWebRequest tokenRequest = (HttpWebRequest)WebRequest.Create(tokenEndpointDecoded);

            tokenRequest.Method = "POST";
            tokenRequest.ContentType = "application/x-www-form-urlencoded";
            tokenRequest.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";

            // gets the raw content in bytes
            byte[] _byteVersion = Encoding.ASCII.GetBytes(tokenRequestBody);
            tokenRequest.ContentLength = _byteVersion.Length;

            Stream stream = tokenRequest.GetRequestStream();
            await stream.WriteAsync(_byteVersion, 0, _byteVersion.Length);
            stream.Close();

            try
            {
                using (WebResponse tokenResponse = await tokenRequest.GetResponseAsync())
                {
                    using (var reader = new StreamReader(tokenResponse.GetResponseStream()))
                    {
                        string text = await reader.ReadToEndAsync();
                        try
                        {
                            JsonObject json = JsonConverter.Parse(text);
                            _accessToken = json.GetValue<string>("access_token");
                            _refreshToken = json.GetValue<string>("refresh_token");
                        }
                        catch (Exception)
                        {
                            _accessToken = string.Empty;
                            _refreshToken = string.Empty;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                _accessToken = string.Empty;
                _refreshToken = string.Empty;

                // Every WebException empties the tokens here; the status check only decides
                // whether the error body is read.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = ex.Response as HttpWebResponse;
                    if (response != null)
                    {

                        using (var reader = new StreamReader(response.GetResponseStream()))
                        {
                            string text = await reader.ReadToEndAsync();
                        }
                    }
                }
            }

            return _accessToken;
        }

        /// <summary>
        /// Second attempt used by Execute after a 401; it forwards the arguments unchanged.
        /// </summary>
        private HttpStatusCode Call(string resource, HttpVerbs verb, RestParameters parameters, Stream fileData, string fileName, out string result)
        {
            return SendRequest(resource, verb, parameters, fileData, fileName, out result);
        }

        /// <summary>
        /// Produces the form-urlencoded body from ToQuery. With no parameters the stream is empty,
        /// so PrepareRequest sends ContentLength 0 and never opens the request stream.
        /// </summary>
        private Stream GetPostDataStream(RestParameters parameters)
        {
            MemoryStream buffer = new MemoryStream();

            if (parameters != null && parameters.Count > 0)
            {
                var data = Encoding.UTF8.GetBytes(parameters.ToQuery());
                buffer.Write(data, 0, data.Length);
            }

            return buffer;
        }

        /// <summary>
        /// Multipart body for a file that has no name. Each parameter becomes its own form field,
        /// and the file bytes go into a field named "body" with no filename or content type. The
        /// file stream is read from its current position to the end and is not rewound.
        /// </summary>
        private Stream GetBodyDataStream(RestParameters parameters, Stream fileStream)
        {
            if (fileStream == null)
            {
                return GetPostDataStream(parameters);
            }
            
            MemoryStream buffer = new MemoryStream();

            // Format template where {0} is the key and {1} the value. Values arrive already
            // URL-encoded from Execute, so they appear in encoded form inside the fields.
            string cFormVariableHeader = "--" + Boundary + Environment.NewLine +
                                         "Content-Disposition: form-data; name=\"{0}\"" + Environment.NewLine + Environment.NewLine +
                                         "{1}" + Environment.NewLine;

            if (parameters != null)
            {
                foreach (var param in parameters)
                {
                    byte[] data = Encoding.UTF8.GetBytes(string.Format(cFormVariableHeader, param.Key, param.Value));
                    buffer.Write(data, 0, data.Length);
                }
            }

            var bodyHeader = "--" + Boundary + Environment.NewLine +
                             "Content-Disposition: form-data; name=\"{0}\"" + Environment.NewLine + Environment.NewLine;


            string header = string.Format(bodyHeader, "body");
            var headerBytes = Encoding.UTF8.GetBytes(header);
            buffer.Write(headerBytes, 0, headerBytes.Length);

            // Copies the file in 1024-byte chunks until Read returns 0.
            byte[] bytes = new byte[1024];

            int readLength = 0;
            while ((readLength = fileStream.Read(bytes, 0, bytes.Length)) != 0)
            {
                buffer.Write(bytes, 0, readLength);
            }

            // Closing delimiter "--" + Boundary + "--" ends the multipart body.
            var footer = Encoding.UTF8.GetBytes(Environment.NewLine + "--" + Boundary + "--" + Environment.NewLine);
            buffer.Write(footer, 0, footer.Length);

            return buffer;
        }

        /// <summary>
        /// Chooses the body format. With no file it is form-urlencoded; with a file but no file
        /// name it goes to GetBodyDataStream; otherwise it builds multipart with a "file" part
        /// carrying the name and application/octet-stream.
        /// </summary>
        private Stream GetPostDataStream(RestParameters parameters, Stream fileStream, string fileName)
        {
            if (fileStream == null)
            {
                return GetPostDataStream(parameters);
            }

            if (string.IsNullOrEmpty(fileName))
            {
                return GetBodyDataStream(parameters, fileStream);
            }

            MemoryStream buffer = new MemoryStream();

            string cFormVariableHeader = "--" + Boundary + Environment.NewLine +
                                         "Content-Disposition: form-data; name=\"{0}\"" + Environment.NewLine + Environment.NewLine +
                                         "{1}" + Environment.NewLine;

            if (parameters != null)
            {
                foreach (var param in parameters)
                {
                    byte[] data = Encoding.UTF8.GetBytes(string.Format(cFormVariableHeader, param.Key, param.Value));
                    buffer.Write(data, 0, data.Length);
                }
            }

            // This header starts with a newline, so a blank line sits between the last parameter
            // field and the file part's boundary.
            var fileHeader = Environment.NewLine + "--" + Boundary + Environment.NewLine +
                                         "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"" + Environment.NewLine +
                                         "Content-Type: {2}" + Environment.NewLine + Environment.NewLine;

            string header = string.Format(fileHeader, "file", fileName, "application/octet-stream");
            var headerBytes = Encoding.UTF8.GetBytes(header);
            buffer.Write(headerBytes, 0, headerBytes.Length);

            byte[] bytes = new byte[1024];

            int readLength = 0;
            while ((readLength = fileStream.Read(bytes, 0, bytes.Length)) != 0)
            {
                buffer.Write(bytes, 0, readLength);
            }

            var footer = Encoding.UTF8.GetBytes(Environment.NewLine + "--" + Boundary + "--" + Environment.NewLine);
            buffer.Write(footer, 0, footer.Length);

            return buffer;
        }


        private HttpWebRequest PrepareRequest(string resource, HttpVerbs verb, RestParameters parameters)
        {
            return PrepareRequest(resource, verb, parameters, null, null);
        }

        /// <summary>
        /// Reading Ticket here can trigger a full login, including network calls or the browser
        /// dialog, before the actual request is built. For non-GET verbs the body is written inside
        /// this method, so the request is partly sent before SendRequest calls GetResponse.
        /// </summary>
        private HttpWebRequest PrepareRequest(string resource, HttpVerbs verb, RestParameters parameters, Stream fileStream, string fileName)
        {
            if (_https)
            {
                ServicePointManager.ServerCertificateValidationCallback += CertificationValidationCallBack;
            }

            string resourceWithParameter = resource;

            // For GET the parameters go into the query string: "nodes" plus "a=b" becomes
            // "nodes?a=b", and "nodes?x=1" becomes "nodes?x=1&a=b". The full URL is BaseRestUrl +
            // "/" + resource.
            if (verb == HttpVerbs.GET && parameters != null && parameters.Count > 0)
            {
                resourceWithParameter = resource.Contains("?") ? resource + "&" + parameters.ToQuery() : resource + "?" + parameters.ToQuery();
            }

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(this.BaseRestUrl + "/" + resourceWithParameter));

            // Every call except a POST to auth gets a ticket header, and ping is sent without one.
            // Leaving the login POST out is what keeps GetTicketForBasicAuthentication from
            // reading Ticket again and looping.
            if ((resource != Alravia.REST.Resource.Generate("auth")) || (verb != HttpVerbs.POST))
            {
                if (resource != Alravia.REST.Resource.Generate("ping"))
                {
                    string ticket = string.Empty;
                    // The impersonation ticket is used only when a name and a ticket are both
                    // present and the name differs from _userName, ignoring case; otherwise the
                    // session's own ticket is sent.
                    if (!string.IsNullOrEmpty(_impersonateUserName) &&
                        !string.IsNullOrEmpty(_impersonateUserTicket) &&
                        !_impersonateUserName.Equals(_userName, StringComparison.OrdinalIgnoreCase))
                    {
                        ticket = _impersonateUserTicket;
                    }
                    else
                    {
                        ticket = Ticket;
                    }
                    // In two-factor mode Ticket returns the OAuth access token, which goes out
                    // under the DALMEMEXTicket header instead of the regular ticket header.
                    if (TwoFactorAuthentication)
                    {
                        request.Headers.Add("DALMEMEXTicket", ticket);
                    }
                    else
                    {
                        request.Headers.Add("otcsticket", ticket);
                    }
                }
            }
            else
            {
                if ((resource == Alravia.REST.Resource.Generate("auth")) && (verb == HttpVerbs.POST) && parameters != null)
                {
                    // This is how GetImpersonateUserTicket's login POST carries the caller's own
                    // ticket; reading Ticket here may log in first.
                    if (parameters.Any(x => x.Key == "impersonate_username" ))
                    {
                        request.Headers.Add("otcsticket", Ticket);
                    }

                }
            }

            // The enum name is used directly as the HTTP method string.
            request.Method = verb.ToString();
            
            request.ContentType = (fileStream != null) ? "multipart/form-data; boundary=" + Boundary : "application/x-www-form-urlencoded";

            // Set connection Timeout
            if (ConnectionTimeout != 0)
            {
                request.Timeout = ConnectionTimeout;
            }

            // GET never carries a body, even when a file stream is passed.
            if (verb != HttpVerbs.GET)
            {
                using (var stream = GetPostDataStream(parameters, fileStream, fileName))
                {
                    // ContentLength must be set before GetRequestStream; the in-memory body makes
                    // its length known in advance.
                    request.ContentLength = stream.Length;

                    if (stream.Length > 0)
                    {
                        using (Stream requestStream = request.GetRequestStream())
                        {
                            // The body builders leave the position at the end, so it is rewound
                            // before copying.
                            stream.Position = 0;
                            byte[] bytes = new byte[1024];

                            int readLength = 0;
                            while ((readLength = stream.Read(bytes, 0, bytes.Length)) != 0)
                            {
                                requestStream.Write(bytes, 0, readLength);
                            }
                        }
                    }
                }
            }

            return request;
        }

        /// <summary>
        /// HTTP error statuses come back as a status code with the body in result, because
        /// WebException.Response is used like a normal reply. Only failures with no response at
        /// all, such as DNS or connection errors, are rethrown.
        /// </summary>
        HttpStatusCode SendRequest(string resource, HttpVerbs verb, RestParameters parameters, Stream fileData, string fileName, out string result)
        {
            // fileName only matters when fileData is present; without data the plain overload is
            // used.
            HttpWebRequest request = fileData == null ? PrepareRequest(resource, verb, parameters) : PrepareRequest(resource, verb, parameters, fileData, fileName);

            HttpStatusCode status;
            WebResponse resp;
            try
            {
                resp = request.GetResponse();
            }
            catch (WebException e)
            {
                if (e.Response == null)
                    throw;
                resp = e.Response;
            }
            HttpWebResponse response = (HttpWebResponse)resp;

            status = response.StatusCode;

            using (Stream responseStream = response.GetResponseStream())
            {
                using (StreamReader reader = new StreamReader(responseStream))
                {
                    result = reader.ReadToEnd();
                }
            }

            if (resp != null)
            {
                resp.Close();
            }
            return status;
        }
        
        /// <summary>
        /// Overload for binary content. On success the body is copied into contentStream and result
        /// stays empty. On an HTTP error, result gets the body text and contentStream stays null.
        /// The returned MemoryStream's position is at its end.
        /// </summary>
        HttpStatusCode SendRequest(string resource, HttpVerbs verb, RestParameters parameters, out string result, out Stream contentStream)
        {
            HttpWebRequest request = PrepareRequest(resource, verb, parameters);
            result = string.Empty;
            contentStream = null;
            HttpStatusCode status;
            WebResponse resp;
            try
            {
                resp = request.GetResponse();
                using (var responseStream = resp.GetResponseStream())
                {
                    if (responseStream != null)
                    {
                        MemoryStream content = new MemoryStream();

                        int index;

                        // A new 1024-byte buffer is read each pass, and the loop stops when Read
                        // returns 0.
                        do
                        {
                            var buffer = new byte[1024];
                            index = responseStream.Read(buffer, 0, 1024);
                            content.Write(buffer, 0, index);
                        } while (responseStream.CanRead && 0 < index);

                        contentStream = content;
                    }
                }
            }
            catch (WebException we)
            {
                if (we.Response == null)
                    throw;
                resp = we.Response;
                using (var responseStream = resp.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();
                    }
                }
            }
            HttpWebResponse response = (HttpWebResponse)resp;
            status = response.StatusCode;
            if (resp != null)
            {
                resp.Close();
            }
            return status;
        }

        /// <summary>
        /// Takes a request built by the caller and returns the response headers as well. On success
        /// the body is not read and result stays empty; on an HTTP error the body is read into
        /// result.
        /// </summary>
        private HttpStatusCode SendRequest(HttpWebRequest request, out WebHeaderCollection responseHeaders, out string result)
        {
            result = string.Empty;

            WebResponse resp;
            try
            {
                resp = request.GetResponse();
            }
            catch (WebException we)
            {
                if (we.Response == null)
                    throw;
                resp = we.Response;
                using (var responseStream = resp.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();
                    }
                }
            }

            HttpWebResponse response = (HttpWebResponse)resp;
            responseHeaders = response.Headers;

            HttpStatusCode status = response.StatusCode;
            if (resp != null)
            {
                resp.Close();
            }
            return status;
        }

        /// <summary>
        /// For 200 the body is parsed as JSON into Result; for other statuses it is parsed as well,
        /// and its "error" field becomes the short message. ErrorCode is always "TBD". On a parse
        /// failure the messages come from string-table lookups, and a lookup that returns text is
        /// replaced by the exception message, plus the raw body for the long form. For example, 404
        /// with {"error":"Not found"} gives ErrorMessageShort "Not found".
        /// </summary>
        private static RestResult SummarizeRestResult(HttpStatusCode httpStatus, string rawResult)
        {
            string errorMessageShort = null;
            string errorMessageLong = null;
            string errorCode = "TBD";
            JsonObject result = null;

            if (httpStatus == HttpStatusCode.OK)
            {
                try
                {
                    result = JsonConverter.Parse(rawResult);
                }
                catch (Exception e)
                {
                    errorMessageShort = Nordaza.Clients.CommonLibrary.StringTable.GetString("ErrorApiOkWithJsonParseErrorShort");
                    if (!string.IsNullOrEmpty(errorMessageShort))
                        errorMessageShort = e.Message;

                    errorMessageLong = Nordaza.Clients.CommonLibrary.StringTable.GetString("ErrorApiOkWithJsonParseErrorLong");
                    if (!string.IsNullOrEmpty(errorMessageLong))
                        errorMessageLong = e.Message + ":" + rawResult;
                }
            }
            else
            {
                try
                {
                    result = JsonConverter.Parse(rawResult);
                    errorMessageShort = result.GetValue<string>("error");
                }
                catch (Exception e)
                {
                    errorMessageShort = Nordaza.Clients.CommonLibrary.StringTable.GetString("ErrorApiFailedWithJsonParseErrorShort");
                    if (!string.IsNullOrEmpty(errorMessageShort))
                        errorMessageShort = e.Message;

                    errorMessageLong = Nordaza.Clients.CommonLibrary.StringTable.GetString("ErrorApiFailedWithJsonParseErrorLong");
                    if (!string.IsNullOrEmpty(errorMessageLong))
                        errorMessageLong = e.Message + ":" + rawResult;
                }
            }

            return new RestResult() { StatusCode = httpStatus, Result = result, ErrorCode = errorCode, ErrorMessageShort = errorMessageShort, ErrorMessageLong = errorMessageLong };
        }

        public bool Https { get; set; }

        private string BaseRestUrl
        {
            get { return string.Format("{0}/{1}",_baseRestUrl, "api");
            }
        }

        public string Ticket
        {
            // Picks the login by mode, in this order: two-factor OAuth, then Windows credentials,
            // then basic login. Each path returns a cached value when it already has one, and
            // makes no new attempt once _authenticationFailed is set.
            get
            {
                var exceptionMessage = string.Empty;

                if (TwoFactorAuthentication)
                {
                    // Initiate OAuth Login
                    if (string.IsNullOrEmpty(_accessToken) && _authenticationFailed == false)
                    {
                        try
                        {
                            // Get DALMEMEX Url
                            string dalmemexUrl = GetDALMEMEXLogInUrl();
                            dalmemexUrl = string.IsNullOrEmpty(dalmemexUrl) ? GetDALMEMEXUrl() : dalmemexUrl;

                            if (!string.IsNullOrEmpty(dalmemexUrl))
                            {
                                // The WebBrowser control needs an STA thread, so the login runs on
                                // a new one while the caller waits in Join. An exception there is
                                // kept as text and rethrown below on the calling thread.
                                var thread = new Thread(() =>
                                {
                                    try
                                    {
                                        if (_https)
                                        {
                                            // Registered on the login thread and removed in its
                                            // finally, so the certificate check covers the token
                                            // requests made during the login.
                                            ServicePointManager.ServerCertificateValidationCallback += CertificationValidationCallBack;
                                        }
                                        GetAccessToken(dalmemexUrl);
                                    }
                                    catch (Exception ex)
                                    {
                                        Trace.WriteLine(string.Format("Error in getting AccessToken: {0}", ex.Message), "2.LOGSEV");
                                        exceptionMessage = ex.Message;
                                    }
                                    finally
                                    {
                                        Close();
                                    }
                                });
                                thread.SetApartmentState(ApartmentState.STA);
                                thread.Start();
                                thread.Join();
                            }
                            else
                            {
                                Trace.WriteLine("DALMEMEX URL not found", "2.LOGSEV");
                                // Without a URL there is no way to log in, so an exception with an
                                // empty message is thrown.
                                throw new Exception(string.Empty);
                            }

                        }
                        catch
                        {
                            throw;
                        }
                    }

                    if (!string.IsNullOrEmpty(exceptionMessage))
                        throw new Exception(exceptionMessage);
                    else
                        return _accessToken;
                }
                else if (UseWindowsCredentials)
                {
                    Trace.WriteLine("UseWindowsCredentials is ON", "7.LOGSEV");
                    return GetTicketForLoggedOnUser();
                }
                else
                {
                    Trace.WriteLine("Basic authentication is ON", "7.LOGSEV");
                    return GetTicketForBasicAuthentication();
                }
            }
        }

        /// <summary>
        /// Only acts when an impersonation name is set and differs from _userName, and only when no
        /// impersonation ticket is cached. It POSTs username, password and impersonate_username to
        /// auth; PrepareRequest adds the caller's own ticket because impersonate_username is
        /// present. Any failure clears the ticket and rethrows, and the no-impersonation case
        /// clears it so the own ticket is used.
        /// </summary>
        private void GetImpersonateUserTicket()
        {
            if (!string.IsNullOrEmpty(_impersonateUserName) &&
                !_impersonateUserName.Equals(_userName, StringComparison.OrdinalIgnoreCase))
            {
                if (string.IsNullOrEmpty(_impersonateUserTicket))
                {
                    string rawResult = string.Empty;
                    HttpStatusCode resultStatus;
                    RestParameters parameters = new RestParameters {
                        new KeyValuePair<string, string>("username", _userName), 
                        new KeyValuePair<string, string>("password", new string(SecureStringHelper.ReadSecureString(_password))), 
                        new KeyValuePair<string, string>("impersonate_username", ImpersonateUserName) };

                    // Encoded here because this request does not pass through Execute.
                    parameters = Utility.UrlEncodeParameters(parameters);

                    try
                    {
                        resultStatus = SendRequest(Alravia.REST.Resource.Generate("auth"), HttpVerbs.POST, parameters, null, null, out rawResult);

                        if (resultStatus == HttpStatusCode.OK)
                        {
                            var json = JsonConverter.Parse(rawResult);
                            _impersonateUserTicket = json.GetValue<string>("ticket");
                            Trace.WriteLine("* Impersonate User Token received", "3.LOGSEV");
                        }
                        else
                        {
                            var json = JsonConverter.Parse(rawResult);
                            var error = json.GetValue<string>("error");
                            throw new Exception(error);
                        }
                    }
                    catch (Exception ex)
                    {
                        _impersonateUserTicket = string.Empty;
                        Trace.WriteLine(string.Format("Error in getting impersonate user token: {0}", ex.Message), "2.LOGSEV");
                        throw;
                    }
                }
            }
            else
            {
                _impersonateUserTicket = string.Empty;
            }
        }

        /// <summary>
        /// Injects a ticket obtained elsewhere. While it is non-empty, the basic and Windows logins
        /// return it without contacting the server; the two-factor path does not use it.
        /// </summary>
        public void SetOTCSTicket(string ticket)
        {
            _ticket = ticket;
        }

        public bool TwoFactorAuthentication { get; set; }
        public bool UseWindowsCredentials { get; set; }
        public bool IgnoreSSLCertificateErrors { get; set; }

        /// <summary>
        /// First fetches the resource id and server URL with Windows default credentials. It then
        /// calls the GetDALMEMEXTicket method of a helper type loaded by reflection from the named
        /// assembly. Any failure is logged and an empty string is returned instead of an exception.
        /// </summary>
        string GetDALMEMEXTicket()
        {
            string dalmemexTicket = string.Empty;
            try
            {
                string ResourceID = GetDALMEMEXResourceId();
                string _DALMEMEXUrl = GetDALMEMEXUrl();
                Trace.WriteLine("Getting DALMEMEXTicket..", "6.LOGSEV");

                var assembly = Assembly.Load("ScanExtensionLivelink");
                var typeOTSHelper = assembly.GetType("Nordaza.Scan.Extension.Livelink.DALMEMEXHelper", true, true);
                MethodInfo methodOTSHelper = typeOTSHelper.GetMethod("GetDALMEMEXTicket");
                var parametersArray = new object[] { ResourceID, _DALMEMEXUrl };
                var DALMEMEXHelperObj = Activator.CreateInstance(typeOTSHelper);
                dalmemexTicket = methodOTSHelper.Invoke(DALMEMEXHelperObj, parametersArray) as string;
                Trace.WriteLine("DALMEMEXTicket received", "6.LOGSEV");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in getting DALMEMEXTicket: " + ex.Message, "2.LOGSEV");
            }
            return dalmemexTicket;
        }

        /// <summary>
        /// Sends a GET to auth carrying the DALMEMEX ticket and takes the session ticket from a
        /// response header. The request is built here rather than by PrepareRequest, so it carries
        /// no ticket header and registers no certificate callback. Every failure sets
        /// _authenticationFailed before the exception is rethrown.
        /// </summary>
        private string GetTicketForLoggedOnUser()
        {
            if (string.IsNullOrEmpty(_ticket) && _authenticationFailed == false)
            {
                string json = string.Empty;
                WebHeaderCollection responseHeaders = null;

                try
                {
                    string DALMEMEXTicket = GetDALMEMEXTicket();
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(this.BaseRestUrl + "/" + Alravia.REST.Resource.Generate("auth")));
                    request.Headers.Add("DALMEMEXTicket", DALMEMEXTicket);
                    request.Method = HttpVerbs.GET.ToString();
                    request.ContentType = "application/x-www-form-urlencoded";

                    HttpStatusCode resultStatus = SendRequest(request, out responseHeaders, out json);

                    if (resultStatus == HttpStatusCode.OK)
                    {
                        try
                        {
                            // WebHeaderCollection looks names up ignoring case and returns null
                            // for a missing header. A missing header therefore leaves _ticket
                            // null, and the next read of Ticket tries again.
                            _ticket = responseHeaders["OTCSTicket"];
                            Trace.WriteLine("* _ticket received", "7.LOGSEV");
                        }
                        catch (Exception ex)
                        {
                            _authenticationFailed = true;
                            Trace.WriteLine(string.Format("Error in parse Ticket: {0}", ex.Message), "2.LOGSEV");
                            throw;
                        }
                    }
                    else
                    {
                        _authenticationFailed = true;
                        // The error body may not be JSON; in that case the exception carries an
                        // empty message.
                        var error = string.Empty;
                        try
                        {
                            var errjson = JsonConverter.Parse(json);
                            error = errjson.GetValue<string>("error");
                        }
                        catch
                        {
                            // Dont log. json can be anything.
                        }
                        throw new Exception(error);
                    }
                }
                catch (Exception ex)
                {
                    _authenticationFailed = true;
                    Trace.WriteLine(string.Format("Error in getting Ticket: {0}", ex.Message), "2.LOGSEV");
                    throw;
                }
            }
            return _ticket;
        }

        /// <summary>
        /// POSTs username and password to auth and reads "ticket" from the JSON reply. A transport
        /// failure, a parse failure or a non-OK status each set _authenticationFailed, so later
        /// reads of Ticket return the cached empty value without calling the server.
        /// </summary>
        private string GetTicketForBasicAuthentication()
        {
            if (string.IsNullOrEmpty(_ticket) && _authenticationFailed == false)
            {
                string rawResult = string.Empty;

                HttpStatusCode resultStatus;
                RestParameters parameters = new RestParameters() {
                    new KeyValuePair<string, string>("username", _userName),
                    new KeyValuePair<string, string>("password", new string(SecureStringHelper.ReadSecureString(_password))) };

                parameters = Utility.UrlEncodeParameters(parameters);

                try
                {
                    resultStatus = SendRequest(Alravia.REST.Resource.Generate("auth"), HttpVerbs.POST, parameters, null, null, out rawResult);
                }
                catch (Exception ex)
                {
                    _authenticationFailed = true;
                    Trace.WriteLine(string.Format("Error in getting Ticket: {0}", ex.Message), "2.LOGSEV");
                    throw;
                }

                if (resultStatus == HttpStatusCode.OK)
                {
                    try
                    {
                        var json = JsonConverter.Parse(rawResult);
                        _ticket = json.GetValue<string>("ticket");
                        Trace.WriteLine("* _ticket received", "3.LOGSEV");
                        // An impersonation ticket from an earlier login is dropped, so
                        // GetImpersonateUserTicket fetches a new one for this session.
                        _impersonateUserTicket = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        _authenticationFailed = true;
                        Trace.WriteLine(string.Format("Error in parse Ticket: {0}", ex.Message), "2.LOGSEV");
                        throw;
                    }
                }
                else
                {
                    _authenticationFailed = true;
                    var error = string.Empty;
                    try
                    {
                        var json = JsonConverter.Parse(rawResult);
                        error = json.GetValue<string>("error");
                    }
                    catch
                    {
                        // Dont log. json can be anything.
                    }
                    throw new Exception(error);
                }
            }

            return _ticket;
        }

        /// <summary>
        /// Builds the authorization and token endpoints from the given URL and the PKCE challenge
        /// base64url(SHA-256(verifier)). It sends the authorization request once directly with
        /// Windows credentials, then shows the same URL in a modal browser. GetAuthorizationCode
        /// waits for the redirect meanwhile and closes the dialog when a code arrives, after which
        /// the code is exchanged for tokens.
        /// </summary>
        void GetAccessToken(string dalmemexUrl)
        {
            string authorizationEndpoint = string.Format("{0}/otdsws/oauth2/auth", dalmemexUrl);

            _tokenEndpoint = string.Format("{0}/otdsws/oauth2/token", dalmemexUrl);
            
            var codeChallenge = base64urlencodeNoPadding(sha256(_codeVerifier));

            _redirectURI = string.Format("http://{0}:{1}/", IPAddress.Loopback, GetRandomUnusedPort());

            var authorizationRequest = string.Format("{0}?response_type=code&redirect_uri={1}&client_id={2}&state={3}&code_challenge={4}&code_challenge_method={5}&scope={6}",
                authorizationEndpoint,
                Uri.EscapeDataString(_redirectURI),
                _clientID,
                _state,
                codeChallenge,
                "S256",
                "otdsssoticket"
            );

            // This throws when the server answers with an error body, which ends the login before
            // the dialog opens.
            PerformAuthorizationRequest(authorizationRequest);

            _webBrowserFrom = new Form();
            _webBrowserFrom.Name = "webBrowserFrom";
            _webBrowserFrom.ShowIcon = false;
            _webBrowserFrom.MaximizeBox = false;
            _webBrowserFrom.MinimizeBox = false;
            _webBrowserFrom.StartPosition = FormStartPosition.CenterScreen;

            WebBrowser webBrowser = new WebBrowser();
            webBrowser.Navigate(new Uri(authorizationRequest));
            webBrowser.Parent = _webBrowserFrom;
            webBrowser.Dock = DockStyle.Fill;
            webBrowser.ScriptErrorsSuppressed = true;
            _webBrowserFrom.Controls.Add(webBrowser);
            _webBrowserFrom.FormClosed += WebBrowserFrom_FormClosed;
            _webBrowserFrom.Width = 800;
            _webBrowserFrom.Height = 800;
            _webBrowserFrom.Text = Nordaza.Clients.CommonLibrary.StringTable.GetString("LivelinkLogin");

            // The listener task starts before ShowDialog, so it is already accepting while the
            // dialog's message loop runs; ShowDialog returns when that task closes the form.
            Task.Run(GetAuthorizationCode);
            _webBrowserFrom.ShowDialog();

            if (!string.IsNullOrEmpty(_authorizationCode))
            {
                // Blocks the login thread until the token response is processed; on success
                // performCodeExchange sets _accessToken and _refreshToken.
                Task<string> task = Task.Run(async () => { var result = await performCodeExchange(_authorizationCode, _codeVerifier, _redirectURI); return result; });
                string token = task.Result;
                webBrowser.Dispose();
                _webBrowserFrom.Controls.Remove(webBrowser);
            }
        }
        /// <summary>
        /// Marks the login as failed when no access token exists. Stopping the listener makes a
        /// pending AcceptTcpClientAsync fail, which GetAuthorizationCode logs and ends on.
        /// </summary>
        private void WebBrowserFrom_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (string.IsNullOrEmpty(_accessToken))
            {
                _authenticationFailed = true;
            }
            if (_tcpListner != null)
            {
                _tcpListner.Stop();
            }
        }
        /// <summary>
        /// Accepts one connection on the loopback listener, reads the redirect request and answers
        /// with a short HTML page. It then checks the query for "error", for both "code" and
        /// "state", and for a state equal to _state, and only then stores the code and closes the
        /// dialog. On any rejection it returns without closing the form, so the dialog stays open
        /// until the user closes it.
        /// </summary>
        private async Task<string> GetAuthorizationCode()
        {
            // Normally GetRandomUnusedPort has already started the listener; this recreates it on
            // the same port only when the field is null.
            if (_tcpListner == null)
            {
                _tcpListner = new TcpListener(IPAddress.Loopback, _redirectUriPort);
                _tcpListner.Start();
            }

            try
            {
                TcpClient client = await _tcpListner.AcceptTcpClientAsync();
                using (client)
                {
                    var result = ReadString(client);
                    // After the reply is written, the continuation disposes the client and stops
                    // the listener, so only this one redirect is ever accepted.
                    await WriteStringAsync(client, "<html><head><meta http-equiv='refresh' content='10;'></head>" +
                                                    "<body>Please return to the app.</body></html>")
                    .ContinueWith((t) => {
                        client.Dispose();
                        _tcpListner.Stop();
                    });

                    // Parse the response body. We're only interested in the code parameter.
                    var urlParameters = getRequestParams(result);

                    if (urlParameters.ContainsKey("error"))
                    {
                        Trace.WriteLine(string.Format("OAuth authorization error: {0}", urlParameters["error"]), "2.LOGSEV");
                        return "";
                    }

                    if (!urlParameters.ContainsKey("code") ||
                        !urlParameters.ContainsKey("state"))
                    {
                        Trace.WriteLine(string.Format("Malformed authorization response: {0}", result), "2.LOGSEV");
                        return "";
                    }

                    var state = urlParameters["state"];

                    // A state that differs from the value sent in the authorization request is
                    // rejected, and the code is ignored.
                    if (state != _state)
                    {
                        Trace.WriteLine(string.Format("Received request with invalid state ({0})", state), "2.LOGSEV");
                        return "";
                    }

                    _authorizationCode = urlParameters["code"];
                }
            }
            catch(Exception ex)
            {
                Trace.WriteLine(string.Format("_tcpListner.AcceptTcpClientAsync() exception ({0})", ex.Message), "2.LOGSEV");
                Trace.WriteLine(string.Format("_tcpListner.AcceptTcpClientAsync() exception StackTrace ({0})", ex.StackTrace), "2.LOGSEV");
                return "";
            }

            _webBrowserFrom.Close();

            return _accessToken;
        }

        /// <summary>
        /// GETs the authorization URL with the default Windows credentials and returns the body. An
        /// error reply with a body throws an exception carrying its "error_description"; a body
        /// that is not JSON throws from the parser instead. A WebException without a response is
        /// swallowed and an empty string is returned.
        /// </summary>
        private string PerformAuthorizationRequest(string authorizationRequest)
        {
            string result = string.Empty;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(authorizationRequest);
                request.AuthenticationLevel = System.Net.Security.AuthenticationLevel.MutualAuthRequested;
                request.Credentials = CredentialCache.DefaultCredentials;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                if (response != null)
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        result = sr.ReadToEnd();
                    }
                }
                response.Close();
            }
            catch (WebException ex)
            {
                string exceptionString = string.Empty;
                
                using (WebResponse response = ex.Response)
                {
                    if (response != null)
                    {
                        using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                        {
                            string body = sr.ReadToEnd();
                            Trace.WriteLine(string.Format("Error while authorization request, response body : {0}", body), "2.LOGSEV");
                            var json = JsonConverter.Parse(body);
                            exceptionString = json.GetValue<string>("error_description");
                            throw new Exception(exceptionString);

                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the authorization_code grant with the code, verifier and the same redirect URI that
        /// was used for the authorization request. Unlike ReniewOAuthToken, a failure here keeps
        /// the previous token values and only logs.
        /// </summary>
        private async Task<string> performCodeExchange(string code, string code_verifier, string redirectURI)
        {
            string tokenEndpointDecoded = _tokenEndpoint;

            var tokenRequestBody = $"code={code}" +
                $"&redirect_uri={Uri.EscapeDataString(redirectURI)}" +
                $"&client_id={_clientID}" +
                $"&code_verifier={code_verifier}" +
                $"&grant_type=authorization_code";

            HttpWebRequest tokenRequest = (HttpWebRequest)WebRequest.Create(tokenEndpointDecoded);

            tokenRequest.Method = "POST";
            tokenRequest.ContentType = "application/x-www-form-urlencoded";
            tokenRequest.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";

            // gets the raw content in bytes
            byte[] _byteVersion = Encoding.ASCII.GetBytes(tokenRequestBody);
            tokenRequest.ContentLength = _byteVersion.Length;
            Stream stream = tokenRequest.GetRequestStream();
            await stream.WriteAsync(_byteVersion, 0, _byteVersion.Length);
            stream.Close();

            try
            {
                using (WebResponse tokenResponse = await tokenRequest.GetResponseAsync())
                {
                    using (var reader = new StreamReader(tokenResponse.GetResponseStream()))
                    {
                        string text = await reader.ReadToEndAsync();
                        try
                        {
                            JsonObject json = JsonConverter.Parse(text);
                            _accessToken = json.GetValue<string>("access_token");
                            _refreshToken = json.GetValue<string>("refresh_token");
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(string.Format("Error while parsing the JSON: {0}", ex.Message), "2.LOGSEV");
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                Trace.WriteLine(string.Format("Error while retrieving accesstoken: {0}", ex.Message), "2.LOGSEV");

                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = ex.Response as HttpWebResponse;
                    if (response != null)
                    {

                        using (var reader = new StreamReader(response.GetResponseStream()))
                        {
                            string text = await reader.ReadToEndAsync();
                            Trace.WriteLine(string.Format("Error while retrieving accesstoken, response body : {0}", text), "2.LOGSEV");
                        }
                    }
                }
            }

            return _accessToken;
        }

        /// <summary>
        /// Binding to port 0 lets the operating system pick a free port. The listener is left
        /// running, so the port stays held until GetAuthorizationCode accepts on it.
        /// </summary>
        public int GetRandomUnusedPort()
        {
            _tcpListner = new TcpListener(IPAddress.Loopback, 0);
            _tcpListner.Start();
            _redirectUriPort = ((IPEndPoint)_tcpListner.LocalEndpoint).Port;
            return _redirectUriPort;
        }

        /// <summary>
        /// Does a single Read of up to ReceiveBufferSize bytes and decodes it as UTF-8.
        /// getRequestParams only needs the request line at the start of that text.
        /// </summary>
        private string ReadString(TcpClient client)
        {
            var bytes = new byte[client.ReceiveBufferSize];
            string result = null;
            using (var memStream = new MemoryStream())
            {
                NetworkStream stream = client.GetStream();
                if (stream != null)
                {
                    int read = stream.Read(bytes, 0, bytes.Length);
                    memStream.Write(bytes, 0, read);
                    result = Encoding.UTF8.GetString(memStream.ToArray());
                    stream.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Writes a minimal HTTP/1.0 response. Content-Length counts characters, which equals the
        /// byte count for the ASCII-only page sent here. Disposing the StreamWriter also closes the
        /// client's network stream.
        /// </summary>
        private Task WriteStringAsync(TcpClient client, string str)
        {
            return Task.Run(() =>
            {
                using (var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)))
                {
                    writer.Write("HTTP/1.0 200 OK");
                    writer.Write(Environment.NewLine);
                    writer.Write("Content-Type: text/html; charset=UTF-8");
                    writer.Write(Environment.NewLine);
                    writer.Write("Content-Length: " + str.Length.ToString());
                    writer.Write(Environment.NewLine);
                    writer.Write(Environment.NewLine);
                    writer.Write(str);
                }
            });
        }

        /// <summary>
        /// Reads the path from the request line. For "GET /?code=abc&amp;state=xyz HTTP/1.1" it
        /// yields code=abc and state=xyz, and a path without '?' yields an empty dictionary. A pair
        /// such as "a=b=c" gets an empty value, and a repeated key makes ToDictionary throw, which
        /// GetAuthorizationCode catches.
        /// </summary>
        private Dictionary<string, string> getRequestParams(string requestLine)
        {
            // Parses a dictionary of request params given the HTTP request line.
            // See: https://tools.ietf.org/html/rfc2616#section-5.1
            string[] httpVerbs = requestLine.Split(' ');
            // Text with fewer than two space-separated parts throws IndexOutOfRangeException here.
            string path = httpVerbs[1];

            string[] pathParts = path.Split('?');
            if (pathParts.Length == 1)
            {
                return new Dictionary<string, string>();
            }

            string rawParams = pathParts[1];
            Dictionary<string, string> urlParams = rawParams
                .Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(param =>
                {
                    string[] paramParts = param.Split('=');
                    var key = WebUtility.UrlDecode(paramParts[0]);
                    var value = paramParts.Length == 2
                        ? WebUtility.UrlDecode(paramParts[1])
                        : "";
                    return new { key, value };
                })
                .ToDictionary(x => x.key, x => x.value);

            return urlParams;
        }

        private string GetDALMEMEXUrl()
        {
            try
            {
                Trace.WriteLine("Retrieving DALMEMEX Url..");
                string _DALMEMEXUrl = string.Empty;
                string APIUrl = _baseRestUrl + "?func=otdsintegration.getserverurl";

                if (_https)
                {
                    ServicePointManager.ServerCertificateValidationCallback += CertificationValidationCallBack;
                }

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(APIUrl);
                request.AuthenticationLevel = System.Net.Security.AuthenticationLevel.MutualAuthRequested;
                request.Credentials = CredentialCache.DefaultCredentials;

                HttpWebResponse resp = (HttpWebResponse)request.GetResponse();
                string[] dalmemexUrlArray = resp.Headers.GetValues("OTDSURL");
                if (dalmemexUrlArray != null && dalmemexUrlArray.Length > 0)
                {
                    _DALMEMEXUrl = dalmemexUrlArray[0].Replace("localhost", new Uri(_baseRestUrl).Host);
                    Trace.WriteLine("DALMEMEX Url: " + _DALMEMEXUrl);
                }
                resp.Close();
                return _DALMEMEXUrl;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in getting DALMEMEX URL: " + ex.Message);
            }
            finally
            {
                Close();
            }

            return string.Empty;
        }

        /// <summary>
        /// Same pattern as GetDALMEMEXUrl but reads the LoginURL header; Ticket tries this first.
        /// </summary>
        private string GetDALMEMEXLogInUrl()
        {
            try
            {
                Trace.WriteLine("Retrieving DALMEMEX login Url..");
                string loginUrl = string.Empty;
                string APIUrl = _baseRestUrl + "?func=otdsintegration.getloginurl";
                if (_https)
                {
                    ServicePointManager.ServerCertificateValidationCallback += CertificationValidationCallBack;
                }

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(APIUrl);
                request.AuthenticationLevel = System.Net.Security.AuthenticationLevel.MutualAuthRequested;
                request.Credentials = CredentialCache.DefaultCredentials;

                HttpWebResponse resp = (HttpWebResponse)request.GetResponse();
                string[] loginUrlArray = resp.Headers.GetValues("LoginURL");
                if (loginUrlArray != null && loginUrlArray.Length > 0)
                {
                    loginUrl = loginUrlArray[0].Replace("localhost", new Uri(_baseRestUrl).Host);
                    Trace.WriteLine("DALMEMEX Login Url: " + loginUrl);
                }
                resp.Close();
                return loginUrl;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in getting DALMEMEX login URL: " + ex.Message);
            }
            finally
            {
                Close();
            }

            return string.Empty;
        }

        /// <summary>
        /// Same request pattern but without the certificate callback or Close, and the value is
        /// returned without the localhost rewrite.
        /// </summary>
        private string GetDALMEMEXResourceId()
        {
            try
            {
                Trace.WriteLine("Retrieving DALMEMEX ResourceID..");
                string resourceId = string.Empty;
                string APIUrl = _baseRestUrl + "?func=otdsintegration.getresourceid";

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(APIUrl);
                request.AuthenticationLevel = System.Net.Security.AuthenticationLevel.MutualAuthRequested;
                request.Credentials = CredentialCache.DefaultCredentials;

                HttpWebResponse resp = (HttpWebResponse)request.GetResponse();
                string[] resourceIdArray = resp.Headers.GetValues("ResourceID");
                if (resourceIdArray != null && resourceIdArray.Length > 0)
                {
                    resourceId = resourceIdArray[0];
                    Trace.WriteLine("DALMEMEX ResourceID: " + resourceId);
                }
                resp.Close();
                return resourceId;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in getting DALMEMEX ResourceID: " + ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Fills the given number of bytes from the cryptographic RNG and encodes them as base64url
        /// without padding; 32 bytes give 43 characters.
        /// </summary>
        public static string randomDataBase64url(uint length)
        {
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            byte[] bytes = new byte[length];
            rng.GetBytes(bytes);
            return base64urlencodeNoPadding(bytes);
        }

        /**
         * Hashes the inputString usign the sha256 algorithm.
         */
        public static byte[] sha256(string inputStirng)
        {
            // Callers pass base64url text, which is pure ASCII, so ASCII encoding keeps every
            // character.
            byte[] bytes = Encoding.ASCII.GetBytes(inputStirng);
            SHA256Managed sha256 = new SHA256Managed();
            byte[] hash = sha256.ComputeHash(bytes);
            sha256.Clear();
            return hash;
        }

        /**
         * Base64URL-encodes data.
         */
        public static string base64urlencodeNoPadding(byte[] buffer)
        {
            // Example: bytes encoding to "ab+/cd==" come out as "ab-_cd", which is safe in URLs
            // and form bodies without escaping.
            string base64 = Convert.ToBase64String(buffer);

            // Converts base64 to base64url.
            base64 = base64.Replace("+", "-");
            base64 = base64.Replace("/", "_");
            // Strips padding.
            base64 = base64.Replace("=", "");

            return base64;
        }

        public string ImpersonateUserName
        {
            get { return _impersonateUserName; }
            // A new name clears the cached impersonation ticket; the setter then fetches a new one
            // right away, so it can throw. Setting the same name again keeps the cached ticket,
            // and setting an empty name or the session's own user clears it.
            set
            {
                if (value != _impersonateUserName)
                {
                    _impersonateUserTicket = string.Empty;
                }
                _impersonateUserName = value;
                GetImpersonateUserTicket();
            }
        }

        public string ImpersonateUserTicket
        {
            get { return _impersonateUserTicket; }
        }

        private string Boundary
        {
            // Built once from the current tick count in hex and reused for every multipart request
            // in this session.
            get
            {
                if (string.IsNullOrEmpty(_boundary))
                {
                    _boundary = "----------------------------" + DateTime.Now.Ticks.ToString("x", System.Globalization.NumberFormatInfo.InvariantInfo);
                }
                return _boundary;
            }
        }

        /// <summary>
        /// Milliseconds applied to HttpWebRequest.Timeout; 0 leaves the default in place.
        /// </summary>
        public int ConnectionTimeout
        {
            get;
            set;
        }
    }
}
