/*
 * Holds a named map from feature keys to typed values. FeatureSetLoader creates it with a name and
 * fills it through Add, and readers either look up single values with TryGet or take a copy of the
 * whole map through Features.
 */
namespace BELRAVEL.Features
{
    using System.Reflection;
    using System.Collections.Generic;
    using System.Security.Permissions;

    using BELRAVEL.Security;

    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "00240000048000009400000006020000002400005253413100040000010001005dfd3042e83d8edc452ca3b8f41022d73c591b9c720a43e43d0f722b3b27d0f5867f4aaedae1695df1aadaf6da9c5a8c9aa56fd01d2d05d702c321e2dd81240e96ab0cd4299b6cec1cc7162e79788ac3b57354cd0c08f30d90dd427f6e3652a49aab53f0c5f0eba9fbce84b0e2895974656a149126826e8e6245afeaab45e6a9")]
    internal sealed class FeatureSet
    {
        private string m_Name;

        private string m_Xml;

        private Dictionary<string, object> m_KeyValues;

        public FeatureSet(string name)
        {
            this.m_Name = name;
            TokenTransfer.CheckToken(System.Reflection.Assembly.GetCallingAssembly().Location, "FeatureSet");

            m_KeyValues = new Dictionary<string, object>();
        }

        public bool TryGet<T>(string key, out T value)
        {
            TokenTransfer.CheckToken(System.Reflection.Assembly.GetCallingAssembly().Location, System.Reflection.MethodBase.GetCurrentMethod().Name);

            object o;

            value = default(T);

            o = null;

            if (m_KeyValues.TryGetValue(key, out o))
            {
                // An unboxing cast, so a stored value of another type throws InvalidCastException;
                // for example a stored bool read with TryGet<int> throws instead of returning
                // false.
                value = (T)o;

                return true;
            }

            return false;
        }

        public bool TryGet(string key, out object value)
        {
            TokenTransfer.CheckToken(System.Reflection.Assembly.GetCallingAssembly().Location, System.Reflection.MethodBase.GetCurrentMethod().Name);

            return TryGet<object>(key, out value);
        }

        public string Name
        {
            get
            { 
                return m_Name;
            }
        }


        internal void Add(string key, object value)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, and
            // FeatureSetLoader.Load does not catch it, so a definition that repeats a key fails
            // the whole load.
            m_KeyValues.Add(key, value);
        }

        internal Dictionary<string, object> Features
        {
            get
            {
                // Returns a shallow copy: callers cannot change this set's map, but the value
                // objects are shared.
                return new Dictionary<string, object>(m_KeyValues);
            } 
        }
    }
}
