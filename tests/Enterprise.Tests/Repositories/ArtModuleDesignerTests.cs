using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using DrabeTix.Art.Repository;
using DrabeTix.Data.Xml;
using DrabeTix.Ide.Plugins.Workbench;
using Xunit;

namespace Enterprise.Tests
{
	public class ArtModuleDesignerTests
	{
		// The visual designer on a sitemap with an ART module whose repository on the SQL Server
		// stand-in holds one trained sample: a click on the pipeline shows the module's designer in the
		// Properties view, its Show Samples opens the repository editor, and the editor's Show Samples
		// on the selected sample opens the sample viewer, which shows the sample without an error.
		[Fact]
		public void TheArtDesignerOpensTheRepositoryEditorAndItsSampleViewer()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				using (SqlConnection connection = new SqlConnection(server.ConnectionString()))
				using (SqlCommand command = new SqlCommand("CREATE DATABASE [ART]", connection))
				{
					connection.Open();
					command.ExecuteNonQuery();
				}
				EngineV3 repository = new EngineV3();
				repository.Settings.ComputerName = server.DataSource;
				repository.Settings.InstanceName = "";
				repository.Settings.LoginUser = SqlServerStandIn.User;
				repository.Settings.LoginPassword = SqlServerStandIn.Password;
				repository.Settings.DatabaseName = "ART";
				repository.Settings.RepositoryName = "Samples";
				repository.Settings.RepositoryMode = RepositoryMode.ART;
				repository.GetRepositoryAdministration().CreateRepositorySchema();
				repository.GetRepositoryAdministration().CreateRepository();

				string exeDir = Path.GetDirectoryName(typeof(FormWorkbench).Assembly.Location);
				string folder = TestFiles.NewFolder();
				string image = Path.Combine(folder, "invoice1.png");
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
				Document invoice = new Document(pool, "Invoice");
				pool.RootNode.Documents.Add(invoice);
				ImageSource source = new ImageSource(pool, image);
				invoice.Sources.Add(source);
				source.MakeEmbedded("invoice1.png", File.ReadAllBytes(image));
				invoice.Fields.Add(new Field(pool, "Number", "4711"));
				DrabeTix.Art.Engine.Engine art = DrabeTix.Art.Engine.Engine.CreateEngine();
				art.SetSettings(server.DataSource, "", "ART", "Samples", SqlServerStandIn.User, SqlServerStandIn.Password);
				art.GetTrainingInterface().AddDocument(invoice, new byte[] { 1 });

				string plugins = Path.Combine(folder, "plugins");
				Directory.CreateDirectory(plugins);
				foreach (string name in new[] { "DrabeTix.Ide", "DrabeTix.Ide.Plugins.Info.InfoPlugin", "DrabeTix.Runtime.Design.VisualDesignerPlugin",
					"DrabeTix.Runtime.Design.Guidance.GuidanceManager", "DrabeTix.Runtime.Design.SettingsViewPlugin" })
					File.Copy(Path.Combine(exeDir, "plugins", name + ".plugin"), Path.Combine(plugins, name + ".plugin"));
				File.WriteAllText(Path.Combine(folder, "Art.sitemap"),
					"<sitemap version='3.0' schema='Invoices.xsd'><components><component name='Art' src='DrabeTix.Modules.Transformers.ArtTransformer' assembly='DrabeTix.Modules.dll'>" +
					"<settings><ArtTransformerSettings><ComputerName>" + server.DataSource + "</ComputerName><RepositoryName>Samples</RepositoryName><DatabaseName>ART</DatabaseName>" +
					"<LoginUser>" + SqlServerStandIn.User + "</LoginUser><LoginPassword>" + SqlServerStandIn.Password + "</LoginPassword></ArtTransformerSettings></settings></component></components>" +
					"<pipelines><pipeline name='Invoices' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'><component type='Art'><configure /></component></pipeline></pipelines></sitemap>");
				File.WriteAllText(Path.Combine(folder, "Invoices.xsd"),
					"<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='drabetix' type='rootType'/>" +
					"<xs:complexType name='rootType'><xs:sequence><xs:element name='Unknown' type='documentType'/><xs:element name='Invoice' type='invoiceType'/></xs:sequence></xs:complexType>" +
					"<xs:complexType name='invoiceType'><xs:complexContent><xs:extension base='documentType'><xs:sequence><xs:element name='Number' type='fieldType'/></xs:sequence></xs:extension></xs:complexContent></xs:complexType></xs:schema>");
				// the pipeline's shape, the designer's Show Samples, the editor's sample row and its Show Samples button
				File.WriteAllText(Path.Combine(folder, "user.sh"),
					"cd '" + folder + "'\n" +
					"mono '" + Path.Combine(exeDir, "DrabeTixIde.exe") + "' -plugins='" + plugins + "' Art.sitemap & p=$!\n" +
					"wait_for() { timeout 120 xdotool search --sync --name \"$1\" >/dev/null; sleep 2; }\n" +
					"wait_for '^DrabeTix IDE - Art$'; sleep 6; xdotool windowsize $(xdotool search --name '^DrabeTix IDE - Art$' | head -1) 1250 950; sleep 2\n" +
					"xdotool mousemove 170 120 click 1; wait_for '^Show &Samples$'\n" +
					"xdotool mousemove --window $(xdotool search --name '^Show &Samples$' | head -1) 30 10; sleep 0.3; xdotool click 1\n" +
					"wait_for '^Samples - 127.0.0.1'; e=$(xdotool search --name '^Samples - 127.0.0.1' | tail -1); xdotool windowsize $e 1150 600; sleep 2\n" +
					"xdotool mousemove --window $e 83 107 click 1; sleep 1; xdotool mousemove --window $e 272 34 click 1\n" +
					"wait_for '^Samples Samples - '; sleep 3; echo '== windows'; xwininfo -root -tree | grep '\"'\n" +
					"kill $p\n");
				var info = new ProcessStartInfo("xvfb-run", "-a -s '-screen 0 1280x1024x24' sh '" + Path.Combine(folder, "user.sh") + "'");
				info.UseShellExecute = false;
				info.RedirectStandardOutput = true;
				info.EnvironmentVariables["MONO_IOMAP"] = "all";
				info.EnvironmentVariables["HOME"] = folder;
				string output;
				using (Process process = Process.Start(info))
				{
					output = process.StandardOutput.ReadToEnd();
					process.WaitForExit(60000);
				}
				Assert.Contains("\"Samples - " + server.DataSource + "#ART\"", output);
				Assert.Contains("\"Samples Samples - " + server.DataSource + "#ART\"", output);
				Assert.DoesNotContain("\"DrabeTix Professional\"", output);
			}
		}
	}
}
