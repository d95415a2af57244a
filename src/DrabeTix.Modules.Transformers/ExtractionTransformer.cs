using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Extraction.Result;
using DrabeTix.Extraction.Server;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Modules.Transformers
{
	/// <summary>
	/// The extraction module of the separation pipeline: each page of a document (the page image
	/// sources the image transformer leaves) is read by the extraction server through
	/// ExtractionProxy, and its result becomes a page document in that document
	/// (OcrPageDocumentCreator); a page whose reading fails becomes a rejected "Unknown" page with
	/// the error. Derived modules (InvoiceCENTER's IcExtraction) hook in before and after each page.
	/// Written from its callers; no folder holds it.
	/// </summary>
	[ComponentDescription("Extraction", "Transformer", "Reads each page with the extraction project and adds its page document.", "Northwind Capture Systems")]
	[ComponentSettings(typeof(ExtractionTransformerSettings))]
	public class ExtractionTransformer : BaseTransformer, IConfigurable2<ExtractionTransformerSettings>, IDisposable
	{
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(ExtractionTransformer));

		private ExtractionTransformerSettings settings = new ExtractionTransformerSettings();
		private ExtractionProxy extraction;

		public void Configure(ExtractionTransformerSettings settings)
		{
			this.settings = settings;
		}

		/// <summary>The directive (attributes XML) for the next page; null keeps the last one.</summary>
		public virtual string AfterCreateAttributes(string attributes, Document prevDocument, int pageCount, int page, string documentType, ImageSource image)
		{
			return attributes;
		}

		/// <summary>Called with each page document made; returns the page document to keep.</summary>
		public virtual Document AfterCreatePageDocument(string ocrResult, ImageSource image, string fulltext, DataPool pool, Document inDocument, int PageIndex)
		{
			return inDocument;
		}

		/// <summary>True ends the reading of the document's further pages.</summary>
		public virtual bool StopReading(Document pageDocument)
		{
			return false;
		}

		/// <summary>The page's image variant of the given name, else its default variant.</summary>
		internal static ImageVariantInstance getInputImageVariant(PageInstance page, string variantName)
		{
			if (page == null)
				return null;
			ImageVariantInstance variant = page.SelectInstance(typeof(ImageVariantInstance), variantName) as ImageVariantInstance;
			return variant ?? page.GetDefaultVariant() as ImageVariantInstance;
		}

		public override XmlDocument transform(XmlDocument data, IParameters parameters)
		{
			DataPool pool = new DataPool(data);
			string basePath = processor.Sitemap.BasePath;
			DataSchema schema = string.IsNullOrEmpty(processor.Sitemap.Schema)
				? new DataSchema()
				: new DataSchema(Path.Combine(basePath, processor.Sitemap.Schema));
			string cacheDir = ((CacheBase)processor.Cache).CacheDirectory;

			if (extraction == null)
			{
				extraction = new ExtractionProxy();
				extraction.Project = string.IsNullOrEmpty(settings.Project) || Path.IsPathRooted(settings.Project)
					? settings.Project
					: Path.Combine(basePath, settings.Project);
			}

			// The documents (not the pages) with their page images, taken before pages are added.
			foreach (object node in pool.SelectNodes("//*[@baseType='documentType']").ToArray())
			{
				Document document = node as Document;
				if (document == null || document.GetAttribute("class") == "pageType")
					continue;

				List<ImageSource> images = new List<ImageSource>();
				foreach (Source source in document.Sources)
				{
					if (source is ImageSource && source.Instance is PageInstance)
						images.Add((ImageSource)source);
				}

				Document prevPage = null;
				for (int i = 1; i <= images.Count; i++)
				{
					ImageSource image = images[i - 1];
					string attributes = AfterCreateAttributes("<CIA />", prevPage, images.Count, i, prevPage == null ? "" : prevPage.Name, image);
					if (attributes != null)
						extraction.Directive(attributes);

					Document pageDocument;
					try
					{
						ImageVariantInstance input = getInputImageVariant((PageInstance)image.Instance, settings.InputImage);
						byte[] result = extraction.Extract(input.Url, 0);
						OcrPageDocumentCreator creator = CreateCreator(result, image, pool, document, i, schema, cacheDir);
						DResult dseResult = null;
						pageDocument = creator.CreateOcrPageDocument(ref dseResult);
						pageDocument = AfterCreatePageDocument(Encoding.UTF8.GetString(result), image, settings.OutputText, pool, pageDocument, i);
					}
					catch (Exception exception)
					{
						trace.WriteError(string.Format("Extracting page {0} of document '{1}' failed.", i, document.Name), exception);
						pageDocument = CreateCreator(null, image, pool, document, i, schema, cacheDir).CreateErrorPageDocument(exception);
					}
					SendUpdate(string.Format("Page {0} of {1}: {2}", i, images.Count, pageDocument.Name));

					prevPage = pageDocument;
					if (StopReading(pageDocument))
						break;
				}
			}
			return pool.XmlDocument;
		}

		private OcrPageDocumentCreator CreateCreator(byte[] result, ImageSource image, DataPool pool, Document document, int pageIndex, DataSchema schema, string cacheDir)
		{
			return new OcrPageDocumentCreator(result, image, settings.OutputText, settings.InputImage, pool, document, pageIndex,
				settings.UseTypes, schema, cacheDir, settings.InsertFullPageData, settings.FoundTypeField, settings.FoundClassField,
				settings.UseIndexFieldConfidence, settings.SpecialLineItems);
		}

		public void Dispose()
		{
			if (extraction != null)
				extraction.Dispose();
			extraction = null;
		}
	}
}
