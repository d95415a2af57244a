using System.IO;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.SnapMatch.Engine;
using Xunit;

namespace Enterprise.Tests
{
	public class SnapMatchModuleTests
	{
		// The vendor list is imported into the module's index as UpdateSnapMatchIndex does; the
		// runtime then runs the module on a document whose read text has misspellings, and the
		// module writes the vendor found, with its columns, to the field named after it.
		[Fact]
		public void SnapMatchModuleFindsTheVendorOfADocumentInItsIndex()
		{
			Field vendor = LookUpVendor(false);
			Assert.Equal("V200", vendor.Value);
			Assert.Equal("Portsmouth", vendor.Fields["City"].Value);
		}

		// Run as any CPU, the module's lookup runs in the module server's process.
		[Fact]
		public void SnapMatchModuleLooksTheVendorUpInTheModuleServer()
		{
			Field vendor = LookUpVendor(true);
			Assert.Equal("V200", vendor.Value);
			Assert.Equal("Harbour Road 7", vendor.Fields["Street"].Value);
		}

		private static Field LookUpVendor(bool runAsAnyCPU)
		{
			string folder = TestFiles.NewFolder();
			string sitemap = Path.Combine(folder, "vendors.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap>" +
				"  <components>" +
				"    <component name='Vendors' src='DrabeTix.Modules.SnapMatch.SnapMatchTransformer' assembly='DrabeTix.Modules.SnapMatch.dll'>" +
				"      <settings><Parameters>" +
				"        <CoreParameters><Columns>" +
				"          <Column><Name>Id</Name><ToMatch>false</ToMatch></Column>" +
				"          <Column><Name>Name</Name><ToMatch>true</ToMatch></Column>" +
				"          <Column><Name>Street</Name><ToMatch>true</ToMatch></Column>" +
				"          <Column><Name>City</Name><ToMatch>true</ToMatch></Column>" +
				"        </Columns></CoreParameters>" +
				"        <ImportParameters><Separator>;</Separator></ImportParameters>" +
				"        <RunAsAnyCPU>" + (runAsAnyCPU ? "true" : "false") + "</RunAsAnyCPU>" +
				"        <RuntimeParameters><UseFullTextAsInput>false</UseFullTextAsInput><InputTextField>Text</InputTextField></RuntimeParameters>" +
				"      </Parameters></settings>" +
				"    </component>" +
				"  </components>" +
				"  <pipelines>" +
				"    <pipeline name='Lookup' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"      <component type='Vendors'><configure /></component>" +
				"    </pipeline>" +
				"  </pipelines>" +
				"</sitemap>");
			string vendors = Path.Combine(folder, "vendors.txt");
			File.WriteAllText(vendors,
				"Id;Name;Street;City\n" +
				"V100;Miller Hardware Supplies;Oak Street 12;Springfield\n" +
				"V200;Northwind Office Furniture;Harbour Road 7;Portsmouth\n" +
				"V300;Bluebird Bakery;Market Square 3;Lakeside\n");
			Assert.Equal(0, new IndexUpdater().UpdateIndexFromFile(sitemap, "Vendors", vendors));
			DataPool pool = new DataPool();
			Document doc = new Document(pool, "Invoice");
			pool.RootNode.Documents.Add(doc);
			doc.Fields.Add(new Field(pool, "Text", "INVOICE\nNorthwlnd Offce Furniture\nHarbour Raod 7\nPortsmouth\nTotal 120.00"));

			ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
			DataPool result = new DataPool(server.Run(sitemap, pool.XmlDocument));
			server.Shutdown();

			return result.RootNode.Documents["Invoice"].Fields["Vendors"];
		}
	}
}
