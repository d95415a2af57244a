using System.Diagnostics;
using System.IO;
using DrabeTix.Ide.Plugins.Workbench;
using Xunit;

namespace Enterprise.Tests
{
	public class WorkbenchProgramTests
	{
		[Fact]
		public void WorkbenchStartsUnderXvfbAndShowsTheMenuOfItsCommunityPlugin()
		{
			// The program reads the manifests of its "-plugins=" folder, configures itself from
			// the DrabeTix.Ide manifest and builds its workbench with the community plug-in's menu;
			// the window tree under Xvfb then holds the titled workbench and the plug-in's Help menu.
			string exeDir = Path.GetDirectoryName(typeof(FormWorkbench).Assembly.Location);
			string plugins = TestFiles.NewFolder();
			foreach (string name in new[] { "DrabeTix.Ide.plugin", "DrabeTix.Ide.Community.CommunityPlugin.plugin" })
				File.Copy(Path.Combine(exeDir, "plugins", name), Path.Combine(plugins, name));
			string script = "mono '" + Path.Combine(exeDir, "DrabeTixIde.exe") + "' -plugins='" + plugins + "' & p=$!; sleep 15; kill -0 $p && xwininfo -root -tree; kill $p";
			var info = new ProcessStartInfo("xvfb-run", "-a sh -c \"" + script + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			using (Process process = Process.Start(info))
			{
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit(60000);
				Assert.Contains("\"DrabeTix IDE\"", output);
				Assert.Contains("\"&Help\"", output);
			}
		}
	}
}
