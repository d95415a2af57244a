using System;
using System.Drawing;
using System.IO;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Sitemap;
using Xunit;

namespace Enterprise.Tests
{
	public class RecognitionTests
	{
		[Fact]
		public void RecognitionModuleStopsAtTheOcrEngineLicenceCheck()
		{
			string folder = TestFiles.NewFolder();
			string image = Path.Combine(folder, "scan.png");
			using (Bitmap bitmap = new Bitmap(850, 1100))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					g.DrawString("Total 12.50", SystemFonts.DefaultFont, Brushes.Black, 100, 100);
				}
				bitmap.Save(image);
			}
			// A forms project with one field, beside the sitemap.
			File.WriteAllText(Path.Combine(folder, "invoice.rsp"), "<_Project><FormOperator /></_Project>");
			string sitemap = Path.Combine(folder, "reco.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap>" +
				"  <components>" +
				"    <component name='Reco' src='DrabeTix.Modules.Recognition.Recognition' assembly='DrabeTix.Modules.Recognition.dll'>" +
				"      <settings><RecognitionSettings><ProjectFile>./invoice.rsp</ProjectFile></RecognitionSettings></settings>" +
				"    </component>" +
				"  </components>" +
				"  <pipelines>" +
				"    <pipeline name='Reco' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"      <component type='Reco'><configure /></component>" +
				"    </pipeline>" +
				"  </pipelines>" +
				"</sitemap>");
			DataPool pool = new DataPool();
			ImageSourceInstance source = new ImageSourceInstance(pool, image);
			pool.RootNode.SourceInstances.Add(source);
			PageInstance page = source.CreatePageInstance(1);
			page.Variants.Add(new ImageVariantInstance(pool, page.Id, image, "png", ImageVariantInstance.DefaultVariantName));
			Document doc = new Document(pool, "Invoice");
			doc.Sources.Add(page.GetSource());
			pool.RootNode.Documents.Add(doc);

			// The module opens the engine when it is configured; the engine's licence is loaded
			// before the project, and the stand-in engine has no licence to give.
			ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
			Exception e = Record.Exception(() => server.Run(sitemap, pool.XmlDocument));
			server.Shutdown();

			Assert.NotNull(e);
			while (e.InnerException != null && !e.Message.Contains("License is invalid"))
				e = e.InnerException;
			Assert.Contains("License is invalid", e.Message);
		}
	}
}
