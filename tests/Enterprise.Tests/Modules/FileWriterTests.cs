using System.IO;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Sitemap;
using Xunit;

namespace Enterprise.Tests
{
	public class FileWriterTests
	{
		[Fact]
		public void FileWriterModuleWritesEachDocumentOfTheBatchToItsFile()
		{
			string folder = TestFiles.NewFolder();
			RunInvoiceBatch(ExportSitemap(folder));

			// The module ends its output path with a backslash, a folder name of its own on Mono without MONO_IOMAP.
			string[] files = Directory.GetFiles(folder, "invoice_0000.xml", SearchOption.AllDirectories);
			Assert.Single(files);
			XmlDocument written = new XmlDocument();
			using (FileStream file = File.OpenRead(files[0]))
				written.Load(file);
			Assert.Equal("12.50", new DataPool(written).RootNode.Documents["Invoice"].Fields["Total"].Value);
		}

		[Fact]
		public void FileWriterModuleWritesAQuoteInsideAQuotedTextValueDoubled()
		{
			string folder = TestFiles.NewFolder();
			File.WriteAllText(Path.Combine(folder, "schema.xsd"), "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">" +
				"<xs:complexType name=\"InvoiceType\"><xs:complexContent><xs:extension base=\"documentType\"><xs:sequence>" +
				"<xs:element name=\"Customer\" type=\"fieldType\"/></xs:sequence></xs:extension></xs:complexContent></xs:complexType></xs:schema>");
			string sitemap = ExportSitemap(folder);
			string text = File.ReadAllText(sitemap)
				.Replace("<sitemap version='3.0'>", "<sitemap version='3.0' schema='schema.xsd'>")
				.Replace("</DataSettings>", "</DataSettings><TextSettings><Enabled>true</Enabled><FileSpecification>invoices</FileSpecification><Format>OneFile</Format></TextSettings>");
			File.WriteAllText(sitemap, text);
			RunInvoiceBatch(sitemap, "Customer", "Smith \"Jr\"");

			string[] files = Directory.GetFiles(folder, "invoices*", SearchOption.AllDirectories);
			Assert.Equal("\"Smith \"\"Jr\"\"\";", File.ReadAllLines(Assert.Single(files))[0]);
		}

		// A sitemap in the folder whose pipeline hands a batch to a file writer writing its data, one file a document, to folder/out.
		internal static string ExportSitemap(string folder)
		{
			string output = Path.Combine(folder, "out");
			string sitemap = Path.Combine(folder, "export.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap version='3.0'>" +
				"  <components>" +
				"    <component name='Export' src='DrabeTix.Modules.FileWriter.FileWriterTransformer' assembly='DrabeTix.Modules.FileWriter.dll'>" +
				"      <settings><FileWriterSettings>" +
				"        <CommonSettings><OutputPath>" + output + "</OutputPath></CommonSettings>" +
				"        <DataSettings><Enabled>true</Enabled><FileSpecification>invoice_&lt;NUMBER&gt;</FileSpecification><Format>OneFilePerDoc</Format></DataSettings>" +
				"      </FileWriterSettings></settings>" +
				"    </component>" +
				"  </components>" +
				"  <pipelines>" +
				"    <pipeline name='Export' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"      <component type='Export'><configure /></component>" +
				"    </pipeline>" +
				"  </pipelines>" +
				"</sitemap>");
			return sitemap;
		}

		// Runs a batch with one invoice document through the sitemap's pipeline.
		internal static void RunInvoiceBatch(string sitemap, string field = "Total", string value = "12.50")
		{
			DataPool pool = new DataPool();
			Document invoice = new Document(pool, "Invoice");
			invoice.Fields.Add(new Field(pool, field, value));
			pool.RootNode.Documents.Add(invoice);

			ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
			server.Run(sitemap, pool.XmlDocument);
			server.Shutdown();
		}
	}
}
