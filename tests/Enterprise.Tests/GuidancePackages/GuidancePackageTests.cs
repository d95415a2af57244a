using System.IO;
using System.Windows.Forms;
using DrabeTix.Ide.WizardControl;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime.Sitemap;
using Xunit;

namespace Enterprise.Tests
{
	public class GuidancePackageTests
	{
		[Fact]
		public void TheSeparationPackageAddsItsPipelineToTheSitemapProjectWhenItsWizardFinishes()
		{
			NormDesignerTests.EnsureDisplay();
			string file = Path.Combine(TestFiles.NewFolder(), "Orders.sitemap");
			File.WriteAllText(file, "<sitemap version='3.0'><components /><pipelines /></sitemap>");
			var project = new SitemapProject(file);
			var settings = new GuidanceSitemapSettings();

			// As the guidance manager runs a package: Init with the project and its settings, then
			// Execute, which shows the wizard; here its pages are walked through to Finish.
			var package = new SeparationPackage();
			package.Init(project, settings);
			Application.Idle += WalkWizard;
			try
			{
				Assert.True(package.Execute(null));
			}
			finally
			{
				Application.Idle -= WalkWizard;
			}

			IPipelineDescriptor pipeline = project.Sitemap.getPipelineDescriptor("Separation");
			Assert.NotNull(pipeline);
			Assert.Equal(5, pipeline.PipelineComponents.Count);
			Assert.Equal("DrabeTix.Modules.Matchers.XPathMatcher", project.Sitemap.getComponentDescriptor("XPathMatcher").Src);
			Assert.Equal("DrabeTix.Modules.Transformers.DocumentTransformer", project.Sitemap.getComponentDescriptor("DocumentTransformer").Src);
			Assert.False(settings.GetPipelineSealed(pipeline.Id));
		}

		static void WalkWizard(object sender, System.EventArgs e)
		{
			foreach (Form form in Application.OpenForms)
				foreach (Control control in form.Controls)
					if (control is Wizard wizard)
					{
						wizard.Next();
						return;
					}
		}
	}
}
