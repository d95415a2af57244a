using System;
using System.Diagnostics;
using Nordaza.Clients.CommonLibrary;
using Microsoft.Win32;

namespace Nordaza.Scan.App
{
    public class OnlineHelpUtil
    {
        /// <summary>
        /// Gets the value of the private help server from registry (active setting).
        /// </summary>
        public static string GetPrivateHelpServerFromRegistry()
        {
            string privateHelpServer = string.Empty;

            try
            {
                // The setting is read from the local machine hive, so it applies to every user on
                // the computer.
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\GlobalSettings");
                if (registryKey != null)
                {
                    // A missing value yields null rather than an empty string. A value that is not
                    // a string makes the cast throw, so the empty default is returned.
                    privateHelpServer = (string)registryKey.GetValue("S:PrivateHelpServer");
                    registryKey.Close();
                }
                else
                {
                    Trace.WriteLine("Failed to read private help server information from registry. GlobalSettings registry node does not exist.", "3.LOGSEV");
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Failed to read private help server information from registry: " + e.Message, "3.LOGSEV");
            }

            return privateHelpServer;
        }


        /// <summary>
        /// Configures the online hosted help to use a given private help server.
        /// </summary>
        /// <param name="privateHelpServer">Name of the private help server.</param>
        public static void ConfigureOnlineHostedHelp(string privateHelpServer)
        {
            try
            {
                // use default server by default:
                string onlineHelpServer = HtmlHelpWrapper.DefaultOnlineHelpUrl;

                // if custom server url is entered, check if the path is a valid url and set the new base url and not a "virtual" directory path
                if (!string.IsNullOrWhiteSpace(privateHelpServer))
                {
                    // Only absolute URIs are accepted. A relative or virtual path such as
                    // "help/docs" falls back to the default server.
                    if (Uri.IsWellFormedUriString(privateHelpServer, UriKind.Absolute))
                    {
                        onlineHelpServer = privateHelpServer;
                    }
                    else
                    {
                        Trace.WriteLine("Entered private help server is not a valid url. Application will use the default help server.", "3.LOGSEV");
                    }
                }

                // Activate the online help
                HtmlHelpWrapper.ConfigureOnlineHelp(onlineHelpServer);
            }
            catch (Exception e)
            {
                // On failure the online help is left unconfigured and the caller carries on.
                Trace.WriteLine("Failed to configure online hosted help: " + e.Message, "2.LOGSEV");
            }
        }


        /// <summary>
        /// Configures the online hosted help. The default server is used and overwritten by any existing registry setting.
        /// </summary>
        public static void ConfigureOnlineHostedHelp()
        {
            // A registry value replaces the default server only when it is a well-formed absolute
            // URI. A null or empty result keeps the default.
            string privateHelpServer = GetPrivateHelpServerFromRegistry();
            ConfigureOnlineHostedHelp(privateHelpServer);
        }
    }
}
