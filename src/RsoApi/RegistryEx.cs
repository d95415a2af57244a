/*
 * Reads a value under HKEY_LOCAL_MACHINE, first through the 64-bit registry view and then through
 * the 32-bit view, returning the first non-null value or null when the key or value is missing in
 * both.
 */
using Microsoft.Win32;

namespace RsoApi
{
    /// <summary>
    /// Registry Extended
    /// </summary>
    public class RegistryEx
    {
        /// <summary>
        /// Gets the registry value
        /// </summary>
        /// <param name="registryPath">registryPath</param>
        /// <param name="registryKey">registryKey</param>
        /// <returns>Registry Value</returns>
        public static object GetValue6432(string registryPath, string registryKey)
        {
            object oValue = null;
            // The 64-bit view is asked first, so when both views hold the value the 64-bit one is
            // returned.
            using (RegistryKey oBaseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                // May happen for a 32bits process on 32bits OS
                if (oBaseKey != null)
                {
                    // Search in 64 bits
                    using (RegistryKey oKey = oBaseKey.OpenSubKey(registryPath))
                    {
                        // OpenSubKey returns null when the path does not exist, which moves the
                        // search on to the 32-bit view.
                        if (oKey != null)
                        {
                            oValue = oKey.GetValue(registryKey);
                            if (oValue != null)
                                return oValue;
                        }
                    }
                }
            }
            // Search in 32 bits
            if (oValue == null)
            {
                using (RegistryKey oBaseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    if (oBaseKey != null)
                    {
                        using (RegistryKey oKey = oBaseKey.OpenSubKey(registryPath))
                        {
                            if (oKey != null)
                            {
                                oValue = oKey.GetValue(registryKey);
                                if (oValue != null)
                                    return oValue;
                            }
                        }
                    }
                }
            }
            // Null here means neither view had the key or the value.
            return oValue;
        }
    }
}
