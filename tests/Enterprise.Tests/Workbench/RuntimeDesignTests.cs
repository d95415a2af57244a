using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime.Sitemap;
using Xunit;

namespace Enterprise.Tests
{
	public class RuntimeDesignTests
	{
		[Fact]
		public void OpeningAVersion1SitemapUpgradesItsModulesAndStampsTheVersion()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "invoices.sitemap");
			File.WriteAllText(file,
				"<sitemap name='invoices' version='1.0'>" +
				"  <components>" +
				"    <component name='Art' src='DrabeTix.Modules.Transformers.ArtTransformer' assembly='DrabeTix.Modules.Transformers'>" +
				"      <connection>Data Source=srv\\ART;Initial Catalog=ART$Sales</connection>" +
				"    </component>" +
				"    <component name='Votes' src='DrabeTix.Modules.Transformers.VotingTransformer' assembly='DrabeTix.Modules.Transformers' />" +
				"  </components>" +
				"  <pipelines />" +
				"</sitemap>");

			// As the sitemap project does when it opens a file: the 1.0 module upgrade listens on the
			// event broker, the upgrade manager publishes one upgrade per module.
			RuntimeHelpers.RunClassConstructor(typeof(SitemapProject).TypeHandle);
			UpgradeManager upgrader = new UpgradeManager();
			Assert.True(upgrader.UpgradeSitemap(file, "2.0"));
			Assert.False(upgrader.UpgradeSitemap(file, "2.0"));

			Sitemap sitemap = new Sitemap(file);
			Assert.Equal("2.0", sitemap.Version);
			IComponentDescriptor art = sitemap.getComponentDescriptor("Art");
			Assert.Equal("srv", art.InnerXml.SelectSingleNode("ComputerName").InnerText);
			Assert.Equal("Sales", art.InnerXml.SelectSingleNode("RepositoryName").InnerText);
			Assert.Null(art.InnerXml.SelectSingleNode("connection"));
			Assert.Equal("DrabeTix.Modules.Transformers.VoterTransformer", sitemap.getComponentDescriptor("Votes").Src);
			Assert.Equal("1.0", new Sitemap(file + ".bak").Version);
		}
	
		[Fact]
		public void AGuidanceMacroRunsItsStepsInOrderAndStopsAtTheFirstThatFails()
		{
			var ran = new List<string>();
			var macro = new GuidancePackageMacro();
			macro.Add(new Step("Separation", true, ran));
			macro.Add(new Step("Classification", false, ran));
			macro.Add(new Step("Output", true, ran));

			Assert.False(macro.Execute(new object[] { "ignored" }));
			Assert.Equal(new[] { "Separation", "Classification" }, ran);
		}

		/// <summary>A guidance step that records its run; the packages of 056, 058, 127 and 134 wait for the sitemap project.</summary>
		class Step : IGuidancePackage
		{
			readonly bool result;
			readonly List<string> ran;

			public Step(string name, bool result, List<string> ran)
			{
				Name = name;
				this.result = result;
				this.ran = ran;
			}

			public string Name { get; private set; }
			public string Description { get { return Name; } }
			public string DescriptionShort { get { return Name; } }
			public string Assembly { get { return GetType().Assembly.FullName; } }
			public string Type { get { return GetType().FullName; } }
			public string Manufacturer { get { return ""; } }
			public void Init(object sitemapProject, IGuidanceSitemapSettings settings) { }
			public bool IsExecutable() { return true; }

			public bool Execute(object[] parameter)
			{
				Assert.Null(parameter);
				ran.Add(Name);
				return result;
			}
		}
	}
}
