using System.Diagnostics;
using System.IO;
using DrabeTix.Ide.Plugins.Workbench;
using Xunit;

namespace Enterprise.Tests
{
	public class ActTrainingClientTests
	{
		[Fact]
		public void WorkbenchWithTheActPluginsOpensTheTrainableModuleOfTheSitemapOnItsCommandLine()
		{
			// The ACT plug-ins load from their manifests; the training client opens the sitemap of
			// its command line, its bootstrapper hands on the one trainable ACT module, whose engine
			// the ACT manager builds, and the workbench is titled with the project under the ACT menu.
			string exeDir = Path.GetDirectoryName(typeof(FormWorkbench).Assembly.Location);
			string plugins = TestFiles.NewFolder();
			foreach (string name in new[] { "DrabeTix.Ide.plugin", "DrabeTix.Ide.Plugins.Info.InfoPlugin.plugin",
				"DrabeTix.Modules.Act.Design.ActManagerPlugin.plugin", "DrabeTix.Modules.Act.Design.AdminPlugin.plugin" })
				File.Copy(Path.Combine(exeDir, "plugins", name), Path.Combine(plugins, name));
			string folder = TestFiles.NewFolder();
			string sitemap = Path.Combine(folder, "Invoices.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap version='3.0' schema='Invoices.xsd'><components><component name='Classify' src='DrabeTix.Modules.Act.ClassificationTransformer' assembly='DrabeTix.Modules.Act'>" +
				"<settings><ParameterSerializer><IsTrainable>true</IsTrainable><ComputerName>127.0.0.1,1</ComputerName><LoginUser>sa</LoginUser><RepositoryName>Samples</RepositoryName></ParameterSerializer></settings></component></components>" +
				"<pipelines><pipeline name='Invoices' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'><component type='Classify'><configure /></component></pipeline></pipelines></sitemap>");
			File.WriteAllText(Path.Combine(folder, "Invoices.xsd"),
				"<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='Document'><xs:complexType><xs:attribute name='Class' type='xs:string' /></xs:complexType></xs:element></xs:schema>");
			string script = "mono '" + Path.Combine(exeDir, "DrabeTixIde.exe") + "' -plugins='" + plugins + "' '" + sitemap + "' & p=$!; sleep 20; kill -0 $p && xwininfo -root -tree; kill $p";
			var info = new ProcessStartInfo("xvfb-run", "-a sh -c \"" + script + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			using (Process process = Process.Start(info))
			{
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit(60000);
				Assert.Contains("ACT Training Client - Invoices\"", output);
				Assert.Contains("\"Start &Training...\"", output);
				Assert.DoesNotContain("Error while loading", output);
			}
		}
	}
}
