using System;
using System.Collections.Generic;

namespace Bob
{
    /// <summary>
    /// Custom Comparer for taking only zones
    /// <br/>
    /// If the zones are equal it is assumed to be a duplicated result
    /// </summary>
    public class SerializationResultEqualityComparerByZone : IEqualityComparer<SerializationResult>
    {
        /// <summary>
        /// Only the zones are compared; two results with different contents but the same zone count
        /// as duplicates. A null zone on the first argument throws.
        /// </summary>
        public bool Equals(SerializationResult a, SerializationResult b)
        {
            return a.Zone.Equals(b.Zone);
        }

        public int GetHashCode(SerializationResult a)
        {
            // A null zone hashes to 0 so the comparer can be used as a dictionary or Distinct key.
            object zone = a.Zone;
            return zone == null ? 0 : zone.GetHashCode();
        }
    }
}
