using System.Collections.Generic;
using System.ServiceModel;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// The calls of the authentication service that every client uses (configuration, resources,
    /// integrated log-on and resource tickets).
    /// </summary>
    public interface IDalmemexAuthentication
    {
        void CreateAuthenticationWebService(BasicHttpBinding binding);
        void RelaseAuthenticationWebService();
        DalmemexSecretKey BindResource(string resourceId, byte[] auth);
        void UnbindResource(string resourceId, byte[] auth);
        DalmemexConfig GetConfig();
        List<DalmemexResource> GetResources(string filter);
        DalmemexResource GetResourceByID(string resourceId);
        DalmemexResponseAuthenticate RequestTicketForResource(string oldTicket, string resourceId, string targetResourceId);
        DalmemexResponseAuthenticate RequestTicketForUser(string resourceId, string resourceUserId, string dalmemexTicket, byte[] authenticator);
        DalmemexSecretKey ActivateResource(string resourceId);
        void DeactivateResource(string resourceId, byte[] auth);
        DalmemexResponseAuthenticate AuthenticateCurrentUser(string sNTAuthenticationProvider, string sSPN);
    }

    /// <summary>
    /// The calls of the second version of the authentication service: log-on with credentials,
    /// tokens or HTTP data, tickets with client data, and the authentication handlers.
    /// </summary>
    public interface IDalmemexAuthenticationV2 : IDalmemexAuthentication
    {
        string AuthenticationTicket { get; set; }

        DalmemexResponseAuthenticate AuthenticateCredentials(List<string> credentials, byte[] clientData, Dictionary<string, List<string>> headers, Dictionary<string, string> cookies, string remoteAddr, string remoteHost, string targetResourceID, byte[] authenticator, ref StatusReturned statusReturned);
        DalmemexResponseAuthenticate AuthenticateToken(byte[] tokenBinary, byte[] continuationContext, byte[] clientData, Dictionary<string, List<string>> headers, Dictionary<string, string> cookies, string remoteAddr, string remoteHost, string targetResourceID, byte[] authenticator, ref StatusReturned statusReturned);
        DalmemexResponseAuthenticate AuthenticateHTTP(Dictionary<string, List<string>> headers, Dictionary<string, string> cookies, string remoteAddr, string remoteHost, string targetResourceID, byte[] authenticator, ref StatusReturned statusReturned);
        DalmemexResponseAuthenticate AuthenticateWithPassword(string username, string password, string resourceId);
        DalmemexResponseAuthenticate AuthenticateWithPassword(string username, string password, string resourceId, ref StatusReturned statusReturned);
        void ResetPassword(string userid, string newPassword, string oldPassword);
        List<DalmemexAuthenticationHandlerInfo> ListInstalledAuthenticationHandlers();
        List<DalmemexAuthenticationHandlerInfo> ListRegisteredAuthenticationHandlers();
        void CreateAuthenticationHandler(DalmemexAuthenticationHandlerInfo info);
        DalmemexAuthenticationHandlerInfo GetInstalledAuthenticationHandler(string name);
        void SetAuthenticationHandlerStatus(string name, bool enabled);
        void SetAuthenticationHandlerScope(string name, string[] scopeList);
        void SetAuthenticationHandlerPriority(string name, int priority);
        void RemoveInstalledAuthenticationHandler(string name);
        DalmemexResponseAuthenticate RequestTicketForUserWithClientData(string userName, string resourceId, string ticket, byte[] authenticator, Dictionary<string, string> dataMap);
        DalmemexResponseAuthenticate RequestTicketForResourceWithClientData(string oldTicket, string resourceId, string targetResourceId, Dictionary<string, string> dataMap);
        DalmemexTicketResponse ValidateTicket(string ticket, string resourceId, byte[] authenticator);
        DalmemexResponseAuthenticate AuthenticateToken(byte[] tokenBinary, byte[] continuationContext);
    }
}
