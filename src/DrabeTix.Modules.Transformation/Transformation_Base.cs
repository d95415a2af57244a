/*
 * Moves result coordinates in a data pool into a target orientation: upright, the original
 * reference, or a named image variant. Configure stores the settings and builds a zone transformer
 * and an image processor from them. transform then wraps the incoming XML in a DataPool and,
 * depending on the Objects setting, transforms images, then zones, full-text files and page
 * transformation data. Each matching full-text file is read from disk, its zones re-mapped,
 * annotated with target and upright image geometry, saved as a new file and registered on its
 * page, replacing any full-text variant of the same output name.
 */
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;
using System;
using System.Xml;

namespace DrabeTix.Modules.Transformation
{
	using Transformation = DrabeTix.Data.Xml.Transformation;

	[ComponentDescription("Transformation", "Transformer", "Transforms result coordinates to reference image.", "Sample Vendor Imaging")]
	[ComponentSettings(typeof(TransformationSettings))]
	[ComponentDesigner(typeof(TransformationEditor))]	
	public class TransformationTransformer : BaseTransformer, IConfigurable2<TransformationSettings>
	{
		/// <summary>
		/// Stays null until Configure runs, and transform reads it without a check, so Configure
		/// must come first.
		/// </summary>
		TransformationSettings settings;
		PoolZoneTransformer poolZoneTransformer;
		ImageTransformationProcessor imageTransformationProcessor;

		public TransformationTransformer() 
		{
			settings = null;
			poolZoneTransformer = null;
		}

		/// <summary>
		/// Builds both helpers from the given settings, so calling it again replaces them.
		/// </summary>
		public void Configure(TransformationSettings settings)
		{
			this.settings = settings;
			poolZoneTransformer = new PoolZoneTransformer(settings.Target, settings.TargetVariant);
			imageTransformationProcessor = new ImageTransformationProcessor(settings, trace);
		}

        public void Dispose()
        {
        }

        public override XmlDocument transform(XmlDocument data, IParameters parameters)
		{
			// Checked on every call before any data is touched, because a Variant target needs a
			// variant name to resolve.
			if (settings.Target == TargetOrientation.Variant && settings.TargetVariant.Length == 0)
			{
				throw new Exception("Transformation transformer: Transformation target is set as 'Variant', but no variant name is given!");
			}

			DataPool pool = new DataPool(data);

			// OnlyZones skips images, OnlyImages skips zones, full texts and page updates, and
			// ImagesAndZones runs both with images first.
			if (settings.Objects != ObjectsOfTransformation.OnlyZones)
			{
				imageTransformationProcessor.TransformAllImages(pool);
			}

			if (settings.Objects != ObjectsOfTransformation.OnlyImages)
			{
				poolZoneTransformer.TransformDataPool(pool);
				transformAllFulltexts(pool);
				// Runs last because the full-text step reads each page's current Transformation as
				// its source; updating pages earlier would feed it the target data instead.
				UpdatePageInstances(pool);
			}

			return pool.XmlDocument;
		}

		/// <summary>
		/// Static, so it is ready before Configure passes it to the image processor.
		/// </summary>
		static DrabeTix.Diagnostics.Tracing.ITrace trace = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(typeof(TransformationTransformer));

        /// <summary>
        /// Combines the page's current transformation with the reference-to-target one; the X
        /// resolution is truncated to an int, so 300.7 dpi becomes 300.
        /// </summary>
        public static Transformation ZoneTrafoToTargetVariant(PageInstance pageInst, TargetOrientation target, string targetVarName)
		{
			Transformation oriToTarget = TransformationHelper.GetTrafoData_RefToTarget(pageInst, target, targetVarName).Trafo;
			System.Drawing.PointF res = TransformationHelper.GetResolution(pageInst);

			Transformation zoneTrafo = Transformation.CalcZoneTrafo_Var1ToVar2(pageInst.Transformation.Trafo, oriToTarget, (int)res.X);

			return zoneTrafo;
		}

		private void transformAllFulltexts(DataPool pool)
		{
			// Writes the default into the shared settings object, so later calls see it already
			// set.
			if (String.IsNullOrEmpty(settings.InputText))
				settings.InputText = SourceInstance.DefaultVariantName_FullText;

			foreach (SourceInstance imgSource in pool.RootNode.SourceInstances)
			{
				if (imgSource is DrabeTix.Data.Xml.ImageSourceInstance)
				{
					foreach (PageInstance pageInst in (imgSource as ImageSourceInstance).Pages)
					{
						foreach (VariantSourceInstance variant in pageInst.Variants)
						{
							// Only full-text variants whose name equals InputText are transformed;
							// other variants are left as they are.
							if (variant is FullTextVariantInstance && variant.VariantName == settings.InputText)
							{
								FullTextVariantInstance variantInstance = variant as FullTextVariantInstance;
								TransformPageFulltext(pool, variantInstance);
							}
						}
					}
				}
			}
		}

		private void TransformPageFulltext(DataPool pool, FullTextVariantInstance ftVar)
		{
			PageInstance pageInst = ftVar.ParentInstance as PageInstance;

			Transformation zoneTrafo = null;
			try
			{
				// Logged here, then rethrown so the whole transform call fails.
				zoneTrafo = ZoneTrafoToTargetVariant(pageInst, settings.Target, settings.TargetVariant);
			}
			catch (Exception ex)
			{
				trace.WriteError(ex.Message, ex);
				throw;
			}

			// Load fulltext
			System.IO.Stream strm = new System.IO.FileStream(ftVar.Url, System.IO.FileMode.Open);
			System.Xml.XmlTextReader reader = new XmlTextReader(strm);
			// With no resolver the reader does not fetch external resources referenced by the
			// file.
			reader.XmlResolver = null;
			FulltextResult fulltext = new FulltextResult(reader);

			// Trafo fulltext
			fulltext.TransformZones(zoneTrafo);

			ImageVariantInstance outputImgVar = SearchExistingTargetImageVariant(pageInst);
			Transformation targetToUpright = GetTargetToUprightTrafo(pageInst, outputImgVar);

			string uprightBounds = string.Format("0 0 {0} {1}", pageInst.UprightTransformation.Width, pageInst.UprightTransformation.Height);
			string targetImageSize = null;

			// Size comes from the found image variant; only an Upright target may fall back to the
			// page's upright bounds.
			if (outputImgVar != null)
				targetImageSize = string.Format("0 0 {0} {1}", outputImgVar.Width, outputImgVar.Height);
			else if (settings.Target == TargetOrientation.Upright)
				targetImageSize = uprightBounds;
			else
				throw new Exception(String.Format("Target image variant {0} doesn't exist !", settings.TargetVariant));

			// A zero resolution is used when no image variant exists, which can only be the
			// Upright case here.
			System.Drawing.PointF tgtRes = outputImgVar == null 
				? new System.Drawing.PointF(0f, 0f) 
				: new System.Drawing.PointF((float)outputImgVar.XResolution, (float)outputImgVar.YResolution);

			fulltext.SetImageData(targetToUpright, targetImageSize, uprightBounds, tgtRes);

			// out path
			reader.Close();
			strm.Close();

			// The new file name is derived from the input file's URL and variant name plus the
			// output name, with an xml extension.
			string outputValue = VariantSourceInstance.CreateVariantUrl(
				ftVar.Url,
				ftVar.VariantName,
				settings.OutputText,
				"xml");

			fulltext.Save(outputValue);

			FullTextVariantInstance newVariant = new FullTextVariantInstance(pool, pageInst.Id, outputValue, "xml", settings.OutputText);
			// Groups the new full text with the target image variant, or with itself when there is
			// none.
			if (outputImgVar != null)
                newVariant.FilenameGroupId = outputImgVar.Guid;
			else
				newVariant.FilenameGroupId = newVariant.Guid;

			newVariant.Producer = "Transformation";

			// Looked up by the output name so repeated runs replace the earlier result instead of
			// adding another variant.
			SourceInstance reuseVariant = pageInst.SelectInstance(typeof(FullTextVariantInstance), newVariant.VariantName);

			if (reuseVariant != null)
			{
				pageInst.Variants.Replace(newVariant, reuseVariant);
			}
			else
			{
				pageInst.Variants.Add(newVariant);
            }
		}

		Transformation GetTargetToUprightTrafo(PageInstance pageInst, ImageVariantInstance targetImageVar)
		{
			Transformation targetToUpright = null;
			
			if (targetImageVar == null)
			{
				if (settings.Target == TargetOrientation.Upright)
				{
					// When both transformations are the same object, an empty Transformation is
					// used instead.
					if (pageInst.Transformation.Trafo != pageInst.UprightTransformation.Trafo)
					{
						targetToUpright = Transformation.CalcImgTrafo_Var1ToVar2(pageInst.Transformation.Trafo, pageInst.UprightTransformation.Trafo);
					}
					else
					{
						targetToUpright = new Transformation();
					}
				}
				else
				{
					throw new Exception(String.Format("Target image variant {0} doesn't exist !", settings.TargetVariant));
				}
			}
			else
			{
				// Maps from the target image's own orientation to the page's upright orientation.
				targetToUpright = Transformation.CalcImgTrafo_Var1ToVar2(targetImageVar.Transformation.Trafo, pageInst.UprightTransformation.Trafo);
			}

			return targetToUpright;
		}

		ImageVariantInstance SearchExistingTargetImageVariant(PageInstance pageInst)
		{
			ImageVariantInstance outputImgVar = null;

			// The output image is considered only when images may have been transformed in this
			// run.
			if (settings.Objects != ObjectsOfTransformation.OnlyZones)
				outputImgVar = TransformationHelper.GetImageVariant(settings.OutputImage, pageInst);

			// Fallbacks by target: Upright finds none, Variant looks up the named variant,
			// Original looks up the reference variant.
			if (outputImgVar == null)
				switch (settings.Target)
				{
					case TargetOrientation.Upright:
						break;
					case TargetOrientation.Variant:
						outputImgVar = TransformationHelper.GetImageVariant(settings.TargetVariant, pageInst);
						break;
					case TargetOrientation.Original:
						outputImgVar = TransformationHelper.GetImageVariant(SourceInstance.DefaultVariantName_Reference, pageInst);
						break;
				}

			return outputImgVar;
		}

		void UpdatePageInstances(DataPool pool)
		{
			foreach (SourceInstance sourceInst in pool.RootNode.SourceInstances)
			{
				if (sourceInst is DrabeTix.Data.Xml.ImageSourceInstance)
				{
					foreach (PageInstance pageInst in (sourceInst as ImageSourceInstance).Pages)
					{
						// The page now carries the reference-to-target data, so later readers see
						// coordinates as being in the target orientation.
						pageInst.Transformation = TransformationHelper.GetTrafoData_RefToTarget(pageInst,
							settings.Target, settings.TargetVariant);
					}
				}
			}
		}
	}

	public enum TargetOrientation
	{
		Upright,
		Original,
		Variant
	}

	/// <summary>
	/// Selects which steps transform runs.
	/// </summary>
	public enum ObjectsOfTransformation
	{
		ImagesAndZones,
		OnlyImages,
		OnlyZones
	}
}
