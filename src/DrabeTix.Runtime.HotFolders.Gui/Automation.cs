/*
 * Static helpers that act on connector instances through a remote configuration service reached
 * over .NET Remoting TCP. Both public methods call ConnectService first, which creates the proxy
 * once, stores it in Globals.Service and reuses it on later calls. DeleteConnectors matches
 * instances by site map and removes them; GetErrorDocument passes a guid straight to the service.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Remoting;
using DrabeTix.Runtime.HotFolders.Common;
using System.Security;

namespace DrabeTix.Runtime.HotFolders
{
    public static class Automation
    {
        /// <summary>
        /// Deletes all configurations whose site map equals the given site map filter (ignoring case).
        /// </summary>
        /// <param name="siteMapFilter">Site map of the sites that should be deleted</param>
        public static void DeleteConnectors(string siteMapFilter)
        {
            // An empty string also raises ArgumentNullException here, not only null.
            if (string.IsNullOrEmpty(siteMapFilter))
                throw new ArgumentNullException("siteMapFilter");

            ConnectService();

            // The instances are fetched once into a list, and the loop works only on that list.
            List<InstanceInfo> allConfigurations = new List<InstanceInfo>(Globals.Service.GetConnectorInstances());
            foreach (InstanceInfo instanceInfo in allConfigurations)
            {
                // Both sides are lowered, so "Main" and "MAIN" both become "main" and match.
                if (instanceInfo.Config.SiteMap.ToLower() != siteMapFilter.ToLower())
                    continue;

                // An enabled instance is first saved as disabled and then removed; a disabled one
                // is removed directly.
                if (instanceInfo.Config.Enabled)
                {
                    instanceInfo.Config.Enabled = false;
                    Globals.Service.SaveInstance(instanceInfo.Config);
                }
                Globals.Service.RemoveInstance(instanceInfo.InstanceGuid.ToString());
            }
        }

        public static ErrorDocument[] GetErrorDocument(string instanceGuid)
        {
            ConnectService();
            return Globals.Service.GetErrorDocuments(instanceGuid);
        }

        private static void ConnectService()
        {
            // get the service connector:
            if (Globals.Service == null)
            {
                string connectorUrl = String.Format("tcp://{0}:{1}/{2}.rem", Properties.Settings.Default.Server, 23062, typeof(IHotFolderConfigurationService).Name);
                // Activator.GetObject only builds a proxy, so a server that cannot be reached
                // shows up as an error on the first service call.
                Globals.Service = (IHotFolderConfigurationService)Activator.GetObject(typeof(IHotFolderConfigurationService), connectorUrl);
            }
        }
    }
}
