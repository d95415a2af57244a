using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DrabeTix.Art.Repository;
using DrabeTix.Ide.Plugins.Workbench;
using Xunit;

namespace Enterprise.Tests
{
	public class RepositoryDialogTests
	{
		// The ACT training client's repository dialog (Repository Setup) on the SQL Server stand-in,
		// as a user drives it with xdotool: it lists the server's repositories, creates one, shows the
		// database's size, tests and clears the new repository and deletes it, then exports the
		// trained one through bcp (the stand-in, on the PATH) and imports the file into another, as an
		// ACT repository (under Mono an enum alias of ACT named it otherwise).
		[Fact]
		public void TheRepositoryDialogManagesTheServersRepositories()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				string exeDir = Path.GetDirectoryName(typeof(FormWorkbench).Assembly.Location);
				string folder = TestFiles.NewFolder();
				string plugins = Path.Combine(folder, "plugins");
				Directory.CreateDirectory(plugins);
				foreach (string name in new[] { "DrabeTix.Ide.plugin", "DrabeTix.Ide.Plugins.Info.InfoPlugin.plugin",
					"DrabeTix.Modules.Act.Design.ActManagerPlugin.plugin", "DrabeTix.Modules.Act.Design.AdminPlugin.plugin" })
					File.Copy(Path.Combine(exeDir, "plugins", name), Path.Combine(plugins, name));
				// the dialog offers the module's server as "(local)" with its instance, which the stand-in's SQL Browser answers
				string settings = ActModuleTests.TrainedRepository(server, "Classify", folder)
					.Replace("<ComputerName>" + server.DataSource + "<", "<ComputerName>(local)<").Replace("<InstanceName />", "<InstanceName>ART</InstanceName>");
				File.WriteAllText(Path.Combine(folder, "Invoices.sitemap"),
					"<sitemap version='3.0' schema='Invoices.xsd'><components><component name='Classify' src='DrabeTix.Modules.Act.ClassificationTransformer' assembly='DrabeTix.Modules.Act'>" +
					"<settings>" + settings + "</settings></component></components>" +
					"<pipelines><pipeline name='Invoices' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'><component type='Classify'><configure /></component></pipeline></pipelines></sitemap>");
				File.WriteAllText(Path.Combine(folder, "Invoices.xsd"),
					"<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='Document'><xs:complexType><xs:attribute name='Class' type='xs:string' /></xs:complexType></xs:element></xs:schema>");
				string export = Path.Combine(folder, "Invoices.export");
				// press NAME X Y: a click at X,Y of the window of that name; answer TITLE: Return on the window of that title
				File.WriteAllText(Path.Combine(folder, "user.sh"),
					"export PATH='" + Path.GetDirectoryName(typeof(RepositoryDialogTests).Assembly.Location) + "':$PATH\n" +
					"mono '" + Path.Combine(exeDir, "DrabeTixIde.exe") + "' -plugins='" + plugins + "' '" + Path.Combine(folder, "Invoices.sitemap") + "' & p=$!\n" +
					"wait_for() { timeout 60 xdotool search --sync --name \"$1\" >/dev/null; }\n" +
					"press() { xdotool mousemove --window $(xdotool search --name \"$1\" | head -1) $2 $3; sleep 0.3; xdotool click 1; sleep 1; }\n" +
					"answer() { wait_for \"$1\" && echo \"== $1\"; sleep 1; xdotool key Return; sleep 2; }\n" +
					"name() { press '^Repository:$' 200 8; xdotool key ctrl+a; xdotool type \"$1\"; }\n" +
					"wait_for 'ACT Training Client - Invoices'\n" +
					"press '^&ACT$' 37 12; xdotool mousemove_relative 23 135; sleep 0.3; xdotool key Return\n" +
					"wait_for '^Please specify a repository$'; sleep 1; xdotool key Down; sleep 3\n" +
					"press '^New...$' 20 10; wait_for '^Create .* repository'; xdotool type Offers; xdotool key Return; sleep 2\n" +
					"press '^Size$' 20 10; answer '^Repository size$'\n" +
					"press '^Test$' 20 10; answer '^Test connection$'\n" +
					"press '^Clear$' 20 10; answer '^Clear repository$'; answer '^Clear repository$'\n" +
					"press '^Delete$' 20 10; answer '^Delete repository$'\n" +
					"name Invoices; press '^Export...$' 20 10; wait_for '^Select Export File$'; sleep 1; xdotool type '" + export + "'; xdotool key Return; answer '^Export repository$'\n" +
					"name Copy; press '^Import...$' 20 10; wait_for '^Select Export File$'; sleep 1; xdotool type '" + export + "'; xdotool key Return; answer '^Import repository$'; answer '^Import ACT-Repository$'\n" +
					"kill $p\n");
				var info = new ProcessStartInfo("xvfb-run", "-a -s '-screen 0 1280x1024x24' sh '" + Path.Combine(folder, "user.sh") + "'");
				info.UseShellExecute = false;
				info.RedirectStandardOutput = true;
				info.EnvironmentVariables["MONO_IOMAP"] = "all";
				string output;
				using (Process process = Process.Start(info))
				{
					output = process.StandardOutput.ReadToEnd();
					process.WaitForExit(60000);
				}
				Assert.Contains("== ^Repository size$", output);
				Assert.Contains("== ^Test connection$", output);
				Assert.Contains("== ^Import ACT-Repository$", output);
				var engine = new EngineV3();
				engine.Settings.ComputerName = server.DataSource;
				engine.Settings.InstanceName = "";
				engine.Settings.LoginUser = SqlServerStandIn.User;
				engine.Settings.LoginPassword = SqlServerStandIn.Password;
				engine.Settings.DatabaseName = "ActClassify";
				engine.Settings.RepositoryMode = RepositoryMode.ACT;
				engine.Settings.RepositoryName = "Copy";
				Assert.Equal(new[] { "Copy", "Invoices" }, engine.GetRepositoryAdministration().GetRepositories().Cast<string>().OrderBy(n => n));
				int copied = engine.GetDataAccess().GetAllIDsOfActiveDocuments().Length;
				engine.Settings.RepositoryName = "Invoices";
				Assert.Equal(engine.GetDataAccess().GetAllIDsOfActiveDocuments().Length, copied);
				Assert.True(copied > 0);
			}
		}
	}
}
