using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using DalmeVia.Common;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime.Sitemap;
using Xunit;

namespace Enterprise.Tests
{
	[Collection("ProjectManager")]
	public class RdaGuidancePackageTests
	{
		[Fact]
		public void TheExportPackageBuildsTheMainAndChannelExportPipelinesOfAProfile()
		{
			NormDesignerTests.EnsureDisplay();
			ProjectManagerTests.NewHome();
			try
			{
				ProjectDescriptor profile = ProjectManager.Instance.CreateProject(new GenericApplicationStrategy(new CountryDisplayItem("United Kingdom", "en-GB")), "Letters");
				string file = profile.ExportSitemapFileName;
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllText(file, "<sitemap version='3.0'><components /><pipelines /></sitemap>");

				// As the guidance manager's Refresh finds and creates its packages, then runs one:
				// Init with the sitemap project and its guidance settings, Execute.
				string baseDir = AppDomain.CurrentDomain.BaseDirectory;
				AttributeItem item = new AttributesManager().GetTypesFromLocation(baseDir, typeof(PackageDescriptionAttribute), AttributesManager.GuidanceIgnoreListe)
					.Cast<AttributeItem>().Single(i => i.Type.FullName == "DrabeTix.Runtime.Design.Guidance.RdaExportPackage");
				Type type = Assembly.LoadFrom(Path.Combine(baseDir, Path.GetFileName(item.Type.Assembly.Location))).GetType(item.Type.FullName, true);
				var package = (IGuidancePackage)Activator.CreateInstance(type);
				var project = new SitemapProject(file);
				var settings = new GuidanceSitemapSettings();
				package.Init(project, settings);
				Assert.True(package.Execute(new object[] { profile.Project }));
				project.Save();

				var saved = new SitemapProject(file).Sitemap;
				IPipelineDescriptor main = saved.getPipelineDescriptor("__MainExportPipe");
				Assert.Equal(new[] { "XPathMatcher", "Scripting", "RDA_PrepareExport" }, main.PipelineComponents.Cast<IPipelineComponentDescriptor>().Select(c => c.Component.Name));
				Assert.Contains("<ScriptName>Export</ScriptName>", saved.getComponentDescriptor("Scripting").InnerXml.OuterXml);
				// the profile's one output channel (its data source is SAP: no writer of a file share or SharePoint)
				string channel = profile.Project.OutputChannels.Single().Name;
				IPipelineDescriptor export = saved.getPipelineDescriptor(channel);
				Assert.Equal("DrabeTix.Modules.Matchers.XPathMatcher", export.PipelineComponents.Cast<IPipelineComponentDescriptor>().Single().Component.Src);
				Assert.True(settings.GetPipelineSealed("__MainExportPipe"));
				Assert.True(settings.GetPipelineSealed(channel));
				Assert.Equal(export.Id, ((IGuidanceSitemap)package).NewPipelineID);

				// run again: the pipelines stand, nothing is added
				Assert.True(package.Execute(new object[] { profile.Project }));
				Assert.Equal(3, project.Sitemap.getPipelineDescriptor("__MainExportPipe").PipelineComponents.Count);
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}

		[Fact]
		public void TheXPathMatcherOfTheGuidancePipelinesTakesOnlyTheDocumentsItsStatementSelects()
		{
			string sitemap = Path.Combine(TestFiles.NewFolder(), "export.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap><components>" +
				"  <component name='XPathMatcher' src='DrabeTix.Modules.Matchers.XPathMatcher' assembly='DrabeTix.Modules.dll' />" +
				"  <component name='Export' src='Enterprise.Tests.StampTransformer' assembly='Enterprise.Tests.dll' />" +
				"  <component name='Any' src='Enterprise.Tests.StampTransformer' assembly='Enterprise.Tests.dll' />" +
				"</components><pipelines>" +
				"  <pipeline name='Orders' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"    <component type='XPathMatcher'><configure><XPath>//Order[@baseType]</XPath></configure></component>" +
				"    <component type='Export'><configure /></component>" +
				"  </pipeline>" +
				"  <pipeline name='Rest' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"    <component type='XPathMatcher'><configure /></component>" +
				"    <component type='Any'><configure /></component>" +
				"  </pipeline>" +
				"</pipelines></sitemap>");
			ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
			try
			{
				foreach (string name in new[] { "Order", "Invoice" })
				{
					DataPool pool = new DataPool();
					pool.RootNode.Documents.Add(new Document(pool, name));
					Document result = new DataPool(server.Run(sitemap, pool.XmlDocument)).RootNode.Documents[name];
					Assert.Equal(name == "Order" ? "Export" : "Any", result.Fields[0].Name);
				}
			}
			finally
			{
				server.Shutdown();
			}
		}
	}
}
