/*
 * Checks in two independent ways whether the SAP .NET connector is available.
 * IsSAPConnectorInstalled uses SearchRegistry on three uninstall locations, looking for a
 * DisplayName equal to the given name. IsSAPConnectorInGAC loads ScanSapNcoAdapter.dll for
 * reflection only and reports whether its referenced sapnco assembly resolves from the global
 * assembly cache. Both public methods catch and log exceptions with Trace and return false rather
 * than let them escape.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Reflection;

namespace Nordaza.Scan.Extension.SAPExtension
{
    public class SapNcoValidator
    {
        /// <summary>
        /// Searches registry.
        /// </summary>
        /// <param name="registryHive">The registry hive.</param>
        /// <param name="subKeyName">Name of the sub key.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="applicationName">Name of the application.</param>
        /// <returns></returns>
        private static bool SearchRegistry(RegistryHive registryHive, string subKeyName, string attributeName, string applicationName)
        {
            // This using disposes both the base key and the subkey. If subKeyName does not exist,
            // yKey is null and the search returns false. Exceptions from opening these keys are
            // not caught here and reach the caller.
            using (RegistryKey zKey = RegistryKey.OpenBaseKey(registryHive, RegistryView.Default),
                yKey = zKey.OpenSubKey(subKeyName))

            {
                if (yKey != null)
                {
                    foreach (string existentSubKey in yKey.GetSubKeyNames())
                    {
                        using (RegistryKey xKey = yKey.OpenSubKey(existentSubKey))
                        {
                            try
                            {
                                // A missing or non-string value gives null, which never matches.
                                // The comparison is ordinal and ignores case, and the first
                                // matching entry ends the search.
                                string appName = xKey.GetValue(attributeName) as string;
                                if (applicationName.Equals(appName, StringComparison.OrdinalIgnoreCase))
                                {
                                    return true;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure on one entry, such as a subkey that cannot be opened,
                                // is logged and the loop moves on to the next entry.
                                Trace.WriteLine("SapNcoValidator.SearchRegistry(): " + ex.Message, "7.LOGSEV");
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether sap connector 
        /// installed by checking registry
        /// </summary>
        /// <param name="applicationName">Name of the sap application.</param>
        /// <returns>
        ///   <c>true</c> if [is sap connector installed] [the specified application name]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSAPConnectorInstalled(string applicationName)
        {
            try
            {
                Trace.WriteLine("Checking for '" + applicationName + "' installation", "7.LOGSEV");
                string subKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                // Locations are searched in order: the per-user uninstall entries first, then the
                // machine-wide entries, then the Wow6432Node branch that holds 32-bit entries on
                // 64-bit Windows. The first match returns true.
                if (SearchRegistry(RegistryHive.CurrentUser, subKey, "DisplayName", applicationName))
                {
                    return true;
                }

                subKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                if (SearchRegistry(RegistryHive.LocalMachine, subKey, "DisplayName", applicationName))
                {
                    return true;
                }

                subKey = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
                if (SearchRegistry(RegistryHive.LocalMachine, subKey, "DisplayName", applicationName))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as one from opening a registry key, is logged and the method
                // reports the connector as not installed.
                Trace.WriteLine("SapNcoValidator.IsNetConnectorInstalled(): " + ex.Message, "2.LOGSEV");
            }

            return false;
        }

        /// <summary>
        /// Determines whether sap connector is present in GAC
        /// </summary>
        /// <returns>
        ///   <c>true</c> if sapnco.dll is in the GAC; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSAPConnectorInGAC()
        {
            bool bRet = false;
            try
            {
                Assembly SapNcoAdapter = null;

                try
                {
                    // First attempt uses a bare file name, which is resolved relative to the
                    // current directory.
                    SapNcoAdapter = Assembly.ReflectionOnlyLoadFrom("ScanSapNcoAdapter.dll");
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Load ScanSapNcoAdapter: " + ex.Message, "3.LOGSEV");

                    // Fallback reads the scan client's bin directory from CLIENTS_BIN under HKLM
                    // and loads the adapter from there. If the key or value is missing,
                    // SapNcoAdapter stays null and GetReferencedAssemblies throws into the outer
                    // catch. A failure of this second load also ends up in the outer catch.
                    RegistryKey keyScan = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\NORDAZA\NORDAZA_ARCHIVE\CLIENT_INST_SCAN");
                    if (keyScan != null)
                    {
                        string binPath = (string)keyScan.GetValue("CLIENTS_BIN");
                        if (!String.IsNullOrEmpty(binPath))
                        {
                            string dllPath = Path.Combine(binPath, "ScanSapNcoAdapter.dll");
                            SapNcoAdapter = Assembly.ReflectionOnlyLoadFrom(dllPath);
                        }
                    }
                }

                foreach (AssemblyName assemblyName in SapNcoAdapter.GetReferencedAssemblies())
                {
                    try
                    {
                        // Only referenced names containing sapnco are checked. Each is loaded
                        // reflection-only by full name, and if several match, the last one decides
                        // the result.
                        if (assemblyName.FullName.Contains("sapnco"))
                        {
                            bRet = Assembly.ReflectionOnlyLoad(assemblyName.FullName).GlobalAssemblyCache;
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("SapNcoValidator.ReflectionOnlyLoad(): " + ex.Message, "2.LOGSEV");
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only when the adapter could not be loaded by either path, so bRet is
                // still false here.
                Trace.WriteLine("SapNcoValidator.IsConnectorRegistered(): " + ex.Message, "2.LOGSEV");
            }
            return bRet;
        }
    }
}
