using System;
using System.Collections.Generic;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using RecoStar;

namespace DrabeTix.Modules.Recognition
{
	/// <summary>
	/// Recognizes the pages of each document with the engine's project: the fields go into the
	/// document, the full text becomes the page's full text variant.
	/// </summary>
	public class RecognitionTransformer : IDisposable
	{
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(RecognitionTransformer));
		private readonly RecognitionSettings settings;
		private RecostarEngine engine;

		public RecognitionTransformer(RecognitionSettings settings, string basePath)
		{
			this.settings = settings;
			engine = new RecostarEngine(settings.GetProjectFileFullPath(basePath));
		}

		/// <summary>Recognizes the documents of the pool in place.</summary>
		public void Transform(XmlDocument data)
		{
			DataPool pool = new DataPool(data);
			foreach (Document document in new List<Document>(EachDocument(pool.RootNode)))
			{
				for (int i = 0; i < document.Sources.Count; i++)
				{
					ImageSource source = document.Sources[i] as ImageSource;
					if (source == null)
						continue;
					try
					{
						Recognize(document, source);
					}
					catch (Exception e)
					{
						if (!settings.ContinueOnError)
							throw;
						trace.WriteError("Recognition of " + source.Url + " failed: " + e.Message);
						document.State = DataState.malfunction;
					}
				}
			}
		}

		private static IEnumerable<Document> EachDocument(Document parent)
		{
			foreach (Document document in parent.Documents)
			{
				yield return document;
				foreach (Document child in EachDocument(document))
					yield return child;
			}
		}

		private void Recognize(Document document, ImageSource source)
		{
			PageInstance page = source.PageInstance;
			IImageSource image = page == null ? source : (IImageSource)page.SelectInstance(ImageVariantInstance.DefaultVariantName) ?? source;
			Transformation upright = page == null || page.UprightTransformation == null ? new Transformation() : page.UprightTransformation.Trafo;
			PTagWorkItem result = engine.Recognize(image.Url);
			string foundTypeField = settings.UseGivenDocumentType ? null : "DocumentType";
			new PoolFieldWriter(settings.InternalFieldsPattern, foundTypeField, (int)image.XResolution, upright)
				.WriteResultFieldsToDocument(result, document, image, upright, engine.IsFormsProject);
			document.Producer = "Recognition";
			if (settings.ReadFullPage && page != null)
			{
				PELRETOXmlWriter writer = new PELRETOXmlWriter();
				writer.Open();
				FulltextResult fulltext = writer.Write(result, upright);
				writer.Close();
				string url = VariantSourceInstance.CreateVariantUrl(image.Url, ImageVariantInstance.DefaultVariantName, FullTextVariantInstance.DefaultVariantName, "xml");
				fulltext.Save(url);
				page.Variants[FullTextVariantInstance.DefaultVariantName] = new FullTextVariantInstance(document.OwnerDataPool, page.Id, url, "xml", FullTextVariantInstance.DefaultVariantName);
			}
		}

		public void Dispose()
		{
			if (engine != null)
			{
				engine.Dispose();
				engine = null;
			}
		}
	}
}
