using System;
using System.Drawing;
using System.IO;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Sitemap;
using Xunit;

namespace Enterprise.Tests
{
	public class ImageToPdfTests
	{
		[Fact]
		public void ImageToPdfModuleStopsAtTheOcrEngineLicenceCheck()
		{
			// A scanned page: its image variant is a white 300 dpi page.
			string folder = TestFiles.NewFolder();
			string image = Path.Combine(folder, "scan.png");
			using (Bitmap bitmap = new Bitmap(850, 1100))
			{
				bitmap.SetResolution(100, 100);
				using (Graphics g = Graphics.FromImage(bitmap))
					g.Clear(Color.White);
				bitmap.Save(image);
			}
			string sitemap = Path.Combine(folder, "pdf.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap>" +
				"  <components>" +
				"    <component name='Pdf' src='DrabeTix.Modules.ImageToPdf.ImageToPdfTransformer' assembly='DrabeTix.Modules.ImageToPdf.dll'>" +
				"      <settings><ImageToPdfSettings><MetadataTitle>Invoice &lt;Number&gt;</MetadataTitle></ImageToPdfSettings></settings>" +
				"    </component>" +
				"  </components>" +
				"  <pipelines>" +
				"    <pipeline name='Pdf' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"      <component type='Pdf'><configure /></component>" +
				"    </pipeline>" +
				"  </pipelines>" +
				"</sitemap>");
			DataPool pool = new DataPool();
			ImageSourceInstance source = new ImageSourceInstance(pool, image);
			pool.RootNode.SourceInstances.Add(source);
			PageInstance page = source.CreatePageInstance(1);
			page.Variants.Add(new ImageVariantInstance(pool, page.Id, image, "png", ImageVariantInstance.DefaultVariantName));
			Document doc = new Document(pool, "Invoice");
			doc.Fields.Add(new Field(pool, "Number", "4711"));
			doc.Sources.Add(page.GetSource());
			pool.RootNode.Documents.Add(doc);

			// The module's PDF writer is the OCR engine's; the engine's licence is loaded before
			// any page is written, and the stand-in engine has no licence to give.
			ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
			Exception e = Record.Exception(() => server.Run(sitemap, pool.XmlDocument));
			server.Shutdown();

			Assert.NotNull(e);
			while (e.InnerException != null && !e.Message.Contains("License is invalid"))
				e = e.InnerException;
			Assert.Contains("Initialising ImageToPdf module failed: License is invalid", e.Message);
			Assert.Empty(Directory.GetFiles(folder, "*.pdf", SearchOption.AllDirectories));
		}
	}
}
