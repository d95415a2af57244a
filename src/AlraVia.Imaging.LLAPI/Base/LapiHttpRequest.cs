/*
 * Sends an LLAssoc parameter block to a Content Server CGI as a multipart/form-data POST through
 * HttpWebRequest, optionally followed by one uploaded file part. The constructor stores the
 * credentials and file name, then Initialize builds and configures the HttpWebRequest for the CGI
 * URI, so the fields it reads must be set first. Send writes the parameter part and the file part
 * header into one memory buffer and the closing delimiter into another. It sets Content-Length
 * from both buffers plus the file length, then streams buffer, file and closing delimiter in that
 * order. GetResponse returns a reader over the response body, and Close detaches the certificate
 * callback.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using AlraVia.Utility;

namespace AlraVia.Imaging.LLAPI.Base
{
    /// <summary>
    /// A <see cref="LapiRequest"/> created using a HTTP socket.
    /// </summary>
    public class LapiHttpRequest : LapiRequest
    {
        /// <summary>
        /// POST is needed because both the parameters and the file travel in the request body.
        /// </summary>
        private const string HTTP_REQUEST_METHOD = "POST";
        private const string USER_AGENT = "LAPI Client";
        /// <summary>
        /// The boundary announced in this header must equal LAPI_BOUNDARY, because the body parts
        /// are delimited with LAPI_BOUNDARY and the server splits the body by the announced value.
        /// </summary>
        private const string CONTENT_TYPE = "multipart/form-data; boundary=-------------------------------LAPIBoundary";
        private const string LAPI_BOUNDARY_PREFIX = "--";
        private const string LAPI_BOUNDARY = "-------------------------------LAPIBoundary";
        /// <summary>
        /// Header of the first part, which carries the serialized parameters under the form field
        /// name _fInArgs.
        /// </summary>
        private const string CONTENT_DISPOSITION_STANDARD = "Content-Disposition: form-data; name=\"_fInArgs\"";
        /// <summary>
        /// Header of the optional file part; Send appends the file name and a closing quote.
        /// </summary>
        private const string CONTENT_DISPOSITION_FILE = "Content-Disposition: form-data; name=\"_LAPIfile\"; filename=\"";

        /// <summary>
        /// Constructs a new <see cref="LapiHttpRequest"/> instance using the provided
        /// arguments.
        /// </summary>
        /// A filename must be given, but it can be different from the actual file part.
        /// <param name="serverName">The name of the host the request should be sent to.</param>
        /// <param name="port">The port the socket should try to connect to.</param>
        /// <param name="livelinkCgi">The LAPI CGI path to use for requesting.</param>
        /// <param name="userName">The user name for HTTP authentication.</param>
        /// <param name="password">The password for HTTP authentication.</param>
        /// <param name="https">A value indicating whether the scheme of the CGI URL is HTTP Secure(<c>true</c>) or HTTP Insecure(<c>false</c>).</param>
        /// <param name="verifyServerCertificate">A value indicating whether the server certificate shall be checked in the case of HTTPS.</param>
        /// <param name="parameters">The serializable parameters for the request (including function code).</param>
        /// <param name="encoding">The character set used for serialization and deserialization purposes.</param>
        /// <param name="timeZoneConverter">The time zone conversion used for serialization and deserialization purposes.</param>
        /// <param name="additionalCookies">Additional cookies given as {cookin}={cookie-value}, e.g.: "cookieNameA=cookieValueA; cookieNameB=cookieValueB".</param>
        /// <exception cref="ArgumentNullException"><paramref name="serverName"/> is <c>null</c>.</exception>
        public LapiHttpRequest( string serverName, int port, string livelinkCgi, string userName, string password, bool https, bool verifyServerCertificate, LLAssoc parameters, Encoding encoding, ServerTimeZoneConverter timeZoneConverter, string additionalCookies )
            : this( serverName, port, livelinkCgi, userName, password, https, verifyServerCertificate, parameters, null, null, encoding, timeZoneConverter, additionalCookies )
        {
        }

        /// <summary>
        /// Constructs a new <see cref="LapiHttpRequest"/> instance using the provided
        /// arguments.
        /// </summary>
        /// A filename must be given, but it can be different from the actual file part.
        /// <param name="serverName">The name of the host the request should be sent to.</param>
        /// <param name="port">The port the socket should try to connect to.</param>
        /// <param name="livelinkCgi">The LAPI CGI path to use for requesting.</param>
        /// <param name="userName">The user name for HTTP authentication.</param>
        /// <param name="password">The password for HTTP authentication.</param>
        /// <param name="https">A value indicating whether the scheme of the CGI URL is HTTP Secure(<c>true</c>) or HTTP Insecure(<c>false</c>).</param>
        /// <param name="verifyServerCertificate">A value indicating whether the server certificate shall be checked in the case of HTTPS.</param>
        /// <param name="parameters">The serializable parameters for the request (including function code).</param>
        /// <param name="fileData">The file content uploaded to the server within the request.</param>
        /// <param name="fileName">The file name used when uploading a document.</param>
        /// <param name="encoding">The character set used for serialization and deserialization purposes.</param>
        /// <param name="timeZoneConverter">The time zone conversion used for serialization and deserialization purposes.</param>
        /// <param name="additionalCookies">Additional cookies given as {cookin}={cookie-value}, e.g.: "cookieNameA=cookieValueA; cookieNameB=cookieValueB".</param>
        /// <exception cref="ArgumentNullException"><paramref name="serverName"/> is <c>null</c>.</exception>
        public LapiHttpRequest( string serverName, int port, string livelinkCgi, string userName, string password, bool https, bool verifyServerCertificate, LLAssoc parameters, Stream fileData, string fileName, Encoding encoding, ServerTimeZoneConverter timeZoneConverter, string additionalCookies )
            : base( parameters, fileData, encoding, timeZoneConverter )
        {
            // serverName and livelinkCgi both feed the UriBuilder in Initialize, so they are
            // rejected before any request object exists; the base constructor has already checked
            // parameters, encoding and timeZoneConverter.
            if ( serverName == null )
            {
                throw new ArgumentNullException( "serverName" );
            }
            if ( livelinkCgi == null )
            {
                throw new ArgumentNullException( "livelinkCgi" );
            }

            // These fields are assigned before Initialize because Initialize reads m_userName and
            // m_password to choose the request credentials.
            m_userName = userName;
            m_password = password;
            m_verifyServerCertificate = verifyServerCertificate;
            m_fileName = fileName;

            Initialize( serverName, port, livelinkCgi, https, additionalCookies );
        }

        /// <summary>
        /// Sends a request to the Content Server instance.
        /// </summary>
        /// <exception cref="LapiResponseException">An protocol error occurred while sending.</exception>
        public override void Send()
        {
            // workaround for missing support of impersonation
            if ( ProxyCredentials != null && m_webRequest.Proxy != null )
            {
                // The credentials are applied only when a proxy is configured on the request;
                // without ProxyCredentials the proxy keeps whatever credentials it already has.
                m_webRequest.Proxy.Credentials = ProxyCredentials;
            }
            // The prefix and postfix are built in memory first so that their exact encoded byte
            // lengths are known before the request stream is opened.
            using ( MemoryStream memoryStream = new MemoryStream() )
            using ( MemoryStream postfixMemoryStream = new MemoryStream() )
            using ( StreamWriter memoryStreamWriter = new StreamWriter( memoryStream, Encoding ) )
            using ( StreamWriter memoryStreamPostfixWriter = new StreamWriter( postfixMemoryStream, Encoding ) )
            {
                // The body starts with "--" plus the boundary and a newline, then the _fInArgs
                // header, an empty line, and the serialized parameters.
                WriteLapiBoundaryBegin( memoryStreamWriter );
                memoryStreamWriter.Write( CONTENT_DISPOSITION_STANDARD + memoryStreamWriter.NewLine +
                                          memoryStreamWriter.NewLine );
                Parameters.Serialize( memoryStreamWriter, SerializationParameters );
                // For an upload the parameter text is ended with a newline and a second part
                // begins, whose header names the file; a null m_fileName becomes filename=""
                // through string concatenation.
                if ( FileUpload )
                {
                    memoryStreamWriter.Write( memoryStreamWriter.NewLine );
                    WriteLapiBoundaryBegin( memoryStreamWriter );
                    memoryStreamWriter.Write( CONTENT_DISPOSITION_FILE );
                    memoryStreamWriter.Write( m_fileName + "\"" + memoryStreamWriter.NewLine );
                    memoryStreamWriter.Write( "Content-Type: application/octet-stream" );
                    memoryStreamWriter.Write( memoryStreamWriter.NewLine + memoryStreamWriter.NewLine );
                }
                // Flushing moves the encoded text from the writer into memoryStream, so its Length
                // below is complete.
                memoryStreamWriter.Flush();

                // The closing delimiter is two newlines followed by "--", the boundary and "--";
                // it follows the file bytes when uploading and the parameters otherwise.
                WriteLapiBoundaryEnd( memoryStreamPostfixWriter );
                memoryStreamPostfixWriter.Flush();

                // Workaround: write content-length to avoid chunked transfer-encoding
                // because we have to use a synchronous request stream which doesn't work with chunking
                m_webRequest.ContentLength = memoryStream.Length + FileLength + postfixMemoryStream.Length;
                // A value of zero leaves the HttpWebRequest default in place; both timeouts are in
                // milliseconds and are set before GetRequestStream starts the request.
                if ( ConnectionTimeout != 0 )
                {
                    m_webRequest.Timeout = ConnectionTimeout;
                }
                if ( SendAndReceiveTimeout != 0 )
                {
                    m_webRequest.ReadWriteTimeout = SendAndReceiveTimeout;
                }
                // The three writes must add up to ContentLength: with a 300-byte prefix, a
                // 10,000-byte file and a 54-byte postfix the header says 10,354, so UploadFile has
                // to deliver exactly FileLength bytes.
                using ( var requestStream = m_webRequest.GetRequestStream() )
                {
                    // MemoryStream.WriteTo copies the whole buffer regardless of the current
                    // Position, so neither memory stream needs rewinding after being written.
                    memoryStream.WriteTo( requestStream );
                    if ( FileUpload )
                    {
                        UploadFile( requestStream );
                    }
                    postfixMemoryStream.WriteTo( requestStream );
                }

            }
        }

        /// <summary>
        /// Callback for verifing the Content Server's certificate. Is invoked
        /// if this instance has been set to HTTPS and the verify option is enabled.
        /// </summary>
        /// <param name="sender">The instance invoking the callback.</param>
        /// <param name="cert">The certificate to check.</param>
        /// <param name="chain">The certificate chain to check.</param>
        /// <param name="sslError">The given SSL error.</param>
        /// <exception cref="ArgumentNullException">Invalid arguments.</exception>
        /// <exception cref="LapiException">The certificate of the server is invalid.</exception>
        public bool CertificationValidationCallBack( object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors sslError )
        {
            // Returning true accepts the certificate; when verification is off, any
            // SslPolicyErrors are ignored.
            if ( !m_verifyServerCertificate || sslError == SslPolicyErrors.None )
            {
                return true;
            }

            // Instead of returning false, a failed check raises a LapiException that carries the
            // SslPolicyErrors value for its message.
            throw new LapiException( "Error.CannotValidateServerCertificate", sslError );
        }

        /// <summary>
        /// Provides access to the serialized content of the Content Server response.
        /// </summary>
        /// <returns>An open reader that points to the first character of the response.</returns>
        /// <exception cref="LapiResponseException">A server error occurred while handling the request.</exception>
        protected override PeekableBinaryReader GetResponse()
        {
            // Any status other than 200 that reaches this point becomes a LapiResponseException
            // carrying the server, status code, description and response URI.
            HttpWebResponse webResponse = (HttpWebResponse) m_webRequest.GetResponse();
            if ( webResponse.StatusCode != HttpStatusCode.OK )
            {
                throw new LapiResponseException( "Error.UnexpectedHttpResponse", webResponse.Server,
                    webResponse.StatusCode, webResponse.StatusDescription, webResponse.ResponseUri );
            }

            // The BufferedStream gives the peekable reader buffered reads over the response
            // stream; the reader is handed to the caller and is not closed here.
            Stream stream = new BufferedStream( webResponse.GetResponseStream() );
            return new PeekableBinaryReader( stream, Encoding );
        }

        /// <summary>
        /// Closes the HTTP request.
        /// </summary>
        public override void Close()
        {
            // Only HTTPS requests had the callback attached in Initialize, so only they detach it,
            // which drops the request's reference to this instance.
            if ( m_https )
            {
                m_webRequest.ServerCertificateValidationCallback = null;
            }
        }

        /// <summary>
        /// This value is applied to the request's proxy at the start of Send, so it must be set
        /// before Send is called.
        /// </summary>
        public NetworkCredential ProxyCredentials { get; set; }

        /// <summary>
        /// Writes the opening delimiter line of a part: "--", then the boundary, then a newline.
        /// </summary>
        private static void WriteLapiBoundaryBegin( TextWriter streamWriter )
        {
            streamWriter.Write( LAPI_BOUNDARY_PREFIX + LAPI_BOUNDARY + streamWriter.NewLine );
        }

        /// <summary>
        /// Writes the terminating delimiter; the "--" after the boundary marks the end of the
        /// multipart body.
        /// </summary>
        private static void WriteLapiBoundaryEnd( TextWriter streamWriter )
        {
            streamWriter.Write( streamWriter.NewLine + streamWriter.NewLine + LAPI_BOUNDARY_PREFIX );
            streamWriter.Write( LAPI_BOUNDARY + LAPI_BOUNDARY_PREFIX );
        }

        /// <summary>
        /// Builds the request once per instance; everything configured here stays fixed for the
        /// single Send.
        /// </summary>
        private void Initialize( string serverName, int port, string livelinkCgi, bool https, string additionalCookies )
        {
            m_https = https;

            UriBuilder uriBuilder = new UriBuilder( https ? "https" : "http", serverName, port, livelinkCgi );
            m_webRequest = (HttpWebRequest) WebRequest.Create( uriBuilder.Uri );
            m_webRequest.UserAgent = USER_AGENT;
            m_webRequest.ContentType = CONTENT_TYPE;
            m_webRequest.Method = HTTP_REQUEST_METHOD;

            // A non-empty user name gives explicit credentials, with a null password treated as
            // empty; otherwise the default credentials of the running process are used.
            m_webRequest.Credentials = !string.IsNullOrEmpty( m_userName ) ?
                (ICredentials) new NetworkCredential( m_userName, m_password ?? string.Empty ) :
                CredentialCache.DefaultCredentials;

            // A CookieContainer must exist before SetCookies below can add the additional cookies,
            // and it also receives cookies set by the response.
            m_webRequest.CookieContainer = new CookieContainer();
            // NoCacheNoStore keeps responses from being read from or written to any cache.
            m_webRequest.CachePolicy = new RequestCachePolicy( RequestCacheLevel.NoCacheNoStore );
            m_webRequest.KeepAlive = true;
            // With Expect: 100-continue disabled, the body is sent with the headers instead of
            // after a 100 response; the ServicePointManager line also changes this default for
            // every later request in the process.
            m_webRequest.ServicePoint.Expect100Continue = false;
            ServicePointManager.Expect100Continue = false;

            if ( https )
            {
                // The callback is bound to this instance, so this instance's
                // m_verifyServerCertificate decides whether a certificate is accepted.
                m_webRequest.ServerCertificateValidationCallback = CertificationValidationCallBack;
            }

            if ( !string.IsNullOrEmpty( additionalCookies ) )
            {
                // CookieContainer.SetCookies parses the cookie string for the CGI URI, so these
                // cookies are sent only to that URI.
                m_webRequest.CookieContainer.SetCookies( uriBuilder.Uri, additionalCookies );
            }
        }

        /// <summary>
        /// Kept so that Close knows whether a certificate callback was attached.
        /// </summary>
        private bool m_https;
        private HttpWebRequest m_webRequest;

        private readonly string m_fileName;
        private readonly string m_userName;
        private readonly string m_password;
        private readonly bool m_verifyServerCertificate;
    }
}
