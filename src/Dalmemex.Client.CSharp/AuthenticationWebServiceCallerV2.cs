/*
 * Wraps the generated WCF client for version 2 of the authentication service so that callers get
 * client-side types and exceptions instead of raw service ones. CreateAuthenticationWebService
 * builds the client, checks that the URL is reachable and sends a hello call; every other method
 * then goes through the same shared client field. Each service method sends a request with a new
 * OTAuthentication object and passes the reply to CheckWebServiceResponseV2, which throws
 * DalmemexException for any nonzero status. It then converts the reply into a client object. The
 * handler-management methods also carry AuthenticationTicket into each call and store whatever
 * token comes back. AuthenticateCurrentUser runs a Windows SSPI handshake that sends tokens back
 * and forth until the service returns a ticket.
 */
namespace Dalmemex.Client.CSharp
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using log4net;
    /// <summary>
    /// Wraps the generated WCF client for the V2 service and also serves the older
    /// IDalmemexAuthentication interface. CreateAuthenticationWebService must succeed before any
    /// service method is called, because every method dereferences the client field.
    /// </summary>
    internal class AuthenticationWebServiceCallerV2 : IDalmemexAuthenticationV2, IDalmemexAuthentication
    {
        /// <summary>
        /// One static logger is shared by all instances and named after this class through
        /// reflection. Every debug and error message is wrapped in an IsDebugEnabled or
        /// IsErrorEnabled check, so the format arguments are only built when that level is on.
        /// </summary>
        public static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private string _url;

        /// <summary>
        /// The setter is private, so the URL is fixed by the constructor.
        /// CreateAuthenticationWebService reads it both to build the endpoint address and to run
        /// the reachability test.
        /// </summary>
        public string URL
        {
            get { return _url; }
            private set { _url = value; }
        }

        private string _authenticationTicket;

        /// <summary>
        /// Only the authentication-handler methods read this value. They copy it into the request
        /// and write back the token the service returns. All other calls send a new
        /// OTAuthentication without setting a token.
        /// </summary>
        public string AuthenticationTicket
        {
            get { return _authenticationTicket; }
            set { _authenticationTicket = value; }
        }

        /// <summary>
        /// The one client shared by every service call. It stays null until
        /// CreateAuthenticationWebService assigns it and becomes null again after
        /// RelaseAuthenticationWebService. A call made while it is null fails with a
        /// NullReferenceException instead of a DalmemexException.
        /// </summary>
        private DalmemexAuthenticationServiceV2.DalmemexWebSvcClient _dalmemexWebSvc = null;

        /// <summary>
        /// The constructor only stores the URL. No client is built and nothing is checked here, so
        /// an empty or malformed URL only shows up when CreateAuthenticationWebService builds the
        /// endpoint or parses the Uri.
        /// </summary>
        public AuthenticationWebServiceCallerV2(string url)
        {
            URL = url;
            if (logger.IsDebugEnabled)
                logger.DebugFormat("AuthenticationWebServiceCallerV2 constructed: url={0}", url);
        }

        // create authentication web service for a given binding and url 
        public virtual void CreateAuthenticationWebService(BasicHttpBinding binding)
        {
            try
            {
                if (logger.IsDebugEnabled)
                {
                    logger.DebugFormat("AuthenticationWebServiceCallerV2::CreateAuthenticationWebService");
                }

                // When the caller supplies a binding, it is used as given with an endpoint made
                // from URL, and no named endpoint configuration is consulted.
                if (null != binding)
                {
                    EndpointAddress lEndpoint = new EndpointAddress(URL);
                    _dalmemexWebSvc = new DalmemexAuthenticationServiceV2.DalmemexWebSvcClient(binding, lEndpoint);
                }
                else
                {
                    // With no binding, the scheme picks one of two named client endpoint
                    // configurations: the SSL-named one for https and the other for every other
                    // scheme. Both receive the same EndpointAddress, so the configured address is
                    // replaced by URL.
                    Uri lUri = new Uri(URL);
                    if (lUri.Scheme == Uri.UriSchemeHttps)
                        _dalmemexWebSvc = new DalmemexAuthenticationServiceV2.DalmemexWebSvcClient ("DalmemexWebSvcPortV2SSL", new EndpointAddress(URL));
                    else
                        _dalmemexWebSvc = new DalmemexAuthenticationServiceV2.DalmemexWebSvcClient ("DalmemexWebSvcPortV2", new EndpointAddress(URL));
                }

                // The reachability test runs after the client has been assigned to the field. If
                // this test or the hello call throws, the field still holds the new client even
                // though the caller receives a DalmemexException.
                DalmemexUtils.TestUrl(URL, DalmemexAsGlobals.DefaultTestUrlTimeOut);

                // say hello
                DalmemexAuthenticationServiceV2.OTAuthentication lAuth = new DalmemexAuthenticationServiceV2.OTAuthentication();
                // The hello call is the first real round trip over the new client. Its
                // OTAuthentication is passed by reference and discarded, and nothing from the
                // reply is checked beyond the call not throwing.
                _dalmemexWebSvc.helloAuthentication(ref lAuth, "DALMEMEX C# Client Library authentication web service v2");

            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("AuthenticationWebServiceCallerV2::CreateAuthenticationWebService", ex);
                // Every setup failure, including a bad URL, a missing endpoint configuration or a
                // failed hello, reaches the caller as a DalmemexException with the original as
                // inner exception.
                throw new DalmemexException("Unable to create an instance of Dalmemex authentication web service ver 2", ex);
            }
        }

        // release web service
        public virtual void RelaseAuthenticationWebService()
        {
            // Only drops the reference. Any later service method needs
            // CreateAuthenticationWebService to run again first, because every method dereferences
            // this field without a null check.
            _dalmemexWebSvc = null;
        }

        // check web service response and throw exception is web service is not succeeded
        protected void CheckWebServiceResponseV2(DalmemexAuthenticationServiceV2.dsResponse response)
        {
            // This method returns normally only when the response is non-null and its status is 0.
            // Every other case throws, so the code after each call can read the reply fields
            // without checking status again. A null response throws a DalmemexException with no
            // status code, because there is no status to pass.
            if (null == response)
            {
                string message = "returned DsResponse is null";
                if (logger.IsDebugEnabled)
                {
                    logger.DebugFormat("AuthenticationWebServiceCallerV2::CheckWebServiceResponseV2: message={0}", message);
                }
                throw new DalmemexException(message);
            }
            // Each path in this block ends in a throw. The order decides which message the caller
            // sees: first the first exception entry if there is one, then the display string, and
            // then a fixed text. Each of these carries response.status as the error code.
            if (response.status != 0)
            {
                // Only authentication replies carry a failure reason. For resource, config, ticket
                // or handler replies the cast yields null and this block is skipped.
                DalmemexAuthenticationServiceV2.responseAuthenticateV2 lResponseAuthenticateV2 = response as DalmemexAuthenticationServiceV2.responseAuthenticateV2;
                if (null != lResponseAuthenticateV2
                    && null != lResponseAuthenticateV2._failureReason)
                {
                    // The index must be greater than 0, so a reason that starts with the separator
                    // or has none is not split. With the separator at index 3, sErrorNumber is the
                    // first three characters and sErrorInfo is everything from index 4 on. The
                    // parts are only logged here.
                    int indexOfKeyword = lResponseAuthenticateV2._failureReason.IndexOf(DalmemexAsGlobals.OTDSAS_SEPARATOR);
                    if (indexOfKeyword > 0)
                    {
                        String sErrorNumber = lResponseAuthenticateV2._failureReason.Substring(0, indexOfKeyword);
                        String sErrorInfo = lResponseAuthenticateV2._failureReason.Substring(indexOfKeyword + 1);
                        if (logger.IsDebugEnabled)
                        {
                            logger.DebugFormat("AuthenticationWebServiceCallerV2::CheckWebServiceResponseV2: sErrorNumber={0} sErrorInfo={1}", sErrorNumber, sErrorInfo);
                        }
                    }
                }
                // The loop throws on its first element, so only the first entry's code and display
                // string reach the caller. An empty array lets execution fall through to the
                // display-string check below.
                if (null != response.exceptions)
                {
                    List<DalmemexAuthenticationServiceV2.dsException> errors =
                        new List<DalmemexAuthenticationServiceV2.dsException>(response.exceptions);
                    foreach (DalmemexAuthenticationServiceV2.dsException error in errors)
                    {
                        // Response from web service contains only the first error
                        string message = "Error Code=" + error.code + " message=" + error.displayString;
                        if (logger.IsDebugEnabled)
                        {
                            logger.DebugFormat("AuthenticationWebServiceCallerV2::CheckWebServiceResponseV2: message={0}", message);
                        }
                        throw new DalmemexException(message, response.status);
                    }
                }
                // The display string is used only when the response has no exception entry. The
                // text goes to the caller as the exception message, together with the status.
                if (null != response.diplayString)
                {
                    string message = response.diplayString;
                    if (logger.IsDebugEnabled)
                    {
                        logger.DebugFormat("AuthenticationWebServiceCallerV2::CheckWebServiceResponseV2: message={0}", message);
                    }
                    throw new DalmemexException(message, response.status);
                }
                {
                    // A nonzero status with neither exception entries nor a display string still
                    // throws, so a failing status can never be taken for success.
                    string message = "WebService response does not contain any DsException";
                    if (logger.IsDebugEnabled)
                    {
                        logger.DebugFormat("AuthenticationWebServiceCallerV2::CheckWebServiceResponseV2: message={0}", message);
                    }
                    throw new DalmemexException(message, response.status);
                }
            }
        }

        // convert WS resource to client resource
        private DalmemexResource Ws2Client(DalmemexAuthenticationServiceV2.dalmemexResource wsResource)
        {
            // A missing resource or one without an attribute list becomes null instead of an empty
            // resource. Callers that collect these results can therefore end up with null entries.
            if (null == wsResource || null == wsResource.attributesList)
                return null;

            List<DalmemexAttribute> dalmemexAttrs = new List<DalmemexAttribute>();
            foreach (DalmemexAuthenticationServiceV2.dalmemexBasicAttribute wsBasicAttr in wsResource.attributesList)
            {
                // Each service attribute becomes a client attribute with the same id and value
                // array, in the order the service sent them.
                dalmemexAttrs.Add(new DalmemexAttribute(wsBasicAttr.AttrId, wsBasicAttr.AttrValues));
            }

            return new DalmemexResource(dalmemexAttrs);
        }

        // build headers.BasicAttribute
        private List<DalmemexAuthenticationServiceV2.dalmemexBasicAttribute> BuildHeadersDalmemexBasicAttributeList(Dictionary<string, List<string>> headers)
        {
            // This always returns a list, which is empty when headers is null. The callers still
            // check headers themselves and send null instead of an empty array in that case.
            List<DalmemexAuthenticationServiceV2.dalmemexBasicAttribute> dalmemexBasicAttributes = new List<DalmemexAuthenticationServiceV2.dalmemexBasicAttribute>();
            if (headers != null)
            {
                foreach (KeyValuePair<string, List<string>> headerData in headers)
                {
                    DalmemexAuthenticationServiceV2.dalmemexBasicAttribute dalmemexBasicAttribute = new DalmemexAuthenticationServiceV2.dalmemexBasicAttribute();
                    dalmemexBasicAttribute.AttrId = headerData.Key;
                    // A header whose value list is null keeps a null value array instead of an
                    // empty one. Otherwise the list is copied into a new array, so later changes
                    // to the caller's list do not reach the request.
                    dalmemexBasicAttribute.AttrValues =
                        headerData.Value == null ?
                        null : headerData.Value.ToArray();
                    dalmemexBasicAttributes.Add(dalmemexBasicAttribute);
                }
            }
            return dalmemexBasicAttributes;
        }

        // build HttpCookie.BasicAttribute
        private List<DalmemexAuthenticationServiceV2.dalmemexBasicAttribute> BuildDalmemexBasicAttributeList(Dictionary<string, string> attributes)
        {
            // Each dictionary entry becomes one attribute with a single value. A null dictionary
            // gives an empty list, and entry order follows the dictionary's enumeration.
            List<DalmemexAuthenticationServiceV2.dalmemexBasicAttribute> dalmemexBasicAttributes = new List<DalmemexAuthenticationServiceV2.dalmemexBasicAttribute>();
            if (attributes != null)
            {
                foreach (KeyValuePair<string, string> cookieData in attributes)
                {
                    DalmemexAuthenticationServiceV2.dalmemexBasicAttribute dalmemexBasicAttribute = new DalmemexAuthenticationServiceV2.dalmemexBasicAttribute();
                    dalmemexBasicAttribute.AttrId = cookieData.Key;
                    // A null value gives a null AttrValues instead of an array holding null. For
                    // example, {"lang": "en"} becomes AttrId "lang" with AttrValues ["en"].
                    dalmemexBasicAttribute.AttrValues =
                        cookieData.Value == null ?
                        null : new string[] { cookieData.Value };
                    dalmemexBasicAttributes.Add(dalmemexBasicAttribute);
                }
            }
            return dalmemexBasicAttributes;
        }

        // authenticate credentials
        // A return value of null means that the authentication status is ambiguous.
        // The client should check authenticationCtx.getStatus() to find out what went wrong and/or if there is more authentication stages to deal with.
        public DalmemexResponseAuthenticate AuthenticateCredentials(List<string> credentials, byte[] clientData, Dictionary<string, List<string>> headers, Dictionary<string, string> cookies, string remoteAddr, string remoteHost, string targetResourceID, byte[] authenticator, ref StatusReturned statusReturned)
        {
            // This method sends the credentials with the request context, requires a successful
            // status and a ticket, and can report a soft failure reason through statusReturned.
            // AuthenticateToken and AuthenticateHTTP follow the same steps with a different
            // service call.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::AuthenticateCredentials: remoteAddr={0} resourceId={1} targetResourceId={2}",
                    remoteAddr, remoteHost, targetResourceID);
            }
            // Both lists are built even for null input. The ternaries below decide whether the
            // service receives an array or null, so a null dictionary reaches the service as null,
            // not as an empty array.
            List<DalmemexAuthenticationServiceV2.dalmemexBasicAttribute> headersDalmemexBasicAttributeList = BuildHeadersDalmemexBasicAttributeList(headers);
            List<DalmemexAuthenticationServiceV2.dalmemexBasicAttribute> cookiesDalmemexBasicAttributeList = BuildDalmemexBasicAttributeList(cookies);
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            // A null credentials list is sent as null. Otherwise it is copied into an array in
            // list order.
            DalmemexAuthenticationServiceV2.responseAuthenticateV2 response = _dalmemexWebSvc.authenticateCredentials(ref authentication, credentials != null ? credentials.ToArray() : null, clientData, 
                headers != null ? headersDalmemexBasicAttributeList.ToArray() : null, cookies != null ? cookiesDalmemexBasicAttributeList.ToArray() : null, 
                remoteAddr, remoteHost, targetResourceID, authenticator);
            // Past this point the status is 0. A ticket can still be missing, so the check below
            // handles that separately.
            CheckWebServiceResponseV2(response);

            // The ticket field of the web service AUTHENTICATE_RESPONSE structure is optional since it may not be available in all cases.
            if (null == response.ticket)
            {
                // A zero-status reply without a ticket is still a failure. The first exception
                // entry's display string is used if any exists, and otherwise the fixed text "No
                // ticket is returned". Neither exception carries a status code.
                if (response.exceptions != null && response.exceptions.Count() > 0)
                {
                    List<DalmemexAuthenticationServiceV2.dsException> errors =
                        new List<DalmemexAuthenticationServiceV2.dsException>(response.exceptions);
                    DalmemexAuthenticationServiceV2.dsException error = errors[0];
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("AuthenticationWebServiceCallerV2::AuthenticateCredentials: ds exception message={0}", error.displayString);
                    }
                    throw new DalmemexException(error.displayString);
                }

                // return an exception
                string message = "No ticket is returned";
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("AuthenticationWebServiceCallerV2::AuthenticateCredentials: exception message={0}", message);
                }
                throw new DalmemexException(message);
            }

            // statusReturned is replaced only when the caller passed a non-null instance and the
            // reply has a failure reason with a separator after its first character. In every
            // other case the caller's object comes back unchanged.
            if (null != statusReturned && null != response._failureReason)
            {
                int indexOfKeyword = response._failureReason.IndexOf(DalmemexAsGlobals.OTDSAS_SEPARATOR);
                if (indexOfKeyword > 0)
                {
                    String sErrorNumber = response._failureReason.Substring(0, indexOfKeyword);
                    String sErrorInfo = response._failureReason.Substring(indexOfKeyword + 1);
                    Reason reason = Reason.UNKNOWN;
                    try
                    {
                        // Enum.Parse accepts either a member name or a numeric string. For
                        // example, "AUTH_FAILED" only parses if Reason has that member, and a
                        // digit string parses to that value even if no member is defined for it.
                        // Any text that fails to parse throws an ArgumentException, which is
                        // caught, so the reason stays UNKNOWN.
                        reason = (Reason)Enum.Parse(typeof(Reason), sErrorNumber);
                    }
                    catch (SystemException)
                    {
                        // do nothing
                    }
                    // The severity is always the WARNING member. A failure reason on a reply that
                    // has a ticket is therefore reported as a warning, not an error.
                    statusReturned = new StatusReturned((Severity)Enum.Parse(typeof(Severity), "WARNING"), reason);
                }
            }

            return new DalmemexResponseAuthenticate(response);
        }

        // authentication with token binary and client data
        public DalmemexResponseAuthenticate AuthenticateToken(byte[] tokenBinary, byte[] continuationContext, byte[] clientData, Dictionary<string, List<string>> headers, Dictionary<string, string> cookies, string remoteAddr, string remoteHost, string targetResourceID, byte[] authenticator, ref StatusReturned statusReturned)
        {
            // Same flow as AuthenticateCredentials: the token bytes and continuation context
            // replace the credential list, and the headers, cookies, addresses and authenticator
            // are sent the same way.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::AuthenticateToken: remoteAddr={0} resourceId={1} targetResourceId={2}",
                    remoteAddr, remoteHost, targetResourceID);
            }
            List<DalmemexAuthenticationServiceV2.dalmemexBasicAttribute> headersDalmemexBasicAttributeList = BuildHeadersDalmemexBasicAttributeList(headers);
            List<DalmemexAuthenticationServiceV2.dalmemexBasicAttribute> cookiesDalmemexBasicAttributeList = BuildDalmemexBasicAttributeList(cookies);
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            // The token, continuation context and client data byte arrays go to the service as
            // they are. Only the headers and cookies are converted, and each goes through its
            // null-to-null rule.
            DalmemexAuthenticationServiceV2.responseAuthenticateV2 response = _dalmemexWebSvc.authenticateToken(ref authentication, tokenBinary, continuationContext, clientData, 
                headers != null ? headersDalmemexBasicAttributeList.ToArray() : null, cookies != null ? cookiesDalmemexBasicAttributeList.ToArray() : null, remoteAddr, remoteHost, targetResourceID, authenticator);
            CheckWebServiceResponseV2(response);

            // The ticket field of the web service AUTHENTICATE_RESPONSE structure is optional since it may not be available in all cases.
            if (null == response.ticket)
            {
                if (response.exceptions != null && response.exceptions.Count() > 0)
                {
                    List<DalmemexAuthenticationServiceV2.dsException> errors =
                        new List<DalmemexAuthenticationServiceV2.dsException>(response.exceptions);
                    DalmemexAuthenticationServiceV2.dsException error = errors[0];
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("AuthenticationWebServiceCallerV2::AuthenticateToken: ds exception message={0}", error.displayString);
                    }
                    throw new DalmemexException(error.displayString);
                }

                // return an exception
                string message = "No ticket is returned";
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("AuthenticationWebServiceCallerV2::AuthenticateToken: exception message={0}", message);
                }
                throw new DalmemexException(message);
            }

            // The failure-reason parsing here matches AuthenticateCredentials: a reason that does
            // not parse becomes UNKNOWN, and the severity is always WARNING.
            if (null != statusReturned && null != response._failureReason)
            {
                int indexOfKeyword = response._failureReason.IndexOf(DalmemexAsGlobals.OTDSAS_SEPARATOR);
                if (indexOfKeyword > 0)
                {
                    String sErrorNumber = response._failureReason.Substring(0, indexOfKeyword);
                    String sErrorInfo = response._failureReason.Substring(indexOfKeyword + 1);
                    Reason reason = Reason.UNKNOWN;
                    try
                    {
                        reason = (Reason)Enum.Parse(typeof(Reason), sErrorNumber);
                    }
                    catch (SystemException)
                    {
                        // do nothing
                    }
                    statusReturned = new StatusReturned((Severity)Enum.Parse(typeof(Severity), "WARNING"), reason);
                }
            }

            return new DalmemexResponseAuthenticate(response);
        }

        // authentication with HTTP POST data
        public DalmemexResponseAuthenticate AuthenticateHTTP(Dictionary<string, List<string>> headers, Dictionary<string, string> cookies, string remoteAddr, string remoteHost, string targetResourceID, byte[] authenticator, ref StatusReturned statusReturned)
        {
            // This overload sends only the HTTP request context: headers, cookies, addresses,
            // target resource and authenticator. The ticket requirement and statusReturned
            // handling match the other authenticate methods.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::AuthenticateHTTP: remoteAddr={0} resourceId={1} targetResourceId={2}",
                    remoteAddr, remoteHost, targetResourceID);
            }
            List<DalmemexAuthenticationServiceV2.dalmemexBasicAttribute> headersDalmemexBasicAttributeList = BuildHeadersDalmemexBasicAttributeList(headers);
            List<DalmemexAuthenticationServiceV2.dalmemexBasicAttribute> cookiesDalmemexBasicAttributeList = BuildDalmemexBasicAttributeList(cookies);
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            // A null headers or cookies dictionary goes to the service as null. A non-empty one
            // goes as an array with one attribute per key.
            DalmemexAuthenticationServiceV2.responseAuthenticateV2 response = _dalmemexWebSvc.authenticateHTTP(ref authentication, 
                headers != null ? headersDalmemexBasicAttributeList.ToArray() : null, cookies != null ? cookiesDalmemexBasicAttributeList.ToArray() : null, 
                remoteAddr, remoteHost, targetResourceID, authenticator);
            CheckWebServiceResponseV2(response);

            // The ticket field of the web service AUTHENTICATE_RESPONSE structure is optional since it may not be available in all cases.
            if (null == response.ticket)
            {
                if (response.exceptions != null && response.exceptions.Count() > 0)
                {
                    List<DalmemexAuthenticationServiceV2.dsException> errors =
                        new List<DalmemexAuthenticationServiceV2.dsException>(response.exceptions);
                    DalmemexAuthenticationServiceV2.dsException error = errors[0];
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("AuthenticationWebServiceCallerV2::AuthenticateHTTP: ds exception message={0}", error.displayString);
                    }
                    throw new DalmemexException(error.displayString);
                }

                // return an exception
                string message = "No ticket is returned";
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("AuthenticationWebServiceCallerV2::AuthenticateHTTP: exception message={0}", message);
                }
                throw new DalmemexException(message);
            }

            // statusReturned is only replaced when it is non-null and the reason splits at an
            // index greater than 0. A reason such as one starting with the separator leaves it
            // unchanged.
            if (null != statusReturned && null != response._failureReason)
            {
                int indexOfKeyword = response._failureReason.IndexOf(DalmemexAsGlobals.OTDSAS_SEPARATOR);
                if (indexOfKeyword > 0)
                {
                    String sErrorNumber = response._failureReason.Substring(0, indexOfKeyword);
                    String sErrorInfo = response._failureReason.Substring(indexOfKeyword + 1);
                    Reason reason = Reason.UNKNOWN;
                    try
                    {
                        reason = (Reason)Enum.Parse(typeof(Reason), sErrorNumber);
                    }
                    catch (SystemException)
                    {
                        // do nothing
                    }
                    statusReturned = new StatusReturned((Severity)Enum.Parse(typeof(Severity), "WARNING"), reason);
                }
            }

            return new DalmemexResponseAuthenticate(response);
        }

        // authenticate with username and password
        public virtual DalmemexResponseAuthenticate AuthenticateWithPassword(string username, string password, string resourceId)
        {
            // This overload has no statusReturned parameter, so any failure reason on a successful
            // reply is dropped. A missing ticket still throws, as in the four-argument overload.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::AuthenticateWithPassword: username={0} resourceId={1}",
                    username, resourceId);
            }
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            DalmemexAuthenticationServiceV2.responseAuthenticateV2 response = _dalmemexWebSvc.authenticateWithPassword(ref authentication, username, password, resourceId);
            CheckWebServiceResponseV2(response);

            // The ticket field of the web service AUTHENTICATE_RESPONSE structure is optional since it may not be available in all cases.
            if (null == response.ticket)
            {
                // The first exception entry's display string becomes the message. With exceptions
                // null or empty, the fixed text "No ticket is returned" is used instead.
                if (response.exceptions != null && response.exceptions.Count() > 0)
                {
                    List<DalmemexAuthenticationServiceV2.dsException> errors =
                        new List<DalmemexAuthenticationServiceV2.dsException>(response.exceptions);
                    DalmemexAuthenticationServiceV2.dsException error = errors[0];
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("AuthenticationWebServiceCallerV2::AuthenticateWithPassword: ds exception message={0}", error.displayString);
                    }
                    throw new DalmemexException(error.displayString);
                }

                // return an exception
                string message = "No ticket is returned";
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("AuthenticationWebServiceCallerV2::AuthenticateWithPassword: exception message={0}", message);
                }
                throw new DalmemexException(message);
            }

            return new DalmemexResponseAuthenticate(response);
        }

        // authenticate with username and password
        public DalmemexResponseAuthenticate AuthenticateWithPassword(string username, string password, string resourceId, ref StatusReturned statusReturned)
        {
            // Same request as the three-argument overload. It also turns a failure reason into a
            // WARNING status in statusReturned when the caller passes a non-null instance.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::AuthenticateWithPassword: username={0} resourceId={1}",
                    username, resourceId);
            }
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            DalmemexAuthenticationServiceV2.responseAuthenticateV2 response = _dalmemexWebSvc.authenticateWithPassword(ref authentication, username, password, resourceId);
            CheckWebServiceResponseV2(response);

            // The ticket field of the web service AUTHENTICATE_RESPONSE structure is optional since it may not be available in all cases.
            if (null == response.ticket)
            {
                if (response.exceptions != null && response.exceptions.Count() > 0)
                {
                    List<DalmemexAuthenticationServiceV2.dsException> errors =
                        new List<DalmemexAuthenticationServiceV2.dsException>(response.exceptions);
                    DalmemexAuthenticationServiceV2.dsException error = errors[0];
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("AuthenticationWebServiceCallerV2::AuthenticateWithPassword: ds exception message={0}", error.displayString);
                    }
                    throw new DalmemexException(error.displayString);
                }

                // return an exception
                string message = "No ticket is returned";
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("AuthenticationWebServiceCallerV2::AuthenticateWithPassword: exception message={0}", message);
                }
                throw new DalmemexException(message);
            }

            // The parsed reason number is kept only when it converts to a Reason. For example, a
            // reason with nothing parseable before the separator gives Reason.UNKNOWN with
            // severity WARNING.
            if (null != statusReturned && null != response._failureReason)
            {
                int indexOfKeyword = response._failureReason.IndexOf(DalmemexAsGlobals.OTDSAS_SEPARATOR);
                if (indexOfKeyword > 0)
                {
                    String sErrorNumber = response._failureReason.Substring(0, indexOfKeyword);
                    String sErrorInfo = response._failureReason.Substring(indexOfKeyword + 1);
                    Reason reason = Reason.UNKNOWN;
                    try
                    {
                        reason = (Reason)Enum.Parse(typeof(Reason), sErrorNumber);
                    }
                    catch (SystemException)
                    {
                        // do nothing
                    }
                    statusReturned = new StatusReturned((Severity)Enum.Parse(typeof(Severity), "WARNING"), reason);
                }
            }

            return new DalmemexResponseAuthenticate(response);
        }

        public virtual DalmemexSecretKey BindResource(string resourceId, byte[] auth)
        {
            // BindResource and ActivateResource both send the resource id with the V2 ticket
            // prefix and return the session key from the reply.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::BindResource: resourceId={0}", resourceId);
            }
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            // The prefix is added before the id. UnbindResource and DeactivateResource send the
            // bare id, so the two pairs of calls do not take the same form of identifier.
            string dalmemexToken = DalmemexAsGlobals.DALMEMEX_V2TICKET_PREF + resourceId;
            DalmemexAuthenticationServiceV2.responseProcessResource response = _dalmemexWebSvc.bindResource(ref authentication, dalmemexToken, auth);
            CheckWebServiceResponseV2(response);

            // The reply's session key goes straight into DalmemexSecretKey. No check for a missing
            // key is made here.
            return new DalmemexSecretKey(response.sessionKey);
        }

        public virtual void UnbindResource(string resourceId, byte[] auth)
        {
            // The resource id goes to the service unchanged, with no prefix, together with the
            // caller's auth bytes. A successful status is the only result.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::UnbindResource: resourceId={0}", resourceId);
            }
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            DalmemexAuthenticationServiceV2.responseProcessResource response = _dalmemexWebSvc.unbindResource(ref authentication, resourceId, auth);
            CheckWebServiceResponseV2(response);
        }

        public virtual DalmemexConfig GetConfig()
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::GetConfig");
            }
            // The service is asked for configuration with a null argument. Each returned attribute
            // becomes one config entry under its id.
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            DalmemexAuthenticationServiceV2.responseGetAttributes response = _dalmemexWebSvc.getConfig(ref authentication, null);
            CheckWebServiceResponseV2(response);

            DalmemexConfig dalmemexConfig = new DalmemexConfig();
            // The attribute array is copied into a list before the loop. Null value arrays stay
            // null in the config, and any other array is copied into a new List.
            List<DalmemexAuthenticationServiceV2.dalmemexBasicAttribute> attrs = new List<DalmemexAuthenticationServiceV2.dalmemexBasicAttribute>(response.configAttributes);
            foreach (DalmemexAuthenticationServiceV2.dalmemexBasicAttribute attr in attrs)
                dalmemexConfig.Add(attr.AttrId, attr.AttrValues != null ? new List<string>(attr.AttrValues) : null);

            return dalmemexConfig;
        }

        // get resources
        public virtual List<DalmemexResource> GetResources(string filter)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::GetResources filter={0}", filter);
            }
            // The reply's resource list is converted entry by entry. A null list gives an empty
            // result, not null.
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            DalmemexAuthenticationServiceV2.responseProcessResource response = _dalmemexWebSvc.getAllResources(ref authentication, 0L);
            CheckWebServiceResponseV2(response);

            List<DalmemexResource> dalmemexResources = new List<DalmemexResource>();
            if (null != response.resourceList)
            {
                // Ws2Client returns null for an entry without attributes, and that null is added
                // as is. The result can therefore hold null items next to real resources.
                foreach (DalmemexAuthenticationServiceV2.dalmemexResource wsResource in response.resourceList)
                    dalmemexResources.Add(Ws2Client(wsResource));
            }

            return dalmemexResources;
        }

        // get resource by ID
        public virtual DalmemexResource GetResourceByID(string resourceId)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::GetResourceByID resourceId={0}", resourceId);
            }
            // Only the first resource in the reply is used. Null is returned when the list is null
            // or empty.
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            DalmemexAuthenticationServiceV2.responseProcessResource response = _dalmemexWebSvc.getResourceByID(ref authentication, resourceId);
            CheckWebServiceResponseV2(response);

            List<DalmemexAuthenticationServiceV2.dalmemexResource> wsResources = null == response.resourceList ? null : new List<DalmemexAuthenticationServiceV2.dalmemexResource>(response.resourceList);
            if (wsResources != null && wsResources.Count != 0)
            {
                // The loop returns on its first pass, so it only serves to take element 0. Any
                // further resources in the reply are ignored, and a first entry without attributes
                // gives null.
                foreach (DalmemexAuthenticationServiceV2.dalmemexResource wsResource in response.resourceList)
                    return Ws2Client(wsResource);
            }

            return null;
        }

        // request ticket for resource
        public virtual DalmemexResponseAuthenticate RequestTicketForResource(string oldTicket, string resourceId, string targetResourceId)
        {
            // The old ticket is masked in the log. Unlike the Authenticate methods, this call does
            // not require a ticket in the reply: a zero status is enough for it to be wrapped and
            // returned.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::RequestTicketForResource oldTicket={0} resourceId={1} targetResourceId={2}",
                    "(hidden)", resourceId, targetResourceId);
            }
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            DalmemexAuthenticationServiceV2.responseAuthenticateV2 response = _dalmemexWebSvc.requestTicketForResource(ref authentication, oldTicket, resourceId, targetResourceId);
            CheckWebServiceResponseV2(response);

            return new DalmemexResponseAuthenticate(response);
        }

        // request ticket for user
        public virtual DalmemexResponseAuthenticate RequestTicketForUser(string resourceId, string resourceUserId, string dalmemexTicket, byte[] authenticator)
        {
            // The ticket argument is masked in the log. The reply is wrapped after the status
            // check alone, so the returned object's ticket can be null.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::RequestTicketForUser resourceId={0} resourceUserId={1} dalmemexTicket={2}",
                    resourceId, resourceUserId, "(hidden)");
            }
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            DalmemexAuthenticationServiceV2.responseAuthenticateV2 response = _dalmemexWebSvc.requestTicketForUser(ref authentication, resourceId, resourceUserId, dalmemexTicket, authenticator);
            CheckWebServiceResponseV2(response);

            return new DalmemexResponseAuthenticate(response);
        }

        // activate resource
        public virtual DalmemexSecretKey ActivateResource(string resourceId)
        {
            // No auth bytes are sent. The prefixed id alone identifies the resource, and the
            // reply's session key is returned.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::ActivateResource resourceId={0}", resourceId);
            }
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            string dalmemexToken = DalmemexAsGlobals.DALMEMEX_V2TICKET_PREF + resourceId;
            DalmemexAuthenticationServiceV2.responseProcessResource response = _dalmemexWebSvc.activateResource(ref authentication, dalmemexToken);
            CheckWebServiceResponseV2(response);

            return new DalmemexSecretKey(response.sessionKey);
        }

        // deactivate resource
        public virtual void DeactivateResource(string resourceId, byte[] auth)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::DeactivateResource resourceId={0}", resourceId);
            }
            // The bare resource id is sent with the auth bytes, and any nonzero status throws.
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            DalmemexAuthenticationServiceV2.responseProcessResource response = _dalmemexWebSvc.deactivateResource(ref authentication, resourceId, auth);
            CheckWebServiceResponseV2(response);
        }

        // reset password
        public virtual void ResetPassword(string userid, string newPassword, string oldPassword)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::ResetPassword userid={0}",
                    userid);
            }
            // A zero status is the only result. Neither password is logged, only the user id.
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            DalmemexAuthenticationServiceV2.responseAuthenticateV2 response = _dalmemexWebSvc.ResetPassword(ref authentication, userid, newPassword, oldPassword);
            CheckWebServiceResponseV2(response);
        }

        // use current user to authenticate with "negotiate|<SSPIOnly>" sspi id
        protected virtual DalmemexResponseAuthenticate AuthenticateSSPI(byte[] token, string sspiid)
        {
            // The token is masked in the log. The sspiid argument goes to the service unchanged.
            // AuthenticateCurrentUser passes null on the first round and the previous reply's user
            // id after that. The reply is wrapped once the status is 0.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::AuthenticateSSPI token={0} sspiid={1}",
                    "(hidden)", sspiid);
            }
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            DalmemexAuthenticationServiceV2.responseAuthenticateV2 response = _dalmemexWebSvc.authenticate(ref authentication, token, sspiid);
            CheckWebServiceResponseV2(response);

            return new DalmemexResponseAuthenticate(response);
        }

        private DalmemexAuthenticationHandlerInfo GetAuthenticationHandlerInfo(DalmemexAuthenticationServiceV2.authenticationHandlerInfo info)
        {
            // Copies every field of a service handler description into a client object, including
            // the priority-specified flag, so a priority left unset by the service stays marked as
            // unset.
            DalmemexAuthenticationHandlerInfo ret = new DalmemexAuthenticationHandlerInfo();
            ret.AuthPrincipalAttrNames = info._authPrincipalAttrNames;
            ret.Class = info._class;
            ret.CreatePermission = info.createPermission;
            ret.CredentialBased = info._credentialBased;
            ret.DeletePermission = info.deletePermission;
            ret.Description = info._description;
            ret.Enabled = info._enabled;
            ret.EnablePermission = info.enablePermission;
            ret.Name = info._name;
            ret.Priority = info._priority;
            ret.PrioritySpecified = info._prioritySpecified;
            ret.ReadPermission = info.readPermission;
            ret.Scope = info._scope;
            ret.UpdatePermission = info.updatePermission;
            // The properties list is left unset when the service sent none. When it did, each
            // property is copied in array order.
            if (info._properties != null)
            {
                ret.Properties = new List<DalmemexAuthenticationHandlerProperty>();
                foreach (DalmemexAuthenticationServiceV2.authenticationHandlerProperty prop in info._properties)
                {
                    DalmemexAuthenticationHandlerProperty newProp = new DalmemexAuthenticationHandlerProperty();
                    newProp.Confidential = prop._confidential;
                    newProp.Description = prop._description;
                    newProp.FileBased = prop._fileBased;
                    newProp.FileExtensions = prop._fileExtensions;
                    newProp.FileName = prop._fileName;
                    newProp.KeepOriginal = prop._keepOriginal;
                    newProp.Key = prop._key;
                    newProp.Name = prop._name;
                    newProp.Required = prop._required;
                    newProp.Value = prop._value;
                    ret.Properties.Add(newProp);
                }
            }
            return ret;
        }

        private DalmemexAuthenticationServiceV2.authenticationHandlerInfo SetAuthenticationHandlerInfo(DalmemexAuthenticationHandlerInfo info)
        {
            // This is the reverse of GetAuthenticationHandlerInfo. Every field goes back to its
            // service-side name, so a round trip keeps all the copied values.
            DalmemexAuthenticationServiceV2.authenticationHandlerInfo ret = new DalmemexAuthenticationServiceV2.authenticationHandlerInfo();
            ret._authPrincipalAttrNames = info.AuthPrincipalAttrNames;
            ret._class = info.Class;
            ret.createPermission = info.CreatePermission;
            ret._credentialBased = info.CredentialBased;
            ret.deletePermission = info.DeletePermission;
            ret._description = info.Description;
            ret._enabled = info.Enabled;
            ret.enablePermission = info.EnablePermission;
            ret._name = info.Name;
            ret._priority = info.Priority;
            ret._prioritySpecified = info.PrioritySpecified;
            ret.readPermission = info.ReadPermission;
            ret._scope = info.Scope;
            ret.updatePermission = info.UpdatePermission;
            if (info.Properties != null)
            {
                // The array is sized from Count and filled by a running index. The enumeration
                // must give exactly Count items in list order, or the array ends up with unfilled
                // slots or an index past its end.
                ret._properties = new DalmemexAuthenticationServiceV2.authenticationHandlerProperty[info.Properties.Count];
                int i = 0;
                foreach (DalmemexAuthenticationHandlerProperty prop in info.Properties)
                {
                    ret._properties[i] = new DalmemexAuthenticationServiceV2.authenticationHandlerProperty();
                    ret._properties[i]._confidential = prop.Confidential;
                    ret._properties[i]._description = prop.Description;
                    ret._properties[i]._fileBased = prop.FileBased;
                    ret._properties[i]._fileExtensions = prop.FileExtensions;
                    ret._properties[i]._fileName = prop.FileName;
                    ret._properties[i]._keepOriginal = prop.KeepOriginal;
                    ret._properties[i]._key = prop.Key;
                    ret._properties[i]._name = prop.Name;
                    ret._properties[i]._required = prop.Required;
                    ret._properties[i]._value = prop.Value;
                    ++i;
                }
            }
            return ret;
        }

        // list installed authentication handlers
        public virtual List<DalmemexAuthenticationHandlerInfo> ListInstalledAuthenticationHandlers()
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::ListInstalledAuthenticationHandlers");
            }
            // The handler-management calls share one pattern: send AuthenticationTicket, call the
            // service, store the returned token, then check the status. Transport or service
            // exceptions are mapped before the status is checked.
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            authentication.AuthenticationToken = AuthenticationTicket;

            DalmemexAuthenticationServiceV2.responseAuthenticationHandler response = null;
            try
            {
                response = _dalmemexWebSvc.listInstalledAuthenticationHandlers(ref authentication);
                // The token comes back through the ref parameter and replaces the stored ticket
                // only when the call returns without throwing. A failed call leaves the previous
                // ticket in place.
                AuthenticationTicket = authentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("AuthenticationWebServiceCallerV2::ListInstalledAuthenticationHandlers: generates an exception {0}", ex);
                }
                // With ignoreCase true, the whole message must equal the constant, apart from
                // case. That case gets the DALMEMEX_RCS_TTL_EXPIRED error code, which lets callers
                // tell an expired token from other failures. Everything else is wrapped with the
                // original as inner exception.
                if (String.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                throw new DalmemexException("The ListInstalledAuthenticationHandlers method generates an exception", ex);
            }
            // A reply that comes back without throwing can still carry a failing status, and this
            // check turns that into a DalmemexException after the token has already been stored.
            CheckWebServiceResponseV2(response);

            List<DalmemexAuthenticationHandlerInfo> ret = new List<DalmemexAuthenticationHandlerInfo>();
            // A null handler list gives an empty result. Each entry is converted with
            // GetAuthenticationHandlerInfo in the order the service sent them.
            if (response.authenticationHandlerInfoList != null)
            {
                foreach (DalmemexAuthenticationServiceV2.authenticationHandlerInfo info in response.authenticationHandlerInfoList)
                {
                    ret.Add(GetAuthenticationHandlerInfo(info));
                }
            }
            return ret;
        }

        // list registered authentication handlers
        public virtual List<DalmemexAuthenticationHandlerInfo> ListRegisteredAuthenticationHandlers()
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::ListRegisteredAuthenticationHandlers");
            }
            // Same token handling and error mapping as ListInstalledAuthenticationHandlers. The
            // difference is the service call, which lists registered rather than installed
            // handlers.
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            authentication.AuthenticationToken = AuthenticationTicket;

            DalmemexAuthenticationServiceV2.responseAuthenticationHandler response = null;
            try
            {
                response = _dalmemexWebSvc.listRegisteredAuthenticationHandlers(ref authentication);
                AuthenticationTicket = authentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("AuthenticationWebServiceCallerV2::ListRegisteredAuthenticationHandlers: generates an exception {0}", ex);
                }
                // A message equal to RCS_TTL_EXPIRED, ignoring case, becomes the expired-token
                // error code. Any other exception is wrapped with the original as the inner
                // exception.
                if (String.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                throw new DalmemexException("The ListRegisteredAuthenticationHandlers method generates an exception", ex);
            }
            CheckWebServiceResponseV2(response);

            List<DalmemexAuthenticationHandlerInfo> ret = new List<DalmemexAuthenticationHandlerInfo>();
            if (response.authenticationHandlerInfoList != null)
            {
                foreach (DalmemexAuthenticationServiceV2.authenticationHandlerInfo info in response.authenticationHandlerInfoList)
                {
                    ret.Add(GetAuthenticationHandlerInfo(info));
                }
            }
            return ret;
        }

        // create authentication handler
        public virtual void CreateAuthenticationHandler(DalmemexAuthenticationHandlerInfo info)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::CreateAuthenticationHandler");
            }
            // The conversion to the service type happens inside the try, so an exception there,
            // such as an index error from the properties copy, is also wrapped as a
            // DalmemexException.
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            authentication.AuthenticationToken = AuthenticationTicket;

            DalmemexAuthenticationServiceV2.responseAuthenticationHandler response = null;
            try
            {
                DalmemexAuthenticationServiceV2.authenticationHandlerInfo authhandlerinfo = SetAuthenticationHandlerInfo(info);
                response = _dalmemexWebSvc.createAuthenticationHandler(ref authentication, authhandlerinfo);
                AuthenticationTicket = authentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("AuthenticationWebServiceCallerV2::CreateAuthenticationHandler: generates an exception {0}", ex);
                }
                if (String.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                throw new DalmemexException("The CreateAuthenticationHandler method generates an exception", ex);
            }
            CheckWebServiceResponseV2(response);
        }

        // get installed authentication handler by name
        public virtual DalmemexAuthenticationHandlerInfo GetInstalledAuthenticationHandler(string name)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::GetInstalledAuthenticationHandler");
            }
            // Returns the handler named by the caller, or null. The name is not logged, and the
            // token handling matches the other handler methods.
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            authentication.AuthenticationToken = AuthenticationTicket;

            DalmemexAuthenticationServiceV2.responseAuthenticationHandler response = null;
            try
            {
                response = _dalmemexWebSvc.getInstalledAuthenticationHandler(ref authentication, name);
                AuthenticationTicket = authentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("AuthenticationWebServiceCallerV2::GetInstalledAuthenticationHandler: generates an exception {0}", ex);
                }
                if (String.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                throw new DalmemexException("The GetInstalledAuthenticationHandler method generates an exception", ex);
            }
            CheckWebServiceResponseV2(response);
            // Only element 0 of the reply list is read. A null list or a null first entry gives
            // null, and any further entries are ignored.
            if (response.authenticationHandlerInfoList == null || response.authenticationHandlerInfoList[0] == null)
                return null;
            return GetAuthenticationHandlerInfo(response.authenticationHandlerInfoList[0]);
        }

        // enable/disable authentication handler
        public virtual void SetAuthenticationHandlerStatus(string name, bool enabled)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::SetAuthenticationHandlerStatus");
            }
            // Turns the named handler on or off. Success is a zero status, and the refreshed token
            // is stored before that status is checked.
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            authentication.AuthenticationToken = AuthenticationTicket;

            DalmemexAuthenticationServiceV2.responseAuthenticationHandler response = null;
            try
            {
                response = _dalmemexWebSvc.setAuthenticationHandlerStatus(ref authentication, name, enabled);
                AuthenticationTicket = authentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("AuthenticationWebServiceCallerV2::SetAuthenticationHandlerStatus: generates an exception {0}", ex);
                }
                if (String.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                throw new DalmemexException("The SetAuthenticationHandlerStatus method generates an exception", ex);
            }
            CheckWebServiceResponseV2(response);
        }

        // set authentication handler scope
        public virtual void SetAuthenticationHandlerScope(string name, string[] scopeList)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::SetAuthenticationHandlerScope");
            }
            // The scope array goes to the service unchanged, including null. The token refresh and
            // error mapping are the same as in the other handler methods.
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            authentication.AuthenticationToken = AuthenticationTicket;

            DalmemexAuthenticationServiceV2.responseAuthenticationHandler response = null;
            try
            {
                response = _dalmemexWebSvc.setAuthenticationHandlerScope(ref authentication, name, scopeList);
                AuthenticationTicket = authentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("AuthenticationWebServiceCallerV2::SetAuthenticationHandlerScope: generates an exception {0}", ex);
                }
                if (String.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                throw new DalmemexException("The SetAuthenticationHandlerScope method generates an exception", ex);
            }
            CheckWebServiceResponseV2(response);
        }

        // set authentication handler priority
        public virtual void SetAuthenticationHandlerPriority(string name, int priority)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::SetAuthenticationHandlerPriority");
            }
            // The priority is sent as a plain int. Nothing marks it as specified, unlike the info
            // object built by SetAuthenticationHandlerInfo.
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            authentication.AuthenticationToken = AuthenticationTicket;

            DalmemexAuthenticationServiceV2.responseAuthenticationHandler response = null;
            try
            {
                response = _dalmemexWebSvc.setAuthenticationHandlerPriority(ref authentication, name, priority);
                AuthenticationTicket = authentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("AuthenticationWebServiceCallerV2::SetAuthenticationHandlerPriority: generates an exception {0}", ex);
                }
                if (String.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                throw new DalmemexException("The SetAuthenticationHandlerPriority method generates an exception", ex);
            }
            CheckWebServiceResponseV2(response);
        }

        // remove installed authentication handler
        public virtual void RemoveInstalledAuthenticationHandler(string name)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::RemoveInstalledAuthenticationHandler");
            }
            // Removes the named installed handler. A message equal to RCS_TTL_EXPIRED, ignoring
            // case, becomes the expired-token error, and a nonzero status throws after the token
            // has been stored.
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            authentication.AuthenticationToken = AuthenticationTicket;

            DalmemexAuthenticationServiceV2.responseAuthenticationHandler response = null;
            try
            {
                response = _dalmemexWebSvc.removeInstalledAuthenticationHandler(ref authentication, name);
                AuthenticationTicket = authentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("AuthenticationWebServiceCallerV2::RemoveInstalledAuthenticationHandler: generates an exception {0}", ex);
                }
                if (String.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                throw new DalmemexException("The RemoveInstalledAuthenticationHandler method generates an exception", ex);
            }
            CheckWebServiceResponseV2(response);
        }

        ///////////////////////////////////////////////////////////////////////////
        //                      IDalmemexAuthentication Implementation
        ///////////////////////////////////////////////////////////////////////////

        // authenticate current user with credentials
        public DalmemexResponseAuthenticate AuthenticateCurrentUser(string sNTAuthenticationProvider, string sSPN)
        {
            // Runs a client-side SSPI handshake with the given package and service principal name.
            // Each output token goes to the service through AuthenticateSSPI until a reply carries
            // a ticket, and that reply is returned.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCaller::AuthenticateCurrentUser sNTAuthenticationProvider={0} sSPN={1}",
                    sNTAuthenticationProvider, sSPN);
            }
            // A null account name stops the handshake before any SSPI handle is acquired.
            string sAccountName = DalmemexSSPIHelper.GetUserAccountName();
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCaller::AuthenticateCurrentUser sAccountName={0}", sAccountName);
            }
            if (null == sAccountName)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("AuthenticationWebServiceCaller::AuthenticateWithPassword: couldn't retrive the user account name");
                }
                throw new DalmemexException("Couldn't retrive the user account name");
            }

            DalmemexSSPIHelper.SecurityInteger TimeStamp = new DalmemexSSPIHelper.SecurityInteger();
            DalmemexSSPIHelper.SecurityHandle hClientCred = new DalmemexSSPIHelper.SecurityHandle();
            int nMaxToken = 0;
            // The package's maximum token size sets the size of every output buffer in the loop.
            // The accessor is disposed as soon as this value has been read.
            using (DalmemexSSPIHelper.SecurePkgInfoAccessor lSecurePkgInfo = new DalmemexSSPIHelper.SecurePkgInfoAccessor(sNTAuthenticationProvider))
            {
                nMaxToken = lSecurePkgInfo.MaxToken;
            }

            // acquire the client credentials
            int statusCode = DalmemexSSPIHelper.AcquireCredentialsHandle(
                                        sAccountName,
                                        sNTAuthenticationProvider,
                                        2, // SECPKG_CRED_OUTBOUND
                                        IntPtr.Zero,
                                        IntPtr.Zero,
                                        0,
                                        IntPtr.Zero,
                                        ref hClientCred,
                                        ref TimeStamp);
            // Any status other than SEC_E_OK from the credential call is fatal. The raw SSPI
            // status code goes to the caller as the exception's error code.
            if (statusCode != DalmemexSSPIHelper.SEC_E_OK)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("AuthenticationWebServiceCaller::AuthenticateWithPassword: acquire client credentials");
                }
                throw new DalmemexException("Couldn't acquire client credentials", statusCode);
            }

            // hInToken starts empty. That makes the first pass of the loop start a new security
            // context, and later passes continue it with the service's token.
            DalmemexSSPIHelper.SecureBufferDesc hInToken = new DalmemexSSPIHelper.SecureBufferDesc();
            DalmemexSSPIHelper.SecurityHandle hClientContext = new DalmemexSSPIHelper.SecurityHandle();

            // This holds the user id from the previous service reply. It is sent as the sspiid of
            // the next AuthenticateSSPI call, so the first call sends null.
            string lastChallengeResponse = null;
            uint attrs;
            int contextAttributes = 0;
            // The loop only ends through the return of a reply with a ticket or through an
            // exception. Each pass is one client token and one service reply.
            for (; ; )
            {
                // A new output buffer is allocated on each pass and disposed in the finally below,
                // including when a call in between throws.
                DalmemexSSPIHelper.SecureBufferDesc tokenBuffer = new DalmemexSSPIHelper.SecureBufferDesc(nMaxToken);
                try
                {
                    // On the first pass there is no previous context or input token, so both are
                    // passed as IntPtr.Zero. Later passes pass the existing context handle as both
                    // input and output.
                    if (hInToken.IsZero())
                    {
                        statusCode = DalmemexSSPIHelper.InitializeSecurityContext(
                                            ref hClientCred,
                                            IntPtr.Zero,
                                            sSPN,
                                            contextAttributes,
                                            0, // reserved
                                            0x10, // SECURITY_NATIVE_DREP
                                            IntPtr.Zero,
                                            0, // reserved
                                            ref hClientContext,
                                            ref tokenBuffer,
                                            out attrs,
                                            out TimeStamp);
                    }
                    else
                    {
                        try
                        {
                            statusCode = DalmemexSSPIHelper.InitializeSecurityContext(
                                                ref hClientCred,
                                                ref hClientContext,
                                                sSPN,
                                                contextAttributes,
                                                0, // reserved
                                                0x10, // SECURITY_NATIVE_DREP
                                                ref hInToken,
                                                0, // reserved
                                                ref hClientContext,
                                                ref tokenBuffer,
                                                out attrs,
                                                out TimeStamp);
                        }
                        finally
                        {
                            // The service token buffer is disposed right after
                            // InitializeSecurityContext uses it, even if the call throws. The
                            // reply handling then assigns a new buffer for the next pass.
                            hInToken.Dispose();
                        }
                    }

                    // Both SEC_E_OK and SEC_I_CONTINUE_NEEDED let the token be sent to the
                    // service. Any other status ends the handshake with a DalmemexException whose
                    // message holds the code.
                    if (statusCode != DalmemexSSPIHelper.SEC_E_OK &&
                        statusCode != DalmemexSSPIHelper.SEC_I_CONTINUE_NEEDED)
                    {
                        if (logger.IsErrorEnabled)
                        {
                            logger.ErrorFormat("AuthenticationWebServiceCaller::AuthenticateWithPassword: InitializeSecurityContext failed with SSPI error: {0}", statusCode);
                        }
                        throw new DalmemexException(
                            String.Format("InitializeSecurityContext() failed with SSPI error: {0}", statusCode));
                    }

                    // Whatever bytes SSPI produced on this pass are sent as they are, together
                    // with the previous reply's user id.
                    byte[] oChallenge = tokenBuffer.GetSecureBufferByteArray();
                    DalmemexResponseAuthenticate ao = AuthenticateSSPI(oChallenge, lastChallengeResponse);
                    // A reply without a ticket means the service wants another round. Its user id
                    // is kept for the next call, and its token is Base64-decoded to become the
                    // next SSPI input.
                    if (null == ao || null == ao.Ticket)
                    {
                        string userid = ao.UserId;
                        // A null token becomes an empty string, which Base64-decodes to an empty
                        // byte array. A token that is not valid Base64 makes
                        // Convert.FromBase64String throw a FormatException, which is not wrapped.
                        string token = null == ao.Token ? string.Empty : ao.Token;
                        lastChallengeResponse = userid;
                        hInToken = new DalmemexSSPIHelper.SecureBufferDesc(System.Convert.FromBase64String(token));
                    }
                    else
                    {
                        return ao;
                    }
                }
                finally
                {
                    // The output buffer is disposed on every pass, whether the pass returns,
                    // throws or loops again.
                    tokenBuffer.Dispose();
                }
            }
        }

        // request other ticket for user for given resource. This web service call requires resource secret key not the OAuth token.
        public virtual DalmemexResponseAuthenticate RequestTicketForUserWithClientData(string userName, string resourceId, string ticket, byte[] authenticator, Dictionary<string, string> dataMap)
        {
            // The ticket is masked in the log. The data map is sent as single-value attributes,
            // and the reply is returned once its status is 0, without a ticket check.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::RequestTicketForUserWithClientData userName={0} resourceId={1} ticket={2}",
                    userName, resourceId, "(hidden)");
            }
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            // Unlike the Authenticate methods, a null dataMap is sent as an empty array, not as
            // null, because the built list is always converted.
            List<DalmemexAuthenticationServiceV2.dalmemexBasicAttribute> cookiesDalmemexBasicAttributeList = BuildDalmemexBasicAttributeList(dataMap);
            DalmemexAuthenticationServiceV2.responseAuthenticateV2 response = _dalmemexWebSvc.requestTicketForUserWithClientData(ref authentication, userName, resourceId, ticket, authenticator, cookiesDalmemexBasicAttributeList.ToArray());
            CheckWebServiceResponseV2(response);

            return new DalmemexResponseAuthenticate(response);
        }

        // request other ticket for resource
        public virtual DalmemexResponseAuthenticate RequestTicketForResourceWithClientData(string oldTicket, string resourceId, string targetResourceId, Dictionary<string, string> dataMap)
        {
            // The old ticket is masked in the log. This works like RequestTicketForResource but
            // also sends the data map as attributes.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::RequestTicketForResourceWithClientData oldTicket={0} resourceId={1} targetResourceId={2}",
                    "(hidden)", resourceId, targetResourceId);
            }
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            // A null dataMap is sent as an empty array here too, and each entry's value becomes a
            // one-element value array.
            List<DalmemexAuthenticationServiceV2.dalmemexBasicAttribute> dataMapDalmemexBasicAttributeList = BuildDalmemexBasicAttributeList(dataMap);
            DalmemexAuthenticationServiceV2.responseAuthenticateV2 response = _dalmemexWebSvc.requestTicketForResourceWithClientData(ref authentication, oldTicket, resourceId, targetResourceId, dataMapDalmemexBasicAttributeList.ToArray());
            CheckWebServiceResponseV2(response);

            return new DalmemexResponseAuthenticate(response);
        }

        // validate ticket
        public virtual DalmemexTicketResponse ValidateTicket(string ticket, string resourceId, byte[] authenticator)
        {
            // The ticket is masked in the log. The ticket, resource id and authenticator are sent
            // unchanged, and the reply is wrapped once its status is 0.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::ValidateTicket ticket={0} resourceId={1}",
                    "(hidden)", resourceId);
            }
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            DalmemexAuthenticationServiceV2.ticketResponse response = _dalmemexWebSvc.validateTicket(ref authentication, ticket, resourceId, authenticator);
            // The ticket reply is passed to the shared status check as a dsResponse. It gets the
            // same null and nonzero-status exceptions as every other call, but skips the
            // failure-reason split, which applies only to authentication replies.
            CheckWebServiceResponseV2(response);

            return new DalmemexTicketResponse(response);
        }

        // authentication with token binary and client data
        public virtual DalmemexResponseAuthenticate AuthenticateToken(byte[] tokenBinary, byte[] continuationContext)
        {
            // The token itself is never logged, only whether it is null. The continuation context
            // is logged in full as hex on the next check.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::AuthenticateToken - tokenBinary={0}",
                    tokenBinary == null ? "null" : "(hidden)");
            }
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AuthenticationWebServiceCallerV2::AuthenticateToken - continuationContext={0}",
                    continuationContext == null ? "null" : DalmemexUtils.ByteArrayToHexString(continuationContext));
            }
            DalmemexAuthenticationServiceV2.OTAuthentication authentication = new DalmemexAuthenticationServiceV2.OTAuthentication();
            // This goes through the same service method as AuthenticateSSPI. The continuation
            // context bytes are decoded as UTF-8 and sent in that string slot, and a null context
            // is sent as null.
            DalmemexAuthenticationServiceV2.responseAuthenticateV2 response = _dalmemexWebSvc.authenticate(ref authentication, tokenBinary,
                continuationContext == null ? null : System.Text.Encoding.UTF8.GetString(continuationContext));
            CheckWebServiceResponseV2(response);

            // No ticket is required here. A zero-status reply is wrapped even while the service is
            // still asking for more exchanges.
            return new DalmemexResponseAuthenticate(response);
        }
    }

}
