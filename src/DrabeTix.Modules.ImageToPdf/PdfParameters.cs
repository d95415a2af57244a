using System;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Text;
using DrabeTix.Diagnostics.Tracing;
using RecoStar;
using RecoStar.Runtime;
using RecoStar.Parameter.Imaging;

namespace DrabeTix.Modules.ImageToPdf
{
	/// <summary>
	/// Contains all parameters used for saving images as PDF.
	/// </summary>
	[Serializable()]
	public class PdfParameters
	{
		/// <summary>
		/// PDF level
		/// </summary>
		public SavePdfOperator.EPDFVersion pdfVersion;

		/// <summary>
		/// Compression mode.
		/// </summary>
		public SavePdfOperator.ECompression compression;

		/// <summary>
		/// Display page layout
		/// </summary>
		public SavePdfOperator.EDisplayPageLayout displayPageLayout;

		/// <summary>
		/// Display zoom mode.
		/// </summary>
		public int displayZoom;

		/// <summary>
		/// Image selection to be used.
		/// </summary>
		public SavePdfOperator.EImageSelection imageSelection;


		// --------------------- ImageProcessing operators ----------------

		/// <summary>
		/// down sample resolution in dpi.
		/// </summary>
		public int downSampleResolution;

		/// <summary>
		/// Convert to Gray.
		/// </summary>
		public bool convertToGray;

		/// <summary>
		/// Compression Rate when jpeg output is requested.
		/// </summary>
		public int jpegCompressionRate;

		/// <summary>
		/// The metadata.
		/// </summary>
		public string[] metadata;

		/// <summary>
		/// Creates a new instance of the class.
		/// </summary>
		public PdfParameters()
		{
			Init();
		}

		/// <summary>
		/// Creates a new instance of the class.
		/// </summary>
		public PdfParameters(string initString)
		{
			Init(initString);
		}

		/// <summary>
		/// Gets a value indicating whether the zoom property is valid
		/// </summary>
		public bool IsValidDisplayZoom
		{
			get { return IsValidZoom(displayZoom); }
		}

		/// <summary>
		/// Gets a value indicating whether the downSample sample resolution property is valid
		/// </summary>
		public bool IsValidDownSampleResolution
		{
			get { return IsValidResolution(downSampleResolution); }
		}

		/// <summary>
		/// Gets a value indicating whether the Jpeg Compression Rate property is valid
		/// </summary>
		public bool IsValidJpegCompressionRate
		{
			get { return ((jpegCompressionRate >= 10) && (jpegCompressionRate <= 90)); }
		}

		/// <summary>
		/// Initializes the task parameters with default values.
		/// </summary>
		public void Init()
		{
			pdfVersion = SavePdfOperator.EPDFVersion.VersionDefault;
			compression = SavePdfOperator.ECompression.JpegGray;
			displayPageLayout = SavePdfOperator.EDisplayPageLayout.PageOnly;
			displayZoom = 0;
			imageSelection = SavePdfOperator.EImageSelection.All;

			downSampleResolution = 0;
			convertToGray = false;
			jpegCompressionRate = 50;

			metadata = new string [5];
		}

		/// <summary>
		/// Initializes the task parameters from a text string.
		/// </summary>
		/// <param name="initString">The parameters as text string.</param>
		public void Init(string initString)
		{
			// Only metadata is reset here; every field whose key is absent keeps its current
			// value, so the default constructor's values are not applied to a string-built
			// instance.
			metadata = new string [5];

			// Pairs are separated by ';' and split on '='; a value that itself contains '=' or ';'
			// yields a piece without exactly two parts and is silently ignored, as are unknown
			// keys.
			string[] parameters = initString.Split(';');
			foreach (string param in parameters) 
			{
				string[] avp = param.Split('=');
				if (avp.Length == 2)
				{
					string attribute = avp[0];
					string val = avp[1]; 

					switch (attribute)
					{
						case "pdfVersion":
							pdfVersion = (SavePdfOperator.EPDFVersion)Enum.Parse(typeof(SavePdfOperator.EPDFVersion), val);
							break;

						case "compression":
							compression = (SavePdfOperator.ECompression)Enum.Parse(typeof(SavePdfOperator.ECompression), val);
							break;

						case "displayPageLayout":
							displayPageLayout = (SavePdfOperator.EDisplayPageLayout)Enum.Parse(typeof(SavePdfOperator.EDisplayPageLayout), val);
							break;

						case "displayZoom":
							// displayZoom is stored as an int but parsed through the EDisplayZoom
							// enum, so the text form must be an enum name or number; an unknown
							// name makes Enum.Parse throw and stops parsing of the remaining
							// pairs.
							displayZoom = (int)Enum.Parse(typeof(SavePdfOperator.EDisplayZoom), val);
							break;

						case "imageSelection":
							imageSelection = (SavePdfOperator.EImageSelection)Enum.Parse(typeof(SavePdfOperator.EImageSelection), val);
							break;

						case "downSampleResolution":
							// "None" is accepted as text for no downsampling and maps to 0, the
							// value that SetImageProcessing treats as "add no scale operator".
							if (val == "None") 
							{
								downSampleResolution = 0;
							}
							else 
							{
								downSampleResolution = int.Parse(val);
							}
							break;

						case "jpegCompressionRate":
							jpegCompressionRate = int.Parse(val);
							break;

						case "convertToGray":
							convertToGray = bool.Parse(val);
							break;

						case "subject":
							metadata[0] = val;
							break;

						case "title":
							metadata[1] = val;
							break;

						case "author":
							metadata[2] = val;
							break;

						case "keywords":
							metadata[3] = val;
							break;

						case "application":
							metadata[4] = val;
							break;

						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Initialize the parameters from a SavePdfOperator.
		/// </summary>
		/// <param name="savePdfOperator"></param>
		public void Init(SavePdfOperator savePdfOperator)
		{
			// get version:
			pdfVersion =  savePdfOperator.PDFVersion;

			// get compression
			compression = savePdfOperator.Compression;

			// get displayPageLayout
			displayPageLayout = savePdfOperator.DisplayPageLayout;

			// get displayZoom
			displayZoom = savePdfOperator.DisplayZoom;

			// get imageSelection
			imageSelection = savePdfOperator.ImageSelection;

			// get image processing details
			if (savePdfOperator.ImageProcessing != null) 
			{
				// The operator is detected by looking it up by name in the color sequence only;
				// the gray sequence is not inspected when reading settings back.
				if (savePdfOperator.ImageProcessing.ColorImageSequence.get_PColorImageOperator("ColorScaleOperator") != null)
				{
					ColorScaleOperator colorScaleOp = (ColorScaleOperator)savePdfOperator.ImageProcessing.ColorImageSequence.get_PColorImageOperator("ColorScaleOperator");

					// scale Width as downsampleResolution
					downSampleResolution = (int)colorScaleOp.ScaleWidth;
				}
				else 
				{
					downSampleResolution = 0;
				}

				if (savePdfOperator.ImageProcessing.ColorImageSequence.get_PColorImageOperator("ExtractGrayFromRgbOperator") != null)
				{
					convertToGray = true;
				}
				else 
				{
					convertToGray = false;
				}

				if (savePdfOperator.ImageProcessing.ColorImageSequence.get_PColorImageOperator("ColorJpegOperator") != null)
				{
					ColorJpegOperator colorJpegOp = (ColorJpegOperator)savePdfOperator.ImageProcessing.ColorImageSequence.get_PColorImageOperator("ColorJpegOperator");
					jpegCompressionRate = colorJpegOp.CompressionRate;
				}
				else 
				{
					// Reading back from an operator without a JPEG step yields 100, which lies
					// outside 10..90, so a later Fill adds no JPEG operators for it.
					jpegCompressionRate = 100; // there is no compression rate for uncompressed image formats
				}
			}
			else 
			{
				downSampleResolution = 0;
				convertToGray = false;
				jpegCompressionRate = 100;
			}

			// metadata
			PMetadataItemCollection metadataItemCollection = savePdfOperator.Metadata;
			// Writes through metadata[n], so metadata must already be allocated, as both Init
			// overloads that take no operator do.
			InitMetadataItem("subject", metadataItemCollection, ref metadata[0]);
			InitMetadataItem("title", metadataItemCollection, ref metadata[1]);
			InitMetadataItem("author", metadataItemCollection, ref metadata[2]);
			InitMetadataItem("keywords", metadataItemCollection, ref metadata[3]);
			InitMetadataItem("application", metadataItemCollection, ref metadata[4]);
		}

		/// <summary>
		/// Fill a savePdfOperator with the parameters.
		///
		/// Before this function is called, the input image must be assigned to the savePdfOperator.InputImage.
		/// </summary>
		public void Fill(SavePdfOperator savePdfOperator)
		{
			// version, compression, displayPageLayout, displayZoom, imageSelection
			savePdfOperator.PDFVersion = pdfVersion;
			savePdfOperator.Compression = compression;
			savePdfOperator.DisplayPageLayout = displayPageLayout;
			savePdfOperator.ImageSelection = imageSelection;
			// An out-of-range zoom is skipped rather than rejected, leaving the operator's own
			// zoom value in place.
			if (IsValidDisplayZoom) 
			{
				savePdfOperator.DisplayZoom = displayZoom;
			}

			// set image processing, downSampling
			SetImageProcessing(savePdfOperator);

			// metadata
			BuildMetaData(savePdfOperator);
		}

		/// <summary>
		/// Fill a savePdfOperator's metadata.
		/// </summary>
		public void BuildMetaData(SavePdfOperator savePdfOperator)
		{
			PMetadataItemCollection metadataItemCollection = savePdfOperator.Metadata;

			// Index n doubles as the EMetadataKey value, so metadata slots 0..4 must stay in the
			// order subject, title, author, keywords, application.
			for (int n=0; n<5; n++) 
			{
				if (metadata[n] != null) 
				{
					MetadataItem metadataItem = metadataItemCollection.InsertMetadataItem("Item" + n.ToString());
					// Stops at the first failed insert, so later metadata entries are not written
					// either.
					if (metadataItem==null)
						return;
					metadataItem.MetadataKey = (MetadataItem.EMetadataKey) n;
					metadataItem.MetadataValue = metadata[n];
				}
			}
		}

		/// <summary>
		/// Set image processing as needed
		/// </summary>
		/// <param name="savePdfOperator"></param>
		public void SetImageProcessing(SavePdfOperator savePdfOperator)
		{
			// ImageProcessing parameters
			// (helper class)
			ImageProcessingHelper imageProcessingHelper = new ImageProcessingHelper();

			// building the chain of operators as needed
			bool retVal = savePdfOperator.InsertMember("ImageProcessing", imageProcessingHelper.ImageProcessing);
			// If the chain cannot be attached, no image processing is set; each later failed
			// AddOperator likewise ends the chain at that point.
			if (!retVal) return;

			// The color and gray sequences are built separately: color gets scale then gray
			// conversion or JPEG, gray gets scale then JPEG, so both image kinds receive the same
			// downsampling and quality.
			if (downSampleResolution > 0) 
			{
				if (!imageProcessingHelper.AddOperator("ColorScaleOperator", "ColorImageSequence")) return;
				(imageProcessingHelper.CurrentOperator as ColorScaleOperator).ScaleMode = (ColorScaleOperator.EScaleMode)1; // overall scaling
				(imageProcessingHelper.CurrentOperator as ColorScaleOperator).ScaleWidth = (ColorScaleOperator.EScaleValue)downSampleResolution; // scale value as given
			}

			if (convertToGray) 
			{
				// Gray conversion replaces the color JPEG step; the converted image still gets
				// JPEG compression through the gray sequence below when the rate is in range.
				if (!imageProcessingHelper.AddOperator("ExtractGrayFromRgbOperator", "ColorImageSequence")) return;
				// this operator has no parameters
			}
			else if (this.IsValidJpegCompressionRate) 
			{
				if (!imageProcessingHelper.AddOperator("ColorJpegOperator", "ColorImageSequence")) return;
				(imageProcessingHelper.CurrentOperator as ColorJpegOperator).CompressionRate = jpegCompressionRate;
			}
			
			if (downSampleResolution > 0) 
			{
				if (!imageProcessingHelper.AddOperator("GrayScaleOperator", "GrayImageSequence")) return;
				(imageProcessingHelper.CurrentOperator as GrayScaleOperator).ScaleMode = (GrayScaleOperator.EScaleMode)1; // overall scaling
				(imageProcessingHelper.CurrentOperator as GrayScaleOperator).ScaleWidth = (GrayScaleOperator.EScaleValue)downSampleResolution; // scale value as given
			}

			if (IsValidJpegCompressionRate) 
			{
				if (!imageProcessingHelper.AddOperator("GrayJpegOperator", "GrayImageSequence")) return;
				(imageProcessingHelper.CurrentOperator as GrayJpegOperator).CompressionRate = jpegCompressionRate;
			}
		}

		/// <summary>
		/// Returns the parameters as text string.
		/// </summary>
		/// <returns>The parameters as text string.</returns>
		public override string ToString()
		{
			StringBuilder buf = new StringBuilder();
			buf.AppendFormat("pdfVersion={0};", pdfVersion.ToString());
			buf.AppendFormat("compression={0};", compression.ToString());
			buf.AppendFormat("displayPageLayout={0};", displayPageLayout.ToString());
			buf.AppendFormat("displayZoom={0};", displayZoom.ToString());
			buf.AppendFormat("imageSelection={0};", imageSelection.ToString());
			
			buf.AppendFormat("downSampleResolution={0};", downSampleResolution.ToString());
			buf.AppendFormat("jpegCompressionRate={0};", jpegCompressionRate.ToString());
			buf.AppendFormat("convertToGray={0};", convertToGray.ToString());

			// Null metadata entries are written as empty values, so a round trip through
			// Init(string) stores "" rather than null, and BuildMetaData then inserts those empty
			// items.
			buf.AppendFormat("subject={0};", metadata[0]);
			buf.AppendFormat("title={0};", metadata[1]);
			buf.AppendFormat("author={0};", metadata[2]);
			buf.AppendFormat("keywords={0};", metadata[3]);
			// The last pair has no trailing ';'; Init(string) accepts either form.
			buf.AppendFormat("application={0}", metadata[4]);

			return buf.ToString();
		}
		// ----------------------------------------------------------------

		// --------------------------------------------
		// generic stuff
		// --------------------------------------------

		/// <summary>
		/// Returns the parameters as serialized XML string.
		/// </summary>
		/// <returns>the parameters as XML string.</returns>
		public string ToSerializedString()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(PdfParameters));

			// XmlDocument groups
			MemoryStream memStream = new MemoryStream();

			// serialize
			serializer.Serialize(memStream, this);
			// The stream is rewound so XmlDocument.Load reads from the start of what was just
			// written.
			memStream.Position = 0;

			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(memStream);

			return xmlDocument.OuterXml;
		}
		/// <summary>
		/// Checks if all parameters are valid values.
		/// </summary>
		/// <returns>True, if all parameters are valid.</returns>
		public bool IsValid()
		{
			return IsValidDisplayZoom && IsValidDownSampleResolution && IsValidJpegCompressionRate;
		}

		/// <summary>
		/// Initializes the task parameters from a serialized XML string.
		/// </summary>
		/// <param name="serialString">the parameters as XML string.</param>
		public static PdfParameters InitSerialized(string serialString)
		{
			// XmlDocument groups
			MemoryStream memStream = new MemoryStream();
			
			// build XmlDocument from string
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.InnerXml = serialString;
			xmlDocument.Save(memStream);
			memStream.Position = 0;

			XmlSerializer serializer = new XmlSerializer(typeof (PdfParameters));
			return (PdfParameters)serializer.Deserialize(memStream);
		}

		// some helpers
		/// <summary>
		/// Checks if a given zoom value is valid.
		/// </summary>
		/// <param name="zoom">zoom value to check.</param>
		/// <returns>True, if the zoom range is valid.</returns>
		public static bool IsValidZoom(int zoom)
		{
			// Range -3..2000; the negative values and 0 are accepted alongside positive zoom
			// values.
			return (zoom >= -3) && (zoom <= 2000);
		}

		/// <summary>
		/// Checks if a given resolution value is valid.
		/// </summary>
		/// <param name="resol">resolution value to check.</param>
		/// <returns>True, if the resolution is valid.</returns>
		public static bool IsValidResolution(int resol)
		{
			// The upper bound always holds for an int, so this only checks for a negative value.
			return ((resol >= 0) && (resol <= Int32.MaxValue));
		}

		// helper for init from savePdfOperator
		private void InitMetadataItem(string name, PMetadataItemCollection metadataColl, ref string itemText)
		{
			itemText = "";
			
			if (metadataColl != null) 
			{
				MetadataItem item = (MetadataItem)metadataColl[name];

				if (item != null)
				{
					itemText = item.MetadataValue;
				}
			}
		}
	}
}
