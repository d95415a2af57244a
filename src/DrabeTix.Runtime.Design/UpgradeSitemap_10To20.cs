/*
 * Handles the sitemap upgrade event for sitemaps coming from version 1.0, rewriting each component
 * descriptor's XML configuration in place. Depending on the component's Src, it turns old
 * parameters into new named child elements, renames the component type, or leaves the component
 * untouched. Values held on the matching pipeline component are pulled in through
 * FindPipelineComponent, and ClearConfiguration with CreateNewEnty replaces the old configuration.
 * It never sets upgradedSettingsObject, so its changes reach disk through the sitemap save in
 * UpgradeManager.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Ide;
using DrabeTix.Runtime.Sitemap;
using System.Xml;

namespace DrabeTix.Runtime.Design
{
    public class UpgradeSitemap_10To20
    {
        public UpgradeSitemap_10To20()
        {
            // Registering with the broker subscribes OnUpgradeComponent to the upgrade topic.
            DrabeTix.Ide.EventBroker.Instance.Register(this);
        }

        [EventSubscription("topic://Sitemap.UpgradeComponent")]
        protected void OnUpgradeComponent(object sender, DataEventArgs<Dictionary<string, object>> e)
        {
            // The version is compared as the exact string "1.0", and any other source version is
            // ignored.
            if ((string)e.Data["fromVersion"] != "1.0")
                return;

            IComponentDescriptor descriptor = (IComponentDescriptor)e.Data["descriptor"];

            string src = descriptor.Src;
            if (src == "DrabeTix.Modules.Transformers.ArtTransformer")
            {
                string connection = descriptor.Parameters["connection"].String;
                string server = "";
                string rep = "";
                // Splits the connection string on ';' and takes the text after the first '=' of
                // segments that start exactly with "Data Source" or "Initial Catalog". For
                // example, "Data Source=HOST\ART;Initial Catalog=ART$Main" gives ComputerName
                // "HOST" and RepositoryName "Main". A segment with a leading space is not matched.
                string[] parts = connection.Split(';');

                foreach (string part in parts)
                {
                    if (part.StartsWith("Data Source"))
                    {
                        string[] parms = part.Split('=');
                        if (parms.Length > 1)
                            server = parms[1];
                    }
                    else if (part.StartsWith("Initial Catalog"))
                    {
                        string[] parms = part.Split('=');
                        if (parms.Length > 1)
                            rep = parms[1];
                    }
                }
                server = server.Replace("\\ART", "");
                rep = rep.Replace("ART$", "");
                ClearConfiguration(descriptor);
                CreateNewEnty(descriptor, "ComputerName", server);
                CreateNewEnty(descriptor, "RepositoryName", rep);
            }
            // -- ExtractionProxy
            else if (src == "DrabeTix.Modules.Transformers.ExtractionTransformer")
            {
                // All old values are read into locals first, because ClearConfiguration then
                // removes the configuration nodes.
                string project = descriptor.Parameters["project"].String;
                string idsInfo = descriptor.Parameters["idsInfo"].String;
                string timeout = descriptor.Parameters["timeout"].String;
                // stop type and test directory is located in a pipeline component
                string testDir = "";
                string stopType = "";
                // Test directory and stop type come from the pipeline component of the same name.
                // Without one, those two entries are not written.
                IPipelineComponentDescriptor pcd = FindPipelineComponent(descriptor);
                if (pcd != null)
                {
                    testDir = pcd.Parameters["testDirectory"].String;
                    stopType = pcd.Parameters["stopType"].String;
                }
                ClearConfiguration(descriptor);
                CreateNewEnty(descriptor, "Project", project);
                CreateNewEnty(descriptor, "IdsInfo", idsInfo);
                CreateNewEnty(descriptor, "Timeout", timeout);
                if (pcd != null)
                {
                    CreateNewEnty(descriptor, "TestDirectory", testDir);
                    CreateNewEnty(descriptor, "StopType", stopType);
                }
            }
            // -- DefaultMatcher
            else if (src == "DrabeTix.Modules.Matchers.DefaultMatcher")
            {
                // The type is renamed before the configuration is cleared. The XPath entry is
                // written only if a pipeline component supplied it.
                descriptor.Src = "DrabeTix.Modules.Matchers.XPathMatcher";
                IPipelineComponentDescriptor pcd = FindPipelineComponent(descriptor);
                string xpath = "";
                if (pcd != null)
                    xpath = pcd.Parameters["xpath"].String;
                ClearConfiguration(descriptor);
                if (pcd != null)
                    CreateNewEnty(descriptor, "XPath", xpath);
            }
            // -- DocumentTransformer
            else if (src == "DrabeTix.Modules.Transformers.DocumentTransformer")
            {
            }
            // -- ImageTransformer
            else if (src == "DrabeTix.Modules.Transformers.ImageTransformer")
            {
            }
            // -- VotingProxy
            else if (src == "DrabeTix.Modules.Transformers.VotingTransformer")
            {
                descriptor.Src = "DrabeTix.Modules.Transformers.VoterTransformer";
            }
            // -- PageProxy
            else if (src == "DrabeTix.Modules.Transformers.PageTransformer")
            {
            }
        }

        /// <summary>
        /// Returns the first pipeline component, across all pipelines of the descriptor's sitemap,
        /// whose Name equals the descriptor's, or null if none matches.
        /// </summary>
        private IPipelineComponentDescriptor FindPipelineComponent(IComponentDescriptor descriptor)
        {
            foreach (IPipelineDescriptor pd in descriptor.Sitemap.Pipelines)
            {
                foreach (IPipelineComponentDescriptor pcd in pd.PipelineComponents)
                {
                    if (pcd.Name == descriptor.Name)
                        return pcd;
                }
            }
            return null;
        }

        private void ClearConfiguration(IComponentDescriptor descriptor)
        {
            // The count is taken once and the first child is removed each time, because ChildNodes
            // is live and shrinks with every removal.
            int max = descriptor.InnerXml.ChildNodes.Count;
            for (int i = 0; i < max; i++)
            {
                descriptor.InnerXml.RemoveChild(descriptor.InnerXml.ChildNodes[0]);
            }
        }

        private void CreateNewEnty(IComponentDescriptor descriptor, string key, string value)
        {
            // The element is created by the owner document so it can be appended there, and
            // InnerText escapes the value.
            XmlNode configuration = descriptor.InnerXml.OwnerDocument.CreateElement(key);
            configuration.InnerText = value;
            descriptor.InnerXml.AppendChild(configuration);
        }

    }
}
