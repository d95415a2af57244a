/*
 * Gives one client object for the DALMEMEX authentication and user/group web services. Its public
 * methods forward one call, or a short sequence of calls, to a service caller that is built on
 * first use. Create checks and normalizes the server location. The first read of
 * AuthenticationWebService or UserGroupWebService then builds that caller under its own lock. The
 * authentication side also copies server settings into this object's properties and, when a shared
 * Secret is present, binds the resource and sets LongTermKey; GetAuthenticationTicket obtains
 * tickets with admin credentials first and the resource identity second. Most operations run
 * inside a loop that, on DALMEMEX_RCS_TTL_EXPIRED, fetches one fresh ticket and tries exactly once
 * more, while COM-visible overloads turn arrays into lists on the way in and lists into arrays on
 * the way out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Reflection;
using log4net;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// Generic functionality to support connection to the DALMEMEX server 
    /// </summary>
    public abstract class DalmemexClientBase : IDalmemexClientBase
    {
        /// <summary>
        /// Logger
        /// </summary>
        public static readonly log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Service paths are appended to DalmemexAsLocation with plain string concatenation. A
        /// location ending in /otdsws gives an authentication endpoint ending in
        /// /otdsws/dalmemex-v2/services/authentication. These fields are public static and not
        /// readonly, so changing one affects every instance in the process that builds its caller
        /// afterwards; a caller that is already built is not rebuilt.
        /// </summary>
        public static string DALMEMEX_AS_V2_WEBAPP = "/dalmemex-v2/services/authentication";
        /// <summary>
        /// Path for the user/group V2 caller, joined to DalmemexAsLocation in
        /// InitUserGroupWebServiceIfNeeded. It begins with '/', which is why Create removes a
        /// trailing slash from the location.
        /// </summary>
        public static string DALMEMEX_USERGROUP_V2_WEBAPP = "/dalmemex-v2/services/usergroup";
        /// <summary>
        /// Path used by GetAuthenticationTicket. A new caller for this endpoint is built on every
        /// ticket request and is not kept.
        /// </summary>
        public static string DALMEMEX_RCS_AUTHENTICATION_WEBAPP = "/ot-authws/services/Authentication";
        public static string OT_MEMBER_OF_NAME = "oTMemberOf";
        /// <summary>
        /// Attribute id that the four membership helpers look for in a group's attributes. The
        /// match ignores case, so an attribute that comes back as OTMEMBER or otmember is treated
        /// the same way.
        /// </summary>
        public static string OT_MEMBER_NAME = "oTMember";

        /// <summary>
        /// First part of every filter built by BuildCustomAttributeFilter. It is placed in front of
        /// the three '&lt;-&gt;'-separated parts inside one pair of parentheses.
        /// </summary>
        public static string OT_CUSTOM_NAME = "oTCustom";
        /// <summary>
        /// Attribute id under which CreateUser adds the plain password, as an array with one
        /// element, to the list sent to the server.
        /// </summary>
        public static string USER_PASSWORD_NAME = "userPassword";
 
        /// <summary>
        /// Shared secret of the resource
        /// </summary>
        protected byte[] Secret;

        /// <summary>
        /// = true provides access to 2.0 functionality set
        /// </summary>
        protected bool isActivated;
        
        /// <summary>
        /// DALMEMEX server location URL
        /// </summary>
        public string DalmemexAsLocation { get; private set; } 

        /// <summary>
        /// A client must read this info from the DALMEMEX server using GetConfig()
        /// and enforce its contract
        /// </summary>
        public string Algorithm { get; private set; }

        /// <summary>
        /// A client must read this info from the DALMEMEX server using GetConfig()
        /// and enforce its contract
        /// </summary>
        public int KeyLength { get; private set; }

        /// <summary>
        /// Cookie domain on the DALMEMEX server
        /// </summary>
        public string CookieDomain { get; private set; }

        /// <summary>
        /// Reused if keep-alive authentication is requested
        /// </summary>
        protected long ServerTime { get; private set; }

        /// <summary>
        /// Resource unique identifier
        /// </summary>
        public string ResourceId { get; set; }

        /// <summary>
        /// DALMEMEX server Kerberos service SPN
        /// </summary>
        public string SPN { get; private set; }

        /// <summary>
        /// DALMEMEX server Authentication Ticket time to live
        /// </summary>
        public long TTL { get; private set; }

        /// <summary>
        /// DALMEMEX server Authentication Provider for Kerberos cases
        /// </summary>
        public string NTAuthenticationProvider { get; private set; }

        /// <summary>
        /// Whether token login is allowed by the DALMEMEX server
        /// </summary>
        public bool TokenLoginEnabled { get; private set; }

        /// <summary>
        /// Long Term Key given to this instance.
        /// This key overwrite the secret shared by resources by Active Directory synchronization
        /// </summary>
        protected DalmemexSecretKey LongTermKey { get; set; }

        /// <summary>
        /// DALMEMEX is an Admin user name with which to request authentication ticket
        /// </summary>
        protected string AdminUserName { get; private set; }

        /// <summary>
        /// DALMEMEX is an Admin user password with which to request authentication ticket
        /// </summary>
        private string AdminPassword { get; set; }

        /// <summary>
        /// Binding for Authentication web Service communication used to connect to DALMEMEX v2
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public BasicHttpBinding DalmemexWebSvcPortBindingV2 { get; set; }

        /// <summary>
        /// Binding for User/Group web service communication used to connect to DALMEMEX v2
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public BasicHttpBinding DalmemexUserGroupWebSvcPortBindingV2 { get; set; }

        /// <summary>
        /// Binding for Authentication web service communication used to connect to otdsws/services/Authentication
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public BasicHttpBinding DalmemexWebSvcPortBinding { get; set; }

        /// <summary>
        /// Binding for User/Group web service communication used to connect to otdsws/services/UserGroup
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public BasicHttpBinding DalmemexUserGroupWebSvcPortBinding { get; set; }

        /// <summary>
        ///  - Binding for Authentication web Service communication used to connect to RCS
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public BasicHttpBinding AuthenticationPortBinding { get; set; }

        // synchornizers around Authentication communication with DALMEMEX
        private readonly object ugSyncBlock = new object();
        /// <summary>
        /// The authentication and user/group callers each initialize under their own lock, so
        /// neither waits on the other except through ticket requests. When both locks are held,
        /// ugSyncBlock is taken first: InitUserGroupWebServiceIfNeeded can reach InitIfNeeded
        /// through GetAuthenticationTicket, while InitIfNeeded never touches the user/group side.
        /// Keep that order if either path changes.
        /// </summary>
        private readonly object authSyncBlock = new object();

        // shortcut while Dispose is not called.
        protected bool IsClosed = false;
    
        // this is where the client calls DalmemexAuthenticator class and caches the server's key
        protected IDalmemexAuthentication _authenticationWebServiceCaller = null;
        
        // this is where the client calls DalmemexUserGroup class and caches the server's key
        protected IDalmemexUserGroup _usergroupWebServiceCaller = null;
        
        /// <summary>
        /// Default constructor
        /// </summary>
        protected DalmemexClientBase()
        {
        }

        /// <summary>
        /// Base DalmemexClientBase constructor
        /// </summary>
        /// <param name="dalmemexLocation"></param>
        protected DalmemexClientBase(string dalmemexLocation)
        {
            // Create is virtual, so an override in a derived class runs here, before that derived
            // class's own constructor body. A null, empty, whitespace-only or non-http(s) location
            // throws, and no instance is produced.
            Create(dalmemexLocation);
        }

        /// <summary>
        /// Establish a pure DALMEMEX bootstrap point
        /// </summary>
        /// <param name="dalmemexLocation">exampe: "https://myhost/otdsws"</param>
        /// <param name="adminUserName">Admin name</param>
        /// <param name="adminPassword">Admin password </param>
        protected DalmemexClientBase(string dalmemexLocation, string adminUserName, string adminPassword)
        {
            // The three-argument Create checks the location first and stores the credentials only
            // after that. A bad location therefore throws before AdminUserName or AdminPassword is
            // set.
            Create(dalmemexLocation, adminUserName, adminPassword);
        }

        /// <summary>
        /// Establish an DALMEMEX bootstrap point by administrator
        /// </summary>
        /// <param name="dalmemexLocation">exampe: "https://myhost/otdsws"</param>
        /// <param name="adminUserName">Admin name</param>
        /// <param name="adminPassword">Admin password </param>
        protected virtual void Create(string dalmemexLocation, string adminUserName, string adminPassword)
        {
            // The location is checked and normalized first. If that throws, the credential
            // assignments below never run.
            Create(dalmemexLocation);
            AdminUserName = adminUserName;
            // AdminPassword has a private setter and is read only by IsAdmin and
            // GetAuthenticationTicket. Once both values are non-empty, every ticket request takes
            // the admin route, even when a ResourceId is also set.
            AdminPassword = adminPassword;

            // Only the location and the user name are written to the log. The password is never
            // passed to the logger.
            if (logger.IsDebugEnabled) logger.DebugFormat("bootstrap DALMEMEX client from: {0} admin user name: {1}", dalmemexLocation, adminUserName);
        }

        /// <summary>
        /// Establish  DALMEMEX bootstrap point
        /// </summary>
        /// <param name="dalmemexLocation">exampe: "https://myhost/otdsws" </param>
        protected virtual void Create(string dalmemexLocation)
        {
            // Logged before any check, so even a location that is rejected below leaves a debug
            // entry naming what was passed in.
            if (logger.IsDebugEnabled) logger.DebugFormat("bootstrap DALMEMEX client from: {0}", dalmemexLocation);

            //check if syntactically correct WSDL location
            if (dalmemexLocation == null || dalmemexLocation.Trim().Length == 0)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("Invalid parameter: {0}", dalmemexLocation);
                }
                // Null, empty and whitespace-only input all end here with
                // DALMEMEX_INVALID_PARAMETER. The trimmed form is used only for this test; a
                // location with spaces around it goes on untrimmed to the slash and Uri steps
                // below.
                throw new DalmemexException("Invalid parameter", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }

            string wsdl = dalmemexLocation;
            // Exactly one trailing slash is removed, because every service path starts with '/'.
            // For example '…/otdsws/' becomes '…/otdsws' and joins as '…/otdsws/dalmemex-v2/…'. A
            // location ending in '//' keeps one slash.
            if (wsdl.EndsWith("/"))
            {
                wsdl = wsdl.Substring(0, dalmemexLocation.Length - 1);
            }
            // A relative or badly formed string makes the Uri constructor throw
            // UriFormatException. That exception is not turned into a DalmemexException here, so
            // callers of Create can see either type.
            Uri uri = new Uri(wsdl);
            // Only http and https schemes are accepted; any other scheme, such as ftp, is rejected
            // with DALMEMEX_INVALID_PARAMETER.
            if (uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeHttp)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("Invalid url format: {0}", dalmemexLocation);
                }
                throw new DalmemexException(string.Format("Invalid url format: {0}", dalmemexLocation), DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }

            // Only a location that passed both checks is stored. Every service URL built later
            // uses it as its base. A later Create call on the same instance replaces it, but
            // callers that are already built keep the old URL.
            DalmemexAsLocation = wsdl;
        }

        /// <summary>
        /// Encapsulation Web service calls.
        /// </summary>
        protected IDalmemexAuthentication AuthenticationWebService
        {
            get
            {
                // Every read of this property may perform network calls to the server on first use
                // and may throw DalmemexException if initialization fails.
                InitIfNeeded();
                // After a successful first initialization the field stays set, so later reads only
                // take authSyncBlock briefly inside InitIfNeeded and return the same caller. A
                // failed initialization throws from InitIfNeeded, so this line is not reached in
                // that case.
                return _authenticationWebServiceCaller;
            }
        }

        /// <summary>
        /// Initializes a new instance of the class
        /// </summary>
        protected virtual void InitIfNeeded()
        {
            // These locals are used only during the one initialization pass inside the lock.
            // Everything that must outlive the call is copied into properties or fields.
            DalmemexConfig config;  // server settings from which ATs are made
            string ttl;         // Authentication Ticket time to live
            DalmemexAuthenticator oa;
            DalmemexSecretKey privateKey;

            // this is where the client calls DalmemexAuthentication class and caches the server's key
            // statically throughout the life of this instance
            lock (authSyncBlock)
            {
                // The null test runs inside the lock. A second thread that waited on authSyncBlock
                // finds the caller already built and leaves at once. Both catch handlers reset the
                // field to null on failure, so this same test makes the next access try again from
                // the start.
                if (_authenticationWebServiceCaller == null)
                {
                    if (logger.IsDebugEnabled) logger.DebugFormat("DalmemexClientBase::Init - initialize authentication service");
                    try
                    {
                        if (logger.IsDebugEnabled) logger.DebugFormat("initialize authentication v2 web service: {0} ", (DalmemexAsLocation + DALMEMEX_AS_V2_WEBAPP));
                        // The field is assigned before the settings are read, and either catch
                        // below resets it. A failed attempt therefore never leaves a
                        // half-initialized caller cached for later reads.
                        _authenticationWebServiceCaller = new AuthenticationWebServiceCallerV2(DalmemexAsLocation + DALMEMEX_AS_V2_WEBAPP);
                        // DalmemexWebSvcPortBindingV2 is read only here, during the first
                        // successful initialization. Assigning a different binding afterwards does
                        // not affect the cached caller, because it is never rebuilt after success.
                        _authenticationWebServiceCaller.CreateAuthenticationWebService(DalmemexWebSvcPortBindingV2);

                        try
                        {
                            // this client caches initial server settings for future use (i.e. auto-reauthentication)
                            config = _authenticationWebServiceCaller.GetConfig();
                            // The server settings are copied into this instance's properties once
                            // per successful initialization. The public GetConfig queries the
                            // server again but does not refresh these properties.
                            SPN = config.GetValue(DalmemexAsGlobals.PROPERTY_SPN);
                            NTAuthenticationProvider = config.GetValue(DalmemexAsGlobals.PROPERTY_AUTHENTICATION_PROVIDER);
                            // Convert.ToBoolean accepts true or false in any letter case and turns
                            // a null value into false. Other text throws FormatException, which
                            // skips the inner DalmemexException handler and reaches the outer one,
                            // where it is wrapped.
                            TokenLoginEnabled = Convert.ToBoolean(config.GetValue(DalmemexAsGlobals.PROPERTY_TOKEN_LOGIN));
                            ttl = config.GetValue(DalmemexAsGlobals.PROPERTY_CLOCK_VARIANCE);
                            try
                            {
                                // TTL is twice the server's clock variance: a value of "300" gives
                                // 600. A null value converts to 0 without throwing and so gives a
                                // TTL of 0; only text that fails to convert reaches the fallback
                                // below.
                                TTL = 2 * Convert.ToInt64(ttl);
                            }
                            catch
                            {
                                // Non-numeric or overflowing text falls back to twice
                                // DEFAULT_CLOCK_VARIANCE. Initialization goes on instead of
                                // failing.
                                TTL = 2 * DalmemexAsGlobals.DEFAULT_CLOCK_VARIANCE;
                            }

                            Algorithm = config.GetValue(DalmemexAsGlobals.PROPERTY_ALGORITHM);
                            // Unlike the TTL, KeyLength and ServerTime have no fallback. A null
                            // value becomes 0, and non-numeric text throws FormatException, which
                            // fails the whole initialization through the outer handler and leaves
                            // the caller reset to null.
                            KeyLength = Convert.ToInt32(config.GetValue(DalmemexAsGlobals.PROPERTY_KEY_LENGTH));
                            ServerTime = Convert.ToInt64(config.GetValue(DalmemexAsGlobals.PROPERTY_SERVER_TIME));
                            CookieDomain = config.GetValue(DalmemexAsGlobals.PROPERTY_COOKIE_DOMAIN);
                            // Sets up the shared DalmemexSecurityProvider.Instance with the
                            // server's algorithm and key length. This runs on each successful
                            // initialization of any client instance, and always before the
                            // resource binding below.
                            DalmemexSecurityProvider.Instance.InitSecurityProvider(Algorithm, KeyLength);

                            // The clock variance is logged as the raw server string, not the
                            // doubled TTL, so the two can differ by a factor of two in the log.
                            if (logger.IsDebugEnabled)
                            {
                                logger.Debug(DalmemexAsGlobals.PROPERTY_SPN + "=" + SPN);
                                logger.Debug(DalmemexAsGlobals.PROPERTY_AUTHENTICATION_PROVIDER + "=" + NTAuthenticationProvider);
                                logger.Debug(DalmemexAsGlobals.PROPERTY_TOKEN_LOGIN + "=" + TokenLoginEnabled);
                                logger.Debug(DalmemexAsGlobals.PROPERTY_ALGORITHM + "=" + Algorithm);
                                logger.Debug(DalmemexAsGlobals.PROPERTY_KEY_LENGTH + "=" + KeyLength);
                                logger.Debug(DalmemexAsGlobals.PROPERTY_CLOCK_VARIANCE + "=" + ttl);
                                logger.Debug(DalmemexAsGlobals.PROPERTY_SERVER_TIME + "=" + ServerTime);
                            }

                            // RESOURCE ONLY SECTION
                            // this client binds its shared secret with the server
                            if (Secret != null)
                            {
                                // A non-null Secret is what makes this client act as a resource
                                // here. The key is rebuilt from Secret on every initialization and
                                // replaces any LongTermKey assigned earlier by a derived class.
                                LongTermKey = new DalmemexSecretKey(Secret);

                                // Using long term key of the resource, create a new authenticator.
                                oa = new DalmemexAuthenticator(ResourceId, LongTermKey);

                                // this program posts the sharable secret to the DALMEMEX server
                                // to assist in issueing Authentication Ticket with it in the
                                // future
                                privateKey = _authenticationWebServiceCaller.BindResource(ResourceId, oa.GetEncoded());

                                // server should bind and return the result
                                if (privateKey == null || privateKey.Length == 0)
                                {
                                    // Only a null or zero-length answer counts as failure. The
                                    // DalmemexException thrown below carries
                                    // DALMEMEX_BIND_RESOURCE and passes through both handlers, so
                                    // callers find it as the inner exception of the wrapping one.
                                    if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexResourceClient::BindResource: the server call to bind resource returns an empty key");
                                    throw new DalmemexException("Server error in BindResource (empty key)", DalmemexAsGlobals.DALMEMEX_BIND_RESOURCE);
                                }

                                // isActivated becomes true only after a successful bind, and
                                // nothing after this point can fail. A client without a Secret
                                // keeps it false.
                                isActivated = true;
                            }
                        }
                        catch (DalmemexException e)
                        {
                            if (logger.IsErrorEnabled)
                            {
                                logger.ErrorFormat("DalmemexClientBase::Init an exception occurred {0}", e);
                            }
                            // Only the caller field is cleared. Properties such as SPN, Algorithm
                            // and TTL that were set before the failure keep the values from this
                            // partial run until a later attempt succeeds and overwrites them.
                            _authenticationWebServiceCaller = null;
                            // The rethrown DalmemexException is caught again by the outer handler and
                            // wrapped, so callers always receive a wrapping DalmemexException with the
                            // original as inner exception.
                            throw;
                        }
                    }
                    catch (Exception e)
                    {
                        // This handler gets both the rethrown DalmemexException and any other
                        // failure, such as a FormatException from the Convert calls or a
                        // communication error from caller creation. Setting the field to null
                        // again covers failures that occur before the inner try is entered.
                        _authenticationWebServiceCaller = null;
                        if (logger.IsErrorEnabled)
                        {
                            logger.ErrorFormat("DalmemexClientBase::Init - DALMEMEX authentication service connection failed to initialize", e);
                        }
                        // The original exception is kept as the inner exception. This wrapping
                        // DalmemexException is what the public methods see whenever first-time
                        // initialization fails.
                        throw new DalmemexException("DALMEMEX authentication service connection failed to initialize", e);
                    }
                }
            }
        }

        /// <summary>
        /// Verify that authentication ticket can be requested
        /// </summary>
        /// <returns>true if the instance contains DALMEMEX admin user name and password </returns>
        protected bool IsAdmin()
        {
            // Both values must be non-null and non-empty; a user name without a password does not
            // count as admin. GetAuthenticationTicket checks this first, so admin credentials take
            // precedence over a ResourceId.
            return (AdminUserName != null && AdminUserName.Length > 0
                && AdminPassword != null && AdminPassword.Length > 0);
        }

        /// <summary>
        /// Verify that authentication ticket can be requested
        /// </summary>
        /// <returns> true if the instance contains good resource identifier and shared secret</returns>
        protected bool IsResource()
        {
            // Only ResourceId is checked here. Whether a key is available is decided later, by
            // IsLongTermKey or by the binding done during initialization.
            return ResourceId != null && ResourceId.Length > 0 ;
        }

        
        /// <summary>
        /// Verify that authentication ticket can be requested with Long Term Key
        /// </summary>
        /// <returns></returns>
        protected bool IsLongTermKey()
        {
            // True only once a key with a non-empty SecretKey exists. That happens after
            // InitIfNeeded binds a Secret, or when a derived class assigns LongTermKey itself.
            return (LongTermKey != null && LongTermKey.SecretKey != null
                && LongTermKey.Length > 0);
        }


        /// <summary>
        /// Sends a remote request to retrieve an authentication ticket
        /// </summary>
        /// <returns></returns>
        protected virtual string GetAuthenticationTicket()
        {
            // Each call builds a new RCS caller against DalmemexAsLocation plus the RCS path, asks
            // for one ticket and releases the caller. Nothing is cached here: the retry loops
            // store the returned ticket on the relevant service caller.
            string response = null;
            IOTAuthentication _authenticationWebServiceRCSCaller = null;

            try
            {
                // check for admin or resource
                if (IsAdmin())
                {
                    // create new object
                    _authenticationWebServiceRCSCaller = new OTAuthenticationCaller(DalmemexAsLocation + DALMEMEX_RCS_AUTHENTICATION_WEBAPP);
                    // AuthenticationPortBinding is read on every ticket request. Unlike the V2
                    // bindings, changing it takes effect on the next request.
                    _authenticationWebServiceRCSCaller.CreateOTAuthenticationWebService(AuthenticationPortBinding);
                    // The admin route sends the stored user name and password with the request
                    // itself. No LongTermKey or ResourceId is involved.
                    response = _authenticationWebServiceRCSCaller.RequestForAuthenticationTicket(AdminUserName, AdminPassword);
                    _authenticationWebServiceRCSCaller.RelaseOTAuthenticationWebService();

                  
                }
                else if (IsResource())
                {
                    // The order of the two tests matters. When a long-term key already exists,
                    // AuthenticationWebService is not read and no initialization runs. Otherwise
                    // reading the property runs InitIfNeeded, which for a client with a Secret
                    // binds the resource and sets LongTermKey before the caller below is built. If
                    // initialization fails, the property throws instead of returning null, and the
                    // catch at the end wraps that exception.
                    if (false == IsLongTermKey() && AuthenticationWebService == null)
                    {
                        throw new DalmemexException("Authentication service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
                    }

                    // create new object
                   _authenticationWebServiceRCSCaller = new OTAuthenticationCaller(DalmemexAsLocation + DALMEMEX_RCS_AUTHENTICATION_WEBAPP, ResourceId, LongTermKey);
                   // LongTermKey can still be null here, when the client has a ResourceId but no
                   // Secret and initialization succeeded. It is passed to the caller's constructor
                   // as it is.
                   _authenticationWebServiceRCSCaller.CreateOTAuthenticationWebService(AuthenticationPortBinding);
                   
                   // The resource route passes no credentials to this call. Only the constructor
                   // above received ResourceId and LongTermKey.
                   response = _authenticationWebServiceRCSCaller.RequestForAuthenticationTicket();
                   _authenticationWebServiceRCSCaller.RelaseOTAuthenticationWebService();
 
                }
                else
                    throw new DalmemexException("GetAuthenticationTicket: invalid authentication ticket request parameters", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }
            catch (Exception e)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("DalmemexClientBase::GetAuthenticationTicket - RCS authentication service connection failed to initialize", e);
                }
                // Every failure is wrapped here, including the DALMEMEX_INVALID_PARAMETER error
                // thrown when there are neither admin credentials nor a ResourceId. Callers find
                // the specific code on the inner exception. When this runs inside a retry loop's
                // catch block, the wrapped exception leaves that method directly, because a catch
                // does not handle exceptions raised in a sibling catch.
                throw new DalmemexException("RCS authentication service connection failed to initialize", e);
            }
            // The response is returned exactly as received from the RCS call, and it is null only
            // if that call returned null.
            return response;
        }

        /// <summary>
        /// Encapsulating Web service calls.
        /// </summary>
        protected IDalmemexUserGroup UserGroupWebService
        {
            get
            {
                // Unlike AuthenticationWebService, the first read of this property also asks for
                // an authentication ticket, because the user/group caller is given one during
                // initialization. For a resource client that request can also trigger
                // authentication initialization.
                InitUserGroupWebServiceIfNeeded();
                return _usergroupWebServiceCaller;
            }
        }

        /// <summary>
        /// Builds the user/group V2 caller once under ugSyncBlock and attaches a ticket from
        /// GetAuthenticationTicket. The ticket is never refreshed here afterwards; the public
        /// methods replace it when the server reports DALMEMEX_RCS_TTL_EXPIRED.
        /// </summary>
        private void InitUserGroupWebServiceIfNeeded()
        {
            // this is where the client calls DalmemexUserGroup class and caches the server's key
            // statically throughout the life of this instance
            lock (ugSyncBlock)
            {
                // The null test runs inside the lock, so two threads reading UserGroupWebService
                // at the same time build one caller and request one ticket.
                if (_usergroupWebServiceCaller == null)
                {
                    try
                    {
                        if (logger.IsDebugEnabled) logger.DebugFormat("initialize user/group v2 web service: {0} ", (DalmemexAsLocation + DALMEMEX_USERGROUP_V2_WEBAPP));
                        // The caller is assigned before the ticket request. If the request fails,
                        // the catch below discards this half-built caller, so no caller without a
                        // ticket is ever kept.
                        _usergroupWebServiceCaller = new UserGroupWebServiceCallerV2(DalmemexAsLocation + DALMEMEX_USERGROUP_V2_WEBAPP);
                        // DalmemexUserGroupWebSvcPortBindingV2 is read once, here. Later changes
                        // to the property do not reach the caller once it has been built.
                        _usergroupWebServiceCaller.CreateUserGroupWebService(DalmemexUserGroupWebSvcPortBindingV2);
                        // For a resource client without a long-term key this enters InitIfNeeded
                        // while ugSyncBlock is held. That is the reason for the rule of taking
                        // ugSyncBlock before authSyncBlock.
                        _usergroupWebServiceCaller.AuthenticationTicket = GetAuthenticationTicket();
                    }
                    catch (Exception e)
                    {
                        // Cleared so that the next read of UserGroupWebService starts over,
                        // including a new ticket request.
                        _usergroupWebServiceCaller = null;
                        if (logger.IsErrorEnabled)
                        {
                            logger.ErrorFormat("GetAuthenticationTicket::InitUserGroupWebService - User/Group service connection failed to initialize", e);
                        }
                        // A ticket failure is already a wrapped DalmemexException. It ends up two
                        // levels deep here, under this wrapper and the one from
                        // GetAuthenticationTicket.
                        throw new DalmemexException("User/Group service connection failed to initialize", e);
                    }
                }
            }
        }

        /// <summary>
        /// Closes the client. Currently no resources are released explicitly.
        /// </summary>
        public virtual void Close()
        {
        }

        /// <summary>
        /// Get a list of registered resources (applications) that uses DALMEMEX for authentication checking services.
        /// </summary>
        /// <param name="filter">for future use: empty string</param>
        /// <returns>A list of registered resources represented as an array of POJOs</returns>
        public List<DalmemexResource> GetResources(String filter)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetResources: filter={0}", filter);
            }

            // Reading the property performs first-time initialization, including the resource bind
            // when Secret is set. If that fails it throws rather than returning null.
            IDalmemexAuthentication cl = AuthenticationWebService;

            // This method has no ticket-expiry retry and no wrapping. Any exception from the
            // server call below reaches the caller unchanged.
            if (cl == null)
            {
                throw new DalmemexException("Authentication service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            // The filter is passed to the server exactly as given. Null is not replaced with an
            // empty string.
            return cl.GetResources(filter);
        }
         
        /// <summary>
        /// Gets a resource based on the resourceId given
        /// </summary>
        /// <param name="resourceId">resource ID</param>
        /// <returns>a DalmemexResource POJO</returns>
        public DalmemexResource GetResourceByID(string resourceId)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetResourceByID: resourceId={0}", resourceId);
            }

            // Same shape as GetResources: initialize if needed, check, then one direct call with
            // no retry loop.
            IDalmemexAuthentication cl = AuthenticationWebService;

            if (cl == null)
            {
                throw new DalmemexException("Authentication service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            // A DalmemexException from the server call propagates exactly as thrown. Other
            // exception types are not wrapped either.
            return cl.GetResourceByID(resourceId);
        }

        /// <summary>
        /// Query the DALMEMEX ws sever settings
        /// </summary>
        /// <returns>The DALMEMEX server configuration represented as an array of POJO's </returns>
        public DalmemexConfig GetConfig()
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug("DalmemexClientBase::GetConfig");
            }

            IDalmemexAuthentication cl = AuthenticationWebService;

            if (cl == null)
            {
                throw new DalmemexException("Authentication service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            // Queries the server each time. The values cached on this instance by InitIfNeeded,
            // such as Algorithm, KeyLength and TTL, are not updated from the result.
            return cl.GetConfig();
        }
        ////////////////////////////
        // Helpers for managing lists
        private List<DalmemexAttribute> ObjectArrayToAttributesList(object[] attributes)
        {
            // A null array yields an empty list, not null. The COM overloads that use this helper
            // therefore always hand a list to the list-based methods, even when COM passed
            // nothing.
            List<DalmemexAttribute> attrList = new List<DalmemexAttribute>();
            if (attributes != null)
            {
                object o;
                IDalmemexAttribute attribute;

                // Each element becomes a new DalmemexAttribute built from its Id and GetValues().
                // The order of the array is kept, so attribute n of the input is attribute n of
                // the list.
                foreach (object a in attributes)
                {
                    // Each element must implement IDalmemexAttribute; any other object becomes null
                    // and throws NullReferenceException at the property access.
                    o = a;
                    attribute = o as IDalmemexAttribute;
                    attrList.Add(new DalmemexAttribute(attribute.Id, attribute.GetValues()));
                }
            }

            return attrList;
        }
        ////////////////////////////


        /// <summary>
        /// Create user partition
        /// </summary>
        /// <param name="name">partition name</param>
        /// <param name="description">description</param>
        /// <param name="attributes"></param>
        /// <returns>a DalmemexPartition POJO with name, description & attributes</returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public DalmemexPartition CreateUserPartition(string name, string description, List<DalmemexAttribute> attributes)
        {
            // Retry pattern used by most methods below. retried allows one ticket refresh, so the
            // server call runs at most twice. On the first DALMEMEX_RCS_TTL_EXPIRED a fresh ticket
            // is set on the user/group caller and the loop repeats. A second expiry, or any other
            // DalmemexException, is rethrown unchanged, and every other exception is wrapped in a
            // new DalmemexException.
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::CreateUserPartition: name={0} description={1}", name, description);
            }

            // The 'as' cast yields null when the user/group caller does not implement the V2
            // interface, which is reported as DALMEMEX_SERVICE_NOT_INITIALIZED. Initialization
            // failures never get this far, because the property throws first.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexPartition newUserPartitionObject = null;
            while (true)
            {
                newUserPartitionObject = null; // use this to validate that it returned correctly
                try
                {
                    // name, description and attributes go to the server unchanged. A null
                    // attribute list from a .NET caller is forwarded as null; the COM overload
                    // always sends a list.
                    newUserPartitionObject = cl.CreateUserPartition(name, description, attributes);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CreateUserPartition an exception occurred {0}", ex);
                    }
                    // Only DALMEMEX_RCS_TTL_EXPIRED triggers a retry; every other DalmemexException is
                    // rethrown unchanged.
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        // Reading UserGroupWebService here returns the same caller that cl refers
                        // to, so the repeated call uses the new ticket. If GetAuthenticationTicket
                        // throws, its exception leaves the method directly instead of going
                        // through the catch (Exception) below.
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    // A plain throw keeps the server's DalmemexException and its ErrorCode, so
                    // callers can tell expiry, not-found and other codes apart.
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CreateUserPartition an exception occurred {0}", ex);
                    }
                    // Anything that is not a DalmemexException, for example a communication
                    // failure, is wrapped here and is never retried.
                    throw new DalmemexException("Exception caught in CreateUserPartition", ex);
                }

                // Reached only when the call returned without throwing. A null result from the
                // server is returned as null.
                break;
            }

            return newUserPartitionObject;
        }

        /// <summary>
        /// COM client's access API to create user partition
        /// </summary>
        /// <param name="name">creation configuration</param>
        /// <param name="description">description</param>
        /// <param name="attributes">attributes</param>
        /// <returns>a DalmemexPartition POJO created partition</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        public DalmemexPartition CreateUserPartition(string name, string description,[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_UNKNOWN)] object[] attributes)
        {
            // A null COM array becomes an empty list through ObjectArrayToAttributesList, so the
            // server receives an empty attribute list rather than null.
            return CreateUserPartition(name, description, ObjectArrayToAttributesList(attributes));
        }

        /// <summary>
        /// Retrieves a user partition by name.
        /// </summary>
        /// <param name="name">partition name</param>
        /// <returns>a DalmemexPartition POJO - otherwise null if not found</returns>
        public DalmemexPartition GetUserPartitionByName(string name)
        {
            // Same single-refresh retry as CreateUserPartition. After a refresh the whole
            // partition list is fetched again and searched again.
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetUserPartitionByName: name={0}", name);
            }

            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            while (true)
            {
                try
                {
                    // The search is done here in the client: all partitions are listed, and the
                    // cost grows with their number. UpdateUserPartition and DeleteUserPartition
                    // both go through this lookup.
                    List<DalmemexPartition> userPartitions = cl.ListUserPartitions();
                    if (userPartitions != null && userPartitions.Count > 0)
                    {
                        foreach (DalmemexPartition userPartition in userPartitions)
                        {
                            // Partitions with a null or empty Name are skipped. Names are compared
                            // ignoring case under the current culture, and the first match in the
                            // server's order is returned. For example, "sales" finds a partition
                            // named "SALES".
                            if (!string.IsNullOrEmpty(userPartition.Name) && StringComparer.CurrentCultureIgnoreCase.Compare(userPartition.Name, name) == 0)
                            {
                                return userPartition;
                            }
                        }
                    }
                    // Not finding a partition throws DALMEMEX_PARTITION_NOT_FOUND instead of returning
                    // null, which passes through the catch below unchanged because its code is not
                    // the expiry code.
                    throw new DalmemexException("Partition does not exist", DalmemexAsGlobals.DALMEMEX_PARTITION_NOT_FOUND);
                }
                catch (DalmemexException ex)
                {
                    // The not-found exception thrown just above is also logged at error level here
                    // before it is rethrown, so a missing partition always leaves an error entry.
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetUserPartitionByName an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetUserPartitionByName an exception occurred {0}", ex);
                    }
                    // Failures that are not DalmemexExceptions are wrapped, for example a
                    // NullReferenceException when the list holds a null element.
                    throw new DalmemexException("Exception caught in GetUserPartitionByName", ex);
                }
            }
        }

        /// <summary>
        /// Lists all user partitions
        /// </summary>
        /// <returns></returns>
        /// <exception cref="DalmemexException" />
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public List<DalmemexPartition> ListUserPartitions()
        {
            // Same single-refresh retry as CreateUserPartition, around a single list call with no
            // filtering.
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::ListUserPartitions");
            }

            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            List<DalmemexPartition> userPartitions = null;
            while (true)
            {
                userPartitions = null;
                try
                {
                    // The server's list is returned as received, without sorting or filtering.
                    // GetUserPartitionByName runs its own copy of this call rather than calling
                    // this method.
                    userPartitions = cl.ListUserPartitions();
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::ListUserPartitions an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::ListUserPartitions an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in ListUserPartitions", ex);
                }

                break;
            }

            // Can be null if the server returned null. GetUserPartitionsArray turns that into a
            // null array rather than an empty one.
            return userPartitions;
        }

        /// <summary>
        /// COM client's access API of null safe ListUserPartitions method
        /// </summary>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        public DalmemexPartition[] GetUserPartitionsArray()
        {
            List<DalmemexPartition> partitions = ListUserPartitions();
            // The list is copied into a new array. A null list gives null and an empty list gives
            // an empty array, so COM callers must handle both.
            return partitions != null ? partitions.ToArray() : null;
        }

        /// <summary>
        /// Update user partition
        /// </summary>
        /// <param name="name">partition name</param>
        /// <param name="description">description</param>
        /// <param name="attributes">attributes</param>
        /// <returns>a DalmemexPartition POJo with updated partition data</returns>
        /// <exception cref="DalmemexException" />
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public DalmemexPartition UpdateUserPartition(string name, string description, List<DalmemexAttribute> attributes)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::UpdateUserPartition: name={0} description={1}", name, description);
            }

            // The service is initialized and checked before the lookup below, so a missing V2
            // interface is reported before any partition search.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            // The lookup runs outside this method's retry loop and has a retry of its own. When no
            // name matches it throws DALMEMEX_PARTITION_NOT_FOUND, and that code reaches the
            // caller directly.
            DalmemexPartition userPartition = GetUserPartitionByName(name);

            if (userPartition == null)
            {
                throw new DalmemexException("Partition does not exist", DalmemexAsGlobals.DALMEMEX_PARTITION_NOT_FOUND);
            }

            DalmemexPartition partition = null;
            while (true)
            {
                try
                {
                    // The update is addressed by the EntryDN found in the lookup, not by the given
                    // name. The name is used only to find the partition, and a retry here does not
                    // repeat the lookup.
                    partition = cl.UpdateUserPartition(userPartition.EntryDN, description, attributes);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::UpdateUserPartition an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::UpdateUserPartition an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in UpdateUserPartition", ex);
                }

                break;
            }

            return partition;
        }

        /// <summary>
        /// COM client client's access API of null safe UpdateUserPartition method
        /// </summary>
        /// <param name="name">partition name</param>
        /// <param name="description">description</param>
        /// <param name="attributes">attributes</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DalmemexPartition UpdateUserPartition(string name, string description, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_UNKNOWN)] object[] attributes)
        {
            // A null COM array arrives as an empty attribute list. The .NET overload would instead
            // forward a null list.
            return UpdateUserPartition(name, description, ObjectArrayToAttributesList(attributes));
        }
        
        /// <summary>
        /// Delete a given partition
        /// </summary>
        /// <param name="name"></param>
        /// <returns>is 0 if all is working correctly</returns>
        /// <exception cref="DalmemexException" />
        public int DeleteUserPartition(string name)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::DeleteUserPartition: name={0}", name);
            }

            // As in UpdateUserPartition, the caller is obtained before the existence check, so
            // both go through the same initialized service.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            // The lookup fails early with DALMEMEX_PARTITION_NOT_FOUND before the delete is attempted.
            DalmemexPartition userPartition = GetUserPartitionByName(name);

            if (userPartition == null)
            {
                throw new DalmemexException("Partition does not exist", DalmemexAsGlobals.DALMEMEX_PARTITION_NOT_FOUND);
            }

            int status;
            while (true)
            {
                try
                {
                    // Unlike UpdateUserPartition, the delete is sent with the given name, not with
                    // the EntryDN found by the lookup. The lookup only confirms that the partition
                    // exists before anything is deleted.
                    status = cl.DeleteUserPartition(name);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::DeleteUserPartition an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::DeleteUserPartition an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in DeleteUserPartition", ex);
                }

                break;
            }

            // The server's status is returned without interpretation. This method never turns a
            // status value into an exception.
            return status;
        }

        //////////////
        // Groups API
        /// <summary>
        /// Create group in a partition
        /// </summary>
        /// <param name="parentEntryDN">The entryDN of an DALMEMEX partition object (type Partition) in which the group is to be created</param>
        /// <param name="name">The name of the new group</param>
        /// <param name="description">The description of the new group</param>
        /// <param name="attributes">Optional attributes of the DALMEMEX business object</param>
        /// <returns>The newly created added partition</returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public DalmemexGroup CreateGroup(string parentEntryDN, string name, string description, List<DalmemexAttribute> attributes)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.Debug(string.Format("DalmemexClientBase::CreateGroup: parentEntryDN={0} name={1} description={2}", parentEntryDN, name, description));
            }

            // Same single-refresh retry as CreateUserPartition. A ticket refresh resends the
            // identical parent, name, description and attribute arguments.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexGroup group;
            while (true)
            {
                group = null;
                try
                {
                    // parentEntryDN is forwarded unchanged. Nothing here checks that it names a
                    // partition; the server decides how to treat any other DN.
                    group = cl.CreateGroup(parentEntryDN, name, description, attributes);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CreateGroup an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CreateGroup an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in CreateGroup", ex);
                }

                break;
            }

            return group;
        }

        /// <summary>
        /// COM client's access API of null safe CreateGroup method
        /// </summary>
        /// <param name="parentEntryDN"></param>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DalmemexGroup CreateGroup(string parentEntryDN, string name, string description,[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_UNKNOWN)] object[] attributes)
        {
            // A null COM array becomes an empty attribute list before the .NET overload runs.
            return CreateGroup(parentEntryDN, name, description, ObjectArrayToAttributesList(attributes));
        }

        /// <summary>
        /// Create a member group of another existing group
        /// </summary>
        /// <param name="parentGroupId">The entryDN of a DALMEMEX group (type Group) in which the subgroup is to be created</param>
        /// <param name="subGroupName">The name of the new subgroup</param>
        /// <param name="description">The description of the new subgroup</param>
        /// <param name="attributes">Optional attributes of the DALMEMEX business object</param>
        /// <returns>The newly created added group</returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public DalmemexGroup CreateSubGroup(string parentGroupId, string subGroupName, string description, List<DalmemexAttribute> attributes)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::CreateSubGroup: parentGroupId={0} name={1} description={2}", parentGroupId, subGroupName, description);
            }

            // Same pattern as CreateGroup, but the new group is placed under an existing group
            // rather than a partition.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexGroup group;
            while (true)
            {
                group = null;
                try
                {
                    // parentGroupId is forwarded unchanged as the parent of the new subgroup. A
                    // retry after ticket expiry sends the same arguments again.
                    group = cl.CreateSubGroup(parentGroupId, subGroupName, description, attributes);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CreateSubGroup an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CreateSubGroup an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in CreateSubGroup", ex);
                }

                break;
            }

            return group;
        }

        /// <summary>
        /// COM client client's access API of null safe CreateSubGroup method
        /// </summary>
        /// <param name="parentGroupId"></param>
        /// <param name="subGroupName"></param>
        /// <param name="description"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DalmemexGroup CreateSubGroup(string parentGroupId, string subGroupName, string description, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_UNKNOWN)] object[] attributes)
        {
            // COM overload. Array conversion works as in the other attribute overloads, so null
            // becomes an empty list.
            return CreateSubGroup(parentGroupId, subGroupName, description, ObjectArrayToAttributesList(attributes));
        }

        /// <summary>
        /// Gets a group based on the group id (entry dn) given
        /// </summary>
        /// <param name="groupId">group ID - obtained from DALMEMEX</param>
        /// <returns>DalmemexGroup object</returns>
        public DalmemexGroup GetGroup(string groupId)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetGroup: groupId={0}", groupId);
            }

            // Same single-refresh retry as CreateUserPartition, around one read of a group by its
            // id.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexGroup group;
            while (true)
            {
                group = null;
                try
                {
                    // A null result from the server is returned as null here. The membership
                    // helpers, by contrast, turn a null group into DALMEMEX_NO_SUCH_OBJECT.
                    group = cl.GetGroup(groupId);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetGroup an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetGroup an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in GetGroup", ex);
                }

                break;
            }

            return group;
        }

        /// <summary>
        /// Gets all groups in a partition
        /// </summary>
        /// <param name="partitionId">The DN for the partition</param>
        /// <param name="filter">optional:A filter for retrieving compliant user objects</param>
        /// <param name="countlimit">optional</param>
        /// <returns>A list of groups</returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public List<DalmemexGroup> ListAllGroupsFromPartition(string partitionId, string filter, int countlimit)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::ListAllGroupsFromPartition: partitionEntryDN={0} filter={1} countlimit={2}", partitionId, filter, countlimit);
            }

            // Same single-refresh retry as CreateUserPartition, around one server-side listing.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            List<DalmemexGroup> userGroupList;
            while (true)
            {
                userGroupList = null;
                try
                {
                    // partitionId, filter and countlimit go to the server unchanged. Nothing is
                    // filtered or trimmed on the client.
                    userGroupList = cl.ListAllGroupsFromPartition(partitionId, filter, countlimit);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::ListAllGroupsFromPartition an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::ListAllGroupsFromPartition an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in ListAllGroupsFromPartition", ex);
                }

                break;
            }

            return userGroupList;
        }


        /// <summary>
        /// COM client client's access API of null safe ListAllGroupsFromPartition method
        /// </summary>
        /// <param name="partitionId"></param>
        /// <param name="filter"></param>
        /// <param name="countlimit"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        public DalmemexGroup[] GetAllGroupsFromPartitionArray(string partitionId, string filter, int countlimit)
        {
            List<DalmemexGroup> groups = ListAllGroupsFromPartition(partitionId, filter, countlimit);
            // Null from the list method becomes a null array, and an empty list becomes an empty
            // array.
            return groups != null ? groups.ToArray() : null;
        }

        /// <summary>
        /// Updates the attributes of a group
        /// </summary>
        /// <param name="groupId">The group id for the group to be updated</param>
        /// <param name="name">The name of the DALMEMEX group to be updated</param>
        /// <param name="description">The description of the DALMEMEX group</param>
        /// <param name="attributes">Optional attributes of the DALMEMEX business object</param>
        /// <returns>The updated group</returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public DalmemexGroup UpdateGroup(string groupId, string name, string description, List<DalmemexAttribute> attributes)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::UpdateGroup: groupId={0} name={1} description={2}", groupId, name, description);
            }

            // Same single-refresh retry as CreateUserPartition. Note that the membership helpers
            // call this public method, so its retry can run inside theirs.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexGroup group;

            while (true)
            {
                try
                {
                    // The membership helpers pass a group's complete attribute list back through
                    // this call. Whatever list is given is what the server receives for this
                    // group, including any attribute that was left out of it.
                    group = cl.UpdateGroup(groupId, name, description, attributes);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::UpdateGroup an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::UpdateGroup an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in UpdateGroup", ex);
                }

                break;
            }

            return group;
        }

        /// <summary>
        /// COM client's access API of null safe UpdateGroup method
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DalmemexGroup UpdateGroup(string groupId, string name, string description, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_UNKNOWN)] object[] attributes)
        {
            // A null COM array becomes an empty attribute list here, whereas the .NET overload
            // forwards null unchanged.
            return UpdateGroup(groupId, name, description, ObjectArrayToAttributesList(attributes));
        }

        /// <summary>
        /// Deletes a group
        /// </summary>
        /// <param name="groupId">The group id of the group to be deleted</param>
        /// <returns>status returned by the server</returns>
        public int DeleteGroup(string groupId)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::DeleteGroup: groupId={0}", groupId);
            }

            // Same single-refresh retry as CreateUserPartition, around one delete by group id.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            int status;
            while (true)
            {
                try
                {
                    // The status from the server is returned as it is. A retry after ticket expiry
                    // sends the delete a second time.
                    status = cl.DeleteGroup(groupId);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::DeleteGroup an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::DeleteGroup an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in DeleteGroup", ex);
                }

                break;
            }

            return status;
        }

        //////////////
        // Users API

        /// <summary>
        /// Creates a user
        /// </summary>
        /// <param name="parentEntryDN">parent's entry DN where the user is created</param>
        /// <param name="name">username</param>
        /// <param name="description">user description</param>
        /// <param name="userPassword">User password represented as an array of characters</param>
        /// <param name="attributes"> user attribute(s) as an array of the DalmemexAttribute POJOs</param>
        /// <returns>The created DalmemexUser POJO</returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public DalmemexUser CreateUser(String parentEntryDN, string name, string description, string userPassword, List<DalmemexAttribute> attributes)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::CreateUser: parentEntryDN={0} name={1} description={2}", parentEntryDN, name, description);
            }

            // Same single-refresh retry as CreateUserPartition. The password attribute is rebuilt
            // on each pass from the caller's unchanged list.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexUser user;
            while (true)
            {
                user = null;
                try
                {
                    // add the user password
                    List<DalmemexAttribute> userAttributes = attributes;
                    // Without a password, the caller's list, which may be null, is sent unchanged.
                    // With one, for example attributes [a] and password "p", the server receives
                    // [a, userPassword=["p"]].
                    if (userPassword != null)
                    {
                        List<object> values = new List<object>();
                        values.Add(userPassword);

                        DalmemexAttribute passwordAttribute = new DalmemexAttribute(USER_PASSWORD_NAME, values.ToArray());
                        // The password goes into a copy of the caller's list (a new list when none
                        // is given), so the caller's list stays as it is and a retry sends it once.
                        userAttributes = (attributes == null) ? new List<DalmemexAttribute>() : new List<DalmemexAttribute>(attributes);
                        userAttributes.Add(passwordAttribute);
                    }

                    // userAttributes is either the caller's own list or a copy that has the
                    // password added. The original list that was passed in is never modified.
                    user = cl.CreateUser(parentEntryDN, name, description, userAttributes);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CreateUser an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CreateUser an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in CreateUser", ex);
                }

                break;
            }

            return user;
        }

        /// <summary>
        /// COM client's access API of null safe CreateUser method
        /// </summary>
        /// <param name="parentEntryDN"></param>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <param name="userPassword"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        public DalmemexUser CreateUser(string parentEntryDN, string name, string description, string userPassword, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_UNKNOWN)] object[] attributes)
        {
            // A null COM array becomes an empty list. With no password, the server then receives
            // an empty attribute list rather than null.
            return CreateUser(parentEntryDN, name, description, userPassword, ObjectArrayToAttributesList(attributes));
        }

        /// <summary>
        /// Gets user given the userId string (DN)
        /// </summary>
        /// <param name="userId">user id as a result of calls to other methods</param>
        /// <returns>the user specified by the userId</returns>
        public DalmemexUser GetUser(string userId)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetUser: userId={0}", userId);
            }

            // Same single-refresh retry as CreateUserPartition, around one read of a user by id.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexUser user;
            while (true)
            {
                user = null;
                try
                {
                    // A null result is passed back as null. MakeUserMemberOfGroup and
                    // RemoveUserMemberFromGroup instead turn a null user into
                    // DALMEMEX_NO_SUCH_OBJECT.
                    user = cl.GetUser(userId);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetUser an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetUser an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in GetUser", ex);
                }

                break;
            }

            return user;
        }

        /// <summary>
        /// Get all users in the given partition
        /// </summary>
        /// <param name="userPartitionId">user partition identifier(DN)</param>
        /// <param name="filter">user filter criteria</param>
        /// <param name="countlimit">item count limit to be retrieved</param>
        /// <returns>An array of DalmemexUser POJO objects - empty is Partition is empty</returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public List<DalmemexUser> ListAllUsersFromPartition(string userPartitionId, string filter, int countlimit)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::ListAllUsersFromPartition: userPartitionId={0} filter={1} countlimit={2}",userPartitionId, filter, countlimit);
            }

            // Same single-refresh retry as CreateUserPartition. The filter and limit are resent
            // unchanged on the retry.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            List<DalmemexUser> users;
            while (true)
            {
                users = null;
                try
                {
                    // userPartitionId, filter and countlimit go to the server unchanged. Any
                    // limiting is done by the server, not here.
                    users = cl.ListAllUsersFromPartition(userPartitionId, filter, countlimit);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::ListAllUsersFromPartition an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::ListAllUsersFromPartition an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in ListAllUsersFromPartition", ex);
                }

                break;
            }

            return users;
        }

        /// <summary>
        /// COM client's access API
        /// </summary>
        /// <param name="partitionId"></param>
        /// <param name="filter"></param>
        /// <param name="countlimit"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        public DalmemexUser[] GetAllUsersFromPartitionArray(string partitionId, string filter, int countlimit)
        {
            List<DalmemexUser> users = ListAllUsersFromPartition(partitionId, filter, countlimit);
            // The list is converted to an array: null stays null and an empty list becomes an
            // empty array.
            return users != null ? users.ToArray() : null;
        }

        /// <summary>
        /// Updates User attributes (name, description)
        /// </summary>
        /// <param name="userId">User identifier (DN)</param>
        /// <param name="name">the name of the user</param>
        /// <param name="description">the user description</param>
        /// <param name="attributes">the attributes of the DALMEMEX business object</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public DalmemexUser UpdateUser(string userId, string name, string description, List<DalmemexAttribute> attributes)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::UpdateUser: userId={0} name={1} description={2}", userId, name, description);
            }

            // Same single-refresh retry as CreateUserPartition, around one user update.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexUser user;
            while (true)
            {
                try
                {
                    // userId, name, description and attributes are forwarded without any check.
                    // The user is identified only by userId.
                    user = cl.UpdateUser(userId, name, description, attributes);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::UpdateUser an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::UpdateUser an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in UpdateUser", ex);
                }

                break;
            }

            return user;
        }

        /// <summary>
        /// COM client's access API of null safe UpdateUser method
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DalmemexUser UpdateUser(string userId, string name, string description, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_UNKNOWN)] object[] attributes)
        {
            // A null COM array reaches the server as an empty attribute list.
            return UpdateUser(userId, name, description, ObjectArrayToAttributesList(attributes));
        }

        /// <summary>
        /// Delete User
        /// </summary>
        /// <param name="userId">user identifier(DN)</param>
        /// <returns>status - otherwise exception None one dalmemexException</returns>
        public int DeleteUser(string userId)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::DeleteUser: userId={0}", userId);
            }

            // Same single-refresh retry as CreateUserPartition, around one delete by user id.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            int status;
            while (true)
            {
                try
                {
                    // A retry after ticket expiry sends the delete a second time. The server's
                    // status is returned without interpretation.
                    status = cl.DeleteUser(userId);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::DeleteUser an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::DeleteUser an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in DeleteUser", ex);
                }

                break;
            }

            return status;
        }

        /// <summary>
        /// Reset users password (requires ldaps:// to connect to DALMEMEX)
        /// </summary>
        /// <param name="userId">User ID (not name)</param>
        /// <param name="newPassword">new password</param>
        /// <returns></returns>
        public int ResetPasswordByAdministrator(string userId, string newPassword)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                // Only the user id is logged. The new password is never written to the log.
                logger.DebugFormat("DalmemexClientBase::ResetPasswordByAdministrator: userId={0}", userId);
            }

            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            int status;
            while (true)
            {
                try
                {
                    // A retry after ticket expiry resends the same password. The status comes back
                    // unchanged from the server.
                    status = cl.ResetPasswordByAdministrator(userId, newPassword);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::ResetPasswordByAdministrator an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::ResetPasswordByAdministrator an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in ResetPasswordByAdministrator", ex);
                }

                break;
            }

            return status;
        }

        /// <summary>
        /// see if password is valid
        /// </summary>
        /// <param name="partitionName">name of the partition</param>
        /// <param name="password">password to check</param>
        /// <returns>true or false</returns>
        public bool CheckPasswordValidity(string partitionName, string password)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                // Only the partition name is logged, never the password being checked.
                logger.DebugFormat("DalmemexClientBase::CheckPasswordValidity: partitionName={0}", partitionName);
            }

            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            bool status;
            while (true)
            {
                try
                {
                    // Only PASSWORD_NOT_VALID_STATUS gives false. Any other integer the server
                    // returns gives true.
                    status = cl.CheckPasswordValidity(partitionName, password) != DalmemexAsGlobals.PASSWORD_NOT_VALID_STATUS;
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CheckPasswordValidity an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CheckPasswordValidity an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in CheckPasswordValidity", ex);
                }

                break;
            }

            return status;
        }

        /// <summary>
        /// Get the password policy of the DALMEMEX instance
        /// </summary>
        /// <param name="partitionName">name of the partition</param>
        /// <returns>the DalmemexPasswordPolicy POJO </returns>
        public DalmemexPasswordPolicy GetDalmemexPasswordPolicy(string partitionName)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetPasswordPolicy: partitionName={0}", partitionName);
            }

            // Same single-refresh retry as CreateUserPartition, around one policy read for the
            // named partition.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexPasswordPolicy status;
            while (true)
            {
                try
                {
                    // The policy object is returned as received. A null from the server stays
                    // null.
                    status = cl.GetDalmemexPasswordPolicy(partitionName);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetPasswordPolicy an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetPasswordPolicy an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in GetPasswordPolicy", ex);
                }

                break;
            }

            return status;
        }

        /// <summary>
        /// Set the password policy of the DALMEMEX instance
        /// </summary>
        /// <param name="partitionName">name of the partition</param>
        /// <param name="passwordPolicy">new password policy to be set</param>
        /// <returns>0 if sucessful</returns>
        public int SetDalmemexPasswordPolicy(string partitionName, DalmemexPasswordPolicy passwordPolicy)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::SetDalmemexPasswordPolicy: partitionName={0}", partitionName);
            }

            // Same single-refresh retry as CreateUserPartition. On a retry the same policy object
            // is sent again.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            int status;
            while (true)
            {
                try
                {
                    // The status from the server is returned unchanged. This method does not read
                    // the policy back.
                    status = cl.SetDalmemexPasswordPolicy(partitionName, passwordPolicy);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetDalmemexPasswordPolicy an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetDalmemexPasswordPolicy an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in SetDalmemexPasswordPolicy", ex);
                }

                break;
            }

            return status;
        }

        /**
        * Get all groups that one group belongs to.  The token expiration handling is done inside
        * the class
        *
        * @param groupId the group
        * @return the groups that it belongs to
        */
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public List<DalmemexGroup> GetGroupsForGroup(string groupId)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetGroupsForGroup: groupId={0}", groupId);
            }

            // The authentication service is read here only to force its initialization and check
            // it; the request itself goes to the user/group service. Both services are therefore
            // set up before the first request, and a failure on the authentication side stops the
            // call before any user/group traffic.
            IDalmemexAuthentication cl = AuthenticationWebService;

            if (cl == null)
            {
                throw new DalmemexException("Authentication service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            List<DalmemexGroup> groups;
            while (true)
            {
                groups = null;
                try
                {
                    // Each pass reads UserGroupWebService again. After the first successful read
                    // it returns the cached caller, so the refreshed ticket applies here.
                    groups = UserGroupWebService.ListGroupsForGroup(groupId);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetGroupsForGroup an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetGroupsForGroup an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in GetGroupsForGroup", ex);
                }

                break;
            }

            return groups;
        }

        /// <summary>
        /// COM client client's access API of null safe GetGroupsForGroup method
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DalmemexGroup[] GetGroupsForGroupArray(string groupId)
        {
            List<DalmemexGroup> groups = GetGroupsForGroup(groupId);
            // The list is converted to an array: null stays null and an empty list becomes an
            // empty array.
            return groups != null ? groups.ToArray() : null;
        }

        /// <summary>
        /// Get all users in the given group (non-recursively)
        /// </summary>
        /// <param name="groupId">The group's id</param>
        /// <param name="countLimit">The maximum number of users to retrieve</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.ComVisible(false)] // hide from COM
        public List<DalmemexUser> GetUsersInGroup(string groupId, int countLimit)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetUsersInGroup: groupId={0} countLimit={1}", groupId, countLimit);
            }

            // As in GetGroupsForGroup, this reads the authentication service only to make sure it
            // is initialized. The data comes from the user/group service.
            IDalmemexAuthentication cl = AuthenticationWebService;

            if (cl == null)
            {
                throw new DalmemexException("Authentication service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            List<DalmemexUser> users;
            while (true)
            {
                users = null;
                try
                {
                    // countLimit is forwarded unchanged. The overload with only a group id passes
                    // 0 here.
                    users = UserGroupWebService.ListGroupMemberUsers(groupId, countLimit);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetUsersInGroup an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetUsersInGroup an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in GetUsersInGroup", ex);
                }

                break;
            }

            return users;
        }

        /// <summary>
        /// Get all subgroups in the given group (non-recursively)
        /// </summary>
        /// <param name="groupId">The group's id</param>
        /// <param name="countLimit">The maximum number of groups to retrieve</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public List<DalmemexGroup> GetGroupsInGroup(string groupId, int countLimit)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetGroupsInGroup: groupId={0} countLimit={1}", groupId, countLimit);
            }

            // Like GetUsersInGroup, but it asks for member groups instead of member users. It also
            // initializes both services.
            IDalmemexAuthentication cl = AuthenticationWebService;

            if (cl == null)
            {
                throw new DalmemexException("Authentication service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            List<DalmemexGroup> groups;
            while (true)
            {
                groups = null;
                try
                {
                    // groupId and countLimit go to the server unchanged. The retry resends the
                    // same pair.
                    groups = UserGroupWebService.ListGroupMemberGroups(groupId, countLimit);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetUsersInGroup an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetGroupsInGroup an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in GetGroupsInGroup", ex);
                }

                break;
            }

            return groups;
        }

        /// <summary>
        /// COM client client's access API of null safe GetUsersInGroup method
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="countLimit"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DalmemexUser[] GetUsersInGroupArray(string groupId, int countLimit)
        {
            List<DalmemexUser> users = GetUsersInGroup(groupId, countLimit);
            // COM overload. A null list becomes a null array, and an empty list becomes an empty
            // array.
            return users != null ? users.ToArray() : null;
        }

        /// <summary>
        /// Get all subgroups in the given group (non-recursively)
        /// </summary>
        /// <param name="groupId">The group's id</param>
        /// <param name="countLimit">The maximum number of groups to retrieve</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DalmemexGroup[] GetGroupsInGroupArray(string groupId, int countLimit)
        {
            List<DalmemexGroup> groups = GetGroupsInGroup(groupId, countLimit);
            // COM overload. A null list becomes a null array, and an empty list becomes an empty
            // array.
            return groups != null ? groups.ToArray() : null;
        }

        

        /// <summary>
        /// Get all users in the given group (non-recursively)
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public List<DalmemexUser> GetUsersInGroup(string groupId)
        {
            // 0 means no count limit
            return GetUsersInGroup(groupId, 0);
        }

        /// <summary>
        /// Get all users
        /// </summary>
        /// <param name="filter">optional:filter criteria for retrieving compliant user objects</param>
        /// <param name="countLimit">optional length limit - 0 for unlimited retrieval</param>
        /// <returns>all users list array</returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public List<DalmemexUser> GetAllUsers(string filter, int countLimit)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetAllUsers: filter={0} countLimit={1}", filter, countLimit);
            }

            // This reads the authentication service first, so both services are initialized before
            // the listing.
            IDalmemexAuthentication cl = AuthenticationWebService;

            if (cl == null)
            {
                throw new DalmemexException("Authentication service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            List<DalmemexUser> users;
            while (true)
            {
                users = null;
                try
                {
                    // filter and countLimit are forwarded unchanged. ListAllUsersByCustomAttribute
                    // makes the same service call, but with a filter it builds itself.
                    users = UserGroupWebService.ListAllUsers(filter, countLimit);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetAllUsers an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetAllUsers an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in GetAllUsers", ex);
                }

                break;
            }

            return users;
        }

        /// <summary>
        /// COM client's access API
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="countLimit"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        public DalmemexUser[] GetAllUsersArray(string filter, int countLimit)
        {
            List<DalmemexUser> users = GetAllUsers(filter, countLimit);
            // The list is converted to an array: null stays null and an empty list becomes an
            // empty array.
            return users != null ? users.ToArray() : null;
        }

        /// <summary>
        /// Get all groups
        /// </summary>
        /// <param name="filter">A filter criteria to retrieve compliant user objects (optional)</param>
        /// <param name="countLimit">The maximum number of groups to retrieve(optiona)</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public List<DalmemexGroup> GetAllGroups(string filter, int countLimit)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetAllGroups: filter={0} countLimit={1}", filter, countLimit);
            }

            // Same two-service setup as GetAllUsers, but for groups.
            IDalmemexAuthentication cl = AuthenticationWebService;

            if (cl == null)
            {
                throw new DalmemexException("Authentication service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            List<DalmemexGroup> groups;
            while (true)
            {
                groups = null;
                try
                {
                    // filter and countLimit go to the server unchanged.
                    // ListAllGroupsByCustomAttribute uses the same service call with a generated
                    // filter.
                    groups = UserGroupWebService.ListAllGroups(filter, countLimit);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetAllGroups an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetAllGroups an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in GetAllGroups", ex);
                }

                break;
            }

            return groups;
        }

        /// <summary>
        /// COM client's access API
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="countLimit"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        public DalmemexGroup[] GetAllGroupsArray(string filter, int countLimit)
        {
            List<DalmemexGroup> groups = GetAllGroups(filter, countLimit);
            // The list is converted to an array: null stays null and an empty list becomes an
            // empty array.
            return groups != null ? groups.ToArray() : null;
        }

        /// <summary>
        /// Retrieves the groups that a user belongs to
        /// </summary>
        /// <param name="userId">userId (DN) of the user</param>
        /// <returns>the groups that it belongs to represented as an array of the DalmemexGroup POJOs</returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public List<DalmemexGroup> GetGroupsForUser(string userId)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetGroupsForUser: userId={0}", userId);
            }

            // This initializes the authentication service as well, even though only the user/group
            // service is queried.
            IDalmemexAuthentication cl = AuthenticationWebService;

            if (cl == null)
            {
                throw new DalmemexException("Authentication service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            List<DalmemexGroup> groups;
            while (true)
            {
                groups = null;
                try
                {
                    // userId is forwarded unchanged. The groups come back in the order the server
                    // returns them.
                    groups = UserGroupWebService.ListGroupsForUser(userId);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetGroupsForUser an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetGroupsForUser an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in GetGroupsForUser", ex);
                }

                break;
            }

            return groups;
        }

        /// <summary>
        /// COM client client's access API of null safe GetGroupsForUser method
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DalmemexGroup[] GetGroupsForUserArray(string userId)
        {
            List<DalmemexGroup> groups = GetGroupsForUser(userId);
            // The list is converted to an array: null stays null and an empty list becomes an
            // empty array.
            return groups != null ? groups.ToArray() : null;
        }

        /// <summary>
        /// Retrieve multi-factor authentication installed and registered in DALMEMEX
        /// </summary>
        /// <returns></returns>
        public List<DalmemexAuthenticationHandlerInfo> ListInstalledAuthenticationHandlers()
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::ListInstalledAuthenticationHandlers");
            }

            // The handler methods use the authentication caller through its V2 interface. If that
            // caller does not implement the interface, the cast yields null and
            // DALMEMEX_SERVICE_NOT_INITIALIZED is thrown.
            IDalmemexAuthenticationV2 cl = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (cl == null)
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexClientBase::ListInstalledAuthenticationHandlers: authentication service is not initialized");
                throw new DalmemexException("authentication service ver 2 is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            // InitIfNeeded never sets a ticket on the authentication caller. The first handler
            // call therefore gets one and stores it on that caller, and later handler calls reuse
            // it until the server reports expiry. A failure here is outside the loop and leaves
            // the method as GetAuthenticationTicket's wrapped exception.
            if (cl.AuthenticationTicket == null) cl.AuthenticationTicket = GetAuthenticationTicket();

            List<DalmemexAuthenticationHandlerInfo> handlers;
            while (true)
            {
                try
                {
                    // Same single-refresh retry as CreateUserPartition, except that the refreshed
                    // ticket goes onto the authentication caller held in cl.
                    handlers = cl.ListInstalledAuthenticationHandlers();
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::ListInstalledAuthenticationHandlers an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        // The ticket is refreshed on this same authentication caller. The
                        // user/group caller's ticket is left untouched.
                        cl.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::ListInstalledAuthenticationHandlers an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in ListInstalledAuthenticationHandlers", ex);
                }

                break;
            }

            return handlers;
        }

        /// <summary>
        /// Retrieve multi-factor authentication - registered but not installed
        /// </summary>
        public List<DalmemexAuthenticationHandlerInfo> ListRegisteredAuthenticationHandlers()
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::ListRegisteredAuthenticationHandlers");
            }

            // Same shape as ListInstalledAuthenticationHandlers: V2 cast, lazy ticket, then one
            // retry on expiry.
            IDalmemexAuthenticationV2 cl = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (cl == null)
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexClientBase::ListRegisteredAuthenticationHandlers: authentication service is not initialized");
                throw new DalmemexException("authentication service ver 2 is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            // Gets a ticket only if this caller has none yet. A ticket already stored by another
            // handler method is reused.
            if (cl.AuthenticationTicket == null) cl.AuthenticationTicket = GetAuthenticationTicket();

            List<DalmemexAuthenticationHandlerInfo> handlers;
            while (true)
            {
                try
                {
                    // The list is returned exactly as received from the server.
                    handlers = cl.ListRegisteredAuthenticationHandlers();
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::ListRegisteredAuthenticationHandlers an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        cl.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::ListRegisteredAuthenticationHandlers an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in ListRegisteredAuthenticationHandlers", ex);
                }

                break;
            }

            return handlers;
        }

        /// <summary>
        /// Returns one installed authentication handler identified by the name passed to the method
        /// </summary>
        public DalmemexAuthenticationHandlerInfo GetInstalledAuthenticationHandler(string name)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetInstalledAuthenticationHandler");
            }

            // Same lazy-ticket and single-refresh setup as the other handler methods.
            IDalmemexAuthenticationV2 cl = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (cl == null)
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexClientBase::GetInstalledAuthenticationHandler: authentication service is not initialized");
                throw new DalmemexException("authentication service ver 2 is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            // The ticket is shared by every handler method, because they all set it on the one
            // authentication caller.
            if (cl.AuthenticationTicket == null) cl.AuthenticationTicket = GetAuthenticationTicket();

            DalmemexAuthenticationHandlerInfo handler;
            while (true)
            {
                try
                {
                    // The name is passed unchanged. A null result from the server is returned as
                    // null.
                    handler = cl.GetInstalledAuthenticationHandler(name);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetInstalledAuthenticationHandler an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        cl.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetInstalledAuthenticationHandler an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in GetInstalledAuthenticationHandler", ex);
                }

                break;
            }

            return handler;
        }


        /// <summary>
        /// Create and register a new authentication handler
        /// </summary>
        public void CreateAuthenticationHandler(DalmemexAuthenticationHandlerInfo info)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::CreateAuthenticationHandler");
            }

            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::CreateAuthenticationHandler");
            }

            // Same V2 cast and lazy ticket as the handler list methods. The debug line above is
            // written twice before this point.
            IDalmemexAuthenticationV2 cl = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (cl == null)
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexClientBase::CreateAuthenticationHandler: authentication service is not initialized");
                throw new DalmemexException("authentication service ver 2 is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            // If there is no ticket yet, this line obtains it. A failure here is not retried.
            if (cl.AuthenticationTicket == null) cl.AuthenticationTicket = GetAuthenticationTicket();

            while (true)
            {
                try
                {
                    // There is no result. Success is shown only by returning without an exception,
                    // and a retry after expiry sends the same info object again.
                    cl.CreateAuthenticationHandler(info);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CreateAuthenticationHandler an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        cl.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CreateAuthenticationHandler an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in CreateAuthenticationHandler", ex);
                }

                break;
            }
        }

        /// <summary>
        /// Sets authentication handler status
        /// </summary>
        /// <param name="name"></param>
        /// <param name="enabled"></param>
        public void SetAuthenticationHandlerStatus(string name, bool enabled)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::SetAuthenticationHandlerStatus");
            }

            // Same lazy-ticket and single-refresh setup as the other handler methods.
            IDalmemexAuthenticationV2 cl = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (cl == null)
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexClientBase::SetAuthenticationHandlerStatus: authentication service is not initialized");
                throw new DalmemexException("authentication service ver 2 is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            if (cl.AuthenticationTicket == null) cl.AuthenticationTicket = GetAuthenticationTicket();

            while (true)
            {
                try
                {
                    // name and enabled are forwarded unchanged. Nothing is returned, so callers
                    // learn of failure only through exceptions.
                    cl.SetAuthenticationHandlerStatus(name, enabled);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetAuthenticationHandlerStatus an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        cl.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetAuthenticationHandlerStatus an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in SetAuthenticationHandlerStatus", ex);
                }

                break;
            }
        }

        /// <summary>
        /// Set authentication handler's resource scope
        /// </summary>
        public void SetAuthenticationHandlerScope(string name, string[] scopeList)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::SetAuthenticationHandlerScope");
            }

            // Same lazy-ticket and single-refresh setup as the other handler methods.
            IDalmemexAuthenticationV2 cl = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (cl == null)
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexClientBase::SetAuthenticationHandlerScope: authentication service is not initialized");
                throw new DalmemexException("authentication service ver 2 is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            if (cl.AuthenticationTicket == null) cl.AuthenticationTicket = GetAuthenticationTicket();

            while (true)
            {
                try
                {
                    // scopeList is forwarded unchanged, including null or an empty array. A retry
                    // resends the same array.
                    cl.SetAuthenticationHandlerScope(name, scopeList);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetAuthenticationHandlerScope an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        cl.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetAuthenticationHandlerScope an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in SetAuthenticationHandlerScope", ex);
                }

                break;
            }
        }

        /// <summary>
        /// Set authentication handler priority
        /// </summary>
        public void SetAuthenticationHandlerPriority(string name, int priority)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::SetAuthenticationHandlerPriority");
            }

            // Same lazy-ticket and single-refresh setup as the other handler methods.
            IDalmemexAuthenticationV2 cl = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (cl == null)
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexClientBase::SetAuthenticationHandlerPriority: authentication service is not initialized");
                throw new DalmemexException("authentication service ver 2 is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            if (cl.AuthenticationTicket == null) cl.AuthenticationTicket = GetAuthenticationTicket();

            while (true)
            {
                try
                {
                    // The priority value is forwarded without any range check. Its meaning is left
                    // to the server.
                    cl.SetAuthenticationHandlerPriority(name, priority);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetAuthenticationHandlerPriority an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        cl.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetAuthenticationHandlerPriority an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in SetAuthenticationHandlerPriority", ex);
                }

                break;
            }
        }

        /// <summary>
        /// Remove authentication handler by name
        /// </summary>
        public void RemoveInstalledAuthenticationHandler(string name)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::RemoveInstalledAuthenticationHandler");
            }

            // Same lazy-ticket and single-refresh setup as the other handler methods.
            IDalmemexAuthenticationV2 cl = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (cl == null)
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexClientBase::RemoveInstalledAuthenticationHandler: authentication service is not initialized");
                throw new DalmemexException("authentication service ver 2 is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            if (cl.AuthenticationTicket == null) cl.AuthenticationTicket = GetAuthenticationTicket();

            while (true)
            {
                try
                {
                    // The name is forwarded unchanged. A retry after expiry sends the remove a
                    // second time.
                    cl.RemoveInstalledAuthenticationHandler(name);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::RemoveInstalledAuthenticationHandler an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        cl.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::RemoveInstalledAuthenticationHandler an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in RemoveInstalledAuthenticationHandler", ex);
                }

                break;
            }
        }

        /// <summary>
        /// Adds a user to a group by reading the group, putting the user's EntryDN into its
        /// oTMember attribute on the client, and writing the whole attribute list back through
        /// UpdateGroup. Nothing is returned.
        /// </summary>
        public void MakeUserMemberOfGroup(string userId, string groupId)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::MakeUserMemberOfGroup: userId={0},groupId={1}", userId, groupId);
            }

            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            while (true)
            {
                try
                {
                    // Both objects are fetched through cl directly. A ticket expiry here goes to
                    // this method's own retry, which repeats the whole sequence, including both
                    // fetches.
                    DalmemexUser user = cl.GetUser(userId);
                    DalmemexGroup group = cl.GetGroup(groupId);

                    // The group is checked before the user. When both are missing, the error names
                    // the group.
                    if (group == null) throw new DalmemexException("No such group object exists", DalmemexAsGlobals.DALMEMEX_NO_SUCH_OBJECT);
                    if (user == null) throw new DalmemexException("No such user object exists", DalmemexAsGlobals.DALMEMEX_NO_SUCH_OBJECT);

                    bool isFound = false;

                    // A group with no attributes at all (null or an empty list) is left alone. No
                    // oTMember is added and UpdateGroup is not called, so the method returns
                    // without error and without adding the member.
                    if (group.Attributes != null && group.Attributes.Count > 0)
                    {
                        // look for OT_MEMBER_NAME
                        foreach (DalmemexAttribute attr in group.Attributes)
                        {
                            if (string.Compare(attr.Id, OT_MEMBER_NAME, true) == 0)
                            {
                                // The user's EntryDN is appended to the fetched object's values
                                // without checking whether it is already there. Only the first
                                // matching attribute is changed.
                                attr.Values.Add(user.EntryDN);
                                isFound = true;
                                break;
                            }
                        }

                        // When the group has no oTMember attribute, a new one holding the single
                        // DN is added. For example, attributes [description] become [description,
                        // oTMember=[userDN]].
                        if (!isFound)
                        {
                            List<object> values = new List<object>();
                            values.Add(user.EntryDN);

                            DalmemexAttribute addAttr = new DalmemexAttribute(OT_MEMBER_NAME, values.ToArray());
                            group.Attributes.Add(addAttr);
                        }

                        // Writes back the group's entire attribute list through the public
                        // UpdateGroup, with the name and description as fetched. UpdateGroup's own
                        // retry runs inside this method's retry.
                        UpdateGroup(groupId, group.Name, group.Description, group.Attributes);
                    }
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::MakeUserMemberOfGroup an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::MakeUserMemberOfGroup an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in MakeUserMemberOfGroup", ex);
                }

                break;
            }
        }

        /// <summary>
        /// Makes one group a member of another with the same read, change and write-back steps as
        /// MakeUserMemberOfGroup. Here the child group's EntryDN goes into the parent group's
        /// oTMember attribute.
        /// </summary>
        public void MakeGroupMemberOfGroup(string childGroupId, string parentGroupId)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::MakeGroupMemberOfGroup: childGroupId={0}, parentGroupId={1}", childGroupId, parentGroupId);
            }

            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            while (true)
            {
                try
                {
                    // Both groups are fetched through cl. An expiry during either fetch sends
                    // control to this method's retry, which repeats both fetches.
                    DalmemexGroup childGroup = cl.GetGroup(childGroupId);
                    DalmemexGroup parentGroup = cl.GetGroup(parentGroupId);

                    // The child is checked before the parent. If both are missing, the error names
                    // the child group.
                    if (childGroup == null) throw new DalmemexException("No such child group object exists", DalmemexAsGlobals.DALMEMEX_NO_SUCH_OBJECT);
                    if (parentGroup == null) throw new DalmemexException("No such parent group object exists", DalmemexAsGlobals.DALMEMEX_NO_SUCH_OBJECT);

                    bool isFound = false;
                    // A parent with no attributes is not updated. The method then returns normally
                    // without adding the child.
                    if (parentGroup.Attributes != null && parentGroup.Attributes.Count > 0)
                    {
                        // look for OT_MEMBER_NAME
                        foreach (DalmemexAttribute attr in parentGroup.Attributes)
                        {
                            if (string.Compare(attr.Id, OT_MEMBER_NAME, true) == 0)
                            {
                                // The child's EntryDN is appended without checking whether it is
                                // already a value. Only the first oTMember-like attribute receives
                                // it.
                                attr.Values.Add(childGroup.EntryDN);
                                isFound = true;
                                break;
                            }
                        }

                        if (!isFound)
                        {
                            List<object> values = new List<object>();
                            values.Add(childGroup.EntryDN);

                            DalmemexAttribute addAttr = new DalmemexAttribute(OT_MEMBER_NAME, values.ToArray());
                            // If the parent has no oTMember attribute, a new one is created
                            // holding only the child's DN.
                            parentGroup.Attributes.Add(addAttr);
                        }

                        // Sends the parent's full attribute list back under parentGroupId. The
                        // name and description are unchanged from the fetch.
                        UpdateGroup(parentGroupId, parentGroup.Name, parentGroup.Description, parentGroup.Attributes);
                    }
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::MakeGroupMemberOfGroup an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::MakeGroupMemberOfGroup an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in MakeGroupMemberOfGroup", ex);
                }

                break;
            }
        }

        /// <summary>
        /// Removes a user from a group by rebuilding the group's attribute list without the user's
        /// DN and writing it back through UpdateGroup. For example, oTMember=[u1,u2] minus u1 is
        /// sent as oTMember=[u2]; oTMember=[u1] minus u1 is left out of the list entirely.
        /// </summary>
        public void RemoveUserMemberFromGroup(string userId, string groupId)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::RemoveUserMemberFromGroup: userId={0}, groupId={1}", userId, groupId);
            }

            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            while (true)
            {
                try
                {
                    // User and group are fetched through cl, so a ticket expiry during either
                    // fetch repeats the whole method once.
                    DalmemexUser user = cl.GetUser(userId);
                    DalmemexGroup group = cl.GetGroup(groupId);

                    // As in MakeUserMemberOfGroup, the group's absence is reported before the
                    // user's.
                    if (group == null) throw new DalmemexException("No such group object exists", DalmemexAsGlobals.DALMEMEX_NO_SUCH_OBJECT);
                    if (user == null) throw new DalmemexException("No such user object exists", DalmemexAsGlobals.DALMEMEX_NO_SUCH_OBJECT);

                    // A group without attributes is not updated, and the method returns without
                    // error.
                    if (group.Attributes != null && group.Attributes.Count > 0)
                    {
                        bool isFound = false;
                        // A new list is built so that an emptied oTMember attribute can be left
                        // out. Every other attribute is carried over as the same object, in its
                        // original order.
                        List<DalmemexAttribute> attributes = new List<DalmemexAttribute>();

                        // look for OT_MEMBER_NAME
                        foreach (DalmemexAttribute attr in group.Attributes)
                        {
                            if (string.Compare(attr.Id, OT_MEMBER_NAME, true) == 0)
                            {
                                // isFound means the attribute had values, not that the DN was
                                // among them. The result of Remove is ignored, so a non-member
                                // still triggers an update with unchanged values.
                                if (attr.Values != null && attr.Values.Count > 0)
                                {
                                    attr.Values.Remove(user.EntryDN);
                                    isFound = true;
                                }
                                // An oTMember attribute whose values are now empty, or were null,
                                // is skipped and not added to the new list. The group is then sent
                                // without that attribute.
                                if (attr.Values == null || attr.Values.Count == 0)
                                {
                                    // the value is all removed so remove the attribute entry
                                    // and do not add into the new attribute list
                                    continue;
                                }
                            }

                            // Every attribute that is not oTMember, and an oTMember attribute that
                            // still has values, is copied into the list that will be sent.
                            attributes.Add(attr);
                        }

                        if (isFound)
                        {
                            // Runs only when an oTMember attribute with values was present. If
                            // oTMember existed with no values, or not at all, the group is not
                            // written back.
                            UpdateGroup(groupId, group.Name, group.Description, attributes);
                        }
                    }
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::RemoveUserMemberFromGroup an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::RemoveUserMemberFromGroup an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in RemoveUserMemberFromGroup", ex);
                }

                break;
            }
        }

        /// <summary>
        /// Removes a member group from a parent group using the same rebuild-and-write-back steps
        /// as RemoveUserMemberFromGroup, with the member group's EntryDN as the value removed.
        /// </summary>
        public void RemoveGroupMemberFromGroup(string memberGroupId, string parentGroupId)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::MakeGroupMemberOfGroup:  memberGroupId={0}, parentGroupId={1}", memberGroupId, parentGroupId);
            }

            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            while (true)
            {
                try
                {
                    // Both groups are read through cl. A ticket expiry here restarts the full
                    // sequence once.
                    DalmemexGroup memberGroup = cl.GetGroup(memberGroupId);
                    DalmemexGroup parentGroup = cl.GetGroup(parentGroupId);

                    // The member group is checked first. If both groups are missing, the member
                    // group is the one reported.
                    if (memberGroup == null) throw new DalmemexException("No such member group object exists", DalmemexAsGlobals.DALMEMEX_NO_SUCH_OBJECT);
                    if (parentGroup == null) throw new DalmemexException("No such parent group object exists", DalmemexAsGlobals.DALMEMEX_NO_SUCH_OBJECT);

                    if (parentGroup.Attributes != null && parentGroup.Attributes.Count > 0)
                    {
                        bool isFound = false;
                        List<DalmemexAttribute> attributes = new List<DalmemexAttribute>();

                        // look for OT_MEMBER_NAME
                        foreach (DalmemexAttribute attr in parentGroup.Attributes)
                        {
                            if (string.Compare(attr.Id, OT_MEMBER_NAME, true) == 0)
                            {
                                if (attr.Values != null && attr.Values.Count > 0)
                                {
                                    // As in RemoveUserMemberFromGroup, the result of Remove is not
                                    // checked, so a non-member still counts as found.
                                    attr.Values.Remove(memberGroup.EntryDN);
                                    isFound = true;
                                }
                                if (attr.Values == null || attr.Values.Count == 0)
                                {
                                    // the value is all removed so remove the attribute entry
                                    // and do not add into the new attribute list
                                    continue;
                                }
                            }

                            attributes.Add(attr);
                        }

                        if (isFound)
                        {
                            // The parent is written back with the rebuilt list, which leaves out
                            // oTMember when its last value was removed.
                            UpdateGroup(parentGroupId, parentGroup.Name, parentGroup.Description, attributes);
                        }
                    }
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::RemoveGroupMemberFromGroup an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::RemoveGroupMemberFromGroup an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in RemoveGroupMemberFromGroup", ex);
                }

                break;
            }
        }

        /// <summary>
        /// Create a resource that is not synchronized with the DALMEMEX
        /// </summary>
        /// <param name="resourceName">what name should this resource be to be known to the DALMEMEX Auth services</param>
        /// <param name="resourceDescription">additional description</param>
        /// <param name="authenticationPrincipalAttribute">An authentication principal is an DALMEMEX User that can use DALMEMEX as an authentication service; the principal is an attribute name within the DALMEMEX User, such as UserName, otuserid</param>
        /// <returns>the server response</returns>
        public string CreateNonSynchronizedResource(string resourceName, string resourceDescription, string authenticationPrincipalAttribute)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::CreateNonSynchronizedResource: resourceName={0} resourceDescription={1} authenticationPrincipalAttribute={2}", resourceName, resourceDescription, authenticationPrincipalAttribute);
            }

            // Same single-refresh retry as CreateUserPartition, around one resource creation.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            string response;
            while (true)
            {
                try
                {
                    // Returns the server's response string as it is. A retry after expiry sends
                    // the creation a second time.
                    response = cl.CreateNonSynchronizedResource(resourceName, resourceDescription, authenticationPrincipalAttribute);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CreateNonSynchronizedResource an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CreateNonSynchronizedResource an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in CreateNonSynchronizedResource", ex);
                }

                break;
            }

            return response;
        }

        /// <summary>
        /// Create an DALMEMEX resource that is synchronized with a synchronization source
        /// </summary>
        /// <param name="resourceName">resource name</param>
        /// <param name="resourceDescription">resource description</param>
        /// <param name="connectorId">Connector ID used to communicate with the synchronization source</param>
        /// <param name="connectorParamInfo">List ofconnector parameters </param>
        /// <param name="userAttributeMappingList">user attribute mapping list</param>
        /// <param name="groupAttributeMappingList">group attribute mapping list</param>
        /// <param name="createPermission">setting the create bits </param>
        /// <param name="modifyPermission">setting the modify bits</param>
        /// <param name="deletePermission">setting the delete bits</param>
        /// <returns>the resource name</returns>
        public string CreateSynchronizedResource(string resourceName, string resourceDescription, string connectorId, List<DalmemexAttribute> connectorParamInfo, List<DalmemexAttributeMapping> userAttributeMappingList, List<DalmemexAttributeMapping> groupAttributeMappingList, bool createPermission, bool modifyPermission, bool deletePermission)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::CreateSynchronizedResource: resourceName={0} resourceDescription={1} connectorId={2}", resourceName, resourceDescription, connectorId);
            }

            // Same single-refresh retry as CreateUserPartition. All nine arguments are resent
            // unchanged on a retry.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            string response;
            while (true)
            {
                try
                {
                    // The connector parameters and both mapping lists go to the server unchanged,
                    // including nulls. The three permission flags are passed separately.
                    response = cl.CreateSynchronizedResource(resourceName, resourceDescription, connectorId, connectorParamInfo, userAttributeMappingList, groupAttributeMappingList, createPermission, modifyPermission, deletePermission);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CreateSynchronizedResource an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CreateSynchronizedResource an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in CreateSynchronizedResource", ex);
                }

                break;
            }

            return response;
        }

        /// <summary>
        /// Get an DALMEMEX resource
        /// </summary>
        /// <param name="resourceName">resource name</param>
        /// <returns>DALMEMEX resource</returns>
        public DalmemexResource GetResource(string resourceName)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetResource: resourceName={0}", resourceName);
            }

            // Same single-refresh retry as CreateUserPartition, around one lookup by resource
            // name.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexResource resource;
            while (true)
            {
                try
                {
                    // Looks the resource up by name through the user/group service.
                    // GetResourceByID instead uses the authentication service and has no retry.
                    resource = cl.GetResource(resourceName);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetResource an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetResource an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in GetResource", ex);
                }

                break;
            }

            return resource;
        }

        /// <summary>
        /// Update DALMEMEX resource parts that are backed by a synchronization source
        /// </summary>
        /// <param name="resourceName">The user-update-editable resource name</param>
        /// <param name="resourceDescription">The user-update-editable resource description</param>
        /// <param name="connectorId">Connector ID used to communicate with the synchronization source</param>
        /// <param name="connectorParamInfo">List of key-value pair provided by the user, which is used to connect</param>
        /// <param name="userAttributeMappingList">user attribute mapping list</param>
        /// <param name="groupAttributeMappingList">group attribute mapping list</param>
        /// <param name="createPermission">setting the create bits </param>
        /// <param name="modifyPermission">setting the modify bits</param>
        /// <param name="deletePermission">setting the delete bits</param>
        /// <returns>the DALMEMEX resource name</returns>
        public string UpdateSynchronizedResource(string resourceName, string resourceDescription, string connectorId, List<DalmemexAttribute> connectorParamInfo, List<DalmemexAttributeMapping> userAttributeMappingList, List<DalmemexAttributeMapping> groupAttributeMappingList, bool createPermission, bool modifyPermission, bool deletePermission)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::UpdateSynchronizedResource: resourceName={0} resourceDescription={1} connectorId={2}", resourceName, resourceDescription, connectorId);
            }

            // Same single-refresh retry as CreateUserPartition, with the same nine arguments as
            // CreateSynchronizedResource.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            string response;
            while (true)
            {
                try
                {
                    // The arguments go to the server unchanged. The error log in the handler below
                    // uses the CreateSynchronizedResource label.
                    response = cl.UpdateSynchronizedResource(resourceName, resourceDescription, connectorId, connectorParamInfo, userAttributeMappingList, groupAttributeMappingList, createPermission, modifyPermission, deletePermission);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CreateSynchronizedResource an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::UpdateSynchronizedResource an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in UpdateSynchronizedResource", ex);
                }

                break;
            }

            return response;
        }

        /// <summary>
        /// Set resource access roles
        /// </summary>
        /// <param name="resourceName">resource name</param>
        /// <param name="dalmemexAccessRoleList">access role list</param>
        /// <returns></returns>
        public int SetResourceAcessRoles(string resourceName, List<DalmemexAccessRole> dalmemexAccessRoleList)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::SetResourceAcessRoles: resourceName={0}", resourceName);
            }

            // Same single-refresh retry as CreateUserPartition. The role list is resent unchanged
            // on a retry.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            int status;
            while (true)
            {
                try
                {
                    // The server's status is returned without interpretation. This method does not
                    // compare it with 0.
                    status = cl.SetResourceAcessRoles(resourceName, dalmemexAccessRoleList);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetResourceAcessRoles an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetResourceAcessRoles an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in SetResourceAcessRoles", ex);
                }

                break;
            }

            return status;
        }

        /// <summary>
        /// Delete resource object whose name is 'resourceName'
        /// </summary>
        /// <param name="resourceName">resource name</param>
        /// <returns>status returned by the server</returns>
        public int DeleteResource(string resourceName)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::DeleteResource: resourceName={0}", resourceName);
            }

            // Same single-refresh retry as CreateUserPartition, around one delete by resource
            // name.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            int status;
            while (true)
            {
                try
                {
                    // A retry after expiry sends the delete again. The status is returned as given
                    // by the server.
                    status = cl.DeleteResource(resourceName);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::DeleteResource an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::DeleteResource an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in DeleteResource", ex);
                }

                break;
            }

            return status;
        }

        /// <summary>
        /// Create access role
        /// </summary>
        /// <param name="accessRoleName">Name of access role</param>
        /// <param name="description">Description associated with access role</param>
        /// <param name="accessRoleMemberParttions">The list of DALMEMEX partitions with permission to use this access role</param>
        /// <param name="accessRoleMemberOrgUnits">The list of DALMEMEX organizational unit with permission to use this access role</param>
        /// <param name="accessRoleMemberGroups">The list of DALMEMEX Groups with permission to use this access role</param>
        /// <param name="accessRoleMemberUsers">The list of DALMEMEX users with permission to use this access role</param>
        /// <param name="accessRoleResourcesList">The list of DALMEMEX resources to which this access role permission is to apply</param>
        /// <returns>0 if sucessful</returns>
        public int CreateAccessRole(string accessRoleName, string description, List<DalmemexAccessRoleMember> accessRoleMemberParttions, List<DalmemexAccessRoleMember> accessRoleMemberOrgUnits, List<DalmemexAccessRoleMember> accessRoleMemberGroups, List<DalmemexAccessRoleMember> accessRoleMemberUsers, List<string> accessRoleResourcesList)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::CreateAccessRole: accessRoleName={0}", accessRoleName);
            }

            // Same single-refresh retry as CreateUserPartition. All four member lists and the
            // resource list are forwarded as given, nulls included.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            int status;
            while (true)
            {
                try
                {
                    // The server's status is returned unchanged. A retry after ticket expiry sends
                    // the creation again.
                    status = cl.CreateAccessRole(accessRoleName, description, accessRoleMemberParttions, accessRoleMemberOrgUnits, accessRoleMemberGroups, accessRoleMemberUsers, accessRoleResourcesList);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CreateAccessRole an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::CreateAccessRole an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in CreateAccessRole", ex);
                }

                break;
            }

            return status;
        }

        /// <summary>
        /// Set Members to Access Role
        /// </summary>
        /// <param name="accessRoleName">Name of access role</param>
        /// <param name="accessRoleMemberParttions">The list of DALMEMEX partitions with permission to use this access role</param>
        /// <param name="accessRoleMemberOrgUnits">The list of DALMEMEX organizational unit with permission to use this access role</param>
        /// <param name="accessRoleMemberGroups">The list of DALMEMEX Groups with permission to use this access role</param>
        /// <param name="accessRoleMemberUsers">The list of DALMEMEX users with permission to use this access role</param>
        /// <returns>0 if sucessful</returns>
        public int SetAccessRoleMembers(string accessRoleName, List<DalmemexAccessRoleMember> accessRoleMemberParttions, List<DalmemexAccessRoleMember> accessRoleMemberOrgUnits, List<DalmemexAccessRoleMember> accessRoleMemberGroups, List<DalmemexAccessRoleMember> accessRoleMemberUsers)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::SetAccessRoleMembers: accessRoleName={0}", accessRoleName);
            }

            // Same single-refresh retry as CreateUserPartition, around one call that sets the
            // role's members.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            int status;
            while (true)
            {
                try
                {
                    // The four member lists go to the server as they are. This method does not
                    // merge them with the role's current members.
                    status = cl.SetAccessRoleMembers(accessRoleName, accessRoleMemberParttions, accessRoleMemberOrgUnits, accessRoleMemberGroups, accessRoleMemberUsers);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetAccessRoleMembers an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetAccessRoleMembers an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in SetAccessRoleMembers", ex);
                }

                break;
            }

            return status;
        }

        /// <summary>
        /// Creates the list of DALMEMEX resources to which access role permission is to apply
        /// </summary>
        /// <param name="accessRoleName">Name of access role</param>
        /// <param name="accessRoleResourcesList">The list of DALMEMEX resources to which this access role permission is to apply</param>
        /// <returns>status returned by the server</returns>
        public int SetAccessRoleResources(string accessRoleName, List<string> accessRoleResourcesList)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::SetAccessRoleResources: accessRoleName={0}", accessRoleName);
            }

            // Same single-refresh retry as CreateUserPartition, around one call that sets the
            // role's resources.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            int status;
            while (true)
            {
                try
                {
                    // The resource list is forwarded as given. On a non-DALMEMEX failure the
                    // wrapping message names SetAccessRoleMembers.
                    status = cl.SetAccessRoleResources(accessRoleName, accessRoleResourcesList);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetAccessRoleResources an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetAccessRoleResources an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in SetAccessRoleMembers", ex);
                }

                break;
            }

            return status;
        }

        /// <summary>
        /// Delete Access Role
        /// </summary>
        /// <param name="accessRoleName">Name of access role</param>
        /// <returns>status returned by the server</returns>
        public int DeleteAccessRole(string accessRoleName)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::DeleteAccessRole: accessRoleName={0}", accessRoleName);
            }

            // Same single-refresh retry as CreateUserPartition, around one delete by role name.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            int status;
            while (true)
            {
                try
                {
                    // A retry sends the delete again. The status comes back uninterpreted.
                    status = cl.DeleteAccessRole(accessRoleName);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::DeleteAccessRole an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::DeleteAccessRole an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in DeleteAccessRole", ex);
                }

                break;
            }

            return status;
        }

        /// <summary>
        /// Get Access Role
        /// </summary>
        /// <param name="accessRoleName">Name of access role</param>
        /// <returns>the access role</returns>
        public DalmemexAccessRole GetAccessRole(string accessRoleName)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetAccessRole: accessRoleName={0}", accessRoleName);
            }

            // Same single-refresh retry as CreateUserPartition, around one lookup by role name.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexAccessRole accRole;
            while (true)
            {
                try
                {
                    // A null result from the server is returned as null. Nothing here treats it as
                    // not-found.
                    accRole = cl.GetAccessRole(accessRoleName);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetAccessRole an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetAccessRole an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in GetAccessRole", ex);
                }

                break;
            }

            return accRole;
        }

        /// <summary>
        /// Get Access Roles that exist in the DALMEMEX
        /// </summary>
        /// <returns> access roles</returns>
        public List<DalmemexAccessRole> GetAccessRoles()
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetAccessRoles");
            }

            // Same single-refresh retry as CreateUserPartition. This call takes no arguments.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            List<DalmemexAccessRole> accRoles;
            while (true)
            {
                try
                {
                    // The list of all roles is returned as received, with no client-side
                    // filtering.
                    accRoles = cl.GetAccessRoles();
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetAccessRoles an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetAccessRoles an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in GetAccessRoles", ex);
                }

                break;
            }

            return accRoles;
        }

        /// <summary>
        /// Get access roles associated with the resource
        /// </summary>
        /// <param name="resourceName">resource name </param>
        /// <returns>list of access roles</returns>
        public List<DalmemexAccessRole> GetGroupOfAccessRoles(string resourceName)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetGroupOfAccessRoles");
            }

            // Same single-refresh retry as CreateUserPartition. The resource name is forwarded
            // unchanged.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            List<DalmemexAccessRole> accRoles;
            while (true)
            {
                try
                {
                    // The roles for the named resource are returned as received. Null stays null.
                    accRoles = cl.GetGroupOfAccessRoles(resourceName);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetGroupOfAccessRoles an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetGroupOfAccessRoles an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in GetGroupOfAccessRoles", ex);
                }

                break;
            }

            return accRoles;
        }


        /// <summary>
        /// Returns a list connection Params that should be submitted when creating or Updating a synchronized resource
        /// </summary>
        /// <param name="connectorId">Connector ID used to communicate with the synchronization source</param>
        /// <returns>Returns a list connection Params that should be submitted when creating or Updating a synchronized resource</returns>
        public DalmemexResource GetConnectionParamInformation(string connectorId)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetConnectionParamInformation");
            }

            // Same single-refresh retry as CreateUserPartition, around one query by connector id.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexResource paramInfo;
            while (true)
            {
                try
                {
                    // The result is returned as a DalmemexResource exactly as the service call
                    // returns it.
                    paramInfo = cl.GetConnectionParamInformation(connectorId);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetConnectionParamInformation an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetConnectionParamInformation an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in GetConnectionParamInformation", ex);
                }

                break;
            }

            return paramInfo;
        }

        /// <summary>
        /// Gets the resource name, Description and its Connector ID to be used to create a synchronized resource
        /// </summary>
        /// <returns> the resource name, Description and its Connector ID to be used to create a synchronized resource</returns>
        public List<DalmemexConnectorInfo> GetConnectorsInfo()
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::GetConnectorsInfo");
            }

            // Same single-refresh retry as CreateUserPartition. No arguments are sent.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            List<DalmemexConnectorInfo> connInfoList;
            while (true)
            {
                try
                {
                    // The connector list is returned as received. Its entries can be used for
                    // connectorId in the synchronized-resource methods.
                    connInfoList = cl.GetConnectorsInfo();
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetConnectorsInfo an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::GetConnectorsInfo an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in GetConnectorsInfo", ex);
                }

                break;
            }

            return connInfoList;
        }

        /// <summary>
        /// Incremental Add of Member(s) to the access role
        /// </summary>
        /// <param name="accessRoleName">Name of access role</param>
        /// <param name="accessRoleMemberParttions">The list of DALMEMEX partitions with permission to use this access role</param>
        /// <param name="accessRoleMemberOrgUnits">The list of DALMEMEX organizational unit with permission to use this access role</param>
        /// <param name="accessRoleMemberGroups">The list of DALMEMEX Groups with permission to use this access role</param>
        /// <param name="accessRoleMemberUsers">The list of DALMEMEX users with permission to use this access role</param>
        /// <returns>0 if sucessful</returns>
        public int AddMembersToAccessRole(string accessRoleName, List<DalmemexAccessRoleMember> accessRoleMemberParttions, List<DalmemexAccessRoleMember> accessRoleMemberOrgUnits, List<DalmemexAccessRoleMember> accessRoleMemberGroups, List<DalmemexAccessRoleMember> accessRoleMemberUsers)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::AddMembersToAccessRole");
            }

            // Same single-refresh retry as CreateUserPartition. The four member lists are
            // forwarded unchanged.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            int status;
            while (true)
            {
                try
                {
                    // Adds members rather than replacing them, unlike SetAccessRoleMembers. A
                    // retry after expiry sends the same lists again.
                    status = cl.AddMembersToAccessRole(accessRoleName, accessRoleMemberParttions, accessRoleMemberOrgUnits, accessRoleMemberGroups, accessRoleMemberUsers);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::AddMembersToAccessRole an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::AddMembersToAccessRole an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in AddMembersToAccessRole", ex);
                }

                break;
            }

            return status;
        }

        /// <summary>
        /// Incremental Remove of Member(s) from the access role
        /// </summary>
        /// <param name="accessRoleName">Name of access role</param>
        /// <param name="accessRoleMemberParttions">The list of DALMEMEX partitions with permission to use this access role</param>
        /// <param name="accessRoleMemberOrgUnits">The list of DALMEMEX organizational unit with permission to use this access role</param>
        /// <param name="accessRoleMemberGroups">The list of DALMEMEX Groups with permission to use this access role</param>
        /// <param name="accessRoleMemberUsers">The list of DALMEMEX users with permission to use this access role</param>
        /// <returns>0 if sucessful</returns>
        public int RemoveMembersFromAccessRole(string accessRoleName, List<DalmemexAccessRoleMember> accessRoleMemberParttions, List<DalmemexAccessRoleMember> accessRoleMemberOrgUnits, List<DalmemexAccessRoleMember> accessRoleMemberGroups, List<DalmemexAccessRoleMember> accessRoleMemberUsers)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::RemoveMembersFromAccessRole");
            }

            // Same single-refresh retry as CreateUserPartition, taking the same four-list shape as
            // AddMembersToAccessRole.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            int status;
            while (true)
            {
                try
                {
                    // The removal lists go to the server unchanged. The status is returned without
                    // interpretation.
                    status = cl.RemoveMembersFromAccessRole(accessRoleName, accessRoleMemberParttions, accessRoleMemberOrgUnits, accessRoleMemberGroups, accessRoleMemberUsers);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::RemoveMembersFromAccessRole an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::RemoveMembersFromAccessRole an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in RemoveMembersFromAccessRole", ex);
                }

                break;
            }

            return status;
        }

        /// <summary>
        /// Adds the list of DALMEMEX resources to which access role permission is to apply
        /// </summary>
        /// <param name="accessRoleName">Name of access roles</param>
        /// <param name="accessRoleResourcesList">The list of DALMEMEX resources to which this access role permission is to apply</param>
        /// <returns>status returned by the server</returns>
        public int AddResourcesToAccessRole(string accessRoleName, List<string> accessRoleResourcesList)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::AddResourcesToAccessRole");
            }

            // Same single-refresh retry as CreateUserPartition, around one call that adds
            // resources to the role.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            int status;
            while (true)
            {
                try
                {
                    // Adds to the role's resources, unlike SetAccessRoleResources. On a retry the
                    // list is sent again.
                    status = cl.AddResourcesToAccessRole(accessRoleName, accessRoleResourcesList);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::AddResourcesToAccessRole an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::AddResourcesToAccessRole an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in AddResourcesToAccessRole", ex);
                }

                break;
            }

            return status;
        }

        /// <summary>
        /// Removes the list of DALMEMEX resources to which access role permission is to apply
        /// </summary>
        /// <param name="accessRoleName">Name of access roles</param>
        /// <param name="accessRoleResourcesList">The list of DALMEMEX resources to which this access role permission is to apply</param>
        /// <returns>status returned by the server</returns>
        public int RemoveResourcesFromAccessRole(string accessRoleName, List<string> accessRoleResourcesList)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::RemoveResourcesFromAccessRole");
            }

            // Same single-refresh retry as CreateUserPartition, around one call that removes
            // resources from the role.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            int status;
            while (true)
            {
                try
                {
                    // The resource list is forwarded unchanged. The server's status is returned as
                    // it is.
                    status = cl.RemoveResourcesFromAccessRole(accessRoleName, accessRoleResourcesList);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::RemoveResourcesFromAccessRole an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::RemoveResourcesFromAccessRole an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in RemoveResourcesFromAccessRole", ex);
                }

                break;
            }

            return status;
        }


        /// <summary>
        /// Add all Members that are in the list of member identifiers to the specifed  group.
        /// </summary>
        /// <param name="groupId">Group ID</param>
        /// <param name="memberList">memberList List of member IDs (DN only, not EntryDN)</param>
        /// <returns>status</returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public int AddMembersToGroup(string groupId, List<string> memberList)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::AddMembersToGroup");
            }

            // Same single-refresh retry as CreateUserPartition. The member list is passed in a
            // single server call.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            int status;
            while (true)
            {
                try
                {
                    // The member ids go to the server unchanged, null included. This method does
                    // not read the group first, unlike MakeUserMemberOfGroup.
                    status = cl.AddMembersToGroup(groupId, memberList);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::AddMembersToGroup an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::AddMembersToGroup an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in AddMembersToGroup", ex);
                }

                break;
            }

            return status;
        }

        /// <summary>
        /// COM client's access API of null safe AddMembersToGroup method
        /// </summary>
        /// <param name="groupId">Group ID</param>
        /// <param name="memberList">memberList List of member IDs (DN only, not EntryDN)</param>
        /// <returns>status</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        public int AddMembersToGroup(string groupId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_BSTR)] string[] memberList)
        {
            // Unlike the attribute overloads, a null COM array stays null here instead of becoming
            // an empty list. ToList copies the ids in order.
            List<string> members = memberList != null ? memberList.ToList() : null;
            return AddMembersToGroup(groupId, members);
        }

        /// <summary>
        /// Remove all Members that are in the list of member identifiers from
        /// the specifed  group.
        /// </summary>
        /// <param name="groupId">Group ID</param>
        /// <param name="memberList">List of member IDs (DN only, not EntryDN)</param>
        /// <returns>status</returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public int RemoveMembersFromGroup(string groupId, List<string> memberList)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::RemoveMembersFromGroup");
            }

            // Same single-refresh retry as CreateUserPartition, around one bulk removal.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            int status;
            while (true)
            {
                try
                {
                    // The whole list is removed in one server call. The group is not read or
                    // rewritten on the client.
                    status = cl.RemoveMembersFromGroup(groupId, memberList);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::RemoveMembersFromGroup an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::RemoveMembersFromGroup an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in RemoveMembersFromGroup", ex);
                }

                break;
            }

            return status;
        }

        /// <summary>
        /// COM client's access API of null safe RemoveMembersFromGroup method
        /// </summary>
        /// <param name="groupId">Group ID</param>
        /// <param name="memberList">memberList List of member IDs (DN only, not EntryDN)</param>
        /// <returns>status</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        public int RemoveMembersFromGroup(string groupId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_BSTR)] string[] memberList)
        {
            // A null COM array is passed on as null. Otherwise the array is copied into a new list
            // in the same order.
            List<string> members = memberList != null ? memberList.ToList() : null;
            return RemoveMembersFromGroup(groupId, members);
        }

        /// <summary>
        /// Change status of a given DALMEMEX resource
        /// </summary>
        /// <param name="resourceName"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public int SetResourceStatus(string resourceName, int status)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::SetResourceStatus");
            }

            // Same single-refresh retry as CreateUserPartition. The status argument and the
            // returned value are separate integers.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            int ret;
            while (true)
            {
                try
                {
                    // The status value is forwarded without any check on its range. The server's
                    // reply is returned in ret.
                    ret = cl.SetResourceStatus(resourceName, status);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetResourceStatus an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetResourceStatus an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in SetResourceStatus", ex);
                }

                break;
            }

            return ret;
        }

        ////////////////////////////
        // Helpers for managing tickets

        /// <summary>
        /// Helper method to retrieve the ticket from the first line of a ticket response
        /// </summary>
        /// <param name="sTicket">the ticket response</param>
        /// <returns>the first line of the response</returns>
        protected string GetTicketFromResponseTicket(string sTicket)
        {
            // no ticket
            if (string.IsNullOrEmpty(sTicket)) return null;
            // look for line break
            int i = sTicket.IndexOf("\r\n");
            // return no ticket if there is no line break
            if (i == -1) return null;
            // return the ticket
            return sTicket.Substring(0, i);
        }

        /// <summary>
        /// Helper method to build an DALMEMEX authorization object that supports kerberos token login
        /// </summary>
        /// <param name="sTicket">dalmemex authentication ticket</param>
        /// <param name="sUserId">dalmemex user id object key  </param>
        /// <param name="sToken">dalmemex authentication token</param>
        /// <returns>dalmemex authorization pair object </returns>
        protected string[] BuildInternalAuthenticationArrayFromToken(string sTicket, string sUserId, string sToken)
        {
            // no ticket
            if (string.IsNullOrEmpty(sTicket)) return null;
            // look for separator
            int i = sTicket.IndexOf(DalmemexAsGlobals.OTDSAS_SEPARATOR);
            // return user id and ticket as given if there is no separator
            if (i == -1)
            {
                // Without a separator the result is [sUserId, whole ticket, sToken]. A null or
                // empty ticket returns null before this point.
                string[] authArray = new string[3];
                authArray[0] = sUserId;
                authArray[1] = sTicket;
                authArray[2] = sToken;
                return authArray;
            }

            // split the ticket at the separator
            string[] authArray2 = new string[3];
            // With the separator at index i, element 0 is the first i characters of the ticket and
            // element 1 begins one character after i. For example, with the separator at index 4
            // in a 10-character ticket, element 0 holds characters 0–3 and element 1 holds
            // characters 5–9. sUserId is ignored in this case.
            authArray2[0] = sTicket.Substring(0, i);
            authArray2[1] = sTicket.Substring(i + 1);
            authArray2[2] = sToken;
            return authArray2;
        }

        /// <summary>
        /// Helper method to convert COM object into C# acceptable object
        /// </summary>
        /// <param name="attributes">array of COM custom attribute objects</param>
        /// <returns>array of C# custom attribute objects</returns>
        private List<DalmemexCustomAttribute> ObjectArrayToCustomAttributesList(object[] attributes)
        {
            // A null array yields an empty list. The list-based custom attribute methods reject an
            // empty list with DALMEMEX_INVALID_PARAMETER, so a null array from COM ends in that
            // error.
            List<DalmemexCustomAttribute> attrList = new List<DalmemexCustomAttribute>();
            if (attributes != null)
            {
                object o;
                IDalmemexCustomAttribute attribute;

                foreach (object a in attributes)
                {
                    o = a;
                    // Elements must implement IDalmemexCustomAttribute; any other object becomes null
                    // and throws NullReferenceException.
                    attribute = o as IDalmemexCustomAttribute;
                    // Each element is copied into a new DalmemexCustomAttribute with its Name,
                    // Type and Value. The input order is kept.
                    attrList.Add(new DalmemexCustomAttribute(attribute.Name, attribute.Type, attribute.Value));
                }
            }

            return attrList;
        }
        ////////////////////////////

        /// <summary>
        /// Add custom attributes to an existing user
        /// </summary>
        /// <param name="dalmemexUserId">dalmemex user id</param>
        /// <param name="customAttributeList">custom attribute</param>
        /// <returns>update user object</returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public DalmemexUser SetCustomAttributesForUser(string dalmemexUserId, List<DalmemexCustomAttribute> customAttributeList)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::SetCustomAttributesForUser");
            }

            // Both parameter checks run before UserGroupWebService is read. An invalid call
            // therefore fails without any network traffic or initialization.
            if (string.IsNullOrEmpty(dalmemexUserId))
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("Invalid parameter - dalmemexUserId");
                }
                throw new DalmemexException("Invalid parameter - dalmemexUserId", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }

            // An empty list is rejected in the same way as null, so every accepted call carries at
            // least one attribute.
            if (customAttributeList == null || customAttributeList.Count == 0)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("Invalid parameter - customAttributeList");
                }
                throw new DalmemexException("Invalid parameter  - customAttributeList", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }


            bool retried = false;

            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexUser dalmemexUser;
            while (true)
            {
                try
                {
                    // The validated id and list go to the server unchanged. The updated user is
                    // returned as received.
                    dalmemexUser = cl.SetCustomAttributesForUser(dalmemexUserId, customAttributeList);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetCustomAttributesForUser an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetCustomAttributesForUser an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in SetCustomAttributesForUser", ex);
                }

                break;
            }

            return dalmemexUser;
        }

        /// <summary>
        /// COM client's access API of SetCustomAttributesForUser method
        /// </summary>
        /// <param name="dalmemexUserId">dalmemex user id</param>
        /// <param name="attributes">custom attributes</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DalmemexUser SetCustomAttributesForUser(string dalmemexUserId,[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_UNKNOWN)] object[] attributes)
        {
            // A null or empty COM array reaches the list method as an empty list and is rejected
            // there with DALMEMEX_INVALID_PARAMETER.
            return SetCustomAttributesForUser(dalmemexUserId, ObjectArrayToCustomAttributesList(attributes));
        }


        /// <summary>
        /// Delete custom attributes to an existing user
        /// </summary>
        /// <param name="dalmemexUserId">dalmemex user id</param>
        /// <param name="customAttributeList">custom attribute</param>
        /// <returns>update user object</returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public DalmemexUser DeleteCustomAttributesForUser(string dalmemexUserId, List<DalmemexCustomAttribute> customAttributeList)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::DeleteCustomAttributesForUser");
            }

            // The same checks as SetCustomAttributesForUser, done before any service access, so a
            // bad call never starts initialization.
            if (string.IsNullOrEmpty(dalmemexUserId))
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("Invalid parameter - dalmemexUserId");
                }
                throw new DalmemexException("Invalid parameter - dalmemexUserId", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }

            if (customAttributeList == null || customAttributeList.Count == 0)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("Invalid parameter - customAttributeList");
                }
                throw new DalmemexException("Invalid parameter  - customAttributeList", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }


            bool retried = false;
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexUser dalmemexUser;
            while (true)
            {
                try
                {
                    // The listed custom attributes are sent for deletion. The server's version of
                    // the user is returned.
                    dalmemexUser = cl.DeleteCustomAttributesForUser(dalmemexUserId, customAttributeList);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::DeleteCustomAttributesForUser an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::DeleteCustomAttributesForUser an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in DeleteCustomAttributesForUser", ex);
                }

                break;
            }

            return dalmemexUser;
        }

        /// <summary>
        /// COM overload of DeleteCustomAttributesForUser. The array goes through
        /// ObjectArrayToCustomAttributesList, so a null or empty array ends in
        /// DALMEMEX_INVALID_PARAMETER.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DalmemexUser DeleteCustomAttributesForUser(string dalmemexUserId,[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_UNKNOWN)] object[] attributes)
        {
            return DeleteCustomAttributesForUser(dalmemexUserId, ObjectArrayToCustomAttributesList(attributes));
        }

        /// <summary>
        /// Add custom attributes to an existing group
        /// </summary>
        /// <param name="dalmemexGroupId">dalmemex group id</param>
        /// <param name="customAttributeList">custom attribute</param>
        /// <returns>update DalmemexGroup object</returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public DalmemexGroup SetCustomAttributesForGroup(string dalmemexGroupId, List<DalmemexCustomAttribute> customAttributeList)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::SetCustomAttributesForGroup");
            }

            // The id and list are checked before the service is touched. Empty and null values are
            // rejected alike.
            if (string.IsNullOrEmpty(dalmemexGroupId))
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("Invalid parameter - dalmemexGroupId");
                }
                throw new DalmemexException("Invalid parameter - dalmemexGroupId", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }

            if (customAttributeList == null || customAttributeList.Count == 0)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("Invalid parameter - customAttributeList");
                }
                throw new DalmemexException("Invalid parameter  - customAttributeList", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }


            bool retried = false;
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexGroup dalmemexGroup;
            while (true)
            {
                try
                {
                    // The group is updated with the given custom attributes. On a DALMEMEX error
                    // the log line uses the SetCustomAttributesForUser label.
                    dalmemexGroup = cl.SetCustomAttributesForGroup(dalmemexGroupId, customAttributeList);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetCustomAttributesForUser an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::SetCustomAttributesForGroup an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in SetCustomAttributesForGroup", ex);
                }

                break;
            }

            return dalmemexGroup;
        }

        /// <summary>
        /// COM overload of SetCustomAttributesForGroup. A null array becomes an empty list and is
        /// rejected by the checks of the list method.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DalmemexGroup SetCustomAttributesForGroup(string dalmemexGroupId,[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_UNKNOWN)] object[] attributes)
        {
            return SetCustomAttributesForGroup(dalmemexGroupId, ObjectArrayToCustomAttributesList(attributes));
        }

        /// <summary>
        /// Delete custom attributes to an existing group
        /// </summary>
        /// <param name="dalmemexGroupId">dalmemex group id</param>
        /// <param name="customAttributeList">custom attribute</param>
        /// <returns>update DalmemexGroup object</returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public DalmemexGroup DeleteCustomAttributesForGroup(string dalmemexGroupId, List<DalmemexCustomAttribute> customAttributeList)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::DeleteCustomAttributesForGroup");
            }

            // Same up-front checks as the other custom attribute methods. No service access
            // happens on invalid input.
            if (string.IsNullOrEmpty(dalmemexGroupId))
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("Invalid parameter - dalmemexGroupId");
                }
                throw new DalmemexException("Invalid parameter - dalmemexGroupId", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }

            if (customAttributeList == null || customAttributeList.Count == 0)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("Invalid parameter - customAttributeList");
                }
                throw new DalmemexException("Invalid parameter  - customAttributeList", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }

            bool retried = false;
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexGroup dalmemexGroup;
            while (true)
            {
                try
                {
                    // The listed custom attributes are sent for removal from the group. The
                    // updated group is returned as received.
                    dalmemexGroup = cl.DeleteCustomAttributesForGroup(dalmemexGroupId, customAttributeList);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::DeleteCustomAttributesForGroup an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::DeleteCustomAttributesForGroup an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in DeleteCustomAttributesForGroup", ex);
                }

                break;
            }

            return dalmemexGroup;
        }

        /// <summary>
        /// COM overload of DeleteCustomAttributesForGroup. The array conversion and empty-list
        /// rejection are the same as for the other custom attribute overloads.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DalmemexGroup DeleteCustomAttributesForGroup(string dalmemexGroupId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_UNKNOWN)] object[] attributes)
        {
            return DeleteCustomAttributesForGroup(dalmemexGroupId, ObjectArrayToCustomAttributesList(attributes));
        }

        /// <summary>
        /// Helper method to build filter
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="name">name</param>
        /// <param name="value">value</param>
        /// <returns>the filter</returns>
        private string BuildCustomAttributeFilter(string type, string name, string value)
        {
            // if stars, then it's * - all pass-through
            if (string.IsNullOrEmpty(type))
            {
                type = "*";
            }

            if (string.IsNullOrEmpty(name))
            {
                name = "*";
            }

            if (string.IsNullOrEmpty(value))
            {
                value = "*";
            }

            // Each missing part becomes '*'. For example, type "string", name "color" and a null
            // value give (oTCustom=string<->color<->*), and three empty parts give
            // (oTCustom=*<->*<->*).
            return string.Format("(" + OT_CUSTOM_NAME + "={0}<->{1}<->{2})", type, name, value);
        }

        /// <summary>
        /// Retrieves Users by custom attribute
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="countLimit">0 means retrieving without limit</param>
        /// <returns>user list</returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public List<DalmemexUser> ListAllUsersByCustomAttribute(string type, string name, string value, int countLimit)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::ListAllUsersByCustomAttribute: type={0} name={1} value={2}", type, name, value);
            }

            // Same single-refresh retry as CreateUserPartition. The service is checked before the
            // filter is built.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            // The filter is built once, before the loop, and reused unchanged if the call is
            // retried after a ticket refresh.
            string filter = BuildCustomAttributeFilter(type, name, value);

            List<DalmemexUser> users;
            while (true)
            {
                users = null;
                try
                {
                    // The same service call as GetAllUsers, but with the generated custom
                    // attribute filter. countLimit is forwarded unchanged.
                    users = cl.ListAllUsers(filter, countLimit);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::ListAllUsersByCustomAttribute an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::ListAllUsersByCustomAttribute an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in ListAllUsersByCustomAttribute", ex);
                }

                break;
            }

            return users;
        }

        // COM access method accepting a simple array
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        [EditorBrowsable(EditorBrowsableState.Never)]  // hide from VB intellicode typing
        public DalmemexUser[] ListAllUsersByCustomAttributeArray(string type, string name, string value, int countLimit)
        {
            List<DalmemexUser> users = ListAllUsersByCustomAttribute(type, name, value, countLimit);
            // The list is converted to an array: null stays null and an empty list becomes an
            // empty array.
            return users != null ? users.ToArray() : null;
        }

        /// <summary>
        /// Retrieves Groups by custom attribute
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="countLimit">0 means retrieving without limit</param>
        /// <returns>group list</returns>
        [System.Runtime.InteropServices.ComVisible(false)]  // hide from COM
        public List<DalmemexGroup> ListAllGroupsByCustomAttribute(string type, string name, string value, int countLimit)
        {
            bool retried = false;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexClientBase::ListAllGroupsByCustomAttribute: type={0} name={1} value={2}", type, name, value);
            }

            // Same single-refresh retry as CreateUserPartition, with the same filter handling as
            // ListAllUsersByCustomAttribute.
            IDalmemexUserGroupV2 cl = UserGroupWebService as IDalmemexUserGroupV2;

            if (cl == null)
            {
                throw new DalmemexException("User/Group ver 2 web service is not initialized", DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            // The filter is built once from the three parts and sent again unchanged on a retry.
            string filter = BuildCustomAttributeFilter(type, name, value);

            List<DalmemexGroup> groups;
            while (true)
            {
                groups = null;
                try
                {
                    // The same service call as GetAllGroups, but with the generated filter.
                    // countLimit goes to the server as given.
                    groups = cl.ListAllGroups(filter, countLimit);
                }
                catch (DalmemexException ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::ListAllGroupsByCustomAttribute an exception occurred {0}", ex);
                    }
                    if (ex.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED && !retried)
                    {
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        retried = true;
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("DalmemexClientBase::ListAllGroupsByCustomAttribute an exception occurred {0}", ex);
                    }
                    throw new DalmemexException("Exception caught in ListAllGroupsByCustomAttribute", ex);
                }

                break;
            }

            return groups;
        }

        // COM access method accepting a simple array
        [System.Runtime.InteropServices.ComVisible(true)]  // expose to COM
        [EditorBrowsable(EditorBrowsableState.Never)]  // hide from VB intellicode typing
        public DalmemexGroup[] ListAllGroupsByCustomAttributeArray(string type, string name, string value, int countLimit)
        {
            List<DalmemexGroup> groups = ListAllGroupsByCustomAttribute(type, name, value, countLimit);
            // The list is converted to an array: null stays null and an empty list becomes an
            // empty array.
            return groups != null ? groups.ToArray() : null;
        }
    }
}
