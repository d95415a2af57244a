namespace DrabeTix.Modules.Art
{
    using System.IO;

    using DrabeTix.Art.Engine;
    using DrabeTix.Data.Xml;
    using DrabeTix.Data.Xml.Norm;
    using DrabeTix.Data.Xml.Schema;
    using DrabeTix.Runtime.Sitemap;

    /// <summary>
    /// The ART engine as the ART module, the designer's classify analysis and the ART client use it:
    /// configured from the module's settings and the sitemap (its schema binds the field settings,
    /// its normalization runs on the ART documents that the transformation adds).
    /// </summary>
    public class ArtTransformerEngine : TransformerEngine
    {
        private ArtTransformerSettings settings;
        private ISitemap sitemap;

        public void Configure(ArtTransformerSettings settings, ISitemap sitemap)
        {
            this.settings = settings;
            this.sitemap = sitemap;
            DataSchema schema = null;
            if (sitemap != null && !string.IsNullOrEmpty(sitemap.Schema))
                schema = new DataSchema(Path.Combine(sitemap.BasePath, sitemap.Schema));
            Configure(settings, schema);
        }

        /// <summary>
        /// Adds an ART sub-document to each document of the pool, then normalizes the ART documents
        /// with the module's normalization, when it has one.
        /// </summary>
        public new void Transform(DataPool pool)
        {
            base.Transform(pool);
            if (settings == null || settings.NormModule == null || sitemap == null)
                return;
            Normalizer normalizer = new Normalizer(sitemap.Normalization, settings.NormModule);
            foreach (Document document in ((DataNode)pool).SelectNodes("//*[@producer='DrabeTix ART']"))
            {
                normalizer.Normalize(document);
            }
        }
    }
}
