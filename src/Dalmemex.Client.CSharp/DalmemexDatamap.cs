using System.Collections.Generic;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// The data a ticket carries for its resource: public entries, and private ones (such as
    /// the validated flag) that only the client library reads. Encoded as two string maps,
    /// the whole encrypted with the session key.
    /// </summary>
    public class DalmemexDatamap
    {
        private readonly Dictionary<string, string> _dataMap = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _privateDataMap = new Dictionary<string, string>();
        private readonly DalmemexSecretKey _sessionKey;

        public DalmemexDatamap(DalmemexSecretKey sessionKey, DalmemexSecretKey longTermKey, byte[] encoded)
        {
            _sessionKey = sessionKey;
            if (encoded == null || encoded.Length == 0)
                return;
            byte[][] maps = DalmemexUtils.SplitByteArray(DalmemexSecurityProvider.Instance.Decrypt(encoded, sessionKey ?? longTermKey));
            if (maps.Length > 0 && maps[0] != null)
                _dataMap = DalmemexUtils.ByteArrayToStringMap(maps[0]) ?? _dataMap;
            if (maps.Length > 1 && maps[1] != null)
                _privateDataMap = DalmemexUtils.ByteArrayToStringMap(maps[1]) ?? _privateDataMap;
        }

        public Dictionary<string, string> GetDataMap()
        {
            return _dataMap;
        }

        public Dictionary<string, string> GetPrivateDataMap()
        {
            return _privateDataMap;
        }

        public void PutPrivateEntry(string key, string value)
        {
            _privateDataMap[key] = value;
        }

        public byte[] GetEncoded()
        {
            byte[] plain = DalmemexUtils.MergeByteArray(new byte[][] {
                DalmemexUtils.StringMapToByteArray(_dataMap), DalmemexUtils.StringMapToByteArray(_privateDataMap) });
            return DalmemexSecurityProvider.Instance.Encrypt(plain, _sessionKey);
        }
    }
}
