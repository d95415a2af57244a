using System.Diagnostics;
using System.IO;
using System.Linq;
using DrabeTix.Ide.Plugins.Workbench;
using Xunit;

namespace Enterprise.Tests
{
	public class VisualDesignerProgramTests
	{
		[Fact]
		public void WorkbenchLoadsTheVisualDesignerAndOpensTheSitemapOfItsCommandLineInTheEditor()
		{
			// The workbench program loads the visual designer (and the plug-ins it requires) from
			// their manifests; the designer opens the sitemap named on the command line in a sitemap
			// editor, titles the workbench with the project and adds its Project menu.
			string output = RunWorkbench();
			Assert.Contains("\"DrabeTix IDE - Orders\"", output);
			Assert.Contains("\"Orders\"", output);
			Assert.Contains("\"&Project\"", output);
			Assert.DoesNotContain("Error while loading", output);
		}

		/// <summary>
		/// Runs the workbench program under Xvfb with the visual designer's manifests and the given ones,
		/// on a sitemap "Orders", and returns its windows after 20 seconds.
		/// </summary>
		internal static string RunWorkbench(params string[] manifests)
		{
			string exeDir = Path.GetDirectoryName(typeof(FormWorkbench).Assembly.Location);
			string plugins = TestFiles.NewFolder();
			foreach (string name in new[] { "DrabeTix.Ide.plugin", "DrabeTix.Ide.Plugins.Info.InfoPlugin.plugin",
				"DrabeTix.Runtime.Design.VisualDesignerPlugin.plugin", "DrabeTix.Runtime.Design.Guidance.GuidanceManager.plugin" }.Concat(manifests))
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
				return output;
			}
		}
	}
}
