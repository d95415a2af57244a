using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.Link
{
    /// <summary>
    /// Hands the documents that a custom link holds for extraction to the runtime: each activity's
    /// data pool carries, in annotations of its root node, the link configuration and the serialized
    /// custom activity, so that the results of the pool find their way back to the link
    /// (DeserializeFromDataPool) wherever the pool was processed.
    /// </summary>
    public class ExtractionLink
    {
        public const string LinkConfigurationAnnotation = "DrabeTix.Runtime.Link.LinkConfiguration";
        public const string ActivityAnnotation = "DrabeTix.Runtime.Link.Activity";

        private readonly ICustomLink customLink;
        private readonly LinkConfiguration config;
        private static Tracer trace = new Tracer(typeof(ExtractionLink));

        public ExtractionLink(LinkConfiguration config)
        {
            if (config == null)
                throw new ArgumentNullException("config");
            this.customLink = LinkFactory.CreateNewLink(config.CustomLinkConfiguration);
            this.config = config;
        }

        public LinkConfiguration LinkConfiguration
        {
            get { return config; }
        }

        /// <summary>
        /// The documents waiting for extraction, each with its data pool read and annotated.
        /// </summary>
        public IExtractionActivity[] GetActivities(string[] documentTypes, int maxCount)
        {
            try
            {
                trace.Enter(string.Join(";", documentTypes ?? new string[0]), maxCount);
                string configurationXml = SerializeConfiguration(config);
                List<IExtractionActivity> activities = new List<IExtractionActivity>();
                foreach (ICustomActivity customActivity in customLink.GetActivities(ActivityName.Extraction, documentTypes, maxCount))
                {
                    Activity activity;
                    try
                    {
                        activity = new Activity(customActivity);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(Properties.Resources.UnableWrapCustomActivity + " " + ex.Message, ex);
                    }
                    DataPool pool = activity.DataPool;
                    if (pool != null)
                    {
                        pool.RootNode.Annotations.Add(new Annotation(pool, LinkConfigurationAnnotation, configurationXml));
                        pool.RootNode.Annotations.Add(new Annotation(pool, ActivityAnnotation, customActivity.Serialize()));
                    }
                    activities.Add(activity);
                }
                return trace.Leave(activities.ToArray(), "CountActivities=" + activities.Count);
            }
            catch (Exception ex)
            {
                throw trace.Write(new Exception(Properties.Resources.UnableToGetDocumentsForExtraction + " " + ex.Message, ex));
            }
        }

        /// <summary>
        /// The activity that the data pool came from, with the link of its annotations (and that
        /// security protocol); null when the pool carries no activity.
        /// </summary>
        public static IExtractionActivity DeserializeFromDataPool(DataPool dataPool, System.Net.SecurityProtocolType securityProtocolType)
        {
            if (dataPool == null)
                throw new ArgumentNullException("dataPool", Properties.Resources.ArgumentDataPoolMustNotBeNull);
            Annotation configurationAnnotation = dataPool.RootNode.Annotations[LinkConfigurationAnnotation];
            Annotation activityAnnotation = dataPool.RootNode.Annotations[ActivityAnnotation];
            if (configurationAnnotation == null || activityAnnotation == null)
                return null;
            try
            {
                LinkConfiguration configuration;
                using (StringReader reader = new StringReader(configurationAnnotation.Value))
                    configuration = (LinkConfiguration)new XmlSerializer(typeof(LinkConfiguration)).Deserialize(reader);
                configuration.CustomLinkConfiguration.SecurityProtocolType = securityProtocolType;
                ICustomLink link = LinkFactory.CreateNewLink(configuration.CustomLinkConfiguration);
                return new Activity(link.DeserializeActivity(activityAnnotation.Value), dataPool);
            }
            catch (Exception ex)
            {
                throw trace.Write(new Exception(Properties.Resources.UnableToDeserializeActivityFromDatapoolRootNodeAnnotation + " " + ex.Message, ex));
            }
        }

        private static string SerializeConfiguration(LinkConfiguration configuration)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(LinkConfiguration)).Serialize(writer, configuration);
                return writer.ToString();
            }
        }
    }
}
