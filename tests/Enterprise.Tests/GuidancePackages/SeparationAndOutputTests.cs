using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Ide.WizardControl;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime.Sitemap;
using Xunit;

namespace Enterprise.Tests
{
	public class SeparationAndOutputTests
	{
		[Fact]
		public void OutputPackageRefusesAnEmptyNameThenAddsItsPipelineWithTheModulesFoundByTheirLibraries()
		{
			NormDesignerTests.EnsureDisplay();
			string file = Path.Combine(TestFiles.NewFolder(), "Orders.sitemap");
			File.WriteAllText(file, "<sitemap version='3.0'><components /><pipelines /></sitemap>");
			var project = new SitemapProject(file);

			// As the guidance manager runs a package; the user clears the name, is refused with a
			// message, names the pipeline "Out" and walks on to Finish.
			var package = new OutputPackage();
			package.Init(project, new GuidanceSitemapSettings());
			bool refused = false, cleared = false;
			System.EventHandler walk = delegate
			{
				foreach (Form form in Application.OpenForms)
					if (form.Text == "Visual Designer")
					{
						refused = true;
						form.Close();
						return;
					}
				foreach (Form form in Application.OpenForms)
					foreach (Control control in form.Controls)
						if (control is Wizard wizard)
						{
							TextBox name = (TextBox)form.Controls.Find("txtName", true)[0];
							if (!cleared) { cleared = true; name.Text = ""; }
							else if (name.Text == "") name.Text = "Out";
							wizard.Next();
							return;
						}
			};
			Application.Idle += walk;
			try
			{
				Assert.True(package.Execute(null));
			}
			finally
			{
				Application.Idle -= walk;
			}

			Assert.True(refused);
			Assert.Null(project.Sitemap.getPipelineDescriptor(""));
			IPipelineDescriptor pipeline = project.Sitemap.getPipelineDescriptor("Out");
			Assert.Equal(3, pipeline.PipelineComponents.Count);
			Assert.Equal("DrabeTix.Modules.PdfA.dll", project.Sitemap.getComponentDescriptor("PdfATransformer").Assembly);
			Assert.Equal("DrabeTix.Modules.FileWriter.dll", project.Sitemap.getComponentDescriptor("FileWriterTransformer").Assembly);
		}

		[Fact]
		public void ProjectAddRunsTheOutputAndSeparationWizardsToFinishAndSaveKeepsTheirPipelines()
		{
			// In the IDE the user picks Project > Add > Pipeline: Output, clears the name and is refused,
			// names the pipeline "Out" and goes on to Finish; then Pipeline: Separation, "Split", Finish
			// (Rule-based is its default); then saves.
			Dictionary<string, string> screens = VisualDesignerJobsTests.RunUser(out string folder,
				"menu 62; xdotool mousemove 570 62 click 1; wait_for '^Output pipeline$'; sleep 2\n" +
				"press '^Output pipeline$' 341 173; xdotool key ctrl+a BackSpace alt+n; wait_for '^Visual Designer$'; show refused; xdotool key Return; sleep 1\n" +
				"press '^Output pipeline$' 341 173; xdotool type Out; for k in n n n f; do xdotool key alt+$k; sleep 2; done; sleep 3; show output\n" +
				"menu 62; xdotool mousemove 570 84 click 1; wait_for '^Separation pipeline$'; sleep 2\n" +
				"press '^Separation pipeline$' 341 173; xdotool key ctrl+a; xdotool type Split; for k in n n f; do xdotool key alt+$k; sleep 2; done; sleep 3; show separation\n" +
				"xdotool mousemove 711 37 click 1; sleep 3; kill $p\n");
			Assert.Contains("\"Visual Designer\"", screens["refused"]);
			Assert.DoesNotContain("\"Error", screens["output"]);
			Assert.DoesNotContain("\"Output pipeline\"", screens["output"]);
			Assert.DoesNotContain("\"Error", screens["separation"]);

			XmlDocument saved = new XmlDocument();
			saved.Load(Path.Combine(folder, "Orders.sitemap"));
			// the sitemap's file writer ("Export") and matcher are taken, the PDF/A module registered
			Assert.Equal(new[] { "XPathMatcher", "PdfATransformer", "Export" },
				saved.SelectNodes("//pipeline[@name='Out']/component/@type").Cast<XmlNode>().Select(n => n.Value));
			Assert.Equal(new[] { "XPathMatcher", "ImageTransformer", "ExtractionTransformer", "PageTransformer", "DocumentTransformer" },
				saved.SelectNodes("//pipeline[@name='Split']/component/@type").Cast<XmlNode>().Select(n => n.Value));
			Assert.Equal("DrabeTix.Modules.PdfA.dll", saved.SelectSingleNode("//component[@name='PdfATransformer']/@assembly").Value);
			Assert.Equal("DrabeTix.Modules.Transformers.dll", saved.SelectSingleNode("//component[@name='ExtractionTransformer']/@assembly").Value);
		}

		[Fact]
		public void OutputPipelineWritesEachDocumentsImagesAsOnePdfAFile()
		{
			// The pipeline the output package makes, with the file writer set to write PDF files, run
			// by the runtime on a document holding a two-page image.
			string folder = TestFiles.NewFolder();
			string output = Path.Combine(folder, "out");
			Directory.CreateDirectory(output);
			string sitemap = Path.Combine(folder, "Orders.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap><components>" +
				"<component name='XPathMatcher' src='DrabeTix.Modules.Matchers.XPathMatcher' assembly='DrabeTix.Modules.dll' />" +
				"<component name='PdfATransformer' src='DrabeTix.Modules.PdfA.PdfATransformer' assembly='DrabeTix.Modules.PdfA.dll' />" +
				"<component name='FileWriterTransformer' src='DrabeTix.Modules.FileWriter.FileWriterTransformer' assembly='DrabeTix.Modules.FileWriter.dll'>" +
				"<settings><FileWriterSettings><CommonSettings><OutputPath>" + output + "</OutputPath></CommonSettings>" +
				"<PdfSettings><Enabled>true</Enabled><FileSpecification>invoice</FileSpecification></PdfSettings></FileWriterSettings></settings></component>" +
				"</components><pipelines><pipeline name='Out' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"<component type='XPathMatcher'><configure /></component><component type='PdfATransformer'><configure /></component>" +
				"<component type='FileWriterTransformer'><configure /></component></pipeline></pipelines></sitemap>");
			string image = Path.Combine(folder, "invoice.tif");
			WriteTwoPageTiff(image);
			DataPool pool = new DataPool();
			Document invoice = new Document(pool, "Invoice");
			pool.RootNode.Documents.Add(invoice);
			invoice.Sources.Add(new ImageSource(pool, image));

			ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
			server.Run(sitemap, pool.XmlDocument);
			server.Shutdown();

			string pdf = File.ReadAllText(Path.Combine(output, "invoice.pdf"));
			Assert.StartsWith("%PDF", pdf);
			Assert.Contains("pdfaid", pdf);
			Assert.Contains("/Count 2", pdf);
		}

		[Fact]
		public void SeparationModulesKeepAPageTheExtractionCannotReadAsARejectedUnknownDocument()
		{
			// The extraction, page and document modules of the separation package run by the runtime
			// on a document whose image the splitter made into a page: the extraction server's stand-in
			// kernel cannot open the project, so the page stays as a rejected "Unknown" page with the
			// error, and the page module cuts it into a document of its own.
			string folder = TestFiles.NewFolder();
			File.WriteAllText(Path.Combine(folder, "invoice.ddd"), "project");
			string sitemap = Path.Combine(folder, "Split.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap><components>" +
				"<component name='XPathMatcher' src='DrabeTix.Modules.Matchers.XPathMatcher' assembly='DrabeTix.Modules.dll' />" +
				"<component name='ExtractionTransformer' src='DrabeTix.Modules.Transformers.ExtractionTransformer' assembly='DrabeTix.Modules.Transformers.dll'>" +
				"<settings><ExtractionTransformerSettings><Project>invoice.ddd</Project></ExtractionTransformerSettings></settings></component>" +
				"<component name='PageTransformer' src='DrabeTix.Modules.Transformers.PageTransformer' assembly='DrabeTix.Modules.Transformers.dll' />" +
				"<component name='DocumentTransformer' src='DrabeTix.Modules.Transformers.DocumentTransformer' assembly='DrabeTix.Modules.Transformers.dll' />" +
				"</components><pipelines><pipeline name='Split' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"<component type='XPathMatcher'><configure /></component><component type='ExtractionTransformer'><configure /></component>" +
				"<component type='PageTransformer'><configure /></component><component type='DocumentTransformer'><configure /></component>" +
				"</pipeline></pipelines></sitemap>");
			string image = Path.Combine(folder, "scan.tif");
			WriteTwoPageTiff(image);
			DataPool pool = new DataPool();
			ImageSourceInstance scan = new ImageSourceInstance(pool, image);
			pool.RootNode.SourceInstances.Add(scan);
			PageInstance page = scan.CreatePageInstance(1);
			page.Variants.Add(new ImageVariantInstance(pool, image));
			Document batch = new Document(pool, "Batch");
			pool.RootNode.Documents.Add(batch);
			batch.Sources.Add(page.GetSource());

			ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
			XmlDocument result = server.Run(sitemap, pool.XmlDocument);
			server.Shutdown();

			DataPool separated = new DataPool(result);
			Assert.Single(separated.RootNode.Documents);
			Document document = separated.RootNode.Documents[0];
			Assert.Equal("Unknown", document.Name);
			Document unread = document.Documents[0];
			Assert.Equal("pageType", unread.GetAttribute("class"));
			Assert.Equal(DataState.Reject, unread.State);
			Assert.Contains("no project engine", unread.Sources[0].Annotations["Exception"].Value);
		}

		/// <summary>A two-page TIFF, made with ImageMagick's convert (libgdiplus writes no multi-page TIFF).</summary>
		private static void WriteTwoPageTiff(string file)
		{
			using (var convert = System.Diagnostics.Process.Start("convert", "-size 200x100 xc:white xc:gray '" + file + "'"))
				convert.WaitForExit();
		}
	}
}
