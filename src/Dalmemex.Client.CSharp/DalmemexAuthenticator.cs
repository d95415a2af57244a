using System;
using System.Text;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// Proves that a client holds a secret key: the identity and the current time (UTC
    /// milliseconds), encrypted with the key.
    /// </summary>
    public class DalmemexAuthenticator
    {
        private readonly string _id;
        private readonly DalmemexSecretKey _key;

        public DalmemexAuthenticator()
        {
        }

        public DalmemexAuthenticator(string id, DalmemexSecretKey key)
        {
            _id = id;
            _key = key;
        }

        public byte[] GetEncoded()
        {
            byte[] plain = DalmemexUtils.MergeByteArray(new byte[][] {
                Encoding.UTF8.GetBytes(_id ?? string.Empty),
                BitConverter.GetBytes(DalmemexUtils.GetCurrentTimeMillisecondsUtc()) });
            return DalmemexSecurityProvider.Instance.Encrypt(plain, _key);
        }
    }
}
