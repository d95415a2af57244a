using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Sitemap;
using SharePointSite;
using Xunit;

namespace Enterprise.Tests
{
	public class SharePointWriterTests
	{
		[Fact]
		public void SharePointWriterPutsEachDocumentWithItsFieldsIntoTheLibrary()
		{
			string folder = TestFiles.NewFolder();
			string image = Path.Combine(folder, "scan.png");
			using (Bitmap bitmap = new Bitmap(200, 100))
				bitmap.Save(image);
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			using (SharePointSite.SharePointSite site = new SharePointSite.SharePointSite("http://127.0.0.1:" + port + "/sites/archive", folder, "InvoiceNumber"))
			{
				string sitemap = Path.Combine(folder, "sharepoint.sitemap");
				File.WriteAllText(sitemap,
					"<sitemap>" +
					"  <components>" +
					"    <component name='Archive' src='DrabeTix.Transformers.SharepointWriter' assembly='DrabeTix.Transformers.dll'>" +
					"      <settings><SharepointWriterSettings>" +
					"        <LoginWithCurrentUser>true</LoginWithCurrentUser><DocumentType>Image</DocumentType>" +
					"        <OutputList><Format>DocumentLibrary</Format><Url>" + site.Url + "</Url><Id>" + site.LibraryId + "</Id><Title>Documents</Title></OutputList>" +
					"      </SharepointWriterSettings></settings>" +
					"    </component>" +
					"  </components>" +
					"  <pipelines>" +
					"    <pipeline name='Archive' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
					"      <component type='Archive'><configure /></component>" +
					"    </pipeline>" +
					"  </pipelines>" +
					"</sitemap>");
				DataPool pool = new DataPool();
				ImageSourceInstance source = new ImageSourceInstance(pool, image);
				pool.RootNode.SourceInstances.Add(source);
				PageInstance page = source.CreatePageInstance(1);
				page.Variants.Add(new ImageVariantInstance(pool, page.Id, image, "png", ImageVariantInstance.DefaultVariantName));
				Document invoice = new Document(pool, "Invoice");
				invoice.Fields.Add(new Field(pool, "InvoiceNumber", "4711"));
				invoice.Sources.Add(page.GetSource());
				pool.RootNode.Documents.Add(invoice);

				ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
				server.Run(sitemap, pool.XmlDocument);
				server.Shutdown();

				SiteItem item = Assert.Single(site.Items);
				Assert.Equal("scan.png", item.FileName);
				Assert.Equal("4711", item.Values["InvoiceNumber"]);
				Assert.Equal(File.ReadAllBytes(image), File.ReadAllBytes(item.FilePath));
			}
		}
	}
}
