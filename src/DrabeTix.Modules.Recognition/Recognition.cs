using System;
using System.Xml;
using System.IO;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Runtime.Processor;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Modules.Recognition
{
	/// <summary>
	/// Represents the OSR transformer component. This
	/// is the entry point to recognition with Recogstar.
	/// </summary>
	[ComponentDescription("Recognition", "Transformer", "Calls recognition for forms and fulltext.", "Northwind Capture")]
	[ComponentSettings(typeof(RecognitionSettings))]
	[ComponentDesigner(typeof(RecognitionControl))]
	public class Recognition : BaseTransformer, IConfigurable2<RecognitionSettings>, IDisposable
	{
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(Recognition));
		private RecognitionTransformer recognitionTransformer;
		private RecognitionSettings settings;

		/// <summary>
		/// Clean up all objects.
		/// </summary>
		public void Dispose()
		{
			// Setting the transformer to null lets Dispose be called more than once.
			if (recognitionTransformer != null)
			{
				recognitionTransformer.Dispose();
				recognitionTransformer = null;
			}
		}

		/// <summary>
		/// Configures the OSR object and creates a settings control.
		/// </summary>
		/// <param name="settings">The settings object.</param>
		public void Configure(RecognitionSettings settings)
		{
			this.settings = settings;
			// Configure must run before transform; it needs the processor's sitemap base path.
			recognitionTransformer = new RecognitionTransformer(settings, processor.Sitemap.BasePath);
		}

		/// <summary>
		/// Call OSR.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public override XmlDocument transform(XmlDocument data, IParameters parameters)
		{
			recognitionTransformer.Transform(data);
			// Normalization runs once after the whole recognition instead of per page, to save
			// runtime.
			Normalize(data);
			return data;
		}

		private void Normalize(XmlDocument data)
		{
			DataPool dataPool = new DataPool(data);
			if (dataPool.RootNode.Documents.Count > 0)
			{
				// The normalize may be done more frequently, because of the runtime, we will do it after a whole recognition
				Normalizer normalizer = new Normalizer(Descriptor.Sitemap.Normalization, settings.NormModule);

				DateTime dt = DateTime.Now;
				trace.WriteFiner("Begin normalizing recognition result.");
				foreach (Document document in dataPool.RootNode.Documents)
				{
					// Only documents produced by this component are converted and normalized;
					// others in the pool stay untouched.
					if (document.Producer == "Recognition")
					{
						String schemaFile = Path.Combine(Descriptor.Sitemap.BasePath, Descriptor.Sitemap.Schema);
						// The schema is loaded again for every recognized document.
						DataSchema schema = new DataSchema(schemaFile);
						// Types are converted to the schema before normalization, which works on
						// the converted values.
						DataPoolTypesConverter.Convert(schema, dataPool, document);
						normalizer.Normalize(document);
					}
				}
				trace.WriteFiner("End normalizing recognition result, duration was " + (DateTime.Now - dt));
			}
		}
	}
}
