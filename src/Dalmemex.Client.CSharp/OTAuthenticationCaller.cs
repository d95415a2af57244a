using System;
using System.ServiceModel;
using System.Text;
using Dalmemex.Client.CSharp.RCSAuthenticationService;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// The calls of the content server's authentication web service that give the client library
    /// the authentication ticket for the user and group service.
    /// </summary>
    public interface IOTAuthentication
    {
        void CreateOTAuthenticationWebService(BasicHttpBinding binding);
        void RelaseOTAuthenticationWebService();
        string RequestForAuthenticationTicket(string userName, string password);
        string RequestForAuthenticationTicket();
    }

    /// <summary>
    /// Calls the authentication web service (Authentication contract) at a URL: an administrator
    /// logs on with name and password; a resource with a token made of its id and an
    /// authenticator of its long-term key.
    /// </summary>
    internal class OTAuthenticationCaller : IOTAuthentication
    {
        private readonly string _url;
        private readonly string _resourceId;
        private readonly DalmemexSecretKey _longTermKey;
        private ChannelFactory<Authentication> _factory;
        private Authentication _service;

        public OTAuthenticationCaller(string url)
        {
            _url = url;
        }

        public OTAuthenticationCaller(string url, string resourceId, DalmemexSecretKey longTermKey)
            : this(url)
        {
            _resourceId = resourceId;
            _longTermKey = longTermKey;
        }

        public void CreateOTAuthenticationWebService(BasicHttpBinding binding)
        {
            _factory = binding != null
                ? new ChannelFactory<Authentication>(binding, new EndpointAddress(_url))
                : new ChannelFactory<Authentication>("AuthenticationPort", new EndpointAddress(_url));
            _service = _factory.CreateChannel();
        }

        public void RelaseOTAuthenticationWebService()
        {
            if (_factory != null)
                _factory.Abort();
            _factory = null;
            _service = null;
        }

        public string RequestForAuthenticationTicket(string userName, string password)
        {
            return _service.Authenticate(new AuthenticateRequest(userName, password)).AuthenticateResult;
        }

        public string RequestForAuthenticationTicket()
        {
            byte[] authenticator = new DalmemexAuthenticator(_resourceId, _longTermKey).GetEncoded();
            string token = DalmemexUtils.SafeEncode(DalmemexUtils.MergeByteArray(new byte[][] { Encoding.UTF8.GetBytes(_resourceId), authenticator }));
            return _service.AuthenticateWithToken(new AuthenticateWithTokenRequest(token)).AuthenticateWithTokenResult;
        }
    }
}
