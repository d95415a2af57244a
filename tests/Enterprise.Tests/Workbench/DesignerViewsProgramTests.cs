using Xunit;

namespace Enterprise.Tests
{
	public class DesignerViewsProgramTests
	{
		[Fact]
		public void WorkbenchLoadsTheTestDocumentsAndPropertiesViewsBesideTheVisualDesigner()
		{
			// The workbench program loads the visual designer's views from their manifests: the test
			// documents view docks at the bottom, the properties view at the east side, while the sitemap
			// of the command line opens in the editor.
			string output = VisualDesignerProgramTests.RunWorkbench(
				"DrabeTix.Ide.Plugins.Tracing.TracingPlugin.plugin", "DrabeTix.Runtime.Design.NavigationPlugin.plugin", "DrabeTix.Runtime.Design.SettingsViewPlugin.plugin");
			Assert.Contains("\"DrabeTix IDE - Orders\"", output);
			Assert.Contains("\"Test Documents\"", output);
			Assert.Contains("\"Properties\"", output);
			Assert.DoesNotContain("\"Error while starting...\"", output);
		}
	}
}
