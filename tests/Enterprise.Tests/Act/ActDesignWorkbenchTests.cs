using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using DrabeTix.Ide.Plugins.Workbench;
using Xunit;

namespace Enterprise.Tests
{
	public class ActDesignWorkbenchTests
	{
		// The ACT design screens open from the workbench as a user opens them: the training client
		// (the IDE with the ACT manifests) on a sitemap whose trainable module is in analyze mode and
		// whose repository on the SQL Server stand-in holds trained samples, and xdotool choosing the
		// commands of its ACT menu. Repository Setup opens the module manager's repository dialog,
		// View Classes the class view editor, Show Samples and Analyze Samples the repository and
		// analysis editors on the repository, Start Training the training dialog.
		[Fact]
		public void TheActMenuOpensTheDesignScreensOfTheTrainableModule()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
				OpenTheDesignScreens(server);
		}

		void OpenTheDesignScreens(SqlServerStandIn server)
		{
			string exeDir = Path.GetDirectoryName(typeof(FormWorkbench).Assembly.Location);
			string folder = TestFiles.NewFolder();
			string plugins = Path.Combine(folder, "plugins");
			Directory.CreateDirectory(plugins);
			foreach (string name in new[] { "DrabeTix.Ide.Plugins.Info.InfoPlugin.plugin",
				"DrabeTix.Modules.Act.Design.ActManagerPlugin.plugin", "DrabeTix.Modules.Act.Design.AdminPlugin.plugin" })
				File.Copy(Path.Combine(exeDir, "plugins", name), Path.Combine(plugins, name));
			string log = Path.Combine(folder, "act.log");
			File.WriteAllText(Path.Combine(plugins, "DrabeTix.Ide.plugin"), File.ReadAllText(Path.Combine(exeDir, "plugins", "DrabeTix.Ide.plugin"))
				.Replace("<configuration>", "<configuration><param name='TraceConfig' value='" + Path.Combine(folder, "act.traceconfig") + "' />"));
			File.WriteAllText(Path.Combine(folder, "act.traceconfig"),
				"<trace><listener name='file' type='DrabeTix.Diagnostics.Tracing.FileTraceListener, DrabeTix'><File value='" + log + "'/><ImmediateFlush value='true'/></listener>" +
				"<category name='DrabeTix.Act.Design' additivity='false'><level value='error'/><listener-ref ref='file'/></category></trace>");
			File.WriteAllText(Path.Combine(folder, "Invoices.sitemap"),
				"<sitemap version='3.0' schema='Invoices.xsd'><components><component name='Classify' src='DrabeTix.Modules.Act.ClassificationTransformer' assembly='DrabeTix.Modules.Act.dll'>" +
				"<settings>" + ActModuleTests.TrainedRepository(server, "Classify", folder).Replace("<IsTrainable>false", "<IsTrainable>true").Replace("<TrainingAnalyzeMode>false", "<TrainingAnalyzeMode>true") + "</settings></component></components>" +
				"<pipelines><pipeline name='Invoices' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'><component type='Classify'><configure /></component></pipeline></pipelines></sitemap>");
			File.WriteAllText(Path.Combine(folder, "Invoices.xsd"),
				"<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='Document'><xs:complexType><xs:attribute name='Class' type='xs:string' /></xs:complexType></xs:element></xs:schema>");
			// act N: a click on the ACT menu, then item N of its drop-down (22 pixels a line) chosen.
			File.WriteAllText(Path.Combine(folder, "user.sh"),
				"mono '" + Path.Combine(exeDir, "DrabeTixIde.exe") + "' -plugins='" + plugins + "' '" + Path.Combine(folder, "Invoices.sitemap") + "' & p=$!\n" +
				"wait_for() { timeout 120 xdotool search --sync --name \"$1\" >/dev/null; }\n" +
				"press() { xdotool mousemove --window $(xdotool search --name \"$1\" | head -1) $2 $3; sleep 0.3; xdotool click 1; sleep 1; }\n" +
				"act() { press '^&ACT$' 37 12; xdotool mousemove_relative 23 $((25 + 22 * $1)); sleep 0.3; xdotool key Return; }\n" +
				"show() { echo \"== $1\"; xwininfo -root -tree | grep '\"'; }\n" +
				"wait_for 'ACT Training Client - Invoices'; show started\n" +
				"act 5; wait_for '^Please specify a repository$'; show setup; press '^Cancel$' 20 10\n" +
				"act 4; wait_for '^Classes'; show classes\n" +
				"act 3; wait_for '^RepositoryACT Module'; show samples\n" +
				"act 1; wait_for '^AnalysisACT Module'; show analysis\n" +
				"act 0; wait_for '^Start Training for Module'; show training\n" +
				"show end; kill $p\n");
			var info = new ProcessStartInfo("xvfb-run", "-a -s '-screen 0 1280x1024x24' sh '" + Path.Combine(folder, "user.sh") + "'");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			var screens = new Dictionary<string, string>();
			using (Process process = Process.Start(info))
			{
				foreach (string part in process.StandardOutput.ReadToEnd().Split(new[] { "== " }, System.StringSplitOptions.RemoveEmptyEntries))
					screens[part.Substring(0, part.IndexOf('\n'))] = part;
				process.WaitForExit(60000);
			}
			Assert.Contains("ACT Training Client - Invoices\"", screens["started"]);
			Assert.Contains("\"Please specify a repository\"", screens["setup"]);
			Assert.Contains("\"Repository:\"", screens["setup"]);
			Assert.Contains("\"ClassesACT Module 'Classify'\"", screens["classes"]);
			Assert.Contains("\"RepositoryACT Module 'Classify'\"", screens["samples"]);
			Assert.Contains("\"AnalysisACT Module 'Classify'\"", screens["analysis"]);
			Assert.Contains("\"Start Training for Module 'Classify'\"", screens["training"]);
			Assert.DoesNotContain("\"DrabeTix ACT\"", screens["end"]);
			Assert.False(File.Exists(log) && File.ReadAllText(log).Contains("Exception"));
		}
	}
}
