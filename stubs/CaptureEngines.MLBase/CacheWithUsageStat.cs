// Stand-in for the cache of the recognition engines' machine-learning base library (not served by
// any registry): keeps up to its capacity of values by key and, when full, drops the entry used
// least often to make room.
using System.Collections.Generic;
using System.Linq;

namespace CaptureEngines.MLBase.IO
{
    public class CacheWithUsageStat<T>
    {
        private readonly int capacity;
        private readonly Dictionary<string, T> values = new Dictionary<string, T>();
        private readonly Dictionary<string, int> uses = new Dictionary<string, int>();

        public CacheWithUsageStat(int capacity)
        {
            this.capacity = capacity;
        }

        public bool TryGetValue(string key, ref T value)
        {
            lock (values)
            {
                if (!values.TryGetValue(key, out T found))
                {
                    return false;
                }
                uses[key]++;
                value = found;
                return true;
            }
        }

        public void Store(string key, T value)
        {
            lock (values)
            {
                if (!values.ContainsKey(key) && values.Count >= capacity)
                {
                    string leastUsed = uses.OrderBy(u => u.Value).First().Key;
                    values.Remove(leastUsed);
                    uses.Remove(leastUsed);
                }
                values[key] = value;
                uses[key] = 1;
            }
        }
    }
}
