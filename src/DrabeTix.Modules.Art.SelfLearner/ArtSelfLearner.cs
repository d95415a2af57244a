using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using DrabeTix.Art.Engine;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;

// Written from its callers (046's TrainSaveHandler finds it in a sitemap by its type name; the
// runtime's module lists name its dll): the self-learner module. It learns each document of the data
// pool that is marked "Learn" = "true" into the repository of the ART module its settings name, with
// that module's engine settings, and writes the result into the document's "LearnResult" annotation.
namespace DrabeTix.Modules.Art.SelfLearner
{
    [ComponentDescription("ART SelfLearner", "Transformer", "DrabeTix Adaptive Read Technology self-learner", "Northwind Capture Labs")]
    [ComponentSettings(typeof(ArtSelfLearnerSettings))]
    public class ArtSelfLearner : BaseTransformer, IConfigurable2<ArtSelfLearnerSettings>, IDisposable
    {
        private Learner learner;

        public void Configure(ArtSelfLearnerSettings settings)
        {
            ISitemap sitemap = Descriptor.Sitemap;
            ArtTransformerSettings artSettings = null;
            foreach (IComponentDescriptor component in sitemap.Components)
            {
                XmlNode node = component.InnerXml == null ? null : component.InnerXml.SelectSingleNode("settings/*");
                if (component.Name == settings.ArtModuleName && node != null)
                    artSettings = (ArtTransformerSettings)new XmlSerializer(typeof(ArtTransformerSettings)).Deserialize(new XmlNodeReader(node));
            }
            if (artSettings == null)
                throw new InvalidOperationException(string.Format("The sitemap holds no ART module named '{0}'.", settings.ArtModuleName));
            DataSchema schema = string.IsNullOrEmpty(sitemap.Schema) ? null : new DataSchema(Path.Combine(sitemap.BasePath, sitemap.Schema));
            learner = new Learner();
            learner.Configure(settings, artSettings, schema);
        }

        public override XmlDocument transform(XmlDocument data, IParameters parameters)
        {
            DataPool pool = new DataPool(data);
            foreach (Document document in pool.RootNode.Documents)
            {
                DocumentData documentData = new DocumentData(document, null);
                if (learner.TryLearnOneDocument(documentData) && documentData.Doc != document)
                    pool.RootNode.Documents.Replace(pool.ImportNode(documentData.Doc), document);
            }
            learner.UpdateInvertedIndexCache();
            return pool.XmlDocument;
        }

        public void Dispose()
        {
            if (learner != null)
                learner.Dispose();
            learner = null;
        }
    }
}
