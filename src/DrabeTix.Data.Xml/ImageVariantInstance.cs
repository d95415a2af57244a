/*
 * An image variant of a page, stored as an "imageVariantInstance" element, whose constructors
 * mirror the full-text variant but default the variant name to "ocr". Besides orientation,
 * resolution and size attributes, it keeps a transformation as the text of a "transformation"
 * child: six floats for the matrix, optionally followed by two integers for width and height.
 * IsUpright and the two static helpers combine this transformation with those of the owning
 * PageInstance. The helpers also scale the result by the resolution of the page's reference
 * variant, read through a cast to ImageVariantInstance, so that variant has to exist and be of
 * this type.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Drawing.Drawing2D;
using System.IO;


namespace DrabeTix.Data.Xml
{
	[Xml.XmlName("imageVariantInstance")]
	public class ImageVariantInstance : VariantSourceInstance, IImageSource
	{
		private const string XMLNAME = "imageVariantInstance";
		public static readonly string DefaultVariantName = "ocr";

		public ImageVariantInstance(DataPool dataPool, string path) : this(dataPool, path, ImageVariantInstance.DefaultVariantName)
		{
		}

		/// <summary>
		/// Rejects a null or empty path, then derives Id and SourceType from it; "a/p1.tif" gives
		/// Id "p1" and SourceType "tif".
		/// </summary>
		public ImageVariantInstance(DataPool dataPool, string path, string variantName) : this(dataPool, XMLNAME, Guid.NewGuid())
		{
			if ( (path == null) || (path.Length <= 0) )
				throw new ArgumentException("Initializing SourceInstance failed, argument 'path' is null.");

			this.Id = Path.GetFileNameWithoutExtension(path);
			this.SourceType = Path.GetExtension(path).Trim(new char[] { '.' });
			this.Url = path;
			this.VariantName = variantName;
		}

		/// <summary>
		/// The directory part of fileName is dropped for Id and Url, while MakeResource still gets
		/// the full name.
		/// </summary>
		public ImageVariantInstance(DataPool dataPool, string fileName, byte[] bytes, bool compressed) : this(dataPool, Path.GetFileName(fileName), ImageVariantInstance.DefaultVariantName)
		{
			// NOTE: Read bytes and create resource only.
			MakeResource(fileName, bytes, compressed);
		}

		public ImageVariantInstance(DataPool dataPool, string fileName, string variantName, byte[] bytes, bool compressed) : this(dataPool, Path.GetFileName(fileName), variantName)
		{
			// NOTE: Read bytes and create resource only.
			MakeResource(fileName, bytes, compressed);
		}

		public ImageVariantInstance(DataPool dataPool, string id, string path, string sourceType, string variantName) : base(dataPool, XMLNAME, id, path, sourceType, variantName)
		{
		}

		public ImageVariantInstance(DataPool dataPool, Guid guid) : base(dataPool, XMLNAME, guid)
		{
		}

		protected ImageVariantInstance(DataPool dataPool, String xmlName, Guid guid) : base(dataPool, xmlName, guid)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageVariantInstance"/> class.
		/// </summary>
		/// <param name="xmlNode">The parsed XmlNode of this instance.</param>
		public ImageVariantInstance(DataPool dataPool, XmlNode xmlNode)
			:
			base(dataPool, xmlNode)
		{
		}

		/// <summary>
		/// Getter/Setter of the trafo matrix.
		/// </summary>
		public TransformationData Transformation
		{
			// Without a "transformation" child, the getter returns a default-constructed
			// TransformationData and does not throw.
			get
			{
				TransformationData result = new TransformationData();

				XmlElement transformation = this.innerXmlNode.SelectSingleNode("transformation") as XmlElement;
				if ( transformation == null )
					return result;

				string trafo = transformation.InnerText;
				// Splits on single spaces only, so two spaces in a row yield an empty token that
				// later fails to parse.
				string[] trafoValues = trafo.Split(new char[] { ' ' });
				// Exactly six tokens or eight or more are accepted; fewer than six or exactly
				// seven throw, and tokens after the eighth are ignored.
				if ( trafoValues.Length < 6 )
					throw new Exception(string.Format("PageSourceInstance '{0}/transformation : {1}: syntax error.", this.dataPool.GetXmlPath(this.innerXmlNode), trafo));
				if ( (trafoValues.Length > 6) && (trafoValues.Length < 8) )
					throw new Exception(string.Format("PageSourceInstance '{0}/transformation : {1}: syntax error.", this.dataPool.GetXmlPath(this.innerXmlNode), trafo));

				try
				{
					// Example: "1 0 0 1 10 20" builds the six-value form with Dx 10 and Dy 20; "1
					// 0 0 1 0 0 800 600" adds width 800 and height 600.
					result =
						( trafoValues.Length == 6 ) ?
						new TransformationData(
						Single.Parse(trafoValues[0], CultureInfo.InvariantCulture),
						Single.Parse(trafoValues[1], CultureInfo.InvariantCulture),
						Single.Parse(trafoValues[2], CultureInfo.InvariantCulture),
						Single.Parse(trafoValues[3], CultureInfo.InvariantCulture),
						Single.Parse(trafoValues[4], CultureInfo.InvariantCulture),
						Single.Parse(trafoValues[5], CultureInfo.InvariantCulture)
						)
						:
						new TransformationData(
						Single.Parse(trafoValues[0], CultureInfo.InvariantCulture),
						Single.Parse(trafoValues[1], CultureInfo.InvariantCulture),
						Single.Parse(trafoValues[2], CultureInfo.InvariantCulture),
						Single.Parse(trafoValues[3], CultureInfo.InvariantCulture),
						Single.Parse(trafoValues[4], CultureInfo.InvariantCulture),
						Single.Parse(trafoValues[5], CultureInfo.InvariantCulture),
						Int32.Parse(trafoValues[6], CultureInfo.InvariantCulture),
						Int32.Parse(trafoValues[7], CultureInfo.InvariantCulture)
						);
				}
				catch
				{
					// Any parse failure is rethrown as a plain Exception naming the node's XML
					// path and the raw text; the inner exception is not attached.
					throw new Exception(string.Format("PageSourceInstance '{0}/transformation : {1}: syntax error.", this.dataPool.GetXmlPath(this.innerXmlNode), trafo));
				}
				return result;
			}
			set
			{
				// Compares with the stored value before overwriting it, and only when change
				// notification is on; this comparison calls the getter, so malformed stored text
				// throws here too.
				bool propertyChanged = this.IsPropertyChanged && ( this.Transformation != value );

				// A width and height of zero select the six-value form, so a size-less
				// transformation is written back as six values and reads back the same way.
				if ( (value.Width == 0) && (value.Height == 0) )
				{
					this.GetSequencedXmlChildNode("transformation").InnerText =
						string.Format("{0} {1} {2} {3} {4} {5}",
						value.M11.ToString(CultureInfo.InvariantCulture),
						value.M12.ToString(CultureInfo.InvariantCulture),
						value.M21.ToString(CultureInfo.InvariantCulture),
						value.M22.ToString(CultureInfo.InvariantCulture),
						value.Dx.ToString(CultureInfo.InvariantCulture),
						value.Dy.ToString(CultureInfo.InvariantCulture)
						);
				}
				else
				{
					this.GetSequencedXmlChildNode("transformation").InnerText =
						string.Format("{0} {1} {2} {3} {4} {5} {6} {7}",
						value.M11.ToString(CultureInfo.InvariantCulture),
						value.M12.ToString(CultureInfo.InvariantCulture),
						value.M21.ToString(CultureInfo.InvariantCulture),
						value.M22.ToString(CultureInfo.InvariantCulture),
						value.Dx.ToString(CultureInfo.InvariantCulture),
						value.Dy.ToString(CultureInfo.InvariantCulture),
						value.Width.ToString(CultureInfo.InstalledUICulture),
						value.Height.ToString(CultureInfo.InstalledUICulture)
					);
				}

				// The notification fires only after the XML text has been replaced.
				if ( propertyChanged )
					this.NotifyPropertyChanged("Transformation");
			}
		}

		/// <summary>
		/// Missing attribute reads as 0; non-numeric text makes Int32.Parse throw.
		/// </summary>
		public Int32 Orientation
		{
			get
			{
				XmlAttribute xmlAttribute = this.innerXmlNode.Attributes["Orientation"];
				if( xmlAttribute == null )
					return 0;
				return Int32.Parse(xmlAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			set
			{
				((XmlElement) this.innerXmlNode).SetAttribute("Orientation", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Invariant culture on both read and write keeps values such as 96.5 readable across
		/// locales.
		/// </summary>
		public double XResolution
		{
			get
			{
				XmlAttribute xmlAttribute = this.innerXmlNode.Attributes["XResolution"];
				if( xmlAttribute == null )
					return 0.0;
				return double.Parse(xmlAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			set
			{
				((XmlElement) this.innerXmlNode).SetAttribute("XResolution", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
		}

		public double YResolution
		{
			get
			{
				XmlAttribute xmlAttribute = this.innerXmlNode.Attributes["YResolution"];
				if( xmlAttribute == null )
					return 0.0;
				return double.Parse(xmlAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			set
			{
				((XmlElement) this.innerXmlNode).SetAttribute("YResolution", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Same pattern as Width: missing means 0, and the setter casts the inner node to
		/// XmlElement.
		/// </summary>
		public Int32 Height
		{
			get
			{
				XmlAttribute xmlAttribute = this.innerXmlNode.Attributes["Height"];
				if( xmlAttribute == null )
					return 0;
				return Int32.Parse(xmlAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			set
			{
				((XmlElement) this.innerXmlNode).SetAttribute("Height", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
		}

		public Int32 Width
		{
			get
			{
				XmlAttribute xmlAttribute = this.innerXmlNode.Attributes["Width"];
				if( xmlAttribute == null )
					return 0;
				return Int32.Parse(xmlAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			set
			{
				((XmlElement) this.innerXmlNode).SetAttribute("Width", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Is the trafo of this variant equal to the upright trafo of its page?
		/// </summary>
		public bool IsUpright
		{
			get
			{
                // Needs PageInstance to be set; compares only the matrices, not the width and
                // height.
                return Xml.Transformation.MatrixEquals(this.Transformation.Trafo, this.PageInstance.UprightTransformation.Trafo);
			}
		}

		#region STATIC

		/// <summary>
		/// Creates the trafo data from untransformed to the upright orientation state.
		/// </summary>
		public static TransformationData GetTrafoDataToUprightImage(ImageVariantInstance imageVariantInstance)
		{
			// Inverts this variant's matrix and multiplies it by the page's upright matrix, taking
			// width and height from the page's upright transformation.
			PageInstance containerInstance = imageVariantInstance.PageInstance;
			TransformationData result = new TransformationData(imageVariantInstance.Transformation.Trafo.GetInverted() * containerInstance.UprightTransformation.Trafo, containerInstance.UprightTransformation.Width, containerInstance.UprightTransformation.Height);
			ImageVariantInstance cachedOcrVariant = containerInstance.SelectInstance(Xml.SourceInstance.DefaultVariantName_Reference) as ImageVariantInstance;
			// Scales by this variant's XResolution against the reference variant's; a null
			// reference variant throws here.
			result.CorrectByResolution(imageVariantInstance.XResolution, cachedOcrVariant.XResolution);
			return result;
		}

		/// <summary>
		/// Creates the trafo data from untransformed to the current orientation state.
		/// </summary>
		/// <param name="imageVariantInstance"></param>
		/// <returns></returns>
		public static TransformationData GetTrafoDataToResultOrientation(ImageVariantInstance imageVariantInstance)
		{
			PageInstance containerInstance = imageVariantInstance.PageInstance;
			// Same steps as the upright helper, but it targets the page's current Transformation
			// and its width and height instead of the upright one.
			TransformationData result = new TransformationData(imageVariantInstance.Transformation.Trafo.GetInverted() * containerInstance.Transformation.Trafo, containerInstance.Transformation.Width, containerInstance.Transformation.Height);
			ImageVariantInstance cachedOcrVariant = containerInstance.SelectInstance(Xml.SourceInstance.DefaultVariantName_Reference) as ImageVariantInstance;
			result.CorrectByResolution(imageVariantInstance.XResolution, cachedOcrVariant.XResolution);
			return result;
		}
		#endregion
	}
}
