using System.IO;
using System.Xml;
using Bob;
using DalmeVia.Common;
using Repository;
using Xunit;

namespace Enterprise.Tests
{
	public class LookupListFunctionTests
	{
		/// <summary>
		/// A lookup list imported from a tab-separated file: the application prepares it into the
		/// sitemap's SnapMatch index (the file in CsvTables beside the recognition folder, as the
		/// project keeps it) and finds the vendor of the page's text with its columns.
		/// </summary>
		[Fact]
		public void LookupListFunctionFindsTheVendorOfItsListOnThePage()
		{
			string dir = TestFiles.NewFolder();
			string recognition = Path.Combine(dir, "Recognition");
			Directory.CreateDirectory(recognition);
			Directory.CreateDirectory(Path.Combine(dir, "CsvTables"));
			string list = Path.Combine(dir, "CsvTables", "Vendor.csv");
			File.WriteAllText(list, "Name\tCity\nBluebird Bakery\tLakeside\nMiller Hardware Supplies\tSpringfield\n");

			var parameters = new LookupListParams { OriginalSourceFile = list, NewImport = true, Columns = new[] { "Name", "City" } };
			var function = new LookupListFunction(null, new DataSourceGroup { Name = "Vendor" }, new AutomationProperties { Practice = parameters }, new CommonProperties(), new PresentationProperties());
			var application = new BobApplication(new[] { "en-US" }) { BobFunctions = new BobFunction[] { function } };
			var normalisation = new XmlDocument();
			normalisation.LoadXml("<components />");
			application.InitNormFieldManager(normalisation);
			application.Prepare("Vendors", Path.Combine(dir, "RdaProject.rpj"), recognition, null);

			var input = new IXRARIX.Base.Content { Name = "page", FileName = "page.tif", MimeType = "image/tiff",
				BinaryData = PlainFieldFunctionTests.Page(dir, (100, 200, "Bluebird Bakery Market Square 3"), (100, 300, "Invoice 815")) };
			BobRuntimeDocument extracted = application.Extract("Invoice", new[] { input }, new LocalRepo(), "profile", "session", "request", recognition, dir, dir, null, null, false);

			Assert.Equal("Bluebird Bakery", extracted.PoolDoc.Fields["Vendor_Name"].Value);
			Assert.Equal("Lakeside", extracted.PoolDoc.Fields["Vendor_City"].Value);
		}
	}
}
