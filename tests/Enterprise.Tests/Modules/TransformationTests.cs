using System.Drawing;
using System.IO;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Sitemap;
using Xunit;

namespace Enterprise.Tests
{
	public class TransformationTests
	{
		[Fact]
		public void TransformationModuleMovesTheZonesOfAPageToItsUprightImage()
		{
			string folder = TestFiles.NewFolder();
			string sitemap = Path.Combine(folder, "upright.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap>" +
				"  <components>" +
				"    <component name='Upright' src='DrabeTix.Modules.Transformation.TransformationTransformer' assembly='DrabeTix.Modules.Transformation.dll'>" +
				"      <settings><TransformationSettings><Target>Upright</Target><Objects>OnlyZones</Objects></TransformationSettings></settings>" +
				"    </component>" +
				"  </components>" +
				"  <pipelines>" +
				"    <pipeline name='Upright' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"      <component type='Upright'><configure /></component>" +
				"    </pipeline>" +
				"  </pipelines>" +
				"</sitemap>");
			// A page scanned upside down: its upright image is the reference turned by 180 degrees.
			DataPool pool = new DataPool();
			ImageSourceInstance source = new ImageSourceInstance(pool, "scan.tif");
			pool.RootNode.SourceInstances.Add(source);
			PageInstance page = source.CreatePageInstance(1);
			ImageVariantInstance reference = new ImageVariantInstance(pool, page.Id, "scan_ref.tif", "tif", SourceInstance.DefaultVariantName_Reference);
			reference.XResolution = 200;
			reference.YResolution = 200;
			reference.Transformation = new TransformationData(1, 0, 0, 1, 0, 0, 1000, 1400);
			page.Variants.Add(reference);
			page.Transformation = new TransformationData(1, 0, 0, 1, 0, 0, 1000, 1400);
			page.UprightTransformation = new TransformationData(-1, 0, 0, -1, 1000, 1400, 1000, 1400);
			Document doc = new Document(pool, "Invoice");
			pool.RootNode.Documents.Add(doc);
			doc.Sources.Add(page.GetSource());
			Rectangle zone = new Rectangle(100, 200, 300, 50);
			Field total = new Field(pool, "Total", "12.50", zone);
			total.Sources.Add((ImageSource)doc.Sources[0].Clone());
			doc.Fields.Add(total);

			ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
			DataPool result = new DataPool(server.Run(sitemap, pool.XmlDocument));
			server.Shutdown();

			Rectangle moved = result.RootNode.Documents["Invoice"].Fields["Total"].Zone;
			Assert.NotEqual(zone, moved);
			Assert.Equal(zone.Size, moved.Size);
		}
	}
}
