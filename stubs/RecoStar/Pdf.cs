// Stand-in for the RecoStar OCR engine's PDF writer (SavePdfOperator) and the operator tree that
// sets up its image processing: the native engine is outside code that no registry serves.
// The operator writes each page it is given as a PDF page of its own: the page image (JPEG) and,
// invisibly over it, the words of the recognition result, so the PDF can be searched.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using RecoStar.Parameter;
using RecoStar.Parameter.Imaging;
using RecoStar.Result.Parser;

namespace RecoStar
{
	/// <summary>An operator of a project's parameter tree, made from its XML.</summary>
	public class POperator : PMember
	{
		/// <summary>The operator that the XML's root element names, or null.</summary>
		public static POperator FromString(string xml)
		{
			var document = new XmlDocument();
			document.LoadXml(xml);
			return Make(document.DocumentElement.Name) as POperator;
		}

		internal static PMember Make(string typeName)
		{
			foreach (string space in new[] { "RecoStar.Runtime.", "RecoStar.Parameter.Imaging.", "RecoStar." })
			{
				Type type = Type.GetType(space + typeName);
				if (type != null && typeof(PMember).IsAssignableFrom(type))
					return (PMember)Activator.CreateInstance(type, true);
			}
			return null;
		}
	}

	/// <summary>A folder of the parameter tree (an operator that holds others), made from its XML.</summary>
	public static class PFolder
	{
		public static PMember FromString(string xml)
		{
			var document = new XmlDocument();
			document.LoadXml(xml);
			return POperator.Make(document.DocumentElement.Name);
		}
	}

	/// <summary>A named list of operators.</summary>
	public class PCollection : PMember
	{
		internal readonly List<KeyValuePair<string, PMember>> Items = new List<KeyValuePair<string, PMember>>();

		public PMember InsertMember(string typeName, string name)
		{
			PMember member = POperator.Make(typeName);
			if (member != null)
				Items.Add(new KeyValuePair<string, PMember>(name, member));
			return member;
		}

		public void RemoveAllItems()
		{
			Items.Clear();
		}

		internal PMember Find(string name)
		{
			return Items.Find(i => i.Key == name).Value;
		}
	}
}

namespace RecoStar.Parameter.Imaging
{
	/// <summary>The colour image operators, run on colour images in turn.</summary>
	public class ColorImageSequence : PCollection
	{
		public ColorImageOperator get_PColorImageOperator(string name)
		{
			return Find(name) as ColorImageOperator;
		}
	}

	public class GrayImageSequence : PCollection { }

	public class ColorImageOperator : POperator { }

	public class ColorFilterOperator : POperator { }

	public class ExtractGrayFromRgbOperator : ColorImageOperator { }

	/// <summary>Scales a colour image down to a resolution.</summary>
	public class ColorScaleOperator : ColorImageOperator
	{
		public enum EScaleMode { None, Overall }
		public enum EScaleValue { Unchanged }

		public EScaleMode ScaleMode { get; set; }
		public EScaleValue ScaleWidth { get; set; }
	}

	/// <summary>Compresses a colour image as JPEG, at a rate of 10 to 90.</summary>
	public class ColorJpegOperator : ColorImageOperator
	{
		public int CompressionRate { get; set; }
	}

	public class GrayScaleOperator : POperator
	{
		public enum EScaleMode { None, Overall }
		public enum EScaleValue { Unchanged }

		public EScaleMode ScaleMode { get; set; }
		public EScaleValue ScaleWidth { get; set; }
	}

	public class GrayJpegOperator : POperator
	{
		public int CompressionRate { get; set; }
	}
}

namespace RecoStar.Runtime
{
	public class MetadataItem : PMember
	{
		/// <summary>The document info entries, in the order of the PDF writer's metadata.</summary>
		public enum EMetadataKey { Subject, Title, Author, Keywords, Application }

		public EMetadataKey MetadataKey { get; set; }
		public string MetadataValue { get; set; }
	}

	public class PMetadataItemCollection : PCollection
	{
		public MetadataItem InsertMetadataItem(string name)
		{
			return (MetadataItem)InsertMember("MetadataItem", name);
		}

		public PMember this[string name] { get { return Find(name); } }

		public PMember this[int index] { get { return index < Items.Count ? Items[index].Value : null; } }
	}

	public class AttachmentItem : PMember
	{
		public string FileName { get; set; }
		public string MimeType { get; set; }
		public string Display { get; set; }
		public string Description { get; set; }
	}

	public class PAttachmentItemCollection : PCollection
	{
		public AttachmentItem InsertAttachmentItem(string name)
		{
			return (AttachmentItem)InsertMember("AttachmentItem", name);
		}
	}

	/// <summary>Writes recognition results with their page images into a PDF file.</summary>
	public class SavePdfOperator : POperator, IDisposable
	{
		public enum EPDFVersion { VersionDefault, PDF_1_4, PDF_1_5, PDF_1_6, PDF_1_7, PDF_A_1b, PDF_A_1a, PDF_A_2b, PDF_A_2a, PDF_A_2u, PDF_A_3a, PDF_A_3b, PDF_A_3u, PDF_2_0 }
		public enum ECompression { JpegGray, JpegColor, none }
		public enum EDisplayPageLayout { PageOnly, SinglePage, OneColumn, TwoColumns }
		public enum EImageSelection { All, upright, asIs }
		public enum EDisplayZoom { FitHeight = -3, FitWidth = -2, FitWindow = -1, Default = 0 }

		bool open;

		public EPDFVersion PDFVersion { get; set; }
		public ECompression Compression { get; set; }
		public EDisplayPageLayout DisplayPageLayout { get; set; }
		public EImageSelection ImageSelection { get; set; }
		public int DisplayZoom { get; set; }
		public string FileName { get; set; }
		public ImageSequence2Operator ImageProcessing { get; private set; }
		public PMetadataItemCollection Metadata { get; private set; } = new PMetadataItemCollection();
		public PAttachmentItemCollection Attachments { get; private set; } = new PAttachmentItemCollection();

		public bool InsertMember(string name, ImageSequence2Operator imageProcessing)
		{
			ImageProcessing = imageProcessing;
			return imageProcessing != null;
		}

		public bool CheckRequirements()
		{
			return true;
		}

		/// <summary>Starts a PDF file.</summary>
		public bool Init()
		{
			if (string.IsNullOrEmpty(FileName))
			{
				MessageHandler.Post(EMessageCategory.eErrorMessage, EMessageId.eWrongInput, "No PDF file name.", this);
				return false;
			}
			pageResults.Clear();
			open = true;
			return true;
		}

		/// <summary>Adds a page: the result's image with its words.</summary>
		public bool Work(PTagWorkItem result, bool keepIntermediate)
		{
			DocumentParser document = DocumentParser.LoadFromTagWorkItem(result);
			if (!open || document == null || !File.Exists(document.ImageName))
			{
				MessageHandler.Post(EMessageCategory.eErrorMessage, EMessageId.eWrongInput, "No page image to write.", this);
				return false;
			}
			pageResults.Add(document);
			return true;
		}

		readonly List<DocumentParser> pageResults = new List<DocumentParser>();

		/// <summary>Writes the PDF file of the pages added since Init.</summary>
		public void Term()
		{
			if (!open)
				return;
			open = false;
			var objects = new List<byte[]>();
			var pageIds = new List<int>();
			// 1 catalog, 2 pages, 3 font, 4 info; then three objects a page
			int next = 5;
			foreach (DocumentParser page in pageResults)
			{
				pageIds.Add(next);
				next += 3;
			}
			var pdf = new MemoryStream();
			var offsets = new List<long>();
			Action<string> write = s => { byte[] b = Encoding.GetEncoding(1252).GetBytes(s); pdf.Write(b, 0, b.Length); };
			Action<int, string> obj = (id, body) => { offsets.Add(pdf.Position); write(id + " 0 obj\n" + body + "\nendobj\n"); };
			write("%PDF-1.4\n");
			obj(1, "<< /Type /Catalog /Pages 2 0 R >>");
			obj(2, "<< /Type /Pages /Count " + pageIds.Count + " /Kids [" + string.Join(" ", pageIds.ConvertAll(i => i + " 0 R")) + "] >>");
			obj(3, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
			var info = new StringBuilder("<<");
			foreach (var item in Metadata.Items)
			{
				var meta = item.Value as MetadataItem;
				if (meta != null && !string.IsNullOrEmpty(meta.MetadataValue))
					info.Append(" /" + meta.MetadataKey + " (" + Escape(meta.MetadataValue) + ")");
			}
			obj(4, info + " /Producer (RecoStar stand-in) >>");
			for (int p = 0; p < pageResults.Count; p++)
			{
				DocumentParser page = pageResults[p];
				int id = pageIds[p];
				byte[] jpeg;
				int width, height;
				float dpiX, dpiY;
				using (var image = new Bitmap(page.ImageName))
				using (var jpegStream = new MemoryStream())
				{
					width = image.Width;
					height = image.Height;
					dpiX = image.HorizontalResolution > 0 ? image.HorizontalResolution : 300;
					dpiY = image.VerticalResolution > 0 ? image.VerticalResolution : 300;
					using (var rgb = new Bitmap(image))
						rgb.Save(jpegStream, ImageFormat.Jpeg);
					jpeg = jpegStream.ToArray();
				}
				double w = width * 72.0 / dpiX, h = height * 72.0 / dpiY;
				var content = new StringBuilder();
				content.AppendFormat(CultureInfo.InvariantCulture, "q {0:0.##} 0 0 {1:0.##} 0 0 cm /Im0 Do Q\n", w, h);
				// the words, invisible (render mode 3), placed over the image
				foreach (ReadAreaParser area in page.ReadAreas)
					foreach (TextLineParser line in area.TextLines)
						foreach (WordParser word in line.AllWords)
						{
							Rectangle box = word.Geometry == null ? Rectangle.Empty : word.Geometry.ToRectangle();
							double size = Math.Max(1, box.Height * 72.0 / dpiY);
							content.AppendFormat(CultureInfo.InvariantCulture, "BT 3 Tr /F0 {0:0.##} Tf {1:0.##} {2:0.##} Td ({3}) Tj ET\n",
								size, box.X * 72.0 / dpiX, h - box.Bottom * 72.0 / dpiY, Escape(word.BestWordString));
						}
				obj(id, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + w.ToString("0.##", CultureInfo.InvariantCulture) + " " + h.ToString("0.##", CultureInfo.InvariantCulture) +
					"] /Resources << /Font << /F0 3 0 R >> /XObject << /Im0 " + (id + 1) + " 0 R >> >> /Contents " + (id + 2) + " 0 R >>");
				offsets.Add(pdf.Position);
				write((id + 1) + " 0 obj\n<< /Type /XObject /Subtype /Image /Width " + width + " /Height " + height +
					" /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length " + jpeg.Length + " >>\nstream\n");
				pdf.Write(jpeg, 0, jpeg.Length);
				write("\nendstream\nendobj\n");
				obj(id + 2, "<< /Length " + content.Length + " >>\nstream\n" + content + "endstream");
			}
			long xref = pdf.Position;
			var table = new StringBuilder("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
			foreach (long offset in offsets)
				table.Append(offset.ToString("0000000000") + " 00000 n \n");
			write(table + "trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R /Info 4 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
			File.WriteAllBytes(FileName, pdf.ToArray());
			pageResults.Clear();
		}

		static string Escape(string text)
		{
			return (text ?? string.Empty).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
		}

		public void Dispose()
		{
			pageResults.Clear();
		}
	}
}
