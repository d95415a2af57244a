/*
 * Resamples page images into a target orientation and stores each result as a new image variant of
 * its page. TransformAllImages walks the pages of every image source and calls TransformPageImage
 * for each one. TransformPageImage picks the input variant and derives an input-to-target
 * transformation through GetTrafoData_InputToTarget. TransformInputImage then writes a TIFF and
 * reads back its resolution and size. The static constructor points RecoStar at the DSE\bin folder
 * beside this assembly and arranges a RecoStar shutdown when the process or domain ends. The
 * settings object is shared: TransformInputImage writes a default output name back into it.
 */
using System;
using System.IO;
using System.Reflection;

using DrabeTix.Data.ImgTransformation;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Splitter;
using RecoStar;

namespace DrabeTix.Modules.Transformation
{
	// processor that transforms document images
	public class ImageTransformationProcessor
	{
		public ImageTransformationProcessor(TransformationSettings settings)
		{
			this.settings = settings;
		}

		/// <summary>
		/// With this constructor trace messages are written; the one-argument constructor leaves
		/// trace null, so WriteToTrace drops everything.
		/// </summary>
		public ImageTransformationProcessor(TransformationSettings settings, ITrace trace)
		{
			this.settings = settings;
			this.trace = trace;
		}

		/// <summary>
		/// Runs once per AppDomain before the class is first used, so the library path is set
		/// before any RecoStar call such as PImageWorkItem.LoadFromFile.
		/// </summary>
		static ImageTransformationProcessor()
		{
			string assemblyDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string libDir = Path.Combine(assemblyDir, @"DSE\bin");

			RecoStar.Runtime.GlobalFunctions.ChangeLibraryPath(libDir, true);

			// The default AppDomain does not raise DomainUnload, so there the shutdown is tied to
			// ProcessExit instead.
			if (AppDomain.CurrentDomain.IsDefaultAppDomain())
				AppDomain.CurrentDomain.ProcessExit += new EventHandler(RecostarTerminationHandler);
			else
				AppDomain.CurrentDomain.DomainUnload += new EventHandler(RecostarTerminationHandler);
		}

		// constructional elements

		protected TransformationSettings settings;
		protected ITrace trace;

		// implementation

		public TransformationSettings Settings
		{
			get { return settings; }
		}

		public void TransformAllImages(DataPool pool)
		{
			// Sources that are not ImageSourceInstance are skipped; an exception on one page stops
			// the remaining pages.
			foreach (SourceInstance sourceInst in pool.RootNode.SourceInstances)
				if (sourceInst is ImageSourceInstance)
					foreach (PageInstance pageInst in (sourceInst as ImageSourceInstance).Pages)
						TransformPageImage(pageInst);
		}

		public void TransformPageImage(PageInstance pageInst)
		{
			// A null or empty InputImage falls back to the default variant name.
			string inputImageVarName = !string.IsNullOrEmpty(settings.InputImage) ? settings.InputImage : ImageVariantInstance.DefaultVariantName;
			ImageVariantInstance inputImageVar = TransformationHelper.GetImageVariant(inputImageVarName, pageInst);

			// A missing input variant is an error rather than a skipped page.
			if (inputImageVar == null)
				throw new Exception(string.Format("Transformation Transformer: input image variant '{0}' not found.", inputImageVarName));

			WriteToTrace(1, string.Format("Transforming input image [{0}] ...", inputImageVar.Id));

			TransformationData trafoData = GetTrafoData_InputToTarget(inputImageVar, pageInst);
			WriteToTrace(2, string.Format("Transformation: {0}", trafoData.ToString()));

			TransformInputImage(inputImageVar, pageInst, trafoData);
		}

		public TransformationData GetTrafoData_InputToTarget(ImageVariantInstance inputImageVar, PageInstance pageInst)
		{
			// The input variant's stored transformation is inverted and multiplied, on the left,
			// with the reference-to-target transformation, giving one mapping from input image to
			// target; operand order matters.
			TransformationData trafoData_Ref2Target = GetTrafoData_RefToTarget(pageInst);
			DrabeTix.Data.Xml.Transformation invTrafo_Input2Ref = inputImageVar.Transformation.Trafo.GetInverted();

			TransformationData trafoData_Input2Target = invTrafo_Input2Ref * trafoData_Ref2Target;

			// calc resolutions
			ImageVariantInstance refImageVar = pageInst.Variants[SourceInstance.DefaultVariantName_Reference] as ImageVariantInstance;

			// Only the X resolutions are compared; e.g. input 200 and reference 300 leads to
			// CorrectByResolution(200, 300), while equal values leave the data unchanged.
			if (inputImageVar.XResolution != refImageVar.XResolution)
				trafoData_Input2Target.CorrectByResolution(inputImageVar.XResolution, refImageVar.XResolution);

			return trafoData_Input2Target;
		}

		public void TransformInputImage(ImageVariantInstance inputImageVar, PageInstance pageInst, TransformationData trans)
		{
			ImageTransformation imgtrafo = new ImageTransformation(trans);

			// The default is written into the shared settings, so later pages and Save see it.
			if (string.IsNullOrEmpty(settings.OutputImage))
				settings.OutputImage = SourceInstance.DefaultVariantName_OcrImage;

			// The output path is derived from the input URL; the variant name is its file name
			// without extension, and ".tif" becomes "tif".
			string outImageUrl = VariantSourceInstance.CreateVariantUrl(inputImageVar.Url, inputImageVar.VariantName, settings.OutputImage, "tif");
			string variantName = Path.GetFileNameWithoutExtension(outImageUrl);

			string extension = Path.GetExtension(outImageUrl).Trim(new char[] { '.' });

			WriteToTrace(1, string.Format("Create image variant '{0}'.", variantName));

			ImageVariantInstance newImageVar = new ImageVariantInstance(pageInst.OwnerDataPool, variantName, outImageUrl, extension, settings.OutputImage);
			// The new variant stores its transformation relative to the reference image, not
			// relative to the input image.
			newImageVar.Transformation = GetTrafoData_RefToTarget(pageInst);
			WriteToTrace(2, string.Format("Transformation: {0}", newImageVar.Transformation.ToString()));

			// The file must exist before it is loaded below; its resolution and pixel size are
			// read back from the written image rather than computed.
			imgtrafo.TransformImage(inputImageVar.Url, newImageVar.Url, "TIFF");

			// set some properties
			using (new RecoMessageHandler(trace))
			{
				using (PImageWorkItem img = PImageWorkItem.LoadFromFile(newImageVar.Url))
				{
					newImageVar.XResolution = img.ResolutionX;
					newImageVar.YResolution = img.ResolutionY;
					newImageVar.Width = img.PixelWidth;
					newImageVar.Height = img.PixelHeight;
				}
			}

			// Orientation is derived from the transformation between the new variant and the
			// page's upright transformation.
			DrabeTix.Data.Xml.Transformation orientationTrafo = DrabeTix.Data.Xml.Transformation.CalcImgTrafo_Var1ToVar2(newImageVar.Transformation.Trafo, pageInst.UprightTransformation.Trafo);
			newImageVar.Orientation = DrabeTix.Data.Xml.Transformation.GetOrientation(orientationTrafo);
			newImageVar.Producer = "Transformation";

			// Assigning by key replaces any existing variant with the same output name.
			pageInst.Variants[settings.OutputImage] = newImageVar;
		}

		public TransformationData GetTrafoData_RefToTarget(PageInstance pageInst)
		{
			return TransformationHelper.GetTrafoData_RefToTarget(pageInst, settings.Target, settings.TargetVariant);
		}

		/// <summary>
		/// Levels 1 to 3 map to fine, finer and finest; any other level is silently ignored.
		/// </summary>
		private void WriteToTrace(int level, string message)
		{
			if (trace != null)
				switch (level)
				{
					case 1:
						trace.WriteFine(message);
						break;

					case 2:
						trace.WriteFiner(message);
						break;

					case 3:
						trace.WriteFinest(message);
						break;
				}
		}

		private static void RecostarTerminationHandler(object sender, EventArgs e)
		{
			RecoStar.Runtime.GlobalFunctions.Shutdown();
		}
	}
}
