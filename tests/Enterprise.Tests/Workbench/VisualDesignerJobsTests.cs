using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using DrabeTix.Ide.Plugins.Workbench;
using Xunit;

namespace Enterprise.Tests
{
	public class VisualDesignerJobsTests
	{
		// The three modules of the sitemap: 050's XPath matcher (the pipeline's matcher), 158's
		// Transformation and 130's file writer, each named by its file as sitemaps name them.
		const string Sitemap =
			"<sitemap version='3.0'><components>" +
			"<component name='XPathMatcher' src='DrabeTix.Modules.Matchers.XPathMatcher' assembly='DrabeTix.Modules.dll' />" +
			"<component name='Upright' src='DrabeTix.Modules.Transformation.TransformationTransformer' assembly='DrabeTix.Modules.Transformation.dll'>" +
			"<settings><TransformationSettings><Target>Upright</Target><Objects>OnlyZones</Objects></TransformationSettings></settings></component>" +
			"<component name='Export' src='DrabeTix.Modules.FileWriter.FileWriterTransformer' assembly='DrabeTix.Modules.FileWriter.dll'>" +
			"<settings><FileWriterSettings><CommonSettings><OutputPath>{0}</OutputPath></CommonSettings></FileWriterSettings></settings></component>" +
			"</components><pipelines><pipeline name='Orders' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
			"<component type='XPathMatcher'><configure /></component><component type='Upright'><configure /></component><component type='Export'><configure /></component>" +
			"</pipeline></pipelines></sitemap>";

		[Fact]
		public void AModuleDraggedFromTheToolboxAndAMovedOneAreSavedAndReopen()
		{
			// The user opens the sitemap, drags the toolbox's first module between Upright and Export,
			// drags Export to the front of the pipeline, saves, and opens the sitemap again.
			Dictionary<string, string> screens = RunUser(out string folder,
				"drag 952 290 166 176; wait_for '^Add component$'; show add; press '^OK$' 37 12; sleep 2\n" +
				"drag 300 160 50 176; sleep 2; xdotool mousemove 711 37 click 1; sleep 3; show saved; kill $p\n" +
				"ide; show reopened; kill $p\n");
			Assert.Contains("\"New component:\"", screens["add"]);
			Assert.DoesNotContain("\"Error", screens["saved"]);
			Assert.Contains("\"DrabeTix IDE - Orders\"", screens["reopened"]);
			Assert.DoesNotContain("\"Error", screens["reopened"]);

			XmlDocument saved = new XmlDocument();
			saved.Load(Path.Combine(folder, "Orders.sitemap"));
			string[] pipeline = saved.SelectNodes("//pipeline/component/@type").Cast<XmlNode>().Select(n => n.Value).ToArray();
			// the matcher heads the pipeline; Export moved before Upright, the new module after it
			Assert.Equal(new[] { "XPathMatcher", "Export", "Upright" }, pipeline.Take(3));
			XmlNode added = saved.SelectSingleNode("//components/component[@name='" + pipeline.Skip(3).Single() + "']");
			Assert.EndsWith(".dll", added.Attributes["assembly"].Value);
		}

		[Fact]
		public void TwoTestDocumentsRunThroughTheProjectAndTheResultOpensInTheDataViewer()
		{
			// The user adds two scanned pages in the test documents view (Project > Add Document from
			// File), runs the project (Project > Run Project) and shows the first one's result.
			Dictionary<string, string> screens = RunUser(out string folder,
				"add order1.png; add order2.png; menu 105; sleep 15; show ran\n" +
				"xdotool mousemove 78 672 click --repeat 2 --delay 80 1; wait_for 'Orders - Result$'; sleep 2; show result; kill $p\n");
			Assert.DoesNotContain("\"Error", screens["ran"]);
			Assert.DoesNotContain("was not found", screens["ran"]);
			Assert.Contains("\"DrabeTix IDE - Orders - Result\"", screens["result"]);
			Assert.Contains("\"Zoom &in\"", screens["result"]);

			XmlDocument inputs = new XmlDocument();
			inputs.Load(Path.Combine(folder, "Orders.inputs"));
			Assert.Equal(new[] { "order1.png", "order2.png" }, inputs.SelectNodes("//Item/Name").Cast<XmlNode>().Select(n => n.InnerText));
			Assert.Equal(2, Directory.GetFiles(Path.Combine(folder, "Cache"), "result.xml", SearchOption.AllDirectories).Length);
		}

		[Fact]
		public void AnAdoptedProjectThatCannotBeBuiltIsNotReportedAsAdapted()
		{
			// The user adds an existing project in the toolbox (Add existing project); the module
			// manager copies it into the project's Modules folder and builds it, but there is no
			// msbuild in the framework folder, so the build fails with its error.
			Dictionary<string, string> screens = RunUser(out string folder,
				"mkdir Mod; printf '%s' '<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><PropertyGroup><AssemblyName>Mod</AssemblyName></PropertyGroup></Project>' > Mod/Mod.csproj\n" +
				"press '^Add existing project$' 20 8; wait_for '^Open$'; sleep 1; xdotool type --delay 20 \"$PWD/Mod/Mod.csproj\"; xdotool key Return; sleep 5; show built\n" +
				"xdotool key Return; sleep 3; show after; kill $p\n");
			Assert.Contains("\"Create Project Module\"", screens["built"]);
			Assert.True(File.Exists(Path.Combine(folder, "Modules", "Mod", "Mod.csproj")));
			Assert.DoesNotContain("\"Visual Designer\"", screens["after"]);
		}

		/// <summary>
		/// Writes the sitemap and two scanned pages into a new folder and runs the workbench on it under
		/// Xvfb with the visual designer's manifests (the designer, guidance, test documents, properties,
		/// module manager, toolbox and trace output), the toolbox at the right; then the user's steps.
		/// Returns the windows shown at each "show".
		/// </summary>
		internal static Dictionary<string, string> RunUser(out string folder, string steps)
		{
			string exeDir = Path.GetDirectoryName(typeof(FormWorkbench).Assembly.Location);
			folder = TestFiles.NewFolder();
			string plugins = Path.Combine(folder, "plugins");
			Directory.CreateDirectory(plugins);
			foreach (string name in new[] { "DrabeTix.Ide", "DrabeTix.Ide.Plugins.Info.InfoPlugin", "DrabeTix.Runtime.Design.VisualDesignerPlugin",
				"DrabeTix.Runtime.Design.Guidance.GuidanceManager", "DrabeTix.Runtime.Design.NavigationPlugin", "DrabeTix.Runtime.Design.SettingsViewPlugin",
				"DrabeTix.Runtime.Design.ModuleManagerPlugin", "DrabeTix.Runtime.Design.ToolboxPlugin", "DrabeTix.Ide.Plugins.Tracing.TracingPlugin" })
				File.Copy(Path.Combine(exeDir, "plugins", name + ".plugin"), Path.Combine(plugins, name + ".plugin"));
			// The module manager finds the framework folder under %windir%, which Mono does not set.
			string windir = Path.Combine(folder, "windows");
			Directory.CreateDirectory(Path.Combine(windir, "Microsoft.NET", "Framework", "v4.0.30319"));
			File.WriteAllText(Path.Combine(folder, "Orders.sitemap"), string.Format(Sitemap, Path.Combine(folder, "out")));
			foreach (string page in new[] { "order1.png", "order2.png" })
				using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(600, 400))
				{
					using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image))
						g.Clear(System.Drawing.Color.White);
					image.Save(Path.Combine(folder, page), System.Drawing.Imaging.ImageFormat.Png);
				}
			File.WriteAllText(Path.Combine(folder, "user.sh"),
				"cd '" + folder + "'\n" +
				"wait_for() { timeout 120 xdotool search --sync --name \"$1\" >/dev/null; }\n" +
				"show() { echo \"== $1\"; xwininfo -root -tree | grep '\"'; }\n" +
				"root=$(xwininfo -root | awk '/Window id/{print $4}')\n" +
				"top() { w=$(xdotool search --name \"$1\" | head -1); while :; do u=$(xwininfo -tree -id $w | awk '/Parent window id/{print $4}'); [ \"$u\" = \"$root\" ] && break; w=$u; done; echo $w; }\n" +
				"press() { xdotool mousemove --window $(xdotool search --name \"$1\" | head -1) $2 $3; sleep 0.3; xdotool click 1; sleep 1; }\n" +
				"drag() { xdotool mousemove $1 $2; sleep 0.3; xdotool mousedown 1; for i in 1 2 3 4 5 6 7 8; do xdotool mousemove_relative -- -20 0; sleep 0.1; done; xdotool mousemove $3 $4; sleep 0.5; xdotool mousemove $(($3 - 2)) $4; sleep 0.5; xdotool mouseup 1; sleep 1; }\n" +
				"menu() { xdotool mousemove 225 37 click 1; sleep 1; xdotool mousemove 270 $1 click 1; sleep 1; }\n" +
				"add() { menu 171; wait_for '^Open$'; sleep 1; xdotool type --delay 20 \"$PWD/$1\"; xdotool key Return; sleep 2; }\n" +
				// the workbench enlarged, the toolbox and properties views (floating at the top left) moved to the right
				"ide() { mono '" + Path.Combine(exeDir, "DrabeTixIde.exe") + "' -plugins='" + plugins + "' Orders.sitemap & p=$!; wait_for '^DrabeTix IDE - Orders$'; sleep 8;" +
				" xdotool windowsize $(xdotool search --name '^DrabeTix IDE - Orders$' | head -1) 1200 900;" +
				" t=$(top '^Toolbox$'); xdotool windowmove $t 900 150; xdotool windowsize $t 350 400; t=$(top '^Properties$'); xdotool windowmove $t 900 600; sleep 2; }\n" +
				"ide; show opened\n" + steps);
			var info = new ProcessStartInfo("xvfb-run", "-a -s '-screen 0 1280x1024x24' sh '" + Path.Combine(folder, "user.sh") + "'");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			info.EnvironmentVariables["windir"] = windir;
			info.EnvironmentVariables["HOME"] = folder;
			var screens = new Dictionary<string, string>();
			using (Process process = Process.Start(info))
			{
				foreach (string part in process.StandardOutput.ReadToEnd().Split(new[] { "== " }, System.StringSplitOptions.RemoveEmptyEntries))
					screens[part.Substring(0, part.IndexOf('\n'))] = part;
				process.WaitForExit(60000);
			}
			Assert.Contains("\"DrabeTix IDE - Orders\"", screens["opened"]);
			Assert.DoesNotContain("\"Error", screens["opened"]);
			return screens;
		}
	}
}
