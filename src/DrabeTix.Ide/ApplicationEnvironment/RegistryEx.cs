using Microsoft.Win32;

namespace DrabeTix.ApplicationEnvironment
{
    /// <summary>
    /// Extensions to the <c>Registry</c> class.
    /// </summary>
    public class RegistryEx
    {
        /// <summary>
        /// Retrieves the specified Key/Value pair from a path in the local machine registry
        /// </summary>
        /// <param name="registryPath">The path of the sub key below HKEY_LOCAL_MACHINE.</param>
        /// <param name="registryKey">The name of the value to retrieve.</param>
        /// <returns><c>null</c> if the Key could not be found</returns>
        public static object GetValue6432(string registryPath, string registryKey)
        {
            // Stays null when either the sub key or the named value is missing, so callers cannot
            // tell the two cases apart.
            object retval = null;
            // Opens read-only under HKEY_LOCAL_MACHINE; the using block closes the key before the
            // value is returned.
            using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(registryPath))
            {
                if (regkey != null)
                {
                    retval = regkey.GetValue(registryKey);
                }
            }
            return retval;
        }
    }
}
