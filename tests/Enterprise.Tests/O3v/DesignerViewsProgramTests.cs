using System.Diagnostics;
using System.IO;
using DrabeTix.Ide.Plugins.Workbench;
using Xunit;

namespace Enterprise.Tests
{
	public class DesignerViewsProgramTests
	{
		[Fact]
		public void WorkbenchLoadsTheTestDocumentsAndPropertiesViewsBesideTheVisualDesigner()
		{
			// The workbench program loads the visual designer and its views from their manifests: the
			// test documents view docks at the bottom with its Name and Result columns, the properties
			// view at the east side, while the sitemap of the command line opens in the editor.
			string exeDir = Path.GetDirectoryName(typeof(FormWorkbench).Assembly.Location);
			string plugins = TestFiles.NewFolder();
			foreach (string name in new[] { "DrabeTix.Ide.plugin", "DrabeTix.Ide.Plugins.Info.InfoPlugin.plugin",
				"DrabeTix.Runtime.Design.VisualDesignerPlugin.plugin", "DrabeTix.Runtime.Design.Guidance.GuidanceManager.plugin",
				"DrabeTix.Runtime.Design.NavigationPlugin.plugin", "DrabeTix.Runtime.Design.SettingsViewPlugin.plugin" })
				File.Copy(Path.Combine(exeDir, "plugins", name), Path.Combine(plugins, name));
			string sitemap = Path.Combine(TestFiles.NewFolder(), "Orders.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap version='3.0'><components><component name='Check' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll' /></components>" +
				"<pipelines><pipeline name='Orders' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"<component type='Check'><configure /></component></pipeline></pipelines></sitemap>");
			string script = "mono '" + Path.Combine(exeDir, "DrabeTixIde.exe") + "' -plugins='" + plugins + "' '" + sitemap + "' & p=$!; sleep 20; kill -0 $p && xwininfo -root -tree; kill $p";
			var info = new ProcessStartInfo("xvfb-run", "-a sh -c \"" + script + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			using (Process process = Process.Start(info))
			{
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit(60000);
				Assert.Contains("\"DrabeTix IDE - Orders\"", output);
				Assert.Contains("\"Test Documents\"", output);
				Assert.Contains("\"Properties\"", output);
				Assert.DoesNotContain("\"Error while starting...\"", output);
			}
		}
	}
}
