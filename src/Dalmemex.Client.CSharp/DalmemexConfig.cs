using System.Collections.Generic;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// The settings the authentication service gives its clients: each name with its values.
    /// </summary>
    public class DalmemexConfig : Dictionary<string, List<string>>
    {
        /// <summary>
        /// The first value of the setting, or null if it is not there.
        /// </summary>
        public string GetValue(string name)
        {
            List<string> values;
            return TryGetValue(name, out values) && values != null && values.Count > 0 ? values[0] : null;
        }
    }
}
