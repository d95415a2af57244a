/*
 * Upgrades a sitemap file to a target version by sending one UpgradeComponent event per component
 * through the EventBroker and letting subscribers rewrite each descriptor. A subscriber may hand
 * back replacement settings through the shared argument dictionary, and these are stored through
 * the settings provider. The sitemap is backed up once. Its version is raised and the file saved
 * only after every component has been handled.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Ide;
using System.IO;
namespace DrabeTix.Runtime.Design
{
    public class UpgradeManager
    {
        private SettingsProvider sp;

        /// <summary>
        /// Published under the topic that upgrade handlers such as UpgradeSitemap_10To20 subscribe
        /// to. Handlers read the argument dictionary and may write to it.
        /// </summary>
        [EventPublication("topic://Sitemap.UpgradeComponent")]
        public event EventHandler<DataEventArgs<Dictionary<string, object>>> UpgradeComponent;
        public void OnUpgradeComponent(Dictionary<string, object> args)
        {
            if (UpgradeComponent != null)
                UpgradeComponent(this, new DataEventArgs<Dictionary<string, object>>(args, "topic://Sitemap.Upgrade"));
        }

        /// <summary>
        /// Initializes a new upgrade manager using the default settings provider.
        /// </summary>
        public UpgradeManager()
            : this(new SettingsProvider())
        {
        }

        /// <summary>
        /// Initializes a new upgrade manager using the given settings provider.
        /// </summary>
        /// <param name="settingsProvider">The settings provider.</param>
        public UpgradeManager(SettingsProvider settingsProvider)
        {
            if (settingsProvider == null)
                throw new ArgumentNullException("settingsProvider");
            // Registering with the broker is what connects the UpgradeComponent event to its
            // subscribers.
            EventBroker.Instance.Register(this);
            sp = settingsProvider;
        }

        /// <summary>
        /// Returns false when no upgrade is needed and true after a successful save. Failures
        /// during the upgrade are rethrown, wrapped with the file name.
        /// </summary>
        public bool UpgradeSitemap(string sitemapFile, string targetVersion)
        {
            if (targetVersion == string.Empty)
                throw new ArgumentNullException("targetVersion");
            if (sitemapFile == string.Empty)
                throw new ArgumentNullException("sitemap");

            if (!File.Exists(sitemapFile))
                throw new FileNotFoundException(sitemapFile);
            Runtime.Sitemap.Sitemap sitemap = new DrabeTix.Runtime.Sitemap.Sitemap(sitemapFile);
            if (sitemap.Version == string.Empty)
                throw new Exception("Cannot find version information in sitemap.");
            bool hadException = false;
            try
            {
                // Versions are compared as integers: with sitemap "1", target "2" goes ahead while
                // target "1" returns false. If either fails to parse, only an exact string match
                // counts as already current.
                int tVer = int.Parse(targetVersion, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                int sVer = int.Parse(sitemap.Version, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                if (sVer >= tVer)
                    return false;
            }
            catch (Exception)
            {
                hadException = true;
            }
            if (hadException && targetVersion == sitemap.Version)
                return false;

            // An existing .bak file is kept, so repeated upgrades preserve the earliest backup.
            string backup = sitemap.Filename + ".bak";
            if (!File.Exists(backup))
                sitemap.Save(backup);
            try
            {
                foreach (IDescriptor descriptor in sitemap.Components)
                {
                    // this method sends a topic event upgrading every descriptor in the sitemap
                    Dictionary<string, object> args = new Dictionary<string, object>();
                    args.Add("descriptor", descriptor);
                    args.Add("toVersion", targetVersion);
                    args.Add("fromVersion", sitemap.Version);
                    args.Add("sitemapFile", sitemapFile);
                    // A null placeholder that a subscriber may replace with upgraded settings.
                    args.Add("upgradedSettingsObject", null);
                    OnUpgradeComponent(args);
                    object newSettingsO = args["upgradedSettingsObject"];
                    if (newSettingsO != null)
                        sp.SetComponentSettings(descriptor, newSettingsO);
                }
                // Set after the loop so every handler still sees the old version as fromVersion.
                sitemap.Version = targetVersion;
                sitemap.Save(sitemapFile);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Upgrading sitemap '{0}' failed.\nDetails: {1}", sitemapFile, ex.Message), ex);
            }
            finally
            {
                sitemap = null;
            }
            return true;
        }

    }
}
