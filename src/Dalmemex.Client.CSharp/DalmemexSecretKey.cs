namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// A secret key (the long-term key of a resource, or a session key) as raw bytes.
    /// </summary>
    public class DalmemexSecretKey
    {
        public byte[] SecretKey { get; private set; }

        public int Length => SecretKey == null ? 0 : SecretKey.Length;

        public DalmemexSecretKey(byte[] secretKey)
        {
            SecretKey = secretKey;
        }
    }
}
