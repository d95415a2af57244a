using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using log4net;
using log4net.Config;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// Represents an DALMEMEX resource client. It provides authentication service and ticket
    /// validation to resources in DALMEMEX model.
    /// </summary>
    public class DalmemexResourceClient : DalmemexClientBase, IDisposable
    {

        /// <summary>
        /// Represents the logger of this class
        /// </summary>
        public static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Instantiates an DALMEMEX resource client instance.
        /// </summary>
        /// <param name="dalmemexLocation">Specifies the URL to the DALMEMEX application.
        ///  You can get this information from the administrator.
        /// It can be null if this client is used offline mode.
	    /// The format is http://host:port/otdsws</param>
        /// <param name="resourceId">Specifies the resource ID which can ben obtained
        /// from the DALMEMEX administrator. It is used during activation with the server.
        /// it cannot be null.</param>
        /// <param name="secret">
        /// Specifies the secret key of the resource, which is uses during activation.</param>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown
        ///  when one or more input parameter are null.</exception>
        public DalmemexResourceClient(string dalmemexLocation, string resourceId, byte[] secret)
            : base(dalmemexLocation)
        {
            // Rules: resourceId and dalmemexLocation must both be non-empty. resourceId is checked
            // first, so when both are missing the resourceId error is reported. The secret is
            // stored without any check and may be null. The base constructor has already run with
            // dalmemexLocation before these checks.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexResourceClient::DalmemexResourceClient: dalmemexLocation={0}, resourceId={1}",
                    dalmemexLocation, resourceId);
            }

            if (String.IsNullOrEmpty(resourceId))
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::DalmemexResourceClient: invalid parameters: resourceId={0}",resourceId);

                throw new DalmemexException("DalmemexResourceClient::DalmemexResourceClient: resource id is null.",
                    DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }
            if (String.IsNullOrEmpty(dalmemexLocation))
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::DalmemexResourceClient: invalid parameters: dalmemexLocation={0}", dalmemexLocation); 

                throw new DalmemexException("DalmemexResourceClient::DalmemexResourceClient: dalmemexLocation is null.",
                    DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }

            Secret = secret;
            ResourceId = resourceId;
            if (logger.IsDebugEnabled)
                logger.DebugFormat("DalmemexResourceClient constructed: resourceid={0}", resourceId);
        }

        /// <summary>
        /// Implements IDisposable.Dispose and provides the means for explicitly releasing resources.
        /// </summary>
        public void Dispose()
        {
            // Dispose and the finalizer both end in Close, which only sets IsClosed and logs. The
            // disposing flag is not consulted, so explicit and finalizer disposal do the same
            // thing. SuppressFinalize after an explicit Dispose stops Close from running a second
            // time from the finalizer.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            Close();
        }

        ~DalmemexResourceClient()
        {
            Dispose(false);
        }

        /// <summary>
        /// Closes the opened SOAP socket to DALMEMEX and free resources used.
        /// </summary>
        public override void Close()
        {
            // Only the flag is set here; no connection or key is released. Calling Close again
            // just repeats this.
            IsClosed = true;
            if (logger.IsDebugEnabled)
                logger.DebugFormat("DalmemexResourceClient::Close: closed: resourceid={0}", ResourceId); 
        }

        /// <summary>
        /// Determines whether this client has been activated with the DALMEMEX or not.
		/// This method checks whether this resource is activated with DALMEMEX server.
        /// </summary>
        /// <returns>True if the client is activated or false otherwise.</returns>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown when remote call
        /// to determine whether this resource is activated or not.</exception>
        public bool IsActivated()
        {
			try
			{
                // Only the service lookup is inside the try. If getting AuthenticationWebService
                // raises an DalmemexException with RESOURCE_NOT_ACTIVATED, the method returns false.
                // Any other code propagates, including DALMEMEX_SERVICE_NOT_INITIALIZED from the null
                // check. This method makes no remote call of its own; otherwise the result is the
                // isActivated flag, which ActivateResource sets and DeactivateResource clears.
                if (logger.IsDebugEnabled)
                {
                    logger.DebugFormat("DalmemexResourceClient::IsActivated");
                }
				IDalmemexAuthentication authenticationService = AuthenticationWebService;

				if (authenticationService == null)
				{
                    if (logger.IsErrorEnabled)
                        logger.ErrorFormat("DalmemexResourceClient::IsActivated: authentication service is not initialized");
					 
					throw new DalmemexException("Authentication service is not initialized",
						DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
				}
			}
			catch(DalmemexException e)
			{
				if (e.ErrorCode == DalmemexAsGlobals.RESOURCE_NOT_ACTIVATED)
				{
					return false;
				}
				else
				{
					throw e;
				}
			}
            return isActivated;
        }

        /// <summary>
        /// Activates this resource with DALMEMEX to be able to use the full services provided
        /// by DALMEMEX
        /// </summary>
        /// <returns>password used in the activation routine.</returns>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown when remote call
        ///  to activate this resource failed.</exception>
        public DalmemexSecretKey ActivateResource()
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexResourceClient::ActivateResource");
            }
			IDalmemexAuthentication authenticationService = AuthenticationWebService;

			if (authenticationService == null)
			{
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::ActivateResource: authentication service is not initialized");
		
				throw new DalmemexException("Authentication service is not initialized",
					DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
			}
			// If the remote call throws, LongTermKey and isActivated stay unchanged. On success,
			// the secret key from the response becomes LongTermKey, which every later
			// authenticator and local ticket decryption in this class uses. Calling this again
			// replaces LongTermKey with the new key. The full response is also returned to the
			// caller.
			DalmemexSecretKey response = authenticationService.ActivateResource(ResourceId);
            // keep long term key
            LongTermKey = new DalmemexSecretKey(response.SecretKey);
            // The flag is set only after the key has been stored.
            isActivated = true;
            return response;
        }

        /// <summary>
        /// Deactivates this resource with DALMEMEX which will stop this resource from accessing
        /// DALMEMEX service anymore
        /// </summary>
		/// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown when remote call
        ///  to deactivate this client failed.</exception>
        public void DeactivateResource()
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexResourceClient::DeactivateResource");
            }
			// The authenticator below is built from the current LongTermKey, so it must be created
			// before the key is cleared. Local state is reset only after the remote call returns,
			// so a failed deactivation leaves LongTermKey, Secret and isActivated as they were.
			IDalmemexAuthentication authenticationService = AuthenticationWebService;

			if (authenticationService == null)
			{
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::DeactivateResource: authentication service is not initialized");
	
				throw new DalmemexException("Authentication service is not initialized",
					DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
			}

            // prepare deactivation
            DalmemexAuthenticator authenticator = new DalmemexAuthenticator(ResourceId, LongTermKey);

            // deactivate using remote call
            authenticationService.DeactivateResource(ResourceId, authenticator.GetEncoded());

            // We deactivate this resource successfully, we shoud invalidate all 
            // resource context in the client
            LongTermKey = null;
            // The secret given to the constructor is cleared together with the long-term key.
            Secret = null;
            isActivated = false;
        }

        /// <summary>
        /// Requests authentication ticket for a specific resource using delegation.
        /// </summary>
        /// <param name="oldTicket">Specify a ticket issued by theb DALMEMEX, which must obtained
        /// by validating a user service ticket (delegation approach).</param>
        /// <param name="oldTicketResourceId">The resource Id associated with the user's DALMEMEX ticket.</param>
        /// <param name="resourceId">Specifies the resource in which the ticket is requested. In DALMEMEX scenario
        /// the old ticket is the user's ticket from which the resource can request a ticket for the 
        /// user without requiring his password.</param>
        /// <param name="authenticator">OUT parameter: returned authenticator for the requested ticket.</param>
        /// <param name="initialSharedData">IN/OUT parameter: data exchanged between the caller and the STS
        /// during the authentication process. The caller fills in that structure which is sent to the STS
        /// to be consumed. The STS may leave modified data in the structure for the caller in return.
        /// The caller can pass null to this parameter.</param>
        /// <returns>
        /// A new ticket which can be used for the resource.
        /// </returns>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown either 
        /// input parameters are invalid or remote call failed.</exception>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexInvalidLDAPPasswordException"> This exception is
        /// thrown upon failure in validating user login-password. The password or user name may be
        /// incorrect, the password may be expired, no password provided, etc...</exception>
        private string RequestTicketForResource(string oldTicket,string oldTicketResourceId,String resourceId,
            ref DalmemexAuthenticator authenticator, ref Dictionary<string, string> initialSharedData)
        {
            // Preconditions: oldTicket must be non-empty. resourceId must not be blank, and
            // whitespace-only is rejected through Trim, unlike oldTicket. oldTicketResourceId is
            // forwarded without a check. initialSharedData is sent to the server as given, and
            // null is allowed.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexResourceClient::RequestTicketForResource: oldTicket={0}, oldTicketResourceId={1}, resourceId={2}",
                    oldTicket,oldTicketResourceId,resourceId); 
            }

            // sanity test: check for input parameters
            if (string.IsNullOrEmpty(oldTicket))
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::RequestTicketForResource: invalid parameters: oldTicket={0}",oldTicket); 

                throw new DalmemexException("RequestTicketForResource: old ticket is null.",
                    DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }
            if (resourceId == null || resourceId.Trim().Length == 0)
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::RequestTicketForResource: invalid parameters: resourceId={0}",resourceId); 
                
                throw new DalmemexException("RequestTicketForResource: resourceId is empty.",
                    DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }

            // The service must implement IDalmemexAuthenticationV2. For a service that does not, the
            // as-cast yields null, which is reported as DALMEMEX_SERVICE_NOT_INITIALIZED.
            IDalmemexAuthenticationV2 authenticationService = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (authenticationService == null)
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::RequestTicketForResource: authentication service is not initialized");
		
				throw new DalmemexException("Authentication service is not initialized",
					DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            // request ticket using remote call
            DalmemexResponseAuthenticate response = null;

            response = authenticationService.RequestTicketForResourceWithClientData(oldTicket, oldTicketResourceId,
                resourceId,initialSharedData);

            // remote call completed successfully: check the resulting ticket
            if (string.IsNullOrEmpty(response.Ticket))
            {
                // A call that returns without a ticket is turned into an DALMEMEX_EMPTY_TICKET error
                // instead of handing back an empty value.
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::RequestTicketForResource: No ticket is returned");

                throw new DalmemexException("RequestTicketForResource: No ticket is returned",
                    DalmemexAsGlobals.DALMEMEX_EMPTY_TICKET);
            }

            // take off first char of the ticket
            return GetTicketFromResponseTicket(response.Ticket);
        }

        /// <summary>
        /// Requests authentication ticket for a specific resource using delegation.
        /// This method is provided to protect old applications using the delegation approach
        /// (i.e. this approach should no longer be used).
        /// </summary>
        /// <param name="oldTicket">Specify a ticket issued by the DALMEMEX, which must obtained
        /// by validating a user service ticket (delegation approach)</param>
        /// <param name="resourceId">Specifies the resource in which the ticket is requested. In DALMEMEX scenario
        /// the old ticket is the user's ticket from which the resource can request a ticket for the 
        /// user without requiring his password.</param>
        /// <param name="authenticator">OUT parameter: returned authenticator for the requested ticket.</param>
        /// <param name="initialdata">IN/OUT parameter: data exchanged between the caller and the STS
        /// during the authentication process. The caller fills in that structure which is sent to the STS
        /// to be consumed. The STS may leave modified data in the structure for the caller in return.
        /// The caller can pass null to this parameter.</param>
        /// <returns>
        /// A new ticket which can be used for the resource.
        /// </returns>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown either 
        /// input parameters are invalid or remote call failed.</exception>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexInvalidLDAPPasswordException"> This exception is
        /// thrown upon failure in validating user login-password. The password or user name may be
        /// incorrect, the password may be expired, no password provided, etc...</exception>
        public string RequestTicketForResource(string oldTicket, String resourceId, 
            ref DalmemexAuthenticator authenticator, ref Dictionary<string, string> initialdata)
        {
            // The delegation source is always this client's own ResourceId.
            return RequestTicketForResource(oldTicket, ResourceId, resourceId, ref authenticator, ref initialdata);
        }

        /// <summary>
        /// Requests authentication ticket for a specific resource using delegation.
        /// This method is provided to protect old applications using the delegation approach
        /// (i.e. this approach should no longer be used).
        /// </summary>
        /// <param name="oldTicket">Specify a ticket issued by the DALMEMEX, which must obtained
        /// by validating a user service ticket (delegation approach)</param>
        /// <param name="resourceId">Specifies the resource in which the ticket is requested. In DALMEMEX scenario
        /// the old ticket is the user's ticket from which the resource can request a ticket for the 
        /// user without requiring his password.</param>
        /// <param name="authenticator">OUT parameter: returned authenticator for the requested ticket.</param>
        /// <returns>
        /// A new ticket which can be used for the resource.
        /// </returns>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown either 
        /// input parameters are invalid or remote call failed.</exception>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexInvalidLDAPPasswordException"> This exception is
        /// thrown upon failure in validating user login-password. The password or user name may be
        /// incorrect, the password may be expired, no password provided, etc...</exception>
        public string RequestTicketForResource(string oldTicket, String resourceId,
            ref DalmemexAuthenticator authenticator)
        {
            Dictionary<string, string> initialdata = null;
			
            // No shared data is sent to the server on this path.
            return RequestTicketForResource(oldTicket, resourceId, ref authenticator, ref initialdata);
        }

        /// <summary>
        /// Requests authentication ticket for a specific resource using delegation.
        /// This method is provided to protect old applications using the delegation approach
        /// (i.e. this approach should no longer be used).
        /// </summary>
        /// <param name="oldTicket">Specify a ticket issued by the DALMEMEX, which must obtained
        /// by validating a user service ticket (delegation approach)</param>
        /// <param name="resourceId">Specifies the resource in which the ticket is requested. In DALMEMEX scenario
        /// the old ticket is the user's ticket from which the resource can request a ticket for the 
        /// user without requiring his password.</param>
        /// <returns>
        /// A new ticket which can be used for the resource.
        /// </returns>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown either 
        /// input parameters are invalid or remote call failed.</exception>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexInvalidLDAPPasswordException"> This exception is
        /// thrown upon failure in validating user login-password. The password or user name may be
        /// incorrect, the password may be expired, no password provided, etc...</exception>
        public string RequestTicketForResource(string oldTicket, String resourceId)
        {
            DalmemexAuthenticator authenticator = null;
            Dictionary<string, string> initialdata = null;
			
            // No shared data is sent to the server on this path.
            return RequestTicketForResource(oldTicket, resourceId, ref authenticator, ref initialdata);
        }

        /// <summary>
        /// Builds the authenticator of this resource that has been activated with the DALMEMEX
        /// server.
        /// </summary>
        /// <returns>The built authenticator in byte[] format</returns>
        private byte[] GetAuthenticator()
        {
            // Layout: the UTF-8 bytes of ResourceId, then the encoded DalmemexAuthenticator built from
            // ResourceId and LongTermKey, joined by MergeByteArray. A new authenticator is built
            // on every call, so each remote request carries its own. Example: ResourceId "r1"
            // contributes the two bytes 0x72 0x31 as the first array.
            byte[] authenticator = null;

            DalmemexAuthenticator holder = new DalmemexAuthenticator(ResourceId, LongTermKey);

            // Encrypt the authenticator of this request
            UTF8Encoding encoding = new UTF8Encoding();

            byte[] idAsBytes = encoding.GetBytes(ResourceId);
            byte[] encodedHolder = holder.GetEncoded();
            byte[][] ar = { idAsBytes, encodedHolder };
            authenticator = DalmemexUtils.MergeByteArray(ar);

            return authenticator;
        }

        /// <summary>
        /// Request authentication ticket for a specific resource. This method allows a resource to request a ticked for a user.
        /// To call this method successfully the caller resource must have impersonation right on the key set of
        /// the target resource.
        /// </summary>
        /// <param name="resourceUsername">Specifies the user name in the target resource.</param>
        /// <param name="targetResourceId">Specifies the Id of the target resource.</param>
        /// <param name="sTicket">Specifies a ticket of a user/admin allowed to impersonate. Can be userContext ticket, authenticticket or null if this resource is activated in the target one (Trust) ((system ticket).</param>
        /// <param name="authenticator">OUT parameter: returned authenticator for the requested ticket.</param>
        /// <param name="initialdata">IN/OUT parameter: data exchanged between the caller and the STS
        /// during the authentication process. The caller fills in that structure which is sent to the STS
        /// to be consumed. The STS may leave modified data in the structure for the caller in return.
        /// The caller can pass null to this parameter.</param>
        /// <returns>
        /// A new ticket which can be used for the resource.
        /// </returns>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown either 
        /// input parameters are invalid or remote call failed.</exception>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexInvalidLDAPPasswordException"> This exception is
        /// thrown upon failure in validating user login-password. The password or user name may be
        /// incorrect, the password may be expired, no password provided, etc...</exception>
        public string RequestTicketForUser(string resourceUsername, string targetResourceId,string sTicket,
			ref DalmemexAuthenticator authenticator, ref Dictionary<string, string> initialdata)
        {
            // resourceUsername must be non-empty and targetResourceId must not be blank. sTicket
            // is not checked and may be null. This call sends this resource's authenticator from
            // GetAuthenticator, which is built only after the inputs and the service have passed
            // their checks.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexResourceClient::RequestTicketForUser: resourceUsername={0} targetResourceId={1} sTicket={2}", 
                resourceUsername,targetResourceId,sTicket); 
            }

            // sanity test: check for input parameters
            if (string.IsNullOrEmpty(resourceUsername))
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::RequestTicketForUser: invalid parameters: resourceUsername={0}",resourceUsername);

                throw new DalmemexException("RequestTicketForUser: resource user name is null.",
                    DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }
            if (targetResourceId == null || targetResourceId.Trim().Length == 0)
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::RequestTicketForUser: invalid parameters: targetResourceId={0}",targetResourceId); 
                
                throw new DalmemexException("RequestTicketForUser: target resourceId is empty.",
                    DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }

            IDalmemexAuthenticationV2 authenticationService = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (authenticationService == null)
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::RequestTicketForUser: authentication service is not initialized");
		
				throw new DalmemexException("Authentication service is not initialized",
					DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            byte[] authenticatorArray = GetAuthenticator();
            
            // request ticket using remote call
			DalmemexResponseAuthenticate response = authenticationService.RequestTicketForUserWithClientData(resourceUsername,
                targetResourceId,sTicket, authenticatorArray, initialdata);

            // remote call completed successfully: check the resulting ticket
            if (string.IsNullOrEmpty(response.Ticket))
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::RequestTicketForUser: No ticket is returned");

                throw new DalmemexException("RequestTicketForUser: No ticket is returned",
                    DalmemexAsGlobals.DALMEMEX_EMPTY_TICKET);
            }

            // take off first char of the ticket
			return GetTicketFromResponseTicket(response.Ticket);
        }

        /// <summary>
        /// Uses the DALMEMEX authentication mechanism to authenticate a user with his login-password.
        /// </summary>
        /// <param name="username">User's login name.</param>
        /// <param name="password">User's password.</param>
        /// <param name="resourceId">Resource id tbat is used as target to get the token.</param>
        /// <param name="authenticator">OUT parameter: returned authenticator for the requested token.</param>
        /// <param name="initialdata">IN/OUT parameter: data exchanged between the caller and the STS
        /// during the authentication process. The caller fills in that structure which is sent to the STS
        /// to be consumed. The STS may leave modified data in the structure for the caller in return.
        /// The caller can pass null to this parameter.</param>
        /// <param name="status">OUT parameter that contains on return the status of authentication. If DALMEMEX says
        /// that the password has expired there cannot be an exception that says the authentication process has failed.
        /// Another member of this object can say if changing the password is required.</param>
        /// <returns>A new service ticket provided the user name and password.</returns>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown either 
        /// input parameters are invalid or remote call failed.</exception>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexInvalidLDAPPasswordException"> This exception is
        /// thrown upon failure in validating user login-password. The password or user name may be
        /// incorrect, the password may be expired, no password provided, etc...</exception>
        public string AuthenticateWithPassword(string username, string password, string resourceId,
            ref DalmemexAuthenticator holder, ref Dictionary<string, string> initialdata, ref StatusReturned status)
        {
            // Preconditions: username, password and resourceId must all be non-empty. Only
            // username and password are sent as credentials, and client data, headers, cookies and
            // remote address/host go to the server as null. status is passed by reference to the
            // server call, so the caller's value is updated before the empty-ticket check and
            // stays set even when that check throws.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexResourceClient::AuthenticateWithPassword: username={0} resourceId={1}",
                    username, resourceId); 
            }

            // sanity test: check for input parameters
            if (string.IsNullOrEmpty(username))
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::AuthenticateWithPassword: invalid parameters: username={0}",
                        username); 

                throw new DalmemexException("AuthenticateWithPassword: user name is null.",
                    DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }
            if (string.IsNullOrEmpty(password))
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::AuthenticateWithPassword: invalid parameters: password={0}",
                        password); 

                throw new DalmemexException("AuthenticateWithPassword: password is null.",
                    DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }
            if (string.IsNullOrEmpty(resourceId))
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::AuthenticateWithPassword: invalid parameters: resourceId={0}"
                    ,resourceId); 

                throw new DalmemexException("AuthenticateWithPassword: resourceId is null.",
                    DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }

            IDalmemexAuthenticationV2 authenticationService = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (authenticationService == null)
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::RequestTicketForUser: authentication service is not initialized");
		
				throw new DalmemexException("Authentication service is not initialized",
					DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }


            byte[] authenticatorArray = GetAuthenticator();
            
            // The username goes first in the credentials list and the password second.
            List<string> credentials = new List<string>();
            credentials.Add(username);
            credentials.Add(password);
            // Creating the request
			DalmemexResponseAuthenticate response = authenticationService.AuthenticateCredentials(
				credentials,null,
				null,null,null,
				null,resourceId,authenticatorArray,ref status);

            // remote call completed successfully: check the resulting ticket
            if (string.IsNullOrEmpty(response.Ticket))
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::AuthenticateWithPassword: No ticket is returned");

                // maybe the authentication process need continuation
                throw new DalmemexException("AuthenticateWithPassword: No ticket is returned",
                    DalmemexAsGlobals.DALMEMEX_EMPTY_TICKET);
            }

            // take off first char of the ticket
            string[] internalAuthentication = BuildInternalAuthenticationArrayFromToken(response.Ticket, response.UserId, response.Token);
            // Unlike the other sign-in methods, this one passes the ticket, user ID and token to
            // BuildInternalAuthenticationArrayFromToken and returns the element at index 1 of the
            // resulting array.
            return internalAuthentication[1];
        }

        /// <summary>
        /// Uses the DALMEMEX authentication mechanism to authenticate a user with his login-password.
        /// </summary>
        /// <param name="username">User's login name.</param>
        /// <param name="password">User's password.</param>
        /// <param name="resourceId">Resource id tbat is used as target to get the token.</param>
        /// <param name="authenticator">OUT parameter: returned authenticator for the requested token.</param>
        /// <param name="initialdata">IN/OUT parameter: data exchanged between the caller and the STS
        /// during the authentication process. The caller fills in that structure which is sent to the STS
        /// to be consumed. The STS may leave modified data in the structure for the caller in return.
        /// The caller can pass null to this parameter.</param>
        /// <returns>A new service ticket provided the user name and password.</returns>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown either 
        /// input parameters are invalid or remote call failed.</exception>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexInvalidLDAPPasswordException"> This exception is
        /// thrown upon failure in validating user login-password. The password or user name may be
        /// incorrect, the password may be expired, no password provided, etc...</exception>
        public string AuthenticateWithPassword(string username, string password, string resourceId,
            ref DalmemexAuthenticator authenticator, ref Dictionary<string, string> initialdata)
        {
            StatusReturned status = null;
            // The status returned by the server is discarded.
            return AuthenticateWithPassword(username, password, resourceId, ref authenticator, ref initialdata, ref status);
        }

        /// <summary>
        /// Uses the DALMEMEX authentication mechanism to authenticate a user with his login-password.
        /// </summary>
        /// <param name="username">User's login name.</param>
        /// <param name="password">User's password.</param>
        /// <param name="resourceId">Resource id tbat is used as target to get the token.</param>
        /// <param name="authenticator">OUT parameter: returned authenticator for the requested token.</param>
        /// <returns>A new service ticket provided the user name and password.</returns>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown either 
        /// input parameters are invalid or remote call failed.</exception>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexInvalidLDAPPasswordException"> This exception is
        /// thrown upon failure in validating user login-password. The password or user name may be
        /// incorrect, the password may be expired, no password provided, etc...</exception>
        public string AuthenticateWithPassword(string username, string password, string resourceId,
            ref DalmemexAuthenticator authenticator)
        {
            Dictionary<string, string> initialdata = null;
            return AuthenticateWithPassword(username, password, resourceId, ref authenticator, ref initialdata);
        }


        /// <summary>
        /// Uses the DALMEMEX authentication mechanism to authenticate a user with his login-password.
        /// </summary>
        /// <param name="username">User's login name.</param>
        /// <param name="password">User's password.</param>
        /// <param name="resourceId">Resource id tbat is used as target to get the token.</param>
        /// <returns>A new service ticket provided the user name and password.</returns>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown either 
        /// input parameters are invalid or remote call failed.</exception>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexInvalidLDAPPasswordException"> This exception is
        /// thrown upon failure in validating user login-password. The password or user name may be
        /// incorrect, the password may be expired, no password provided, etc...</exception>
        public string AuthenticateWithPassword(string username, string password, string resourceId)
        {
            DalmemexAuthenticator authenticator = null;
            Dictionary<string, string> initialdata = null;
            return AuthenticateWithPassword(username, password, resourceId, ref authenticator, ref initialdata);
        }

        /// <summary>
        /// This method validates an STS ticket and returns homogeneous structure that represents
        /// the user. The returned object represent the content of the ticket which 
        /// contains user identity and additional information for the DALMEMEX client.
        /// It includes the user name, the group the user belongs to and other internal security
        /// information. The DALMEMEX client only need the user name and the groups that the user
        /// belongs to.
        /// <br />The structure is as follow:<br/>
        /// structure_len|union_struct<br/>
        /// where union_struct is :<br/>
        /// ticket structure = generic_struct|data_struct<br/>
        /// admin structure = admin_ID_struct|data_struct<br/>
        /// </summary>
        /// <param name="sSsoTicket">SSO ticket.</param>
        /// <returns>An 'DalmemexTicket' object as documented above that wraps the user ID and his
        /// group membership, or 'DalmemexAdmin', which is an DALMEMEX connector administrator ID and
        /// the 4 bytes passed to 'RequestTicket' function. The application should call operator
        /// 'is' on the DalmemexTicket object to verify its type before using object members.</returns> 
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown either 
        /// input is invalid (or expired) or remote call failed.</exception>
        public DalmemexTicket ValidateTicket(string sSsoTicket)
        {
            // Server-side validation: the token is sent to the service with this resource's
            // authenticator, and the returned ticket is marked validated in its private data map.
            return ParseTicket(sSsoTicket, false);
        }

        /// <summary>
        /// <para>This method parses an STS ticket and returns homogeneous structure that represents
        /// the user. This method is used when the ticket has already been validated.</para>
        /// The returned object represent the content of the ticket which 
        /// contain user identity and additional information for the DALMEMEX client.
        /// It includes the user name, the group the user belongs to and other internal security
        /// information. The DALMEMEX client only need the user name and the groups that the user
        /// belongs to.
        /// <br />The structure is as follow:<br/>
        /// structure_len|union_struct<br/>
        /// where union_struct is :<br/>
        /// ticket structure = generic_struct|data_struct<br/>
        /// admin structure = admin_ID_struct|data_struct<br/>
        /// </summary>
        /// <param name="sSsoTicket">SSO ticket.</param>
        /// <returns>An 'DalmemexTicket' object as documented above that wraps the user ID and his
        /// group membership. The application should call operator
        /// 'is' on the DalmemexTicket object to verify its type before using object members.</returns> 
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown either 
        /// input is invalid (or expired) or remote call failed.</exception>
        public DalmemexTicket ParseTicket(string sSsoTicket)
        {
            // Local parse only: just V2 tickets whose data map carries the validated mark are
            // accepted, and OTDSSSO tickets are refused.
            return ParseTicket(sSsoTicket, true);
        }

        private DalmemexTicket ParseTicket(string token,bool isValidatedTicket)
        {
            // Shared body of ValidateTicket (isValidatedTicket false, where the server validates
            // the token) and ParseTicket (true, where the token is decrypted locally with
            // LongTermKey). Both paths require a V2 authentication service, even though the local
            // path makes no remote call.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexResourceClient::ParseTicket: token={0}", token); 
            }
            // sanity test: check for input parameters
            if (string.IsNullOrEmpty(token))
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::ParseTicket: invalid parameters: token={0}",
                        token); 

                throw new DalmemexException("ParseTicket: token is null.",
                    DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }
            IDalmemexAuthenticationV2 authenticationService = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (authenticationService == null)
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::ParseTicket: authentication service is not initialized");
		
				throw new DalmemexException("Authentication service is not initialized",
					DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }
            // Tokens with the OTDSSSO prefix are refused on the local path before any decoding.
            // They can only go through the remote path, which ValidateTicket uses.
            if (token.StartsWith(DalmemexAsGlobals.OTDSSSO) && isValidatedTicket)
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::ParseTicket: unable to validate ticket {0}",
                        token); 
                throw new DalmemexTicketNotValidatedException();
            }

            DalmemexTicket dalmemexTicket = null;
			DalmemexAuthenticator authenticator;
			byte[] authenticatorArray;
			DalmemexTicketResponse dalmemexTicketImpersonationResponse;
			DalmemexDatamap dataMap;
            if (!isValidatedTicket)
            {
                // A fresh authenticator is encoded from ResourceId and LongTermKey for each
                // validation call.
                authenticator = new DalmemexAuthenticator(ResourceId, LongTermKey);
                authenticatorArray = authenticator.GetEncoded();
                dalmemexTicketImpersonationResponse =
                    authenticationService.ValidateTicket(token, ResourceId, authenticatorArray);
				// The server's cipher text is decrypted with this resource's long-term key, and
				// the resulting ticket's SessionKey then opens the client data map.
				dalmemexTicket = DalmemexTicket.ParseDalmemexTicket(dalmemexTicketImpersonationResponse.CipherText, LongTermKey);
				// The data map is opened with the session key from the decrypted ticket and this
				// resource's long-term key. The TICKET_VALIDATED private entry written next is the
				// entry the local path checks for before it accepts a ticket.
				dataMap = new DalmemexDatamap(dalmemexTicket.SessionKey, LongTermKey, dalmemexTicketImpersonationResponse.ClientDataMap);
				// mark return ticket as validated
				dataMap.PutPrivateEntry(DalmemexAsGlobals.TICKET_VALIDATED, "true");
				// put data map into ticket
				dalmemexTicket.DataMap = dataMap;
				return dalmemexTicket;

            }
            else 
            {

				if (!token.StartsWith(DalmemexTicket.V2TICKET))
				{
					if (logger.IsErrorEnabled)
						logger.ErrorFormat("DalmemexResourceClient::ParseTicket: Invalid V2 resource ticket {0}",
							   token);
					throw new DalmemexException("DALMEMEX Client Library call: validateTicket - Invalid V2 resource ticket",
													DalmemexAsGlobals.DALMEMEX_INVALID_V2TICKET);
				}
				// The V2 prefix is stripped before decoding. The rest is decoded by SafeDecode and
				// decrypted with the key held in LongTermKey, so that key must be the one the
				// ticket was issued for.
				byte[] ticketBytes = DalmemexUtils.SafeDecode(token.Substring(DalmemexTicket.V2TICKET.Length));
				byte[] plainText = DalmemexSecurityProvider.Instance.Decrypt(ticketBytes, LongTermKey);

                // The decrypted payload must split into at least two chunks. Chunk 0 is the UTF-8
                // inner token and chunk 1 the data map; any further chunks are ignored.
                byte[][] chunks = DalmemexUtils.SplitByteArray(plainText);
                if (chunks == null || chunks.Length < 2)
                {
                    if (logger.IsErrorEnabled)
                        logger.ErrorFormat("DalmemexResourceClient::ParseTicket: SplitByteArray - Invalid V2 resource ticket {0}",
                               token); 
                    throw new DalmemexException("DALMEMEX Client Library call: validateTicket - SplitByteArray - Invalid V2 resource ticket",
                                                    DalmemexAsGlobals.DALMEMEX_INVALID_V2TICKET);
                }

				// first chunk is the old token
				string oldToken = System.Text.Encoding.UTF8.GetString(chunks[0]);
				dalmemexTicket = DalmemexTicket.ParseDalmemexTicket(oldToken, LongTermKey);
                
                // second chunk is the data map pair: may be empty
                if (chunks[1] != null && chunks[1].Length > 0)
                {
					// The inner token must be parsed first, because its SessionKey together with
					// LongTermKey is what opens the data map in chunk 1.
					dataMap = new DalmemexDatamap(dalmemexTicket.SessionKey, LongTermKey, chunks[1]);
					// put data map into ticket
					dalmemexTicket.DataMap = dataMap;
                    // check that token has been validated: search for the SSO private entry
					string strValidated = String.Empty;
					// Only the presence of the TICKET_VALIDATED key is checked; its value is not
					// read. A missing key raises DalmemexTicketNotValidatedException, and so does an
					// empty chunk 1 in the else branch below.
					if (!dataMap.GetPrivateDataMap().TryGetValue(DalmemexAsGlobals.TICKET_VALIDATED, out strValidated))
                    {
                        if (logger.IsErrorEnabled)
                            logger.ErrorFormat("DalmemexResourceClient::ParseTicket: unable to validate ticket {0}",
                                token); 
                        throw new DalmemexTicketNotValidatedException();                    
                    }
                }
                else
                {
                    if (logger.IsErrorEnabled)
                        logger.ErrorFormat("DalmemexResourceClient::ParseTicket: unable to validate ticket {0}",
                            token); 
                    throw new DalmemexTicketNotValidatedException();
                }
                return dalmemexTicket;                
            }
        }

        /// <summary>
        /// Builds the redirection URL, based on the DALMEMEX entry point, the resource ID and the
        /// original URL requested by the client, before we are redirected to DALMEMEX. This URL is
        /// meant to be used by the resource for redirecting users to DALMEMEX. DALMEMEX will redirect
        /// back to this URL after authentication.
        /// </summary>
        /// <param name="sOriginalUrl">The requested URL to access</param>
        /// <returns>A location to the DALMEMEX instance to redirect browsers to do authentication</returns>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown either 
        /// the original URL is empty.</exception>
        public string GetRedirectURL(string sOriginalUrl)
        {
            // Every exception raised inside, including the DalmemexException instances thrown by the
            // checks below, is wrapped in a new DalmemexException. The original exception, with its
            // own error code, is the InnerException.
            try
            {
                if (logger.IsDebugEnabled)
                {
                    logger.DebugFormat("DalmemexResourceClient::GetRedirectURL: original url={0}", sOriginalUrl); 
                }

                // sanity test: check whether the connection to the DALMEMEX service is valid
                if (DalmemexAsLocation == null || DalmemexAsLocation.Trim().Length == 0)
                    throw new DalmemexException("Invalid parameter",
                        DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);

                // build the redirection url
                string rfaString = ResourceId + ":" + sOriginalUrl;
                string encodedRfaString = HttpUtility.UrlEncode(rfaString);

                // new Uri throws for a relative or malformed location, and that exception is
                // wrapped like the others. Only the http and https schemes are accepted.
                Uri dalmemexUri = new Uri(DalmemexAsLocation);
                if (dalmemexUri.Scheme != Uri.UriSchemeHttps && dalmemexUri.Scheme != Uri.UriSchemeHttp)
                        throw new DalmemexException(string.Format("Invalid url format: {0}",DalmemexAsLocation),
                            DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);

                string actualUrl = DalmemexAsLocation + "/otdsws/login?RFA=" + encodedRfaString;

                if (logger.IsDebugEnabled)
                {
                    logger.DebugFormat("DalmemexClientBase::GetRedirectURL: location={0}", actualUrl); 
                }
                return actualUrl;
            }
            catch (Exception e)
            {
                throw new DalmemexException("Exception caught in GetRedirectURL", e);
			}
        }

        /// <summary>
        /// <para>This method parses only the user's detail and the private client's data provided by the user.
        /// Parsing the ticket for the user's data requires the resource's long term key only which implies
        /// that there is no need to validate the ticket via the WS. <b>This operation requires that the resource is already activated</b>.</para>
        /// Then, if the "ssoTicket" is an OTDSSSO type ticket, it will directly parse it with the resource's long
        /// term key.
        /// </summary>
        /// <param name="sSsoTicket">Specifies an OTDSSSO type ticket. The following: OTDSSSO or SSOID tickets are not allowed since the they are maintained by the server.</param>
        /// <returns>An 'DalmemexDatamap' object as documented above that wraps the user details and your private data (i-e SharedData
        /// given to your custom error page if a custom user does not have standard user's profile).</returns> 
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown when the ticket cannot be parsed.</exception>
        /// @since DALMEMEX 10.5
        public DalmemexDatamap ParseClientDataMap(string ssoTicket)
        {
            // This is a local parse only: no remote call is made, but the authentication service
            // must still be present. ssoTicket must be non-null and carry the V2 prefix. Unlike
            // ParseTicket, the TICKET_VALIDATED entry is not required, and chunk 1 is not checked
            // for emptiness before it is handed to DalmemexDatamap.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexResourceClient::ParseClientDataMap: original ssoTicket={0}", ssoTicket);
            }

            if (ssoTicket == null) { throw new DalmemexException("Invalid parameter",
                        DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER); }

            IDalmemexAuthentication authenticationService = AuthenticationWebService;

            if (authenticationService == null)
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::ParseClientDataMap: authentication service is not initialized");

                throw new DalmemexException("Authentication service is not initialized",
                    DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            if (!ssoTicket.StartsWith(DalmemexTicket.V2TICKET))
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::ParseClientDataMap: Invalid V2 resource ticket {0}",
                           ssoTicket);
                throw new DalmemexException("DALMEMEX Client Library call: validateTicket - Invalid V2 resource ticket",
                                                DalmemexAsGlobals.DALMEMEX_INVALID_V2TICKET);
            }

            byte[] ticketBytes = DalmemexUtils.SafeDecode(ssoTicket.Substring(DalmemexTicket.V2TICKET.Length));
            byte[] plainText = DalmemexSecurityProvider.Instance.Decrypt(ticketBytes, LongTermKey);

            byte[][] chunks = DalmemexUtils.SplitByteArray(plainText);
            if (chunks == null || chunks.Length < 2)
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::ParseClientDataMap: SplitByteArray - Invalid V2 resource ticket {0}",
                           ssoTicket);
                throw new DalmemexException("DALMEMEX Client Library call: ParseClientDataMap - SplitByteArray - Invalid V2 resource ticket",
                                                DalmemexAsGlobals.DALMEMEX_INVALID_V2TICKET);
            }

            // first chunk is the old token
            string oldToken = System.Text.Encoding.UTF8.GetString(chunks[0]);
            DalmemexTicket dalmemexTicket = DalmemexTicket.ParseDalmemexTicket(oldToken, LongTermKey);
            DalmemexSecretKey sessionKey = dalmemexTicket.SessionKey;

            // The session key from the inner ticket and LongTermKey together open chunk 1, so the
            // inner token has to be parsed before this step.
            DalmemexDatamap dataMap = new DalmemexDatamap(sessionKey, LongTermKey, chunks[1]);

            return dataMap;
        }

        /// <summary>
        /// Gets user information from DALMEMEX with the provided id.
        /// </summary>
        /// <param name="dalmemexUserName">Specifies the user name or global id.</param>
        /// <param name="resourceId">Specifies the id of the resource to get user's
        /// name as it is known in that resource.</param>
        /// <returns>A new instance of the user object provided the user name.</returns>
        /// <exception cref="Dalmemex.Client.CSharp.DalmemexException">Exception is thrown either
        ///  input parameters are invalid or remote call failed.</exception>
        public DalmemexUser GetUserInResource(string dalmemexUserName, string resourceId)
        {
            // The authentication service must be present, even though only the user/group service
            // is called below.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexResourceClient::GetUserInResource: dalmemexUserName={0} resourceId={1}",
                    dalmemexUserName, resourceId); 
            }
            IDalmemexAuthentication authenticationService = AuthenticationWebService;

			if (authenticationService == null)
			{
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::GetUserInResource: authentication service is not initialized");
	
				throw new DalmemexException("Authentication service is not initialized",
					DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
			}

            DalmemexUser user = null;
			// This is a retry loop. When the user/group service reports DALMEMEX_RCS_TTL_EXPIRED, its
			// AuthenticationTicket is replaced with a new one from GetAuthenticationTicket and the
			// call is repeated. There is no retry count, so the loop goes on for as long as that
			// code keeps coming back. Any other DalmemexException, including the one for a missing V2
			// service, is rethrown with its stack intact, and other exceptions are wrapped in an
			// DalmemexException. An exception from GetAuthenticationTicket leaves the method directly,
			// since it is raised inside a catch block and the sibling catch does not see it.
			do
			{
				user = null;
				try
				{

					IDalmemexUserGroupV2 userGroupService = UserGroupWebService as IDalmemexUserGroupV2;

					if (userGroupService == null)
					{
						if (logger.IsErrorEnabled)
							logger.ErrorFormat("DalmemexResourceClient::GetUserInResource: user/group service is not initialized");

						throw new DalmemexException("User/Group service ver 2 is not initialized",
							DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
					}
					// we will call the new method provided by the user group WS. 
					//This method allows a resource to obtain the user in one of its resources by its resource username.
					user = userGroupService.GetUserInResource(dalmemexUserName, resourceId);
				}
				catch (DalmemexException e)
				{
					if (logger.IsErrorEnabled)
						logger.ErrorFormat("DalmemexClientBase::GetUserInResource an exception occurred {0}", e);

					// rather than directly throwing the DalmemexException we will check first the error code is 
					// no more valid, need to refetch the token

					if (e.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED)
					{
						// The user/group service gets a fresh ticket before the loop repeats the
						// lookup.
						UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
						// retry
						continue;
					}

					throw;
				}
				catch (Exception e)
				{
					if (logger.IsErrorEnabled)
						logger.ErrorFormat("DalmemexClientBase::GetUserInResource an exception occurred {0}", e);

					throw new DalmemexException("Exception caught in GetUserInResource", e);
				}
				// Reached only after a successful call; this ends the loop.
				break;
			} while (true);

            return user;
        }

        /// <summary>
        /// Gets user information from DALMEMEX provided the user name.
        /// </summary>
        /// <param name="nameInResource">Specifies the user name.</param>
        /// <param name="resourceId">Specifies the id of the resource to get user's
        /// name as it is known in that resource.</param>
        /// <returns>A new instance of the user object provided the user name.</returns>
        public DalmemexUser GetUserFromResourceUserName (string nameInResource, string resourceId )
        {
            // The rules match GetUserInResource: the authentication service and a V2 user/group
            // service are required, and the call is retried after DALMEMEX_RCS_TTL_EXPIRED with no
            // retry count. Here the lookup is by the user's name in the given resource.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexResourceClient::GetUserFromResourceUserName: nameInResource={0} resourceId={1}",
                    nameInResource, resourceId);
            }
            IDalmemexAuthentication authenticationService = AuthenticationWebService;

            if (authenticationService == null)
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::GetUserInResource: authentication service is not initialized");

                throw new DalmemexException("Authentication service is not initialized",
                    DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            DalmemexUser user = null;
            do
            {
                user = null;
                try
                {

                    IDalmemexUserGroupV2 userGroupService = UserGroupWebService as IDalmemexUserGroupV2;

                    if (userGroupService == null)
                    {
                        if (logger.IsErrorEnabled)
                            logger.ErrorFormat("DalmemexResourceClient::GetUserInResource: user/group service is not initialized");

                        throw new DalmemexException("User/Group service ver 2 is not initialized",
                            DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
                    }
                    // we will call the new method provided by the user group WS. This method allows a resource to obtain the user in one of its resources by its resource username.
                    user = userGroupService.GetUserFromResourceUserName (nameInResource, resourceId);
                }
                catch (DalmemexException e)
                {
                    if (logger.IsErrorEnabled)
                        logger.ErrorFormat("DalmemexClientBase::GetUserFromResourceUserName an exception occurred {0}", e);

                    // rather than directly throwing the DalmemexException we will check first the error code is 
                    // no more valid, need to refetch the token

                    if (e.ErrorCode == DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED)
                    {
                        // The user/group service gets a fresh ticket before the loop repeats the
                        // lookup.
                        UserGroupWebService.AuthenticationTicket = GetAuthenticationTicket();
                        // retry
                        continue;
                    }

                    throw;
                }
                catch (Exception e)
                {
                    if (logger.IsErrorEnabled)
                        logger.ErrorFormat("DalmemexClientBase::GetUserFromResourceUserName an exception occurred {0}", e);

                    throw new DalmemexException("Exception caught in GetUserFromResourceUserName", e);
                }
                break;
            } while (true);

            return user;
        }


		/// <summary>
		/// Authenticate with a token by calling the authentication web service.
		/// </summary>
		/// <param name="tokenBinary">The binary token coming from the reverse proxy.</param>
		/// <param name="continuationContext">The continuation context required by iOAM Oauth authentication plugin.</param>
		/// <param name="targetResourceID">Resource id to get the token for.</param>
		/// <param name="response">This is the outpout parameter when the authentication is successfully completed.</param>
		/// <returns>The authenticated client ticket.</returns>
		/// @since DALMEMEX 10.5
		public string AuthenticateToken(byte[] tokenBinary, byte[] continuationContext, String targetResourceID,
			out DalmemexResponseAuthenticate response,ref StatusReturned statusReturned)
		{

			// Client data, headers, cookies and remote address/host are all sent as null. Only the
			// token, the continuation context, the target resource and this resource's
			// authenticator are passed on.
			if (logger.IsDebugEnabled)
			{
				logger.DebugFormat("DalmemexResourceClient::AuthenticateToken: targetResourceID={0}",
					targetResourceID);
			}

			IDalmemexAuthenticationV2 authenticationService = AuthenticationWebService as IDalmemexAuthenticationV2;

			if (authenticationService == null)
			{
				if (logger.IsErrorEnabled)
					logger.ErrorFormat("DalmemexResourceClient::AuthenticateToken: authentication service is not initialized");

				throw new DalmemexException("Authentication service is not initialized",
					DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
			}

			byte[] authenticatorArray = GetAuthenticator();

			string sRemoteHost = null;
			Dictionary<string, List<string>> headers = null;
			string sRemoteAddr = null;
			// headers, remote address and remote host are declared as null locals, so the server
			// receives null for each of them.
			response = authenticationService.AuthenticateToken(tokenBinary, continuationContext, null, headers,
				null, sRemoteAddr, sRemoteHost, targetResourceID, authenticatorArray,ref statusReturned);
            if (string.IsNullOrEmpty(response.Ticket))
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::AuthenticateCredentials: No ticket is returned");

                throw new DalmemexException("AuthenticateCredentials: No ticket is returned",
                    DalmemexAsGlobals.DALMEMEX_EMPTY_TICKET);
            }

			return GetTicketFromResponseTicket(response.Ticket);
        }

		/// <summary>
		/// Authenticate with a token by calling the authentication web service.
		/// </summary>
		/// <param name="tokenBinary">See <see cref="AuthenticateToken(byte[],byte[],string,out DalmemexResponseAuthenticate,ref StatusReturned)"/></param>
		/// <param name="continuationContext">See <see cref="AuthenticateToken(byte[],byte[],string,out DalmemexResponseAuthenticate,ref StatusReturned)"/></param>
		/// <param name="clientData">See <see cref="AuthenticateToken(byte[],byte[],string,out DalmemexResponseAuthenticate,ref StatusReturned)"/></param>
		/// <param name="headers">See <see cref="AuthenticateToken(byte[],byte[],string,out DalmemexResponseAuthenticate,ref StatusReturned)"/></param>
		/// <param name="cookies">See <see cref="AuthenticateToken(byte[],byte[],string,out DalmemexResponseAuthenticate,ref StatusReturned)"/></param>
		/// <param name="remoteAddr">See <see cref="AuthenticateToken(byte[],byte[],string,out DalmemexResponseAuthenticate,ref StatusReturned)"/></param>
		/// <param name="remoteHost">See <see cref="AuthenticateToken(byte[],byte[],string,out DalmemexResponseAuthenticate,ref StatusReturned)"/></param>
		/// <param name="targetResourceID">See <see cref="AuthenticateToken(byte[],byte[],string,out DalmemexResponseAuthenticate,ref StatusReturned)"/></param>
		/// <param name="response">See <see cref="AuthenticateToken(byte[],byte[],string,out DalmemexResponseAuthenticate,ref StatusReturned)"/></param>
		/// <returns>The authenticated client ticket.</returns>
        /// @since DALMEMEX 10.5
        public string AuthenticateToken(byte[] tokenBinary, byte[] continuationContext, byte[] clientData,
            Dictionary<String, List<String>> headers, Dictionary<String, String> cookies, string remoteAddr,
            string remoteHost, String targetResourceID, out DalmemexResponseAuthenticate response,ref StatusReturned statusReturned)
        {

            // All inputs are forwarded without checks. response is assigned by the server call
            // before any check, so the caller still holds it when DALMEMEX_EMPTY_TICKET is thrown.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexResourceClient::AuthenticateToken: remoteAddr={0} remoteHost={1} targetResourceID={2} ",
                    remoteAddr,remoteHost,targetResourceID); 
            }

            IDalmemexAuthenticationV2 authenticationService = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (authenticationService == null)
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::AuthenticateToken: authentication service is not initialized");
		
				throw new DalmemexException("Authentication service is not initialized",
					DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }

            byte[] authenticatorArray = GetAuthenticator();

			response = authenticationService.AuthenticateToken(tokenBinary, continuationContext, clientData, headers,
                cookies, remoteAddr, remoteHost, targetResourceID, authenticatorArray, ref statusReturned);
            
            // An empty ticket is not an error when the server asks for continuation. In that case
            // String.Empty is returned and the caller carries on the exchange with the data in
            // response. Without continuation, an empty ticket throws DALMEMEX_EMPTY_TICKET.
            if (string.IsNullOrEmpty(response.Ticket))
            {
                // remote call completed successfully: check the resulting ticket
                if (!response.Continuation)
                {
                    if (logger.IsErrorEnabled)
                        logger.ErrorFormat("DalmemexResourceClient::AuthenticateToken: No ticket is returned");

                    throw new DalmemexException("AuthenticateToken: No ticket is returned",
                        DalmemexAsGlobals.DALMEMEX_EMPTY_TICKET);
                }
                else
                {
                    if (logger.IsDebugEnabled)
                        logger.ErrorFormat("DalmemexResourceClient::AuthenticateToken: No ticket is returned - required continuation");


                    // continuation required - return empty string but do not throw exception
                    return String.Empty;
                }
            }


            // take off first char of the ticket
            return GetTicketFromResponseTicket(response.Ticket);
        }

		/// <summary>
		/// Authenticate with login/password credentials.
		/// </summary>
		/// <param name="userName"><see cref="Dalmemex.Client.CSharp.DalmemexResourceClient.AuthenticateHTTP"/></param>
		/// <param name="password"><see cref="Dalmemex.Client.CSharp.DalmemexResourceClient.AuthenticateHTTP"/></param>
		/// <param name="clientData"><see cref="Dalmemex.Client.CSharp.DalmemexResourceClient.AuthenticateHTTP"/></param>
		/// <param name="headers"><see cref="Dalmemex.Client.CSharp.DalmemexResourceClient.AuthenticateHTTP"/></param>
		/// <param name="cookies"><see cref="Dalmemex.Client.CSharp.DalmemexResourceClient.AuthenticateHTTP"/></param>
		/// <param name="remoteAddr"><see cref="Dalmemex.Client.CSharp.DalmemexResourceClient.AuthenticateHTTP"/></param>
		/// <param name="remoteHost"><see cref="Dalmemex.Client.CSharp.DalmemexResourceClient.AuthenticateHTTP"/></param>
		/// <param name="targetResourceID"><see cref="Dalmemex.Client.CSharp.DalmemexResourceClient.AuthenticateHTTP"/></param>
		/// <param name="response"><see cref="Dalmemex.Client.CSharp.DalmemexResourceClient.AuthenticateHTTP"/></param>
		/// <returns>The authenticated client ticket.</returns>
		/// @since DALMEMEX 10.5
		public string AuthenticateCredentials(string userName, string password, byte[] clientData,
            Dictionary<String, List<String>> headers, Dictionary<String, String> cookies, string remoteAddr,
            string remoteHost, String targetResourceID, out DalmemexResponseAuthenticate response,ref StatusReturned statusReturned)
        {

            // Both userName and password must be non-empty. The other inputs are forwarded without
            // checks, along with the credentials list (name first, then password).
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexResourceClient::AuthenticateCredentials: remoteAddr={0} remoteHost={1} targetResourceID={2} ",
                    remoteAddr, remoteHost, targetResourceID);
            }

            // sanity test: check for input parameters
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                // In this log line the password appears only when it is null or empty; any other
                // value is masked as "****".
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::AuthenticateCredentials: invalid parameters: userName={0} password={1}",userName,
                        string.IsNullOrEmpty(password) ? password : "****"); 

                throw new DalmemexException("AuthenticateCredentials: user name or password are null.",
                    DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }

            IDalmemexAuthenticationV2 authenticationService = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (authenticationService == null)
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::AuthenticateCredentials: authentication service is not initialized");
		
				throw new DalmemexException("Authentication service is not initialized",
					DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }
            byte[] authenticatorArray = GetAuthenticator();
            
            List<string> credentials = new List<string>();
            credentials.Add(userName);
            credentials.Add(password);
            // Creating the request
            response = authenticationService.AuthenticateCredentials(credentials, clientData,
                headers, cookies, remoteAddr, remoteHost, targetResourceID, authenticatorArray,ref statusReturned);

            // response and statusReturned have already been written by the server call when this
            // throws. An empty ticket always throws here, even with continuation.
            if (string.IsNullOrEmpty(response.Ticket))
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::AuthenticateCredentials: No ticket is returned");

                throw new DalmemexException("AuthenticateCredentials: No ticket is returned",
                    DalmemexAsGlobals.DALMEMEX_EMPTY_TICKET);
            }

            // take off first char of the ticket
            return GetTicketFromResponseTicket(response.Ticket);
        }

		/// <summary>
		/// Authenticate of HTTP information by calling the web service.
		/// </summary>
		/// <param name="headers">The reconstructed HTTP headers from the incoming web service call done by a client which is a reverse proxy.</param>
		/// <param name="cookies">The reconstructed HTTP cookies from the incoming web service call done by a client which is a reverse proxy. The client which is a reverse proxy will have set the Host and URL in the cookie.</param>
		/// <param name="remoteAddr">IP address of the remote that has done the request and that has been received by the client. This IP is used for IP based restrictions. The value is any of an IPV4 address or an IPV6 one.</param>
		/// <param name="remoteHost">remote host name of the remote that has done the request and that has been received by the client. This host is typically resolved at the client side and it is used to check against FQDN restrictions.</param>
		/// <param name="targetResourceID">Resource id to get the token for.</param>
		/// @since DALMEMEX 10.5
		public string AuthenticateHTTP(Dictionary<String, List<String>> headers, Dictionary<String, String> cookies, string remoteAddr,
            string remoteHost, String targetResourceID, out DalmemexResponseAuthenticate response,ref StatusReturned statusReturned)
        {
            // No input is checked here. Headers, cookies and remote address/host go to the server
            // unchanged, together with this resource's authenticator. Unlike the full
            // AuthenticateToken, an empty ticket always throws here, whatever the server says
            // about continuation.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("DalmemexResourceClient::AuthenticateHTTP: remoteAddr={0} remoteHost={1} targetResourceID={2} ",
                    remoteAddr, remoteHost, targetResourceID);
            }

            IDalmemexAuthenticationV2 authenticationService = AuthenticationWebService as IDalmemexAuthenticationV2;

            if (authenticationService == null)
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::AuthenticateHTTP: authentication service is not initialized");
		
				throw new DalmemexException("Authentication service is not initialized",
					DalmemexAsGlobals.DALMEMEX_SERVICE_NOT_INITIALIZED);
            }
            byte[] authenticatorArray = GetAuthenticator();
			
			response = authenticationService.AuthenticateHTTP( headers, cookies, remoteAddr,
				remoteHost, targetResourceID, authenticatorArray,ref statusReturned);
            if (string.IsNullOrEmpty(response.Ticket))
            {
                if (logger.IsErrorEnabled)
                    logger.ErrorFormat("DalmemexResourceClient::AuthenticateHTTP: No ticket is returned");

                throw new DalmemexException("AuthenticateHTTP: No ticket is returned",
                    DalmemexAsGlobals.DALMEMEX_EMPTY_TICKET);
            }
            return GetTicketFromResponseTicket(response.Ticket);
        }



    }
}
