using Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// The outcome of an authentication: the ticket and user, or (when another round is needed)
    /// the continuation flag with the token for the next round.
    /// </summary>
    public class DalmemexResponseAuthenticate
    {
        public string Ticket { get; private set; }
        public string UserId { get; private set; }
        public string Token { get; private set; }
        public bool Continuation { get; private set; }
        public byte[] ContinuationContext { get; private set; }

        public DalmemexResponseAuthenticate(responseAuthenticateV2 response)
        {
            Ticket = response.ticket;
            UserId = response.userId;
            Token = response.token;
            Continuation = response.continuation;
            ContinuationContext = response.continuationContext;
        }
    }
}
