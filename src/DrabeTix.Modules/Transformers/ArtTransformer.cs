using System;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Modules.Art;

namespace DrabeTix.Modules.Transformers
{
    /// <summary>
    /// The ART Transformer transforms a data file with Extraction or ETextVariants set in each page to a data filte with recognition extensions.
    /// </summary>
    [ComponentDescription("ART", "Transformer", "DrabeTix Adaptive Read Technology", "Northwind Capture Labs")]
    [ComponentSettings(typeof (ArtTransformerSettings))]
    [ComponentDesigner("DrabeTix.Modules.Art.ArtTransformerDesigner", "DrabeTix.Modules")]
    public class ArtTransformer : BaseTransformer, IConfigurable2<ArtTransformerSettings>, IConfigurableBase, IDisposable
    {
        /// <summary>
        /// The engine is created with the transformer, so Configure and transform can call it
        /// without a null check until Dispose has run.
        /// </summary>
        private Modules.Art.ArtTransformerEngine artTransformerEngine = new Modules.Art.ArtTransformerEngine();

        #region constructors...
        /// <summary>
        /// Constructor.
        /// </summary>
        public ArtTransformer()
        {
            // Progress messages from the engine are passed on through this transformer's own
            // SendUpdate.
            artTransformerEngine.SendUpdate += new EventHandler<DrabeTix.Art.Engine.StringEventArgs>(transformerEngine_SendUpdate);
        }
        #endregion

        private void transformerEngine_SendUpdate(object sender, DrabeTix.Art.Engine.StringEventArgs e)
        {
            SendUpdate(e.Message);
        }

        public void Configure(ArtTransformerSettings settings)
        {
            // The descriptor's sitemap is passed along with the settings, so Configure needs a
            // descriptor that is already set.
            artTransformerEngine.Configure(settings, this.Descriptor.Sitemap);
        }


        /// <summary>
        /// The function transforms a XmlDocument to a XmlDocument.
        /// </summary>
        /// <param name="data">The XmlDocument to transform.</param>
        /// <param name="parameters">The processor computed parameters that might be use by the transformer.</param>
        /// <returns>The transformed XmlDocument data.</returns>
        public override XmlDocument transform(XmlDocument data, IParameters parameters)
        {
            // create an DatadPool instance to allow using of XPath selection
            DataPool datapool = new DataPool(data);
            // Transform datapool
            this.artTransformerEngine.Transform(datapool);
            // return the new xmldocument
            return datapool.XmlDocument;
        }

        #region Destructor
        /// <summary>
        /// Dispose releases the engine and sets it to null, so a second call does nothing. Any
        /// transform after disposal will fail.
        /// </summary>
        public void Dispose()
        {
            if (artTransformerEngine != null)
            {
                artTransformerEngine.Dispose();
                artTransformerEngine = null;
            }
        }
        #endregion

    }
}
