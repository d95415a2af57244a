using System.IO;
using System.Windows.Forms;
using DrabeTix.Modules.FileWriter;
using DrabeTix.Runtime.Design;
using Xunit;

namespace Enterprise.Tests
{
	public class FileWriterDesignerTests
	{
		// The sitemap project creates the file writer's settings editor (named by the module's
		// ComponentDesigner attribute); a file name specification changed in its control is saved
		// into the sitemap, read back, and names the file the module then writes.
		[Fact]
		public void SitemapProjectOpensTheFileWriterDesignerAndItsFileNameChangeIsWritten()
		{
			NormDesignerTests.EnsureDisplay();
			string folder = TestFiles.NewFolder();
			string sitemap = FileWriterTests.ExportSitemap(folder);
			SitemapProject project = new SitemapProject(sitemap);

			FileWriterControl designer = Assert.IsType<FileWriterControl>(project.GetSettingEditor(project.Sitemap.getComponentDescriptor("Export")));
			using (Form form = new Form())
			{
				form.Controls.Add(designer);
				form.Show();
				Application.DoEvents();
				FileSpecificationControl dataFilename = (FileSpecificationControl)designer.Controls.Find("ctlDataFilename", true)[0];
				Assert.Equal("invoice_<NUMBER>", dataFilename.Filename);
				dataFilename.Filename = "order_<NUMBER>";
				Assert.Equal("order_0001.xml", dataFilename.SampleText);
				project.Save();
			}

			SitemapProject reopened = new SitemapProject(sitemap);
			FileWriterSettings settings = (FileWriterSettings)reopened.GetSetting(reopened.Sitemap.getComponentDescriptor("Export"));
			Assert.Equal("order_<NUMBER>", settings.DataSettings.FileSpecification);
			Assert.True(settings.DataSettings.Enabled);

			FileWriterTests.RunInvoiceBatch(sitemap);
			Assert.Single(Directory.GetFiles(folder, "order_0000.xml", SearchOption.AllDirectories));
		}
	}
}
