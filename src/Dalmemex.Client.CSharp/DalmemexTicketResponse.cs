using Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// A validated ticket as the authentication service returns it: the ticket's cipher text and
    /// the encrypted client data map.
    /// </summary>
    public class DalmemexTicketResponse
    {
        public string CipherText { get; private set; }
        public byte[] ClientDataMap { get; private set; }

        public DalmemexTicketResponse(ticketResponse response)
        {
            CipherText = response.cipherText;
            ClientDataMap = response.clientDataMap;
        }
    }
}
