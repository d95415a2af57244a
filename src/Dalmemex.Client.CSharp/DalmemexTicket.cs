using System.Text;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// A resource ticket: the user and resource it was issued for and its session key, encrypted
    /// with the resource's long-term key and sent in the safe encoding behind the version prefix.
    /// </summary>
    public class DalmemexTicket
    {
        public static readonly string V2TICKET = DalmemexAsGlobals.DALMEMEX_V2TICKET_PREF;

        public string UserId { get; private set; }
        public string ResourceId { get; private set; }
        public DalmemexSecretKey SessionKey { get; private set; }
        public DalmemexDatamap DataMap { get; set; }

        public DalmemexTicket(string userId, string resourceId, DalmemexSecretKey sessionKey)
        {
            UserId = userId;
            ResourceId = resourceId;
            SessionKey = sessionKey;
        }

        public static DalmemexTicket ParseDalmemexTicket(string cipherText, DalmemexSecretKey key)
        {
            if (cipherText == null)
                throw new DalmemexException("ParseDalmemexTicket: no ticket", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            string text = cipherText.StartsWith(V2TICKET) ? cipherText.Substring(V2TICKET.Length) : cipherText;
            byte[][] parts = DalmemexUtils.SplitByteArray(DalmemexSecurityProvider.Instance.Decrypt(DalmemexUtils.SafeDecode(text), key));
            if (parts == null || parts.Length < 3)
                throw new DalmemexException("ParseDalmemexTicket: invalid ticket", DalmemexAsGlobals.DALMEMEX_INVALID_V2TICKET);
            return new DalmemexTicket(Encoding.UTF8.GetString(parts[0]), Encoding.UTF8.GetString(parts[1]), new DalmemexSecretKey(parts[2]));
        }
    }
}
