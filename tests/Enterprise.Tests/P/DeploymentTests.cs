using System;
using System.IO;
using DrabeTix.Runtime.Deployment;
using Xunit;

namespace Enterprise.Tests
{
	public class DeploymentTests
	{
		[Fact]
		public void ExportedProjectIsImportedWithItsFolder()
		{
			string project = Path.Combine(TestFiles.NewFolder(), "shop");
			Directory.CreateDirectory(Path.Combine(project, "modules"));
			File.WriteAllText(Path.Combine(project, "shop.sitemap"), "<sitemap />");
			File.WriteAllText(Path.Combine(project, "modules", "rules.xml"), "<rules />");
			string archive = Path.Combine(TestFiles.NewFolder(), "export", "shop.zip");

			// the export's packing (the plug-in's internal zipper)
			Type zipper = typeof(ManageDspProjects).Assembly.GetType("DrabeTix.Runtime.Deployment.Zipper");
			zipper.GetMethod("ZipDirectoryToDest").Invoke(Activator.CreateInstance(zipper, true), new object[] { project, archive });

			// the archive holds the project's folder itself
			string target = Path.Combine(new ManageDspProjects().ImportProject(archive, TestFiles.NewFolder(), false), "shop");

			Assert.Equal("<sitemap />", File.ReadAllText(Path.Combine(target, "shop.sitemap")));
			Assert.Equal("<rules />", File.ReadAllText(Path.Combine(target, "modules", "rules.xml")));
			Assert.Contains("Name=\"shop.zip\"", File.ReadAllText(Path.Combine(target, "shop.zipprofile")));
			Assert.Throws<FileNotFoundException>(() => new ManageDspProjects().ImportProject(archive + ".missing", target, false));
		}
	}
}
