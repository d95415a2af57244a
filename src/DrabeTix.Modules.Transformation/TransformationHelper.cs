/*
 * Static lookups on a page's image variants: the reference image resolution, a variant by name,
 * and the transformation from the reference image to a target orientation. It also finds a
 * non-reference variant whose transformation equals the page's upright one.
 */
using System;
using System.Drawing;

using DrabeTix.Data.Xml;

namespace DrabeTix.Modules.Transformation
{
	public static class TransformationHelper
	{
		public static PointF GetResolution(PageInstance pageInst)
		{
			// The X and Y resolution of the page's reference image variant are returned as a
			// PointF.
			ImageVariantInstance refImageVar = pageInst.SelectInstance(typeof(ImageVariantInstance), SourceInstance.DefaultVariantName_Reference) as ImageVariantInstance;

			return new PointF((float)refImageVar.XResolution, (float)refImageVar.YResolution);
		}

		public static ImageVariantInstance GetImageVariant(string variantName, PageInstance pageInst)
		{
			// Returns null when no image variant of that name exists; callers decide whether that
			// is an error.
			ImageVariantInstance imgVar = pageInst.SelectInstance(typeof(ImageVariantInstance), variantName) as ImageVariantInstance;

			return imgVar;
		}

		/// <summary>
		/// Original yields the reference variant's transformation, Upright the page's upright
		/// transformation, and Variant the named variant's transformation. Any other enum value
		/// returns a new default TransformationData.
		/// </summary>
		public static TransformationData GetTrafoData_RefToTarget(PageInstance pageInst, TargetOrientation target, string targetVariant)
		{
			TransformationData trafoData_Ref2Target = new TransformationData();

			switch (target)
			{
				case TargetOrientation.Original:
					trafoData_Ref2Target = GetTransformationOfVariant(SourceInstance.DefaultVariantName_Reference, pageInst);
					break;

				case TargetOrientation.Upright:
					trafoData_Ref2Target = pageInst.UprightTransformation;
					break;

				case TargetOrientation.Variant:
					trafoData_Ref2Target = GetTransformationOfVariant(targetVariant, pageInst);
					break;

				default:
					break;
			}

			return trafoData_Ref2Target;
		}

		public static TransformationData GetTransformationOfVariant(string variantName, PageInstance pageInst)
		{
			TransformationData trafoData = null;

			// An empty name returns null, while a name with no variant throws. The cast also
			// throws if the variant is not an image variant.
			if (variantName.Length > 0)
			{
				ImageVariantInstance imgVarInst = (ImageVariantInstance)pageInst.Variants[variantName];

				if (imgVarInst != null)
					trafoData = imgVarInst.Transformation;
				else
					throw new Exception(string.Format("No variant with name '{0}' exists !", variantName));
			}

			return trafoData;
		}

		/// <summary>
		/// Returns the first image variant, other than the reference, whose transformation matches
		/// the page's upright transformation, or null if none matches.
		/// </summary>
		public static ImageVariantInstance GetUprightImageVariant(PageInstance pageInst)
		{
			foreach (VariantSourceInstance varInst in pageInst.Variants)
			{
				ImageVariantInstance imgVarInst = varInst as ImageVariantInstance;

				if (imgVarInst != null &&
					imgVarInst.VariantName != SourceInstance.DefaultVariantName_Reference &&
					imgVarInst.Transformation.Trafo == (pageInst.UprightTransformation.Trafo))
					return imgVarInst;
			}

			return null;
		}
	}
}
