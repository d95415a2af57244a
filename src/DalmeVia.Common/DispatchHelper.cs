using System;
using System.Linq;
using Microsoft.Win32;

namespace DalmeVia.Common
{
    public static class DispatchHelper
    {
        #region Constants
        // type descriptors
        private const string ClientTypeDescriptorImport = "Import";
        private const string ClientTypeDescriptorCluster = "Cluster";
        private const string ClientTypeDescriptorValidation = "Validation";
        private const string ClientTypeDescriptorCustom = "Custom";
        private const string ClientTypeDescriptorTerminate = "Terminate";

        // client type names
        private const string ClientTypeImport = "Import";
        private const string ClientTypeExtraction = "DrabeTix Professional";
        private const string ClientTypeValidation = "Validation";
        private const string ClientTypeExport = "DrabeTix Professional, Export";
        private const string ClientTypeDataEntry = "DataEntry";
        private const string ClientTypeTerminate = "Terminate";

        //Job step descriptors
        private const string JobStepImport = "Import";
        private const string JobStepRecognition = "Recognition";
        private const string JobStepDataEntry = "DataEntry";
        private const string JobStepExport = "Export";
        private const string JobStepTerminate = "Terminate";

        // job system field names
        private const string FieldConnectorInstanceName = "ConnectorInstanceName";
        private const string FieldDetails = "Details";
        #endregion

        /// <summary>
        /// An empty configHome or serverHome means the value is not yet resolved. Once set, it is
        /// returned for the rest of the process.
        /// </summary>
        static string configHome = "";
        static string serverHome = "";
        static ClientConfig clientConfig;


        /// <summary>
        /// Returns the folder holding the server configuration.
        /// The path will be read from the ClientConfig, whose location is taken
        /// from the registry or from the default locations.
        /// </summary>
        public static string GetProjectsHome()
        {
            if (configHome.Length > 0)
                return configHome;

            var currentUsrRegKey =
                RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
            var localMachineRegKey =
                RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default);

            var subKey = @"Software\AlraVia\Invoice Capture Center";

            var keyUsr = currentUsrRegKey.OpenSubKey(subKey, false);
            var keyLm = localMachineRegKey.OpenSubKey(subKey, false);

            // Lookup order is ClientConfigPath under the current user key, then under the local
            // machine key, then the default path. If the chosen file does not exist,
            // ClientConfig.DefaultLocation is used, even when a registered path was found.
            string registeredPath = null;
            string defaultPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"AlraVia\DrabeTix Dispatch\ClientConfig.xml");
            if (keyUsr != null) registeredPath = (string)keyUsr.GetValue("ClientConfigPath");
            if (registeredPath == null && keyLm != null) registeredPath = (string)keyLm.GetValue("ClientConfigPath");

            if (registeredPath != null) defaultPath = registeredPath;

            if (!System.IO.File.Exists(defaultPath)) defaultPath = ClientConfig.DefaultLocation;
            // clientConfig is only set here, so GetInfoServicesHost requires this method to have
            // run first.
            clientConfig = ClientConfig.ReadFromXml(defaultPath);

            // The config folder is the directory of the default server reference. For example,
            // \\host\share\Config\ServerConfig.dfc gives \\host\share\Config.
            configHome = System.IO.Path.GetDirectoryName(clientConfig.DefaultServerConfigLocator.Reference);

            // configHome is stored before this check, so after a throw a later call returns the
            // same folder unchecked. ServerHomeIsAvailable checks existence on every call.
            if (configHome.Length > 0 && System.IO.Directory.Exists(configHome))
                return configHome;

            throw new Exception("Cannot determine config folder.");
        }


        /// <summary>
        /// Returns the InfoServices host read from the server configuration.
        /// </summary>
        public static string GetInfoServicesHost()
        {
            if (serverHome.Length == 0)
            {
                string reference = clientConfig.DefaultServerConfigLocator.Reference;
                // Falls back to ServerConfigLocator.DefaultReference when the referenced file is
                // missing.
                if (!System.IO.File.Exists(reference)) reference = ServerConfigLocator.DefaultReference;
                serverHome = ServerConfig.ReadFromXml(reference).InfoServicesHost;
            }

            return serverHome;
        }

        /// <summary>
        /// Determines if the server home, i.e. the folder to the server configuration files
        /// is available.
        /// Returns false if the server config folder is not available, because it is on an
        /// exchangeable device, or the device is not ready.
        /// </summary>
        public static bool ServerHomeIsAvailable()
        {
            // Any failure while resolving, such as an unreadable config or a missing folder,
            // reports false instead of throwing.
            try
            {
                string check = GetProjectsHome();
                return (System.IO.Directory.Exists(check));
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Returns the path to the project folder.
        /// </summary>
        public static string GetRdaProjectHome()
        {
            // For example, a projects home of D:\Data\Config gives D:\Data\Config\RdaProject.
            return System.IO.Path.Combine(GetProjectsHome(), GetProjectsHomeName());
        }

        /// <summary>
        /// Returns the name of the project folder.
        /// </summary>
        public static string GetProjectsHomeName()
        {
            return "RdaProject";
        }
    }
}
