/*
 * Wraps a splitter component as a pipeline transformer that turns multi-page images or PDFs into
 * single-page images. Configure prepares the settings and hands them to the splitter, so it must
 * run before transform. Transform then hands the document's data pool and the processor's cache
 * directory to the splitter, and afterwards simplifies field image sources.
 */
using System;
using System.Linq;
using System.Xml;

using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;

using DrabeTix.Splitter;

using RsoApi;

namespace DrabeTix.Modules.Transformers
{
    [DrabeTix.Runtime.ComponentDescription("Splitter", "Transformer", "Splits/manipulates multi page images/pdf into single page images.", "Northwind Capture Systems")]
    [ComponentSettings(typeof(ImageTransformerSettings))]
    [ComponentDesigner(typeof(ImageTransformerEditor))]
    public class ImageTransformer : BaseTransformer, IDescriptorConsumer, IConfigurable2<ImageTransformerSettings>, IConfigurableBase, IDisposable
    {
        /// <summary>
        /// Created in the constructor and used for the transformer's whole life; its update event
        /// is forwarded to the module, and it is disposed in Dispose.
        /// </summary>
        private DrabeTix.Splitter.Splitter splitter;
        private ImageTransformerSettings settings;

        public ImageTransformer()
        {
            splitter = new DrabeTix.Splitter.Splitter();
            splitter.SendUpdate += splitter_SendUpdate;
        }

        /// <summary>
        /// IConfigurable2 interface
        /// </summary>
        /// <param name="inputSettings"></param>
        public void Configure(ImageTransformerSettings inputSettings)
        {
            // The incoming settings first go through the editor's migration, and the result is
            // what gets changed and stored.
            settings = ImageTransformerEditor.MigrateOldSettings(inputSettings);
            settings.ModuleName = base.Name;

            // An empty country list gets the default language, so the splitter always gets at
            // least one entry.
            if (settings.Countries.Count == 0)
            {
                settings.Countries.Add(LanguageKnowledge.Instance.GetDefaultLanguage());
            }

            if (settings.IppMode == ImagingMode.ImagingServer)
            {
                settings.ProjectName = settings.IppFile;
            }

            // Reads the processor's sitemap, so the processor must already be set when Configure
            // is called.
            settings.BaseDir = base.processor.Sitemap.BasePath;

            // Only an empty string is replaced here; a null value is left as it is.
            if (settings.OutputImage == String.Empty)
            {
                settings.OutputImage = ImageVariantInstance.DefaultVariantName;
            }

            splitter.Configure(settings);
        }

        /// <summary>
        /// Transformer
        /// </summary>
        /// <param name="data"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public override XmlDocument transform(XmlDocument data, DrabeTix.Runtime.Sitemap.IParameters parameters)
        {
            var dataPool = new DataPool(data);

            // The cast means the processor's cache must be a CacheBase, since its directory is
            // passed to the splitter.
            splitter.Transform(dataPool, ((CacheBase)base.processor.Cache).CacheDirectory);
            // This has to run after the splitter has changed the pool, because it works on the
            // sources the splitter left behind.
            RepairFieldSources(dataPool);

            return dataPool.XmlDocument;
        }

        public void Dispose()
        {
            splitter.Dispose();
        }

        //Forward message from splitter to module
        private void splitter_SendUpdate(object sender, StringEventArgs e)
        {
            base.SendUpdate(e.Message);

            // After each forwarded message, the processor's OnCancel is raised with fresh event
            // arguments.
            base.processor.OnCancel(new ProcessorCancelEventArgs());
        }

        /// <summary>
        /// Looks at every element whose baseType is fieldType. If an image source has no page
        /// instance and its image holds exactly one page, the source is replaced by one built from
        /// that page. A source with two pages is left unchanged.
        /// </summary>
        private void RepairFieldSources(DataPool dataPool)
        {
            foreach (Field f in dataPool.SelectNodes("//*[@baseType='fieldType']"))
            {
                for (int s = 0; s < f.Sources.Count; s++)
                {
                    var source = f.Sources[s];

                    //Fix: if it is an image source without pageInstance as child and the source has only one image reference we set the image reference
                    //as the source
                    if (source is ImageSource && source.PageInstance == null)
                    {
                        var imageSource = (ImageSourceInstance)source.Instance;

                        if (imageSource.Pages.Count == 1)
                        {
                            // The list slot is assigned by index, so the loop count does not
                            // change while the replacement happens.
                            f.Sources[s] = new ImageSource(imageSource.Pages[0]);
                        }
                    }
                }
            }
        }
    }
}
