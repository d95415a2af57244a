using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using DrabeTix.Data.Xml;
using DrabeTix.Ide.Plugins.Workbench;
using Xunit;

namespace Enterprise.Tests
{
	public class ArtTrainingClientTests
	{
		// The ART design opens in the workbench as the ART module's designer starts it (the IDE with
		// the pluginsArtTraining manifests on the project): the plug-in finds the trainable ART
		// module, reports that its repository (an SQL Server that does not run here) cannot be
		// opened, and creates the ART result and training editors. ART > Add Candidates from Train
		// Folder reads the document saved in the project's MyDocumentsToTrain folder; the candidate
		// runs through the sitemap and the repository (which fails: its result is the unknown
		// document on the candidate's image), and the training editor shows the candidate's page,
		// where a right click opens the editor's context menu.
		[Fact]
		public void TheTrainFolderCandidateShowsInTheTrainingEditor()
		{
			string exeDir = Path.GetDirectoryName(typeof(FormWorkbench).Assembly.Location);
			string folder = TestFiles.NewFolder();
			string plugins = Path.Combine(folder, "plugins");
			string train = Path.Combine(folder, "MyDocumentsToTrain");
			Directory.CreateDirectory(plugins);
			Directory.CreateDirectory(train);
			File.Copy(Path.Combine(exeDir, "pluginsArtTraining", "DrabeTix.Art.ArtPlugin.plugin"), Path.Combine(plugins, "DrabeTix.Art.ArtPlugin.plugin"));
			string log = Path.Combine(folder, "art.log");
			File.WriteAllText(Path.Combine(plugins, "DrabeTix.Ide.plugin"), File.ReadAllText(Path.Combine(exeDir, "pluginsArtTraining", "DrabeTix.Ide.plugin"))
				.Replace("<configuration>", "<configuration><param name='TraceConfig' value='" + Path.Combine(folder, "art.traceconfig") + "' />"));
			File.WriteAllText(Path.Combine(folder, "art.traceconfig"),
				"<trace><listener name='file' type='DrabeTix.Diagnostics.Tracing.FileTraceListener, DrabeTix'><File value='" + log + "'/><ImmediateFlush value='true'/></listener>" +
				"<category name='DrabeTix.Art.ArtPlugin' additivity='false'><level value='error'/><listener-ref ref='file'/></category></trace>");
			File.WriteAllText(Path.Combine(folder, "Art.sitemap"),
				"<sitemap version='3.0' schema='Invoices.xsd'><components><component name='Art' src='DrabeTix.Modules.Transformers.ArtTransformer' assembly='DrabeTix.Modules.dll'>" +
				"<settings><ArtTransformerSettings><ComputerName>127.0.0.1,1</ComputerName><RepositoryName>Samples</RepositoryName><DatabaseName>ART</DatabaseName><LoginUser>sa</LoginUser></ArtTransformerSettings></settings></component></components>" +
				"<pipelines><pipeline name='Invoices' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll' /></pipelines></sitemap>");
			File.WriteAllText(Path.Combine(folder, "Invoices.xsd"),
				"<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='drabetix' type='rootType'/>" +
				"<xs:complexType name='rootType'><xs:sequence><xs:element name='Unknown' type='documentType'/><xs:element name='Invoice' type='invoiceType'/></xs:sequence></xs:complexType>" +
				"<xs:complexType name='invoiceType'><xs:complexContent><xs:extension base='documentType'><xs:sequence><xs:element name='Number' type='fieldType'/></xs:sequence></xs:extension></xs:complexContent></xs:complexType></xs:schema>");
			string image = Path.Combine(train, "invoice1.png");
			using (Bitmap page = new Bitmap(600, 400))
			{
				using (Graphics g = Graphics.FromImage(page))
				{
					g.Clear(Color.White);
					g.DrawString("INVOICE 4711", new Font(FontFamily.GenericSansSerif, 24), Brushes.Black, 40, 60);
				}
				page.Save(image, System.Drawing.Imaging.ImageFormat.Png);
			}
			DataPool pool = new DataPool();
			Document batch = new Document(pool, "Batch");
			pool.RootNode.Documents.Add(batch);
			Document invoice = new Document(pool, "Invoice");
			batch.Documents.Add(invoice);
			invoice.Sources.Add(new ImageSource(pool, image));
			invoice.Fields.Add(new Field(pool, "Number", "4711"));
			pool.Save(Path.Combine(train, "invoice1.data"));
			// The editor's share of white pixels: the page it shows is white, the empty editor grey.
			string shot = Path.Combine(folder, "training.png");
			File.WriteAllText(Path.Combine(folder, "user.sh"),
				"mono '" + Path.Combine(exeDir, "DrabeTixIde.exe") + "' -plugins='" + plugins + "' '" + Path.Combine(folder, "Art.sitemap") + "' & p=$!\n" +
				"wait_for() { timeout 120 xdotool search --sync --name \"$1\" >/dev/null; sleep 1; }\n" +
				"white() { import -window $(xdotool search --name '^Training$' | head -1) '" + shot + "'; echo \"white $(convert '" + shot + "' -fill black +opaque white -format '%[fx:mean]' info:)\"; }\n" +
				"wait_for '^ART Training Client$'; xdotool mousemove --window $(xdotool search --name '^OK$' | head -1) 40 11 click 1; sleep 3\n" +
				"wait_for 'ART Training Client - Art - Art'; sleep 2; white\n" +
				"xdotool mousemove 212 37 click 1; sleep 1; xdotool mousemove_relative 23 47; sleep 0.3; xdotool key Return\n" +
				"wait_for '^Browse For Folder$'; xdotool key Return\n" +
				"wait_for '^Candidate 1 of 1$'; timeout 120 sh -c \"while xdotool search --name '^Reading candidate$' >/dev/null; do sleep 1; done\"; sleep 3; white\n" +
				// a right click on the page opens the editor's context menu, whose left margin is not white
				"xdotool mousemove --window $(xdotool search --name '^Training$' | head -1) 150 180; eval $(xdotool getmouselocation --shell)\n" +
				"xdotool click 3; sleep 2; import -window root -crop 16x40+$((X+4))+$((Y+5)) '" + shot + "'; echo \"white $(convert '" + shot + "' -fill black +opaque white -format '%[fx:mean]' info:)\"\n" +
				"kill $p\n");
			var info = new ProcessStartInfo("xvfb-run", "-a -s '-screen 0 1280x1024x24' sh '" + Path.Combine(folder, "user.sh") + "'");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			info.EnvironmentVariables["TMPDIR"] = folder;
			var white = new List<double>();
			using (Process process = Process.Start(info))
			{
				foreach (string line in process.StandardOutput.ReadToEnd().Split('\n'))
					if (line.StartsWith("white "))
						white.Add(double.Parse(line.Substring(6), CultureInfo.InvariantCulture));
				process.WaitForExit(60000);
			}
			string output = File.ReadAllText(log);
			Assert.Contains("The ART repository could not be opened.][System.Exception: Connection to ART repository 'Samples' on server 127.0.0.1,1#ART failed", output);
			Assert.DoesNotContain("The candidates could not be read.", output);
			Assert.Equal(3, white.Count);
			Assert.True(white[0] < 0.05, "the training editor shows a page before a candidate is read: " + white[0]);
			Assert.True(white[1] > 0.3, "the training editor shows no page after the candidate is read: " + white[1]);
			Assert.True(white[2] < 0.5, "a right click on the page opens no context menu: " + white[2]);
		}
	}
}
