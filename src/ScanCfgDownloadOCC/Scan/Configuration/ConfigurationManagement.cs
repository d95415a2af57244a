using System;
using System.Diagnostics;
using System.IO;

using DrabeTix.Diagnostics.Tracing;

using Nordaza.Clients.ConfigManager;

namespace Scan.Configuration
{
    /// <summary>
    /// Provides methods for configuration management on / between server and clients. 
    /// </summary>
    public static class ConfigurationManagement
    {
        /// <summary>
        /// Verify if user has administrator privileges.
        /// </summary>
        /// <returns>Privileges are sufficient.</returns>
        public static bool IsSystemAdministrator()
        {
            // Any failure to resolve the current identity or its role counts as "not an
            // administrator"; the method never throws.
            var isAdmin = false;
            try
            {
                System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
                System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(identity);
                isAdmin = principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException ex)
            {
                isAdmin = false;
                Trace.WriteLine(ex.Message, DiagnosticLogging.Warning);
            }
            catch (Exception ex)
            {
                isAdmin = false;
                Trace.WriteLine(ex.Message, DiagnosticLogging.DefaultLevel);
            }
            return (isAdmin);
        }

        /// <summary>
        /// Download configuration from specified server, uri.
        /// </summary>
        /// <param name="serverUri">Dispatcher uri.</param>
        /// <param name="configurationName">Configuration name to be fetched from server.</param>
        /// <param name="verbose">If true, verbose messages are logged to trace. Else messages are logged with lower level of details.</param>
        /// <param name="forceDownload">Disable server configuration timestamp check and always download current server configuration.</param>
        /// <returns>True, if configuration update was successful.</returns>
        public static bool DownloadConfiguration(string serverUri, string configurationName, bool verbose, bool forceDownload)
        {
            if (verbose)
            {
                Trace.WriteLine(string.Format("Start download of configuration '{0}'.", configurationName), DiagnosticLogging.Debug);
            }

            //attempt to get the selected configuration from the server
            var profileInfo = ESProfileManagement.GetESProfileInfo(serverUri, configurationName);
            if (profileInfo == null)
            {
                Trace.WriteLine("Configuration download is not possible. Selected configuration does not exist on server.", DiagnosticLogging.DefaultLevel);
                return false;
            }

            //extract and convert timestamp for comparison with last downloaded configuration
            var timespan = profileInfo.ModificationDateUTC - new DateTime(1970, 1, 1);
            // Seconds since 1970-01-01, truncated to int. A change at 1970-01-01 00:01:40 UTC
            // gives 100. This same value is stored locally and compared below, so both sides must
            // keep this unit.
            var totalSeconds = (int)timespan.TotalSeconds;                          // server timestamp to be stored in local registry
            // The stored copy is reused when the server timestamp is equal to or older than this
            // value. Only a strictly newer server copy is downloaded unless forceDownload is set.
            var localTimestamp = OCCRegistrySettings.GetRegistryConfigurationDownloadTimeStamp(configurationName);

            //skip download if server timestamp match local timestamp
            if (!forceDownload && (totalSeconds <= localTimestamp))
            {
                Trace.WriteLine(string.Format("Configuration '{0}' is up to date. Download of is not necessary.", configurationName), DiagnosticLogging.Debug);
                // An older server copy still counts as success, and the stored group copy is
                // applied as it is.
                if (totalSeconds < localTimestamp)
                {
                    Trace.WriteLine(string.Format("Server configuration is older than local configuration. Local configuration will not be replaced!"), DiagnosticLogging.Warning);
                }
                //update current configuration with the stored configuration
                if (!UpdateCurrentConfig(configurationName))
                {
                    Trace.WriteLine(string.Format("Unable to update current configuration with configuration '{0}'.", configurationName), DiagnosticLogging.DefaultLevel);
                    return false;
                }
            }
            else
            {
                //get configuration data from server
                byte[] profileData = ESProfileManagement.GetESProfileData(profileInfo);
                // A missing or empty server copy stops here before the local registry is touched.
                if (profileData == null)
                {
                    Trace.WriteLine("Selected configuration on server is empty.", DiagnosticLogging.DefaultLevel);
                    return false;
                }
                //update registry configuration node with downloaded configuration
                if (!UpdateRegistryConfigurationWithBlob(profileData, configurationName))
                {
                    Trace.WriteLine(string.Format("Error to update current configuration with configuration '{0}'.", configurationName), DiagnosticLogging.DefaultLevel);
                    return false;
                }

                //update local registry configuration timestamp
                OCCRegistrySettings.SetRegistryConfigurationDownloadTimeStamp(configurationName, totalSeconds);
            }
            // Reached on both paths, so the name is recorded whether the stored copy was reused or
            // a fresh one was written.
            OCCRegistrySettings.ProfileTempName = configurationName;

            //write information about the configuration
            if (verbose)
            {
                Trace.WriteLine(string.Format("Configuration '{0}' was successfully updated.", configurationName), DiagnosticLogging.Debug);
                Trace.WriteLine(string.Format("Configuration details: Displayname '{0}', timestamp '{1} ({2})', version '{3}', comment '{4}'.", profileInfo.DisplayName, profileInfo.ModificationDateUTC, totalSeconds, profileInfo.ProfileVersionNr, profileInfo.Comment), DiagnosticLogging.Debug);
            }
            return true;
        }

        /// <summary>
        /// Update the registry with the configuration blob that is read from the database.
        /// </summary>
        /// <param name="configData">Blob containing .reg file from database</param>
        /// <param name="configName">Profil name.</param>
        /// <returns>True, if registry configuration was updated with blob.</returns>
        public static bool UpdateRegistryConfigurationWithBlob(byte[] configData, string configName)
        {
            // Null or zero-length data is rejected before any file or registry work.
            if (configData == null || configData.Length == 0)
            {
                Trace.WriteLine("Empty configuration.", DiagnosticLogging.DefaultLevel);
                return false;
            }
            if (string.IsNullOrEmpty(configName))
            {
                Trace.WriteLine("Internal error: configuration not specified.", DiagnosticLogging.DefaultLevel);
                return false;
            }

            string tmpFile = string.Empty;
            try
            {
                //write blob to temporary file
                tmpFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
                // The name from GetRandomFileName is new, so OpenOrCreate creates a fresh file
                // here.
                using (var tempfile = new System.IO.FileStream(tmpFile, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write))
                {
                    tempfile.Write(configData, 0, configData.Length);
                    tempfile.Close();
                }
                //import selected configuration and write it to current registry configuration
                if (!ImportConfigurationFromFile(tmpFile, configName))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, DiagnosticLogging.DefaultLevel);
            }
            finally
            {
                // The temporary file is removed on success, failure and exception alike. The check
                // also covers an exception thrown before the path was built.
                if (!string.IsNullOrEmpty(tmpFile) && File.Exists(tmpFile))
                {
                    File.Delete(tmpFile);
                }
            }
            return false;
        }

        /// <summary>
        /// Update current configuration with configuration from the selected configuration group.
        /// </summary>
        /// <param name="groupConfigurationName">Selected configuration group.</param>
        /// <returns>True, if update was successful.</returns>
        public static bool UpdateCurrentConfig(string groupConfigurationName)
        {
            if (string.IsNullOrEmpty(groupConfigurationName))
            {
                Trace.WriteLine("Internal error: configuration not specified.", DiagnosticLogging.DefaultLevel);
                return false;
            }

            // Root registry config node for current configuration
            Nordaza.Clients.ConfigManager.RegistryConfigNode currentRoot = new Nordaza.Clients.ConfigManager.RegistryConfigNode(Nordaza.Clients.ConfigManager.RegistryRoot.LocalMachine, OCCRegistrySettings.NordazaCurrentConfigKeyPath);
            if (currentRoot == null)
            {
                Trace.WriteLine("Cannot retrieve current configuration registry root.", DiagnosticLogging.DefaultLevel);
                return false;
            }

            // Root registry config node for selected configuration
            var selectedConfigurationKeyPath = OCCRegistrySettings.NordazaGroupKeyPath +
                                   @"\" + groupConfigurationName + @"\" + (@"HKLM");
            Nordaza.Clients.ConfigManager.RegistryConfigNode selectedRoot = new Nordaza.Clients.ConfigManager.RegistryConfigNode(Nordaza.Clients.ConfigManager.RegistryRoot.LocalMachine, selectedConfigurationKeyPath);
            if (selectedRoot == null)
            {
                Trace.WriteLine("Cannot retrieve selected configuration registry root.", DiagnosticLogging.DefaultLevel);
                return false;
            }

            // Copy current config to memory config
            MemoryConfigNode currentMemoryConfigCopy = new MemoryConfigNode();
            ConfigNodeOperations.Copy(currentMemoryConfigCopy, currentRoot);

            // Copy selected config to current config
            try
            {
                ConfigNodeOperations.Clear(currentRoot);
                ConfigNodeOperations.Copy(currentRoot, selectedRoot);
            }
            catch (Exception ex)
            {
                // Clears the partly copied state first so that the restore does not merge with
                // leftovers from the failed copy.
                ConfigNodeOperations.Clear(currentRoot);
                ConfigNodeOperations.Copy(currentRoot, currentMemoryConfigCopy);
                Trace.WriteLine(ex.Message, DiagnosticLogging.DefaultLevel);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Export current configuration to specified file on disk.
        /// </summary>
        /// <param name="fileName">Filename where configuration is stored.</param>
        /// <returns>True, if export was successful.</returns>
        public static bool ExportConfigurationToFile(string fileName)
        {
            if (fileName == null || fileName.Length <= 0)
            {
                Trace.WriteLine("Temporary filename not set for configuration export.", DiagnosticLogging.DefaultLevel);
                return false;
            }

            // Root registry config node for current configuration
            RegistryConfigNode currentRoot = new Nordaza.Clients.ConfigManager.RegistryConfigNode(Nordaza.Clients.ConfigManager.RegistryRoot.LocalMachine, OCCRegistrySettings.NordazaCurrentConfigKeyPath);
            // File config node to store current configuration
            FileConfigNode tmpSaveTo = new FileConfigNode();
            // Copies into memory first, so only Save touches the file and only Save is guarded by
            // the try.
            ConfigNodeOperations.Copy(tmpSaveTo, currentRoot);
            try
            {
                tmpSaveTo.Save(fileName);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, DiagnosticLogging.DefaultLevel);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Import configuration from the given file to the server configuration and/or update the current configuration with the imported one.
        /// </summary>
        /// <param name="fileName">The file name of the file to be imported.</param>
        /// <param name="groupConfigurationName">Name of application configuration</param>
        /// <returns>True, if import was successful.</returns>
        public static bool ImportConfigurationFromFile(string fileName, string groupConfigurationName)
        {
            if (fileName == null || fileName.Length <= 0)
            {
                Trace.WriteLine("Temporary filename not set for configuration import.", DiagnosticLogging.DefaultLevel);
                return false;
            }

            // Root registry config node for current configuration
            RegistryConfigNode currentRoot = new Nordaza.Clients.ConfigManager.RegistryConfigNode(Nordaza.Clients.ConfigManager.RegistryRoot.LocalMachine, OCCRegistrySettings.NordazaCurrentConfigKeyPath);
            // Stays null when no group name is given. The file then goes only into the current
            // configuration and the group repository is not changed.
            RegistryConfigNode selectedRoot = null;
            if (!string.IsNullOrEmpty(groupConfigurationName))
            {
                var selectedConfigurationKeyPath = OCCRegistrySettings.NordazaGroupKeyPath +
                                       @"\" + groupConfigurationName + @"\" + (@"HKLM");
                selectedRoot = new Nordaza.Clients.ConfigManager.RegistryConfigNode(Nordaza.Clients.ConfigManager.RegistryRoot.LocalMachine, selectedConfigurationKeyPath);
            }

            // File config node to load config from file
            FileConfigNode configFromFile = new FileConfigNode();
            try
            {
                // The file is parsed before any registry node is cleared, so invalid data leaves
                // both trees as they were.
                configFromFile.Load(fileName);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Configuration data are invalid and cannot be imported.", DiagnosticLogging.DefaultLevel);
                Trace.WriteLine(ex.Message, DiagnosticLogging.DefaultLevel);
                return false;
            }

            // Copy current config to memory config
            MemoryConfigNode currentMemoryConfigCopy = new MemoryConfigNode();
            ConfigNodeOperations.Copy(currentMemoryConfigCopy, currentRoot);

            // Copy file config to repository and/or current config
            try
            {
                if (selectedRoot != null)
                {
                    // The group repository is written before the current configuration, so a later
                    // reuse of the stored copy sees the same data.
                    ConfigNodeOperations.Clear(selectedRoot);
                    ConfigNodeOperations.Copy(selectedRoot, configFromFile);
                }
                ConfigNodeOperations.Clear(currentRoot);
                ConfigNodeOperations.Copy(currentRoot, configFromFile);
            }
            catch (Exception ex)
            {
                ConfigNodeOperations.Clear(currentRoot);
                ConfigNodeOperations.Copy(currentRoot, currentMemoryConfigCopy);
                Trace.WriteLine(ex.Message, DiagnosticLogging.DefaultLevel);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows the localized success text with the configuration name inserted, using the
        /// application name as the caption.
        /// </summary>
        public static void ShowSuccessMessageBox(string application, string configuration)
        {
            System.Windows.Forms.MessageBox.Show(string.Format(Scan.Configuration.Properties.Resources.Configuration0WasSuccessfullyUpdated, configuration),
                          application, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        }

        /// <summary>
        /// Shows the localized download-failure text with the configuration name inserted, using
        /// the application name as the caption.
        /// </summary>
        public static void ShowErrorMessageBox(string application, string configuration)
        {
            System.Windows.Forms.MessageBox.Show(string.Format(Scan.Configuration.Properties.Resources.DownloadOfConfiguration0Failed, configuration),
                          application, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }
    }
}
