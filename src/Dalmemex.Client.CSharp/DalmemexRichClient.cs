/*
 * Keeps one signed-in session per client object and uses the authentication service from the base
 * class to open it and to get tickets for resources. Password, current-Windows-user and
 * token-exchange logins each call that service and store the user id and session ticket it
 * returns. The ticket-request methods then need that stored session and send its ticket to the
 * service to get a ticket for a resource, either for the signed-in user or for a named resource
 * user. Most calls need the service to implement IDalmemexAuthenticationV2. Failed checks throw
 * DalmemexException carrying a code from DalmemexAsGlobals.
 */
using System;
using System.Collections.Generic; // Dictionary
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using log4net;

namespace Dalmemex.Client.CSharp
{
    public class DalmemexRichClient : DalmemexClientBase 
    {
        /// <summary>
        /// Backing fields for the public properties below, whose setters are private, so only the
        /// login, token and logout methods of this class change the session.
        /// </summary>
        private String mUserId;
        private String mSsoTicket;
        public String UserId{get{return mUserId;} private set { mUserId = value; }}
        public String SsoTicket { get{return mSsoTicket;} private set { mSsoTicket = value; } }
        /// <summary>
        /// One logger is shared by all instances and named after this class. Every log call below
        /// checks IsDebugEnabled or IsErrorEnabled first, so no format arguments are built when
        /// that level is off.
        /// </summary>
        public static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType); 







        /// <summary>
        /// This constructor does not set UserId or SsoTicket, so both stay null until a login or
        /// Logout runs. The IsNullOrEmpty checks elsewhere treat null the same as empty.
        /// </summary>
        public DalmemexRichClient():base()
        {
            if( logger.IsDebugEnabled ) logger.DebugFormat("DalmemexRichClient constructed");
        }

        /// <summary>
        /// Starts with an empty session, so the properties read as empty strings rather than null
        /// before any login.
        /// </summary>
        public DalmemexRichClient(String dalmemexLocation) : base(dalmemexLocation)
		{
			UserId = String.Empty;
			SsoTicket = String.Empty;
			if( logger.IsDebugEnabled ) logger.DebugFormat("DalmemexRichClient constructed: dalmemexLocation={0}",dalmemexLocation);
		}



        /// <summary>
        /// Like the parameterless constructor, this leaves UserId and SsoTicket null until a login
        /// or Logout.
        /// </summary>
        public DalmemexRichClient(String dalmemexLocation,String adminUserName,String adminPassword) : base(dalmemexLocation, adminUserName, adminPassword)
        {
            if ( logger.IsDebugEnabled ) logger.DebugFormat("DalmemexRichClient constructed: dalmemexLocation={0} adminUserName={1}", dalmemexLocation,adminUserName);
        }



        /// <summary>
        /// Validates the arguments, clears the current session, authenticates through the V2
        /// service and stores the result. The two-argument overload calls this with a null
        /// resourceid, which is passed on to the service unchanged.
        /// </summary>
        public Boolean LoginWithPassword(string username, string password, string resourceid)
        {
            if( logger.IsDebugEnabled )
            {
                logger.DebugFormat("DalmemexRichClient::LoginWithPassword: username={0} resourceid={1}",username,resourceid);
            }

            // These checks run before Logout, so a rejected call keeps the existing session. Empty
            // strings are not rejected here; only null is.
            if ((username == null) || (password == null))
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::LoginWithPassword: invalid parameters");

                throw new DalmemexException("Username or password is null",
                                            DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }

			// Clearing first means that if the service check or the service call throws, the
			// client is left logged out instead of keeping the old session.
			Logout();

			// The "as" cast gives null both when no service is set and when the service only
			// implements the older interface, and both cases are reported as not initialized.
			IDalmemexAuthenticationV2 authenticationService = AuthenticationWebService as IDalmemexAuthenticationV2;

			if (authenticationService == null)
			{
				if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::LoginWithPassword: authentication service is not initialized");

				throw new DalmemexException("Authentication service is not initialized",
											DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
			}

            DalmemexResponseAuthenticate response = authenticationService.AuthenticateWithPassword(username, password, resourceid);
			
            // The base-class helper turns the raw ticket, user id and token into an array. This
            // code relies on entry 0 being the user id and entry 1 the session ticket.
            String[] userInformation = BuildInternalAuthenticationArrayFromToken(response.Ticket, response.UserId, response.Token);
            UserId = userInformation[0];
			SsoTicket = userInformation[1];

            // Success needs both values. For example, a non-empty user id with an empty ticket
            // returns false, and the properties still hold those partial values.
            return ((!String.IsNullOrEmpty(UserId)) && (!String.IsNullOrEmpty(SsoTicket)));
        }






        /// <summary>
        /// Same steps as the overload above, but status is passed by reference to the service so it
        /// can hand a status back to the caller. This method does not read status itself.
        /// </summary>
        public Boolean LoginWithPassword(string username, string password, string resourceid, ref StatusReturned status)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexRichClient::LoginWithPassword: username={0} resourceid={1}", username, resourceid);
            }

            if ((username == null) || (password == null))
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::LoginWithPassword: invalid parameters");

                throw new DalmemexException("Username or password is null",
                                            DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }

            Logout();

            IDalmemexAuthenticationV2 authenticationService = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (authenticationService == null)
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::LoginWithPassword: authentication service is not initialized");

                throw new DalmemexException("Authentication service is not initialized",
                                            DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }
            DalmemexResponseAuthenticate response = null;
            response = authenticationService.AuthenticateWithPassword(username, password, resourceid, ref status);
            
            String[] userInformation = BuildInternalAuthenticationArrayFromToken(response.Ticket, response.UserId, response.Token);
            UserId = userInformation[0];
            SsoTicket = userInformation[1];

            return ((!String.IsNullOrEmpty(UserId)) && (!String.IsNullOrEmpty(SsoTicket)));
        }



        /// <summary>
        /// Password login with no resource id, forwarded to the three-argument overload.
        /// </summary>
        public Boolean LoginWithPassword(string username, string password)
        {
            return LoginWithPassword(username, password, null);
        }



        /// <summary>
        /// Logs in as the current Windows user. It needs only the base IDalmemexAuthentication
        /// interface, but also needs an SPN when the provider is Negotiate, and token login must be
        /// enabled.
        /// </summary>
        public Boolean LoginCurrentUser()
        {
            if( logger.IsDebugEnabled )
            {
                logger.DebugFormat("DalmemexRichClient::LoginCurrentUser");
            }

            // As with password login, the old session is cleared before any check, so every
            // failure below leaves the client logged out.
            Logout();

            // Only the base interface is needed here, so this works even when the service does not
            // implement IDalmemexAuthenticationV2.
            IDalmemexAuthentication dalmemexAuthenticationWebService = AuthenticationWebService;

            if (dalmemexAuthenticationWebService == null)
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::LoginWithPassword: authentication service is not initialized");

                throw new DalmemexException("Authentication service is not initialized",
                                            DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            // The SPN is required only for the Negotiate provider, compared case-insensitively.
            // For example, "negotiate" with no SPN throws here, while "NTLM" with no SPN goes on
            // to the next check.
            if (SPN == null &&
                (String.Compare(NTAuthenticationProvider, "Negotiate", true)) == 0)
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::LoginWithPassword: service principal name not defined");

                throw new DalmemexException("Service principal name not defined",
                                            DalmemexAsGlobals.DALMEMEX_SPN_NOT_DEFINED);
            }

            // This runs after the SPN check, so a missing SPN under Negotiate is reported even
            // when token login is also disabled.
            if (!TokenLoginEnabled)
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::LoginWithPassword: integrated Windows authentication is disabled");

                throw new DalmemexException("Integrated Windows authentication is disabled",
                                            DalmemexAsGlobals.DALMEMEX_TOKEN_LOGIN_NOT_SUPPORTED);
            }
            // Unlike password login, the user id and ticket are taken straight from the response
            // without going through BuildInternalAuthenticationArrayFromToken.
            DalmemexResponseAuthenticate response = dalmemexAuthenticationWebService.AuthenticateCurrentUser(NTAuthenticationProvider, SPN);
            UserId = response.UserId;
            SsoTicket = response.Ticket;

            return ((!String.IsNullOrEmpty(UserId)) && (!String.IsNullOrEmpty(SsoTicket)));
        }



        /// <summary>
        /// Only resets the local properties to empty strings. No service call is made here.
        /// </summary>
        public void Logout()
        {
            if(logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexRichClient::Logout");
            }

            UserId = String.Empty;
            SsoTicket = String.Empty;
        }



        /// <summary>
        /// Gets a ticket for resourceId using the stored session ticket. If initialdata is null, a
        /// new dictionary is created, and the caller's dictionary always gains an ISSUE_FULL_TICKET
        /// entry that is still there after the call.
        /// </summary>
        public String RequestTicketForResource(string resourceId, ref DalmemexAuthenticator authenticator, ref Dictionary<string, string> initialdata)
        {
            if( logger.IsDebugEnabled )
            {
                logger.DebugFormat("DalmemexRichClient::RequestTicketForResource: resourceId={0}",resourceId);
            }

            // Here a session counts as present when UserId is non-empty.
            if (String.IsNullOrEmpty(this.UserId))
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::RequestTicketForResource: invalid user id");
                throw new DalmemexException("RequestTicketForResource: no user logged in.", DalmemexAsGlobals.DALMEMEX_TOKEN_NOT_LOGIN);
            }

            // Whitespace-only ids such as "   " are rejected along with null and "".
            if ((resourceId == null) || (resourceId.Trim().Length == 0))
			{
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::RequestTicketForResource: invalid resource id");
                throw new DalmemexException("RequestTicketForResource: resourceId is empty.", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
			}

            IDalmemexAuthenticationV2 authenticationService = AuthenticationWebService as IDalmemexAuthenticationV2;

			if (authenticationService == null)
			{
				if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::RequestTicketForResource: authentication service is not initialized");

				throw new DalmemexException("Authentication service is not initialized",
											DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
			}
			
            DalmemexResponseAuthenticate response = null;

			// Because the parameter is passed by reference, the caller's null variable now points
			// to this new dictionary.
			if (initialdata == null)
                initialdata = new Dictionary<string, string>();

            // The indexer overwrites any existing ISSUE_FULL_TICKET value, where Add would throw
            // on the duplicate key. The entry is sent along with any data the caller put in.
            initialdata["ISSUE_FULL_TICKET"] = "";

            response = authenticationService.RequestTicketForResourceWithClientData(this.SsoTicket, null, resourceId, initialdata);


			// An empty ticket from the service is turned into an exception, so callers never get
			// an empty string back.
			if (String.IsNullOrEmpty(response.Ticket))
			{
				if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::RequestTicketForResource: RequestTicketForResource web service call returned empty ticket");
				
                throw new DalmemexException("RequestTicketForResource: empty ticket returned",
															DalmemexAsGlobals.DALMEMEX_SESSION_PARAMS);
			}

			// The base-class helper extracts the ticket string that is returned from the raw
			// response ticket.
			return GetTicketFromResponseTicket(response.Ticket);
        }



        /// <summary>
        /// Overload for callers with no client data; the dictionary created inside is not handed
        /// back.
        /// </summary>
        public String RequestTicketForResource(string resourceId, ref DalmemexAuthenticator authenticator)
        {
            Dictionary<string, string> initialdata = null;

            return RequestTicketForResource(resourceId, ref authenticator, ref initialdata);
        }


        /// <summary>
        /// Simplest overload: neither an authenticator nor client data is passed in or returned.
        /// </summary>
        public String RequestTicketForResource(string resourceId)
        {
            DalmemexAuthenticator authenticate = null;
            Dictionary<string, string> initialdata = null;

            return RequestTicketForResource(resourceId, ref authenticate, ref initialdata);
        }



        /// <summary>
        /// Asks the V2 service to change a user's password. It needs no logged-in session and does
        /// not change UserId or SsoTicket.
        /// </summary>
        public void ResetPassword(string username, string newpassword, string oldpassword)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexRichClient::ResetPassword: username={0}", username);
            }

            // Only null is rejected; empty passwords are passed to the service as they are.
            if ((username == null) || (oldpassword == null) || (newpassword == null))
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::ResetPassword: invalid parameters");

                throw new DalmemexException("username/old password/new password should not be null",
                                            DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }

            IDalmemexAuthenticationV2 authenticationService = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (authenticationService == null)
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::ResetPassword: authentication service is not initialized");

                throw new DalmemexException("authentication service ver 2 is not initialized",
                                            DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            authenticationService.ResetPassword(username, newpassword, oldpassword);
        }


        /// <summary>
        /// Works like RequestTicketForResource but asks for a ticket for the named
        /// resourceUsername. It also mutates initialdata the same way.
        /// </summary>
        public String RequestTicketForUser(string resourceUsername, string resourceId, ref DalmemexAuthenticator authenticator, ref Dictionary<string, string> initialdata)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexRichClient::RequestTicketForUser: resourceId={0}", resourceId);
            }
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexRichClient::RequestTicketForUser: resourceUsername={0}", resourceUsername);
            }

            // Unlike the resource-only request, this check needs both UserId and SsoTicket to be
            // non-empty.
            if (String.IsNullOrEmpty(this.UserId) || String.IsNullOrEmpty(this.SsoTicket))
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::RequestTicketForUser: invalid user id");
                throw new DalmemexException("RequestTicketForUser: no user logged in.", DalmemexAsGlobals.DALMEMEX_TOKEN_NOT_LOGIN);
            }

            if ((resourceId == null) || (resourceId.Trim().Length == 0))
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::RequestTicketForUser: invalid resource id");
                throw new DalmemexException("RequestTicketForUser: resourceId is empty.", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }
            
            // Same whitespace rule as resourceId: " " counts as empty.
            if ((resourceUsername == null) || (resourceUsername.Trim().Length == 0))
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::RequestTicketForUser: invalid user name");
                throw new DalmemexException("RequestTicketForUser: resourceUsername is empty.", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }
            
            IDalmemexAuthenticationV2 authenticationService = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (authenticationService == null)
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::RequestTicketForUser: authentication service is not initialized");

                throw new DalmemexException("Authentication service is not initialized",
                                            DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }
           
            DalmemexResponseAuthenticate response = null;

            if (initialdata == null)
                initialdata = new Dictionary<string, string>();

            initialdata["ISSUE_FULL_TICKET"] = "";

            // The argument order differs from the resource-only call: user name, resource id, then
            // the session ticket.
            response = authenticationService.RequestTicketForUserWithClientData(resourceUsername, resourceId, this.SsoTicket, null, initialdata);



            if (String.IsNullOrEmpty(response.Ticket))
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::RequestTicketForUser: RequestTicketForUser web service call returned empty ticket");

                throw new DalmemexException("RequestTicketForUser: empty ticket returned",
                                                            DalmemexAsGlobals.DALMEMEX_SESSION_PARAMS);
            }

            return GetTicketFromResponseTicket(response.Ticket);
        }


        /// <summary>
        /// Runs one step of a token exchange. It does not clear the current session first, and it
        /// returns the service response to the caller.
        /// </summary>
        public DalmemexResponseAuthenticate AuthenticateToken(byte[] tokenBinary, byte[] continuationContext)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexRichClient::AuthenticateToken");
            }
            if (logger.IsDebugEnabled)
            {
                // Only the lengths of the byte arrays are logged, not their contents.
                logger.DebugFormat("DalmemexRichClient::tokenBinary={0}", tokenBinary == null ? "null" : tokenBinary.Length + " bytes");
            }
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexRichClient::continuationContext={0}", continuationContext == null ? "null" : continuationContext.Length + " bytes");
            }

            IDalmemexAuthenticationV2 authenticationService = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (authenticationService == null)
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::AuthenticateToken: authentication service is not initialized");

                throw new DalmemexException("Authentication service is not initialized",
                                                DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexResponseAuthenticate response = null;

            response = authenticationService.AuthenticateToken(tokenBinary, continuationContext);

            // A ticket in the response ends the exchange and becomes the new session.
            if ( ! String.IsNullOrEmpty( response.Ticket ) )
            {
                SsoTicket = response.Ticket;
                UserId = response.UserId;
            }
            else if (response.Continuation == false)
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("DalmemexRichClient::AuthenticateToken: No ticket is returned");

                throw new DalmemexException("AuthenticateToken: No ticket is returned",
                                                DalmemexAsGlobals.DALMEMEX_EMPTY_TICKET);
            }
            // When the ticket is empty and Continuation is true, the response is returned without
            // changing the session, so the caller can read it and send the next step.
            return response;
        }
    }
}
