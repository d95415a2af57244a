using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.UniversalAccessibility;

namespace DrabeTix.Modules.PdfA
{
	/// <summary>
	/// The PDF/A module of the output and export pipelines: the images of each document (every page
	/// of each image source) are written into one PDF/A file in the cache, which becomes the
	/// document's "pdf" source that the file and SharePoint writers take. Written from its callers
	/// (the guidance packages and the writers); no folder holds it.
	/// </summary>
	[ComponentDescription("PdfA", "Transformer", "Writes the images of each document into a PDF/A file.", "Northwind Capture Systems")]
	public class PdfATransformer : BaseTransformer
	{
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(PdfATransformer));

		public override XmlDocument transform(XmlDocument data, IParameters parameters)
		{
			DataPool pool = new DataPool(data);
			string cacheDir = ((CacheBase)processor.Cache).CacheDirectory;
			int number = 0;
			foreach (Document document in pool.RootNode.Documents)
			{
				number++;
				List<string> images = new List<string>();
				foreach (Source source in document.Sources)
				{
					if (!(source is ImageSource))
						continue;
					PageInstance page = source.Instance as PageInstance;
					SourceInstance variant = page == null ? null : page.GetDefaultVariant();
					images.Add(variant != null ? variant.Url : source.Url);
				}
				if (images.Count == 0)
					continue;

				string pdfFile = Path.Combine(cacheDir, string.Format("{0}_{1}.pdf", document.Name, number));
				using (PdfDocument pdf = new PdfDocument())
				{
					pdf.SetPdfA();
					pdf.Info.Title = document.Name;
					UAManager structure = UAManager.ForDocument(pdf);
					foreach (string file in images)
						AddPages(pdf, structure, file);
					pdf.Save(pdfFile);
				}
				trace.WriteFine(string.Format("Document '{0}': {1} image(s) written to {2}.", document.Name, images.Count, pdfFile));
				document.NamedSources[SourceInstance.DefaultVariantName_Pdf] = new Source(pool, pdfFile);
			}
			return pool.XmlDocument;
		}

		/// <summary>
		/// Adds a page of the image's size for each page (frame) of the image file, the image tagged as
		/// the page's figure (PDF/A's tagged structure takes drawing only inside an element).
		/// </summary>
		private static void AddPages(PdfDocument pdf, UAManager structure, string file)
		{
			using (Image image = Image.FromFile(file))
			{
				int frames = image.GetFrameCount(FrameDimension.Page);
				for (int i = 0; i < frames; i++)
				{
					image.SelectActiveFrame(FrameDimension.Page, i);
					using (MemoryStream png = new MemoryStream())
					{
						image.Save(png, ImageFormat.Png);
						png.Position = 0;
						using (XImage page = XImage.FromStream(png))
						{
							PdfPage pdfPage = pdf.AddPage();
							pdfPage.Width = XUnit.FromPoint(page.PointWidth);
							pdfPage.Height = XUnit.FromPoint(page.PointHeight);
							using (XGraphics graphics = XGraphics.FromPdfPage(pdfPage))
							{
								structure.StructureBuilder.BeginElement(PdfIllustrationElementTag.Figure,
									string.Format("Page {0} of {1}", i + 1, Path.GetFileName(file)), new XRect(0, 0, page.PointWidth, page.PointHeight));
								graphics.DrawImage(page, 0, 0, page.PointWidth, page.PointHeight);
								structure.StructureBuilder.End();
							}
						}
					}
				}
			}
		}
	}
}
