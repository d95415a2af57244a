using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using DrabeTix.Ide.Plugins.Workbench;
using Xunit;

namespace Enterprise.Tests
{
	public class DeploymentTests
	{
		// A deployment packed and unpacked from the workbench, as a user does it: the IDE with the
		// visual designer and the deployment manifests on a sitemap project, and xdotool choosing
		// File > Export... (the save dialog opens in the home folder on Orders.zip) and then
		// File > Import... (Orders.zip, and the Personal folder as the destination). The import
		// unpacks the project there and opens its sitemap in a second editor.
		[Fact]
		public void TheFileMenuExportsTheProjectToAZipAndImportsItIntoAFolder()
		{
			string exeDir = Path.GetDirectoryName(typeof(FormWorkbench).Assembly.Location);
			string folder = TestFiles.NewFolder();
			string plugins = Path.Combine(folder, "plugins");
			string home = Path.Combine(folder, "home");
			string project = Path.Combine(folder, "project");
			foreach (string path in new[] { plugins, home, project })
				Directory.CreateDirectory(path);
			foreach (string name in new[] { "DrabeTix.Ide.plugin", "DrabeTix.Ide.Plugins.Info.InfoPlugin.plugin", "DrabeTix.Runtime.Design.VisualDesignerPlugin.plugin",
				"DrabeTix.Runtime.Design.Guidance.GuidanceManager.plugin", "DrabeTix.Runtime.Deployment.DeployPlugin.plugin" })
				File.Copy(Path.Combine(exeDir, "plugins", name), Path.Combine(plugins, name));
			File.WriteAllText(Path.Combine(project, "Orders.sitemap"),
				"<sitemap version='3.0'><components><component name='Check' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll' /></components>" +
				"<pipelines><pipeline name='Orders' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"<component type='Check'><configure /></component></pipeline></pipelines></sitemap>");
			File.WriteAllText(Path.Combine(project, "rules.xml"), "<rules />");
			// file N: a click on the File menu, then item N of its drop-down (22 pixels a line) chosen.
			File.WriteAllText(Path.Combine(folder, "user.sh"),
				"mono '" + Path.Combine(exeDir, "DrabeTixIde.exe") + "' -plugins='" + plugins + "' '" + Path.Combine(project, "Orders.sitemap") + "' & p=$!\n" +
				"wait_for() { timeout 60 xdotool search --sync --name \"$1\" >/dev/null; sleep 1; }\n" +
				"press() { xdotool mousemove --window $(xdotool search --name \"$1\" | head -1) $2 $3; sleep 0.3; xdotool click 1; sleep 1; }\n" +
				"file() { xdotool mousemove 60 37 click 1; sleep 1; xdotool mousemove_relative 23 $((25 + 22 * $1)); sleep 0.3; xdotool key Return; }\n" +
				"wait_for 'DrabeTix IDE - Orders'; sleep 2\n" +
				"file 1; wait_for '^Export project$'; xdotool key Return; sleep 3\n" +
				"file 2; wait_for '^Import project$'; xdotool type Orders.zip; xdotool key Return\n" +
				"wait_for '^Browse For Folder$'; press '^Browse For Folder$' 100 86; press '^OK$' 40 11; sleep 3\n" +
				"xwininfo -root -tree | grep '\"'; kill $p\n");
			var info = new ProcessStartInfo("xvfb-run", "-a -s '-screen 0 1280x1024x24' sh '" + Path.Combine(folder, "user.sh") + "'");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			info.EnvironmentVariables["HOME"] = home;
			string windows;
			using (Process process = Process.Start(info))
			{
				windows = process.StandardOutput.ReadToEnd();
				process.WaitForExit(60000);
			}

			// the home folder held only the archive before the import unpacked it there
			Assert.True(File.Exists(Path.Combine(home, "Orders.zip")));
			Assert.Equal("<rules />", File.ReadAllText(Path.Combine(home, "rules.xml")));
			Assert.Contains("Name=\"Orders.zip\"", File.ReadAllText(Path.Combine(home, "Orders.zipprofile")));
			Assert.Equal(File.ReadAllText(Path.Combine(project, "Orders.sitemap")), File.ReadAllText(Path.Combine(home, "Orders.sitemap")));
			Assert.Equal(2, Regex.Matches(windows, "\"Orders\": ").Count);
			Assert.DoesNotContain("\"Deploy\"", windows);
		}
	}
}
